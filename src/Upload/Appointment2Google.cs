/*
 * Sends a single device appointment, chosen by numeric id, to the remote calendar feed at Uri.
 * Upload loads the appointment, creates the calendar service and queries the feed. It then updates
 * the event whose id matches a property stored on the appointment, or adds a new event if none
 * matches. Progress text goes to the Form_Synching, with one-second pauses between steps. Each
 * failure path goes through Upload_Failed, and both failure and success set the shared SyncEnd
 * flag.
 */
using System;
using System.Reflection;
using Microsoft.WindowsMobile.PocketOutlook;
using System.Resources;

//Google API
using Google.GData.Extensions;
using RemoteCalendar.BRIVERIAGoogle;

/**
** Upload Appointment to Google calendar
**/
namespace RemoteCalendar.Upload
{
    class Appointment2Google
    {
        private GoogleAccount account;
        private ItemId oid;
        private OutlookSession appsession;
        private AppointmentCollection appappts;

        public GoogleAccount Account
        {
            get
            {
                return account;
            }
            set
            {
                account = value;
            }
        }
        public string Uri
        {
            get
            {
                return uri;
            }
            set
            {
                uri = value;
            }
        }
        public ItemId Oid
        {
            get
            {
                return oid;
            }
            set
            {
                oid = value;
            }
        }

        public OutlookSession AppSession
        {
            get
            {
                return appsession;
            }
            set
            {
                appsession = value;
            }
        }
        public AppointmentCollection AppAppts
        {
            get
            {
                return appappts;
            }
            set
            {
                appappts = value;
            }
        }
        private Appointment GetAppointmentByGEOID(string GEOID)
        {
            return null;
        }
        private string uri = string.Empty;

        /// <summary>
        /// Only stores values; no connection is made until Upload.
        /// </summary>
        public Appointment2Google(String p_username, String p_password, String s_uri, Int32 int_ceoid)
        {
            Account = new GoogleAccount(p_username, p_password);
            Uri = s_uri;
            Oid = new ItemId(int_ceoid);
        }

        /// <summary>
        /// Search the appointment by id form Outlook
        /// </summary>
        /// <param name="id">ItemId</param>
        /// <returns>Appointment</returns>
        public Appointment GetAppointment(ItemId id)
        {

            AppSession = new OutlookSession();
            AppAppts = AppSession.Appointments.Items;

            // Linear scan over every appointment; a miss disposes the session and returns null.
            for (int i = 0; i < AppAppts.Count; ++i)
            {
                if (AppAppts[i].ItemId.Equals(id))
                {
                    // The session stays open in AppSession while the appointment is in use: the
                    // items of a disposed session can't be read.
                    return AppAppts[i];
                }
            }

            AppSession.Dispose();
            return null;
        }

        // Login and query the calendar feed.
        bool Login_and_Query(ref GCalendarService service, ref GEventFeed calFeed)
        {
            // Both references must be non-null on entry. calFeed is then replaced by the query
            // result for Uri, and a query exception or a null result gives false.
            if (service == null || calFeed == null)
                return false;

            try
            {
                calFeed = service.QueryEvents(Uri);
            }
            catch (Exception)
            {
                return false;
            }

            if (calFeed == null)
                return false;

            return true;

        }

        /// <summary>
        /// Shows the failed status, pauses a second so it can be read, sets SyncEnd so status
        /// polling stops, and always returns false. RM is still null for failures before the login
        /// step, so a manager is created here.
        /// </summary>
        bool Upload_Failed(Form_Synching _msgform, ResourceManager RM)
        {
            string login_msg = string.Empty;

            if (RM == null)
                RM = new ResourceManager("RemoteCalendar.Resources.MyResources", Assembly.GetExecutingAssembly());

            login_msg = RM.GetString("STRUploading") + "(" + RM.GetString("STRFailed") + ")";
            _msgform.Show_Status(login_msg);
            RM.ReleaseAllResources();

            System.Threading.Thread.Sleep(1000);

            GlobalVariables.SyncEnd = true;

            return false;
        }

        public bool Upload(ref Form_Synching _msgform)
        {
            if(_msgform == null)
                return false;

            Appointment _Appt = null;
            Boolean isInserted = false;
            GCalendarService service = null;
            GEventFeed calFeed = null;

            ResourceManager RM = null;
            string login_msg = string.Empty;

            try
            {
                // Any exception while loading the appointment ends the upload before SyncStart is
                // set.
                _Appt = new Appointment(Oid);
            }
            catch (Exception)
            {
                return Upload_Failed(_msgform, RM);
            }


            service = new GCalendarService(Account.Username, Account.Password, "Sync between Google and Outlook");
            if (service == null)
                return Upload_Failed(_msgform, RM);
            calFeed = new GEventFeed();

            if (calFeed == null)
                return Upload_Failed(_msgform, RM);

            // Lets Thread_Upload_Status_UI leave its first wait loop.
            GlobalVariables.SyncStart = true;

            RM = new ResourceManager("RemoteCalendar.Resources.MyResources", Assembly.GetExecutingAssembly());

            login_msg = RM.GetString("STRUploading") + "(" + RM.GetString("STRLogIn") + ")";
            _msgform.Show_Status(login_msg);

            System.Threading.Thread.Sleep(1000);

            if (Login_and_Query(ref service, ref calFeed) == false)
            {
                return Upload_Failed(_msgform, RM);
            }

            login_msg = RM.GetString("STRUploading") + "(" + RM.GetString("STRUploadingData") + ")";
            _msgform.Show_Status(login_msg);

            System.Threading.Thread.Sleep(1000);

            // An event matches when the appointment has the ADDED_APNT_PROPERTY_NAME property and
            // its text equals the event's id URI. Only the first match is copied into and sent
            // with service.Update.
            for (int i = 0; i < calFeed.Count; i++)
            {
                if (_Appt.Properties.Contains(RC_Header.ADDED_APNT_PROPERTY_NAME) && _Appt.Properties[RC_Header.ADDED_APNT_PROPERTY_NAME] != null && _Appt.Properties[RC_Header.ADDED_APNT_PROPERTY_NAME].ToString().Equals(calFeed[i].Id.AbsoluteUri))
                {

                    isInserted = true;

                    try
                    {
                        if (!Outlook2Google.Appointment2Event(_Appt, calFeed[i]))
                            return Upload_Failed(_msgform, RM);

                    }

                    catch (Exception e)
                    {
                        Console.WriteLine(e.Message.ToString());
                        return Upload_Failed(_msgform, RM);
                    }
                    try
                    {
                        service.Update(calFeed[i].Update());
                    }

                    catch (Exception e)
                    {
                        Console.WriteLine(e.Message.ToString());
                        return Upload_Failed(_msgform, RM);
                    }
                    break;
                }
            }
            // No match, including an empty feed, adds the appointment as a new event at Uri.
            if (isInserted == false)
            {

                try
                {
                    Outlook2Google.AddOneNewAppnt2Google(ref service, Uri, _Appt);
                }

                catch (Exception)
                {
                    return Upload_Failed(_msgform, RM);
                }
            }

            login_msg = RM.GetString("STRUploading") + "(" + RM.GetString("STRDone") + ")";
            _msgform.Show_Status(login_msg);
            System.Threading.Thread.Sleep(1000);

            RM.ReleaseAllResources();

            // Set on success too, so the status thread stops showing intermediate steps.
            GlobalVariables.SyncEnd = true;

            return true;
        }
    }
}
