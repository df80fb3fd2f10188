/*
 * Picks a startup mode from the command line and runs it. With no arguments it opens the account
 * form, "Upload" followed by an id pushes one appointment to the remote calendar, and "Sync" runs
 * a calendar sync using settings from the registry. Main takes a lock file, Initial_State turns
 * the arguments and the stored account into Begin_State, and Run_by_State calls one handler.
 * During an upload, a modal Form_Synching runs on the main thread while a worker thread does the
 * upload and then closes the form; both threads reach the form through the shared Form_Uploading
 * field.
 */
using System;
using System.Reflection;
using System.Text;
using System.Windows.Forms;
using System.IO;
using RemoteCalendar.Upload;
using System.Threading;
using System.Resources;

namespace RemoteCalendar
{
    static class Program
    {
        #region Enumerate
        /// <summary>
        /// Modes set by Initial_State; each With/Without pair differs only in whether a usable
        /// stored account was found.
        /// </summary>
        public enum States
        {
            State_None,
            State_Upload_With_Account, 
            State_Upload_Without_Account, 
            State_CMMNS_Sync_With_Account,  
			State_CMMNS_Sync_Without_Account,
            State_EXE_Sync,
        }
        #endregion Enumerate

        /// <summary>
        /// Stays State_None when the first argument is neither "Upload" nor "Sync", and
        /// Run_by_State then does nothing.
        /// </summary>
        private static States Begin_State = States.State_None;

        private static Thread Thread_Algorithm = null;
        /// <summary>
        /// Shared by the main thread, which shows the dialog, and the worker, which updates and
        /// closes it; it must be assigned before the worker starts.
        /// </summary>
        private static Form_Synching Form_Uploading = null;

        #region Methods
        /// <summary>
        /// Copies the saved username and decrypted password into GlobalVariables.account. Returns
        /// true only if both registry values are non-empty and the password decrypts. A missing
        /// key, an empty value or a decryption exception gives false, but the username may already
        /// have been stored by then.
        /// </summary>
        static bool AccoutExisted()
        {
            Microsoft.Win32.RegistryKey briveria = null;

            string username = string.Empty;
            string password = string.Empty;

            SymmCrypto sCrypto = null;

            briveria = RegistryFunctions.Open_SubKey(RC_Header.RC_REG_ROOT, RC_Header.RC_SETTING_DIR);
            if (briveria == null)
                return false;

            username = Convert.ToString(briveria.GetValue("Username"));
            password = Convert.ToString(briveria.GetValue("Password"));
            briveria.Close();

            if ((string.IsNullOrEmpty(username)) || (string.IsNullOrEmpty(password)))
            {
                return false;
            }

            GlobalVariables.account.Username = username;

            sCrypto = new SymmCrypto(SymmCrypto.SymmProvEnum.Rijndael);
            try
            {
                GlobalVariables.account.Password = sCrypto.Decrypting(password, "<ENCRYPTION_KEY>");
            }
            catch (Exception)
            {
                return false;
            }


            return true;
        }//AccoutExisted()
        #endregion Methods

        /// <summary>
        /// Returns false only for a null array. Otherwise it checks just the first argument,
        /// case-sensitively. For example, { "Upload", "42" } with a stored account gives
        /// State_Upload_With_Account, and { "Sync" } without one gives
        /// State_CMMNS_Sync_Without_Account.
        /// </summary>
        static bool Initial_State(string[] _args)
        {
            if (_args == null)
                return false;

            if (_args.Length == 0)
            {
                Begin_State = States.State_EXE_Sync;
            }
            else
            {
                if (_args[0].Equals("Upload"))
                {
                    if (AccoutExisted())
                        Begin_State = States.State_Upload_With_Account;
                    else
                        Begin_State = States.State_Upload_Without_Account;
                }
                else if (_args[0] == "Sync")
                {
                    if (AccoutExisted())
                        Begin_State = States.State_CMMNS_Sync_With_Account;
                    else
                        Begin_State = States.State_CMMNS_Sync_Without_Account;
                }
            }

            return true;
        }

        /// <summary>
        /// Returns false when the chosen handler does, but Main ignores the result. Sync without an
        /// account and the no-argument mode both open the account form.
        /// </summary>
        static bool Run_by_State(States _state, string[] _args)
        {

            switch (_state)
            {
                case States.State_None:
                    break;
                case States.State_CMMNS_Sync_With_Account:
                    if (!Handle_CMMNS_Sync_With_Account())
                        return false;
					break;

				case States.State_CMMNS_Sync_Without_Account:

					if (!Handle_EXE())
						return false;
					break;
                case States.State_EXE_Sync:
                    if (!Handle_EXE())
                        return false;
                    break;
                case States.State_Upload_With_Account:
                    if (!Handle_Upload_With_Account(_args))
                        return false;
                    break;
                case States.State_Upload_Without_Account:
                    if (!Handle_Upload_Without_Account(_args))
                        return false;
                    break;
            }

            return true;
        }

        /// <summary>
        /// Blocks in the account form's message loop until the form closes.
        /// </summary>
        static bool Handle_EXE()
        {
            string[] args = null;
            System.Windows.Forms.Application.Run(new Form_Account(args));
            return true;
        }

        static void Handle_Upload_Successed()
        {
            Form_Uploading.Close_Window();
        }

        static void Handle_Upload_Failed()
        {
            string _msg = string.Empty;
            ResourceManager rm = null;

            rm = new ResourceManager("RemoteCalendar.Resources.MyResources", Assembly.GetExecutingAssembly());

            _msg = rm.GetString("STRUploadFailed");
            Form_Uploading.Show_MessageBox(_msg);

            rm.ReleaseAllResources();

            Form_Uploading.Close_Window();
        }



        /// <summary>
        /// Runs on the worker thread, using the stored account and the id from the arguments.
        /// Either outcome ends with the dialog being closed, which lets ShowDialog in
        /// Handle_Upload_With_Account return.
        /// </summary>
        static void UploadThread()
        {
            Appointment2Google uploader = new Appointment2Google(GlobalVariables.account.Username, GlobalVariables.account.Password, RC_Header.PRIMARY_CAL_URI, GlobalVariables.Appnt_CEOID);
            // Gives the main thread time to show Form_Uploading, which is created before this
            // thread starts.
            Thread.Sleep(3000);

            if (uploader != null && uploader.Upload(ref Form_Uploading))
            {
                Handle_Upload_Successed();
                return;
            }

            Handle_Upload_Failed();
        }

        static void Show_UI_Msg(string _msg)
        {
            if (Form_Uploading != null)
                Form_Uploading.Invoke_Show_Status(_msg);

        }

        /// <summary>
        /// Drives the dialog text by polling shared flags. It waits for SyncStart, which Upload
        /// sets once its service objects exist, and for SyncingForm_Onload. It then shows the
        /// status at two-second steps, releasing SyncnMutex and then FinishMutex while SyncEnd is
        /// still false. Finally it polls UploadEnd and closes the form.
        /// </summary>
        static void Thread_Upload_Status_UI()
        {
            string _msg = string.Empty;
            ResourceManager rm = null;

            Thread.Sleep(1000);

            while (GlobalVariables.SyncStart != true)
                System.Threading.Thread.Sleep(500);


            while (GlobalVariables.SyncingForm_Onload != true)
                System.Threading.Thread.Sleep(500);

            rm = new ResourceManager("RemoteCalendar.Resources.MyResources", Assembly.GetExecutingAssembly());
            _msg = rm.GetString("STRUploading");
            rm.ReleaseAllResources();
            rm = null;

            Thread.Sleep(2000);
            Show_UI_Msg(_msg + " (" + GlobalVariables.SyncStatus + ")");
            Thread.Sleep(2000);
            if (GlobalVariables.SyncEnd != true)
            {
                Show_UI_Msg(_msg + " (" + GlobalVariables.SyncStatus + ")");

                GlobalVariables.SyncnMutex.ReleaseMutex();

                Thread.Sleep(2000);
                if (GlobalVariables.SyncEnd != true)
                {
                    Show_UI_Msg(_msg + " (" + GlobalVariables.SyncStatus + ")");

                    GlobalVariables.FinishMutex.ReleaseMutex();
                }
            }

			while (GlobalVariables.UploadEnd != true)
				Thread.Sleep(2000);

			Form_Upload_Close();

		}

        /// <summary>
        /// Fewer than two arguments returns false before any window appears. Convert.ToInt32 throws
        /// on a non-numeric id.
        /// </summary>
        static bool Handle_Upload_With_Account(string[] _args)
        {
            ResourceManager rm = null;
            string _msg = string.Empty;

            if (_args.Length < 2)
                return false;

            GlobalVariables.Appnt_CEOID = Convert.ToInt32(_args[1]);

            //Start another thread to handle the interactive with main thread.
            ThreadStart _ThreadStart = new ThreadStart(UploadThread);
            Thread_Algorithm = new Thread(_ThreadStart);

            rm = new ResourceManager("RemoteCalendar.Resources.MyResources", Assembly.GetExecutingAssembly());
            _msg = rm.GetString("STRUploading");
            rm.ReleaseAllResources();

            // The form must exist before Start because UploadThread passes it to Upload.
            // ShowDialog blocks here until the worker closes the dialog.
            Form_Uploading = new Form_Synching(_msg);
            Thread_Algorithm.Start();
            Form_Uploading.ShowDialog();
            Form_Uploading.Dispose();

            Terminal_Program();

            return true;
        }



        static bool Handle_Upload_Without_Account(string[] _args)
        {
            System.Windows.Forms.Application.Run(new Form_Account(_args));
            Terminal_Program();
            return true;
        }

        static bool Handle_CMMNS_Sync_With_Account()
        {
            Algorithm_Sync();

            return true;

        }

	    /// <summary>
	    /// Reads the sync direction and conflict rule from the settings key. If the key or either
	    /// value is missing, it returns without syncing. Only a successful SyncNow writes
	    /// LastUpdate, as the current local time in year/month/day hour:minute form.
	    /// </summary>
	    static void Algorithm_Sync()
		{
			ConflictHandle _cfhdl = ConflictHandle.Local2Remote;
			SyncDirection _snydir = SyncDirection.BiDirection;
			Microsoft.Win32.RegistryKey briveria = null;
			RemoteCalendar.BRIVERIAGoogle.GoogleAccount googleAccount = null;
			SyncAlgorithm _sync_algorithm = null;
			string _last_update = string.Empty;

			googleAccount = new RemoteCalendar.BRIVERIAGoogle.GoogleAccount(GlobalVariables.account.Username, GlobalVariables.account.Password);

			briveria = RegistryFunctions.Open_SubKey(RC_Header.RC_REG_ROOT, RC_Header.RC_SETTING_DIR);
			if (briveria == null)
				return;

			if (briveria.GetValue("Direction") == null)
			{
				briveria.Close();
				return;
			}

			_snydir = (SyncDirection)briveria.GetValue("Direction");

			if (briveria.GetValue("Conflict") == null)
			{
				briveria.Close();
				return;
			}

			_cfhdl = (ConflictHandle)briveria.GetValue("Conflict");

			briveria.Close();

			_sync_algorithm = new SyncAlgorithm(googleAccount, _cfhdl, _snydir);

			if (!_sync_algorithm.Initial())
			{
			}
			else if (_sync_algorithm.SyncNow())
			{
				_last_update = System.DateTime.Now.ToString("yyyy/MM/dd HH:mm");
				CommonFunctions.Write_Registry(RC_Header.RC_REG_ROOT, RC_Header.RC_SETTING_DIR, "LastUpdate", _last_update);
			}

			if (_sync_algorithm != null)
				_sync_algorithm.Dispose();
		}

	    static void Form_Upload_Close()
		{
			if (Form_Uploading != null)
			{
				Form_Uploading.Invoke_Close();
			}
		}

       /// <summary>
       /// Clears both fields after disposing or aborting, so a second call does nothing.
       /// </summary>
       static bool Terminal_Program()
        {
            if(Form_Uploading!= null)
            {
                Form_Uploading.Dispose();
                Form_Uploading = null;
            }
            
            if(Thread_Algorithm != null)
            {
                Thread_Algorithm.Abort();
                Thread_Algorithm = null;
            }

            return true;

        }

        static void Main(string[] _args)
        {
            FileStream fs = null;

            try
            {
                // File.Create opens the file without sharing, so a second run that tries while
                // this stream is open gets an exception and exits. The stream stays open until the
                // finally block.
                fs = File.Create("68263C74-96D0-4867-97C0-9722AD772734");
            }

            catch (Exception)
            {
                return;
            }

            Initial_State(_args);

            try
            {
                // Only OutOfMemoryException is caught here; any other exception from a handler
                // ends the program after the finally block closes the file.
                Run_by_State(Begin_State, _args);
            }

            catch (OutOfMemoryException _ex)
            {
                Console.WriteLine(_ex.Message.ToString());
            }
            finally
            {
                if (fs != null)
                    fs.Close();
            }
        }
    }
}
