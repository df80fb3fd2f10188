using System;
using Microsoft.Win32;

namespace RemoteCalendar
{
    static class CommonFunctions
    {
        /// <summary>
        /// Set from the registry value "Log" by Form_Account.Set_Log_Setting.
        /// </summary>
        public static bool Log_Flag = false;

        public static void DebugMessage(string message)
        {
            if (Log_Flag)
                Console.WriteLine(message);
        }

        public static void DebugMessage(bool condition, string message)
        {
            if (condition)
                DebugMessage(message);
        }

        /// <summary>
        /// Opens or creates the key at path under root and sets the value there.
        /// </summary>
        public static bool Write_Registry(RegistryKey root, string path, string name, string value)
        {
            RegistryKey key = RegistryFunctions.Open_Create_SubKey(root, path);
            if (key == null)
                return false;

            key.SetValue(name, value);
            key.Close();
            return true;
        }

        /// <summary>
        /// The two-letter iCalendar day code, such as "MO" for Monday.
        /// </summary>
        public static string ShortestDayNames(DayOfWeek day)
        {
            return day.ToString().Substring(0, 2).ToUpper();
        }
    }
}
