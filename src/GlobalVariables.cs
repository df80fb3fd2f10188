using System.Threading;
using RemoteCalendar.BRIVERIAGoogle;

namespace RemoteCalendar
{
    /// <summary>
    /// State shared between the forms, the program's start and the sync and upload threads.
    /// </summary>
    static class GlobalVariables
    {
        public static GoogleAccount account = new GoogleAccount();
        public static int Appnt_CEOID = 0;

        /// <summary>
        /// Name of the exception type that ended the last sync, read by Form_Account.Handle_Sync_Failed.
        /// </summary>
        public static string Error_Message = string.Empty;
        public static string LastUpdatedDate = string.Empty;
        public static string SyncStatus = string.Empty;

        public static volatile bool SyncStart = false;
        public static volatile bool SyncEnd = false;
        public static volatile bool UploadEnd = false;
        public static volatile bool SyncingForm_Onload = false;

        public static Mutex LoginMutex = new Mutex();
        public static Mutex SyncnMutex = new Mutex();
        public static Mutex FinishMutex = new Mutex();
    }
}
