/*
 * Shared constants for the calendar sync: assembly file names, registry root and key paths, the
 * on-device event feed file, the primary calendar feed address, default settings values, and the
 * name of the hidden appointment property that links an appointment to its Google event. Also
 * declares the delegate used to pass text messages, which returns a bool.
 */
using System;
using System.Security.Cryptography;

using Google.GData.Client;
using Google.GData.Calendar;
using Microsoft.Win32;

namespace RemoteCalendar
{
    static class RC_Header
    {   
       /// <summary>
       /// Assembly file names, with shorter alternative names for the Windows Mobile ones.
       /// </summary>
       public const string Dll_GData_AcceessControl 
       = "Google.GData.AccessControl.dll";
       public const string Dll_GData_Calendar 
       = "Google.GData.Calendar.dll";
       public const string Dll_GData_Client 
       = "Google.GData.Client.dll";
       public const string Dll_GData_Extensions 
       = "Google.GData.Extensions.dll";

       public const string Dll_WindowsMobile 
       = "Microsoft.WindowsMobile.dll";
       public const string Dll_WindowsMobile_Short 
       = "WindowsMobile.dll";
       public const string Dll_WM_Forms 
       = "Microsoft.WindowsMobile.Forms.dll";
       public const string Dll_WM_Forms_Short 
       = "WM.Forms.dll";
       public const string Dll_WM_PocketOutlook 
       = "Microsoft.WindowsMobile.PocketOutlook.dll";
       public const string Dll_WM_PocketOutlook_Short 
       = "WM.PocketOutlook.dll";

       /// <summary>
       /// The key paths below are relative to this local machine root.
       /// </summary>
       public static RegistryKey RC_REG_ROOT 
       = Registry.LocalMachine;

       public const string RC_DIR 
       = @"Software\Briveria\RemoteCalendar";
       public const string RC_SETTING_DIR 
       = @"Software\Briveria\RemoteCalendar\Settings";
       public const string ODM_DIR  
       = @"Software\Briveria";

       public const string EVENTFEED_XML_PATH 
       = @"\Program Files\RemoteCalendar\EventFeed.txt";

	   /// <summary>
	   /// Full private feed of the signed-in account's default calendar.
	   /// </summary>
	   public const string PRIMARY_CAL_URI = "https://www.google.com/calendar/feeds/default/private/full";

       public const string DEFAULT_USERNAME = "";
       public const string DEFAULT_PASSWORD = "";
       public const string DEFAULT_LASTUPDATE = "";

       /// <summary>
       /// Google2Outlook.Event2Appointment stores the event's Id URI under this property name and
       /// checks it before adding it again.
       /// </summary>
       public const string ADDED_APNT_PROPERTY_NAME = "GCalID";

       public const int DEFAULT_LOG = 0;

       public const int ODM_Default = 0;
       public const string ENCRYPT_KEY = "CHANGEME";

       /// <summary>
       /// Takes a message string and returns a bool.
       /// </summary>
       public delegate bool Message_Pipe(String message);
    }
}
