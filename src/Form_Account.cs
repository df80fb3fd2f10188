/*
 * Collects a Google Calendar username and password, keeps them in the registry with the password
 * encrypted, and starts either an upload of one appointment or a full calendar sync. The
 * constructor parses the command line into Begin_State, loads localized texts and images, makes
 * sure the registry keys and default values exist, then fills the text boxes from the registry.
 * Pressing the left menu item saves the account, copies it into GlobalVariables.account and starts
 * two threads. One runs the upload or sync work, and the other shows the status form modally. The
 * worker polls until the status form reports it has loaded, does its work, then posts a result
 * handler to this form's thread with BeginInvoke. That handler closes the status window, joins its
 * thread and closes this form, and closing saves the settings once more.
 */
using System;
using System.Data;
using System.Drawing;
using System.Reflection;
using System.Resources;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows.Forms;
using Microsoft.Win32;
using RemoteCalendar.BRIVERIAGoogle;

using BRIVERIAOutlook = RemoteCalendar.BRIVERIAOutlook;


namespace RemoteCalendar
{
	public class Form_Account : Form
	{
		private enum Direction
		{
			Vertical,
			Horizontal
		}

		/// <summary>
		/// Chooses what the left menu item starts and what it is labeled; the click handler resets
		/// it to State_None when it starts work, so a later press only saves settings.
		/// </summary>
		public enum States
		{
			State_None,
			State_Upload,
			State_Sync
		};

		/// <summary>
		/// Static, so any thread can read or set it through Status_Message without holding a form
		/// reference.
		/// </summary>
		private static string sync_status_message = string.Empty;
		/// <summary>
		/// Public and static: Initial_State sets it, InitializeControlValue reads it for the menu
		/// label, and the left menu click reads it and then clears it.
		/// </summary>
		public static States begin_state = States.State_None;

		/// <summary>
		/// Store the menu event handlers
		/// </summary>
		private MenuItem menuitem_LSK;
		private MenuItem menuitem_option;
		private MenuItem RSK_Setting;
		private MenuItem RSK_About;

		public MainMenu menu_entry;
		#region Declare Window Controller
		private PictureBox pic_google_logo;
		private Label lbl_LastUpdated;
		private Label lbl_username;
		private Label lbl_password;
		private Label lbl_setupaccount;
		private TextBox txtUsername;
		private TextBox txtPassword;
		#endregion

		/// <summary>
		/// Route for settings
		/// </summary>
		private static Form_Settings settings_form = null;
		private static Form_About about_form = null;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		/// <summary>
		/// Appointment number taken from args[1] in upload mode; the click handler copies it to
		/// GlobalVariables.Appnt_CEOID before the upload thread starts.
		/// </summary>
		private int ceoid;

		private int index;

		private Image Account_Img_P;
		private Image Account_Img_L;
        
        /// <summary>
        /// Created on the status thread, filled with progress by the worker thread through a ref
        /// argument, and closed by the result handlers on this form's thread, so three threads
        /// share this one static reference.
        /// </summary>
        public static Form_Synching Syncing_Form;

		private Thread thread_sync;
		private Thread thread_upload;
		/// <summary>
		/// Terminal joins this thread, so the form is closed only after the status window's
		/// ShowDialog has returned.
		/// </summary>
		private Thread thread_status_ui;

		/// <summary>
		/// The order matters: index 2, the settings directory, is the key that the registry check,
		/// Load_Settings and Save_Settings open.
		/// </summary>
		public String[] pathes = { RC_Header.ODM_DIR, RC_Header.RC_DIR, RC_Header.RC_SETTING_DIR };
		private UIResolution resolutioin = UIResolution.R240_320;

		/// <summary>
		/// Initial_State runs before InitializeUI because the menu label depends on Begin_State.
		/// The registry check runs before Load_Settings, which reads the defaults it writes, and if
		/// the check fails neither the account nor the log flag is loaded. The menu starts disabled
		/// because the boxes are still empty; assigning loaded text in Load_Settings raises
		/// TextChanged, which enables it again.
		/// </summary>
		public Form_Account( String[] args )
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
			Initial_State( args );
			InitializeUI();
			if( !Check_Neccessary_Registry() )
				return;
			Load_Settings();
			Set_Log_Setting();
			
		}

		/// <summary>
		/// Localized prefix set in InitializeControlValue; Load_Settings joins it to the stored
		/// date with a colon.
		/// </summary>
		private string lastupdate = string.Empty;
		private string SyncingwithGoogle = string.Empty;
		private string UploadingwithGoogle = string.Empty;

		public int CeoID
		{
			get
			{
				return ceoid;
			}
			set
			{
				ceoid = value;
			}
		}

        

		public static string Status_Message
		{
			get
			{
				return sync_status_message;
			}
			set
			{
				sync_status_message = value;
			}
		}

		public static States Begin_State
		{
			get
			{
				return begin_state;
			}
			set
			{
				begin_state = value;
			}
		}

		public int Index
		{
			get
			{
				return index;
			}
			set
			{
				index = value;
			}
		}

		private UIResolution Resolution
		{
			get
			{
				return resolutioin;
			}
			set
			{
				resolutioin = value;
			}
		}

		#region Clean up any resources being used.
		/// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
		protected override void Dispose( bool disposing )
		{
			if( disposing && ( components != null ) )
			{
				components.Dispose();
			}
			base.Dispose( disposing );
		}
		#endregion

		#region Windows Form Designer generated code
		/// <summary>
		/// Lays the form out for a 240 by 268 client area. InitializeControlValue later replaces
		/// the English texts with resource strings, and the Resize handler replaces the sizes with
		/// a layout for the actual screen. Only the _1 text handlers are attached here.
		/// </summary>
		private void InitializeComponent()
		{
			this.menuitem_LSK = new System.Windows.Forms.MenuItem();
			this.menuitem_option = new System.Windows.Forms.MenuItem();
			this.RSK_Setting = new System.Windows.Forms.MenuItem();
			this.RSK_About = new System.Windows.Forms.MenuItem();
			this.menu_entry = new System.Windows.Forms.MainMenu();
			this.pic_google_logo = new System.Windows.Forms.PictureBox();
			this.lbl_LastUpdated = new System.Windows.Forms.Label();
			this.lbl_username = new System.Windows.Forms.Label();
			this.lbl_password = new System.Windows.Forms.Label();
			this.lbl_setupaccount = new System.Windows.Forms.Label();
			this.txtUsername = new System.Windows.Forms.TextBox();
			this.txtPassword = new System.Windows.Forms.TextBox();
			this.SuspendLayout();
			// 
			// menuitem_LSK
			// 
			this.menuitem_LSK.Text = "Sync";
			this.menuitem_LSK.Click += new System.EventHandler(this.Form_Account_LSK_Click);
			// 
			// menuitem_option
			// 
			this.menuitem_option.MenuItems.Add(this.RSK_Setting);
			this.menuitem_option.MenuItems.Add(this.RSK_About);
			this.menuitem_option.Text = "Option";
			// 
			// RSK_Setting
			// 
			this.RSK_Setting.Text = "Setting";
			this.RSK_Setting.Click += new System.EventHandler(this.RSK_Setting_Click);
			// 
			// RSK_About
			// 
			this.RSK_About.Text = "About";
			this.RSK_About.Click += new System.EventHandler(this.RSK_About_Click);
			// 
			// menu_entry
			// 
			this.menu_entry.MenuItems.Add(this.menuitem_LSK);
			this.menu_entry.MenuItems.Add(this.menuitem_option);
			// 
			// pic_google_logo
			// 
			this.pic_google_logo.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
						| System.Windows.Forms.AnchorStyles.Right)));
			this.pic_google_logo.Location = new System.Drawing.Point(0, 141);
			this.pic_google_logo.Name = "pic_google_logo";
			this.pic_google_logo.Size = new System.Drawing.Size(240, 128);
			// 
			// lbl_LastUpdated
			// 
			this.lbl_LastUpdated.Anchor = System.Windows.Forms.AnchorStyles.None;
			this.lbl_LastUpdated.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(62)))), ((int)(((byte)(62)))), ((int)(((byte)(61)))));
			this.lbl_LastUpdated.ForeColor = System.Drawing.Color.Silver;
			this.lbl_LastUpdated.Location = new System.Drawing.Point(0, 123);
			this.lbl_LastUpdated.Name = "lbl_LastUpdated";
			this.lbl_LastUpdated.Size = new System.Drawing.Size(237, 15);
			this.lbl_LastUpdated.Text = "Last Updated: 2008/01/12 22:00";
			this.lbl_LastUpdated.TextAlign = System.Drawing.ContentAlignment.TopCenter;
			// 
			// lbl_username
			// 
			this.lbl_username.Anchor = System.Windows.Forms.AnchorStyles.None;
			this.lbl_username.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(62)))), ((int)(((byte)(62)))), ((int)(((byte)(61)))));
			this.lbl_username.ForeColor = System.Drawing.Color.Silver;
			this.lbl_username.Location = new System.Drawing.Point(12, 40);
			this.lbl_username.Name = "lbl_username";
			this.lbl_username.Size = new System.Drawing.Size(216, 15);
			this.lbl_username.Text = "Username";
			// 
			// lbl_password
			// 
			this.lbl_password.Anchor = System.Windows.Forms.AnchorStyles.None;
			this.lbl_password.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(62)))), ((int)(((byte)(62)))), ((int)(((byte)(61)))));
			this.lbl_password.ForeColor = System.Drawing.Color.Silver;
			this.lbl_password.Location = new System.Drawing.Point(12, 81);
			this.lbl_password.Name = "lbl_password";
			this.lbl_password.Size = new System.Drawing.Size(216, 15);
			this.lbl_password.Text = "Password";
			// 
			// lbl_setupaccount
			// 
			this.lbl_setupaccount.Anchor = System.Windows.Forms.AnchorStyles.None;
			this.lbl_setupaccount.ForeColor = System.Drawing.Color.Silver;
			this.lbl_setupaccount.Location = new System.Drawing.Point(12, 0);
			this.lbl_setupaccount.Name = "lbl_setupaccount";
			this.lbl_setupaccount.Size = new System.Drawing.Size(216, 39);
			this.lbl_setupaccount.Text = "Please set up Google Calendar account";
			this.lbl_setupaccount.TextAlign = System.Drawing.ContentAlignment.TopCenter;
			// 
			// txtUsername
			// 
			this.txtUsername.Anchor = System.Windows.Forms.AnchorStyles.None;
			this.txtUsername.BackColor = System.Drawing.Color.White;
			this.txtUsername.ForeColor = System.Drawing.Color.Black;
			this.txtUsername.Location = new System.Drawing.Point(12, 57);
			this.txtUsername.MaxLength = 40;
			this.txtUsername.Name = "txtUsername";
			this.txtUsername.Size = new System.Drawing.Size(216, 23);
			this.txtUsername.TabIndex = 17;
			this.txtUsername.TextChanged += new System.EventHandler(this.txtUsername_TextChanged_1);
			// 
			// txtPassword
			// 
			this.txtPassword.Anchor = System.Windows.Forms.AnchorStyles.None;
			this.txtPassword.Location = new System.Drawing.Point(12, 99);
			this.txtPassword.MaxLength = 20;
			this.txtPassword.Name = "txtPassword";
			this.txtPassword.PasswordChar = '*';
			this.txtPassword.Size = new System.Drawing.Size(216, 23);
			this.txtPassword.TabIndex = 18;
			this.txtPassword.TextChanged += new System.EventHandler(this.txtPassword_TextChanged_1);
			// 
			// Form_Account
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			this.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(62)))), ((int)(((byte)(62)))), ((int)(((byte)(61)))));
			this.ClientSize = new System.Drawing.Size(240, 268);
			this.Controls.Add(this.lbl_LastUpdated);
			this.Controls.Add(this.lbl_username);
			this.Controls.Add(this.lbl_password);
			this.Controls.Add(this.lbl_setupaccount);
			this.Controls.Add(this.txtUsername);
			this.Controls.Add(this.txtPassword);
			this.Controls.Add(this.pic_google_logo);
			this.KeyPreview = true;
			this.Menu = this.menu_entry;
			this.MinimizeBox = false;
			this.Name = "Form_Account";
			this.Text = "Remote Calendar";
			this.Closed += new System.EventHandler(this.Form_Account_Closed);
			this.Resize += new System.EventHandler(this.form_entry_Resize);
			this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// This method do verify the necessary for registry thord s/w.
		/// </summary>
		private bool Check_Neccessary_Registry()
		{
			// Returns false if a missing subkey cannot be created or if the settings key cannot be
			// reopened; otherwise every key and value the form reads later exists.
			RegistryKey subkey = null;

			// Each of the three paths is opened and, if absent, created; each handle is closed
			// right away because the loop only needs the keys to exist.
			for( int i = 0; i < pathes.Length; i++ )
			{
				subkey = RegistryFunctions.Open_SubKey( RC_Header.RC_REG_ROOT, pathes[i] );

				if( subkey == null )
				{
					if( null == ( subkey = RegistryFunctions.Creat_SubKey( RC_Header.RC_REG_ROOT, pathes[i] ) ) )
					{
						return false;
					}
					subkey.Close();
				}
				else
				{
					subkey.Close();
				}
				subkey = null;
			}

			RegistryKey basekey = null;
			basekey = RegistryFunctions.Open_SubKey( RC_Header.RC_REG_ROOT, pathes[2] );

			if( basekey == null )
				return false;

			// A default is written only where a value is absent, so a stored account or date is
			// never overwritten here.
			if( ( null == basekey.GetValue( "Username" ) ) )
				basekey.SetValue( "Username", RC_Header.DEFAULT_USERNAME );

			if( ( null == basekey.GetValue( "Password" ) ) )
				basekey.SetValue( "Password", RC_Header.DEFAULT_PASSWORD );

			if( ( null == basekey.GetValue( "LastUpdate" ) ) )
				basekey.SetValue( "LastUpdate", RC_Header.DEFAULT_LASTUPDATE );

			// Flush writes the new defaults to the store before the key is closed.
			basekey.Flush();
			basekey.Close();

			return true;
		}

		/// <summary>
		/// This method do load the option value from registry.
		/// </summary>
		private bool Load_Settings()
		{
			// Reads the username, the stored password and the last update date into the form and
			// GlobalVariables. It returns false without touching the controls if the settings key
			// cannot be opened.
			object obj = null;
			RegistryKey basekey = null;

			basekey = RegistryFunctions.Open_SubKey( RC_Header.RC_REG_ROOT, pathes[2] );

			if( basekey == null )
				return false;

			// A value that is not a string, such as a DWORD written by another tool, shows as an
			// empty username.
			obj = basekey.GetValue( "Username" );

			//Load user name from registry.
			txtUsername.Text = ( obj is string ) ? (string)obj : "";

			//Loadpassword from registry.
			obj = basekey.GetValue( "Password" );

			// An empty stored password is passed through without decryption, matching how
			// Save_Settings stores an empty box.
			SymmCrypto sc;
			//to prevent the crash
			if (!obj.Equals(""))
			{
				sc = new SymmCrypto(SymmCrypto.SymmProvEnum.Rijndael);
				try
				{
					// This key string must be the same one Save_Settings encrypts with. A value
					// that fails to decrypt becomes an empty password, which keeps the Sync item
					// disabled until the user types a password again.
					obj = sc.Decrypting((string)obj, "<ENCRYPTION_KEY>");
				}
				//the obj maybe has no crypto string.
				catch (Exception)
				{
					obj = string.Empty;
				}
			}
			txtPassword.Text = ( obj is string ) ? (string)obj : "";

			//Load recently modification date and time.
			obj = basekey.GetValue( "LastUpdate" );
			// Shared through GlobalVariables so other forms can show the same date.
			GlobalVariables.LastUpdatedDate = ( obj is string ) ? (string)obj : "";
			// For a prefix "Last Updated" and a stored "yyyy/MM/dd HH:mm" string, the label reads
			// the prefix, a colon with no space, and then the date.
			lbl_LastUpdated.Text = lastupdate + ":" + GlobalVariables.LastUpdatedDate;

			basekey.Close();
			return true;
		}

		/// <summary>
		/// This method clears the links of the local appointments to the remote calendar.
		/// </summary>
		private bool Remove_Properties_of_Calendars()
		{
			// Opens a Pocket Outlook session and clears the link property on every appointment
			// that carries it, so the next sync treats them as unlinked. The session is disposed
			// on both return paths that follow its creation.
			BRIVERIAOutlook.OutlookAppointments appointments = null;
			Microsoft.WindowsMobile.PocketOutlook.OutlookSession session = null;

			session = new Microsoft.WindowsMobile.PocketOutlook.OutlookSession();

			if( session == null )
				return false;

			appointments = new BRIVERIAOutlook.OutlookAppointments( session.Appointments.Items, true );

			if( appointments == null )
			{
				session.Dispose();
				return false;
			}

			for( int i = 0; i < appointments.Count; i++ )
			{
				// Only items that already carry the property are touched. Items without it are
				// left as they are.
				// A null GCalID is what the sync reads as not linked; Update saves the change.
				if( appointments[i].Properties.Contains( RC_Header.ADDED_APNT_PROPERTY_NAME ) )
				{
					appointments[i].Properties[RC_Header.ADDED_APNT_PROPERTY_NAME] = null;
					appointments[i].Update();
				}
			}

			// The wrapper is cleared before the session that owns the items is disposed.
			appointments.Clear();
			session.Dispose();
			return true;
		}

		private bool Remove_Database_File()
		{
			return true;
		}

		/// <summary>
		/// This method do save the account to registry.
		/// </summary>
		private bool Save_Settings()
		{
			// Writes the entered username and the encrypted password to the settings key. When the
			// username differs from the stored one, the appointment links and the appointments
			// database are cleared first. It runs on the menu click and again in OnClosing. In the
			// second call the stored name already matches, so the clearing happens once per
			// change. For example, stored "a" and typed "b" clears on the first call and writes
			// "b", and the closing call then finds "b" equal to "b".
			RegistryKey basekey = null;
			string username = string.Empty;
			string password = string.Empty;
			string oldusername = string.Empty;

			basekey = RegistryFunctions.Open_SubKey( RC_Header.RC_REG_ROOT, pathes[2] );

			if( basekey == null )
				return false;

			username = txtUsername.Text;
			// An absent or non-string value reads as an empty string. It differs from any
			// non-empty username, so a first account also triggers the clearing.
			oldusername = basekey.GetValue( "Username", oldusername ) as string ?? string.Empty;

			//The links belong to the previous account.
			if( !oldusername.Equals( username ) )
			{
				Remove_Properties_of_Calendars();
				BRIVERIAOutlook.Appointments_Database.Clean_All();
			}
			basekey.SetValue( "Username", username );

			// An empty box is saved as an empty string, which Load_Settings skips decrypting.
			if( !string.IsNullOrEmpty( txtPassword.Text ) )
			{
				SymmCrypto sc = null;
				password = txtPassword.Text;
				sc = new SymmCrypto( SymmCrypto.SymmProvEnum.Rijndael );
				// Uses the same provider and key string as the decryption in Load_Settings.
				password = sc.Encrypting( password, "<ENCRYPTION_KEY>" );
				basekey.SetValue( "Password", password );
			}
			else
			{
				basekey.SetValue( "Password", "" );
			}

			basekey.Close();
			return true;
		}

		/// <summary>
		/// This method do initial the value for other controller.
		/// </summary>
		private bool InitializeControlValue()
		{
			//Set button enable or disable
			Initial_MenuBar_Enability();

			// Strings come from the MyResources table embedded in this assembly, looked up for the
			// current UI culture.
			ResourceManager rm = new ResourceManager( "RemoteCalendar.Resources.MyResources", System.Reflection.Assembly.GetExecutingAssembly() );

			// This reads Begin_State, so Initial_State must already have run.
			if( Begin_State == States.State_Upload )
				menuitem_LSK.Text = rm.GetString( "STRUpload" );
			else
				menuitem_LSK.Text = rm.GetString( "STRSync" );

			menuitem_option.Text = rm.GetString( "STROption" );

			RSK_Setting.Text = rm.GetString( "STRSetting" );

			RSK_About.Text = rm.GetString( "STRAbout" );

			lbl_setupaccount.Text = rm.GetString( "STRSetUpAccount" );
			lbl_password.Text = rm.GetString( "STRPassword" );
			lbl_username.Text = rm.GetString( "STRUserName" );
			// These three texts are kept for later: the prefix for Load_Settings and the two
			// status captions for the status form.
			lastupdate = rm.GetString( "STRLastUpdated" );
			SyncingwithGoogle = rm.GetString( "STRSynchronizing" );
			UploadingwithGoogle = rm.GetString( "STRUploading" );
			// A placeholder until Load_Settings adds the stored date.
			lbl_LastUpdated.Text = lastupdate;
			this.Text = rm.GetString( "STRRemoteCalendar" );
			rm.ReleaseAllResources();
			rm = null;
			

			// The landscape (L) and portrait (P) images are loaded from fixed device paths. The
			// theme methods pick one for the logo box, and Form_Account_Closed disposes both.
			Account_Img_L = new Bitmap( @"\Windows\rc_l_icon_index.png" );
			Account_Img_P = new Bitmap( @"\Windows\rc_p_icon_index.png" );
			
			return true;
		}

		private bool InitializeUI()
		{
			InitializeControlValue();
			return true;
		}

		#region functions for synchronization between caledar and outlook object through selecting options
		/// <summary>
		/// This method checks if the Account is exist   
		/// </summary>
		private bool AccountExisted()
		{
			// Returns true only when both boxes hold at least one character.
			String password = txtPassword.Text;
			String username = txtUsername.Text;
			if( password == null || string.IsNullOrEmpty( password ) || username == null || string.IsNullOrEmpty( username ) )
				return  false ;
            
			return true;
		}

		/// <summary>
		/// Null args select sync. With "Sync" first the result is also sync. With "Upload" first it
		/// selects upload and reads the appointment number from args[1], which must be a decimal
		/// integer string for Convert.ToInt32. Example: {"Upload", "42"} gives State_Upload and
		/// CeoID 42. Any other first word leaves State_None.
		/// </summary>
		private bool Initial_State( String[] args )
		{
			//Clear the states
			Begin_State = States.State_None;

			//Parse the initial state
			if( args == null )
				Begin_State = States.State_Sync;
			else if( args[0] == "Sync" )
				Begin_State = States.State_Sync;
			else if( args[0] == "Upload" )
			{
				Begin_State = States.State_Upload;
				CeoID = Convert.ToInt32( args[1] );
			}

			return true;
		}
		#endregion

		//Init the LSK
		private bool Initial_MenuBar_Enability()
		{
			String password = txtPassword.Text;
			String username = txtUsername.Text;

			if( string.IsNullOrEmpty( username ) || string.IsNullOrEmpty( password ) )
			{
				menuitem_LSK.Enabled = false;
			}
			else
			{
				menuitem_LSK.Enabled = true;
			}
			return true;
		}

		/// <summary>
		/// This method reads the setting about whether flag for log
		/// </summary>
		private bool Set_Log_Setting()
		{
			// Reads the log flag from RC_DIR under LocalMachine rather than RC_REG_ROOT. Only the
			// value 1 turns logging on; 0, 2 or any other number turns it off.
			RegistryKey basekey = RegistryFunctions.Open_SubKey( Registry.LocalMachine, RC_Header.RC_DIR );

			if( basekey == null )
				return false;

			// The cast needs a DWORD value, and RC_Header.DEFAULT_LOG must be an int as well, or
			// it throws InvalidCastException.
			int logflag = (int)basekey.GetValue( "Log", RC_Header.DEFAULT_LOG );

			if( logflag == 1 )
				CommonFunctions.Log_Flag = true;
			else
				CommonFunctions.Log_Flag = false;

			basekey.Close();

			return true;
		}

		/// <summary>
		/// This method will initial the UI of any resolution from 240 * 320 to 800 * 480
		/// </summary>

		private bool GetResolution( ref UIResolution _resolution )
		{
			// Matches the primary screen's exact pixel size against seven layouts; any other size,
			// such as 480 by 272, yields Undefine. It returns true in every branch.
			if( Screen.PrimaryScreen.Bounds.Width.Equals( 240 ) && Screen.PrimaryScreen.Bounds.Height.Equals( 320 ) )
			{
				_resolution = UIResolution.R240_320;

			}
			else if( Screen.PrimaryScreen.Bounds.Width.Equals( 320 ) && Screen.PrimaryScreen.Bounds.Height.Equals( 240 ) )
			{
				_resolution = UIResolution.R320_240;

			}
			else if( Screen.PrimaryScreen.Bounds.Width.Equals( 320 ) && Screen.PrimaryScreen.Bounds.Height.Equals( 320 ) )
			{
				_resolution = UIResolution.R320_320;

			}
			else if( Screen.PrimaryScreen.Bounds.Width.Equals( 480 ) && Screen.PrimaryScreen.Bounds.Height.Equals( 640 ) )
			{
				_resolution = UIResolution.R480_640;

			}
			else if( Screen.PrimaryScreen.Bounds.Width.Equals( 640 ) && Screen.PrimaryScreen.Bounds.Height.Equals( 480 ) )
			{
				_resolution = UIResolution.R640_480;

			}
			else if( Screen.PrimaryScreen.Bounds.Width.Equals( 480 ) && Screen.PrimaryScreen.Bounds.Height.Equals( 800 ) )
			{
				_resolution = UIResolution.R480_800;

			}
			else if( Screen.PrimaryScreen.Bounds.Width.Equals( 800 ) && Screen.PrimaryScreen.Bounds.Height.Equals( 480 ) )
			{
				_resolution = UIResolution.R800_480;

			}
			else
			{
				_resolution = UIResolution.Undefine;
			}
			return true;

		}

		/// <summary>
		/// Fixed portrait layout for 240 by 320: fields stacked from y 8 down to the date at y 124,
		/// with the portrait image filling the lower 130 pixels from y 143.
		/// </summary>
		private void Theme_240_320()
		{
			lbl_setupaccount.Size = new System.Drawing.Size( 216, 30 );
			lbl_setupaccount.Location = new System.Drawing.Point( 12, 8 );
			lbl_username.Size = new System.Drawing.Size( 216, 15 );
			lbl_username.Location = new System.Drawing.Point( 12, 40 );
			txtUsername.Size = new System.Drawing.Size( 216, 21 );
			txtUsername.Location = new System.Drawing.Point( 12, 57 );
			lbl_password.Size = new System.Drawing.Size( 216, 15 );
			lbl_password.Location = new System.Drawing.Point( 12, 82 );
			txtPassword.Size = new System.Drawing.Size( 216, 21 );
			txtPassword.Location = new System.Drawing.Point( 12, 99 );
			lbl_LastUpdated.Size = new System.Drawing.Size( 240, 15 );
			lbl_LastUpdated.Location = new System.Drawing.Point( 0, 124 );
			pic_google_logo.Image = Account_Img_P;
			pic_google_logo.Size = new System.Drawing.Size( 240, 130 );
			pic_google_logo.Location = new System.Drawing.Point( 0, 143 );
		}

		/// <summary>
		/// Landscape 320 by 240 uses the wide image in a 50-pixel strip at y 140 below the fields.
		/// </summary>
		private void Theme_320_240()
		{
			lbl_setupaccount.Size = new System.Drawing.Size( 296, 26 );
			lbl_setupaccount.Location = new System.Drawing.Point( 12, 6 );
			lbl_username.Size = new System.Drawing.Size( 296, 15 );
			lbl_username.Location = new System.Drawing.Point( 12, 33 );
			txtUsername.Size = new System.Drawing.Size( 296, 21 );
			txtUsername.Location = new System.Drawing.Point( 12, 50 );
			lbl_password.Size = new System.Drawing.Size( 296, 15 );
			lbl_password.Location = new System.Drawing.Point( 12, 75 );
			txtPassword.Size = new System.Drawing.Size( 296, 21 );
			txtPassword.Location = new System.Drawing.Point( 12, 92 );
			lbl_LastUpdated.Size = new System.Drawing.Size( 296, 15 );
			lbl_LastUpdated.Location = new System.Drawing.Point( 12, 117 );
			pic_google_logo.Image = Account_Img_L;
			pic_google_logo.Size = new System.Drawing.Size( 320, 50 );
			pic_google_logo.Location = new System.Drawing.Point( 0, 140 );
		}

		private void Theme_320_320()
		{
			lbl_setupaccount.Size = new System.Drawing.Size( 296, 39 );
			lbl_setupaccount.Location = new System.Drawing.Point( 12, 0 );
			lbl_username.Size = new System.Drawing.Size( 296, 18 );
			lbl_username.Location = new System.Drawing.Point( 12, 40 );
			txtUsername.Size = new System.Drawing.Size( 296, 20 );
			txtUsername.Location = new System.Drawing.Point( 12, 61 );
			lbl_password.Size = new System.Drawing.Size( 296, 18 );
			lbl_password.Location = new System.Drawing.Point( 12, 84 );
			txtPassword.Size = new System.Drawing.Size( 296, 20 );
			txtPassword.Location = new System.Drawing.Point( 12, 105 );
			lbl_LastUpdated.Size = new System.Drawing.Size( 320, 18 );
			lbl_LastUpdated.Location = new System.Drawing.Point( 0, 128 );
			pic_google_logo.Image = Account_Img_P;
			pic_google_logo.Size = new System.Drawing.Size( 320, 115 );
			pic_google_logo.Location = new System.Drawing.Point( 0, 149 );
		}

		/// <summary>
		/// The 480 by 640 layout has 32-pixel rows spaced 35 pixels apart, from 78 to 218, with the
		/// logo below them from y 253.
		/// </summary>
		private void Theme_480_640()
		{
			lbl_setupaccount.Size = new System.Drawing.Size( 432, 78 );
			lbl_setupaccount.Location = new System.Drawing.Point( 24, 0 );
			lbl_username.Size = new System.Drawing.Size( 432, 32 );
			lbl_username.Location = new System.Drawing.Point( 24, 78 );
			txtUsername.Size = new System.Drawing.Size( 432, 32 );
			txtUsername.Location = new System.Drawing.Point( 24, 113 );
			lbl_password.Size = new System.Drawing.Size( 432, 32 );
			lbl_password.Location = new System.Drawing.Point( 24, 148 );
			txtPassword.Size = new System.Drawing.Size( 432, 32 );
			txtPassword.Location = new System.Drawing.Point( 24, 183 );
			lbl_LastUpdated.Size = new System.Drawing.Size( 480, 32 );
			lbl_LastUpdated.Location = new System.Drawing.Point( 0, 218 );
			pic_google_logo.Image = Account_Img_P;
			pic_google_logo.Size = new System.Drawing.Size( 480, 260 );
			pic_google_logo.Location = new System.Drawing.Point( 0, 253 );
		}

		private void Theme_640_480()
		{
			lbl_setupaccount.Size = new System.Drawing.Size( 592, 52 );
			lbl_setupaccount.Location = new System.Drawing.Point( 24, 0 );
			lbl_username.Size = new System.Drawing.Size( 592, 32 );
			lbl_username.Location = new System.Drawing.Point( 24, 52 );
			txtUsername.Size = new System.Drawing.Size( 592, 32 );
			txtUsername.Location = new System.Drawing.Point( 24, 87 );
			lbl_password.Size = new System.Drawing.Size( 592, 32 );
			lbl_password.Location = new System.Drawing.Point( 24, 122 );
			txtPassword.Size = new System.Drawing.Size( 592, 32 );
			txtPassword.Location = new System.Drawing.Point( 24, 157 );
			lbl_LastUpdated.Size = new System.Drawing.Size( 480, 32 );
			lbl_LastUpdated.Location = new System.Drawing.Point( 0, 192 );
			pic_google_logo.Image = Account_Img_L;
			pic_google_logo.Size = new System.Drawing.Size( 640, 120 );
			pic_google_logo.Location = new System.Drawing.Point( 0, 228 );
		}

		private void Theme_480_800()
		{
			lbl_setupaccount.Size = new System.Drawing.Size( 456, 58 );
			lbl_setupaccount.Location = new System.Drawing.Point( 12, 60 );
			lbl_username.Size = new System.Drawing.Size( 456, 32 );
			lbl_username.Location = new System.Drawing.Point( 12, 118 );
			txtUsername.Size = new System.Drawing.Size( 456, 32 );
			txtUsername.Location = new System.Drawing.Point( 12, 149 );
			lbl_password.Size = new System.Drawing.Size( 456, 32 );
			lbl_password.Location = new System.Drawing.Point( 12, 222 );
			txtPassword.Size = new System.Drawing.Size( 456, 32 );
			txtPassword.Location = new System.Drawing.Point( 12, 250 );
			lbl_LastUpdated.Size = new System.Drawing.Size( 480, 32 );
			lbl_LastUpdated.Location = new System.Drawing.Point( 0, 360 );
			pic_google_logo.Image = Account_Img_P;
			pic_google_logo.Size = new System.Drawing.Size( 480, 304 );
			pic_google_logo.Location = new System.Drawing.Point( 0, 393 );
		}

		/// <summary>
		/// Side-by-side layout for 800 by 480: the logo box starts at x 513 and is 287 wide, so it
		/// ends exactly at the 800-pixel edge, while the fields stay in the left 480 pixels.
		/// </summary>
		private void Theme_800_480()
		{
			lbl_setupaccount.Size = new System.Drawing.Size( 463, 58 );
			lbl_setupaccount.Location = new System.Drawing.Point( 169, 24 );
			lbl_username.Size = new System.Drawing.Size( 250, 32 );
			lbl_username.Location = new System.Drawing.Point( 17, 96 );
			txtUsername.Size = new System.Drawing.Size( 463, 32 );
			txtUsername.Location = new System.Drawing.Point( 17, 127 );
			lbl_password.Size = new System.Drawing.Size( 463, 32 );
			lbl_password.Location = new System.Drawing.Point( 17, 200 );
			txtPassword.Size = new System.Drawing.Size( 463, 32 );
			txtPassword.Location = new System.Drawing.Point( 17, 228 );
			lbl_LastUpdated.Size = new System.Drawing.Size( 463, 32 );
			lbl_LastUpdated.Location = new System.Drawing.Point( 169, 333 );
			pic_google_logo.Image = Account_Img_L;
			pic_google_logo.Size = new System.Drawing.Size( 287, 376 );
			pic_google_logo.Location = new System.Drawing.Point( 513, 2 );
		}

        
		#region Handle the self-upload output messages
		/// <summary>
		/// Handle uploading status messages
		/// </summary>
		private void Show_UI_Msg( string msg )
		{
			// Needs Syncing_Form to have been created by the status thread.
			Syncing_Form.Show_Status( msg );
		}

		/// <summary>
		/// Serverce the message if the uploding process has finished successfully
		/// </summary>
		private void Handle_Upload_Successed()
		{			
			// Runs on this form's thread, posted by UploadThread with BeginInvoke. It asks the
			// status window to close and then ends through Terminal, which waits for the status
			// thread.
			Syncing_Form.Close_Window();
			Terminal();
		}

		/// <summary>
		/// Serverce the message when uploading process traps in arror and has to be canceled.
		/// </summary>
		private void Handle_Upload_Failed()
		{		
			// Takes the same closing steps as success and shows no message.
			Syncing_Form.Close_Window();
			Terminal();
		}
		#endregion

		#region Handle the sync with account output messages
		/// <summary>
		///  Called when syncing from Google to Outlook
		/// </summary>
		private void Handle_Sync_Sussessed()
		{
			// Stores the current time, asks whether to open the calendar, starts calendar.exe on
			// Yes, and then closes the status window and this form.
			bool createstatus = false;
			string updatetime = string.Empty;

			// HH is the 24-hour clock, so 3:05 in the afternoon is stored as "15:05".
			updatetime = DateTime.Now.ToString( "yyyy/MM/dd HH:mm" );

			// This is the value that Load_Settings shows after the prefix on the next start.
			CommonFunctions.Write_Registry( RC_Header.RC_REG_ROOT, RC_Header.RC_SETTING_DIR, "LastUpdate", updatetime );

			MessageBoxButtons msgbox_button = MessageBoxButtons.YesNo;
			ResourceManager rm = new ResourceManager( "RemoteCalendar.Resources.MyResources", System.Reflection.Assembly.GetExecutingAssembly() );
			String temp = rm.GetString( "STRViewCalendarEvent" );
			rm.ReleaseAllResources();
			rm = null;
			DialogResult dlgresult;

			// Shown while the status window is still open on its own thread; this thread waits
			// here for the answer.
			dlgresult = MessageBox.Show( temp, "", msgbox_button, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1 );
			if( dlgresult == DialogResult.Yes )
			{
				ProcessInfo oproc = new ProcessInfo();

				createstatus = CreateProcess( "calendar.exe", null, IntPtr.Zero, IntPtr.Zero, 0, 0, IntPtr.Zero, IntPtr.Zero, IntPtr.Zero, oproc );

				if( createstatus )
				{
					// Both handles returned by CreateProcess are closed so this process keeps no
					// reference to the new one, which goes on running on its own.
					CloseHandle( oproc.hThread );
					CloseHandle( oproc.hProcess );
				}
				else
				{
					CommonFunctions.DebugMessage( "Failed to call calendar.exe" );
				}
			}
			Syncing_Form.Close_Window();
			Terminal();
		}

		/// <summary>
		/// Called when sync from Google to Outlook abnormally
		/// </summary>
		private void Handle_Sync_Failed()
		{
			// Picks the message by comparing GlobalVariables.Error_Message with exception type
			// names. Invalid credentials and request failures get their own texts, and any other
			// value, including an empty one, gets the generic text.
			ResourceManager rm = null;
			rm = new ResourceManager( "RemoteCalendar.Resources.MyResources", System.Reflection.Assembly.GetExecutingAssembly() );

			if( GlobalVariables.Error_Message == "InvalidCredentialsException" )
			{
				MessageBox.Show( rm.GetString( "STRInvalidAccount" ) );
			}
			else if( GlobalVariables.Error_Message == "GDataRequestException" )
			{
				MessageBox.Show( rm.GetString( "STRSyncConnFailed" ) );
			}
			else
			{
				MessageBox.Show( rm.GetString( "STRFailedToSync" ) );
			}
			rm.ReleaseAllResources();
			rm = null;
			Syncing_Form.Close_Window();		
			// Blocks this thread for one second after asking the status window to close and before
			// joining its thread.
			Thread.Sleep( 1000 );
			Terminal();
		}

		#endregion
		#region Event handling

		private void Terminal()
		{
			// A form is not closed while another thread shows a form modally, so this waits
			// until the status window's thread has closed it.
			if( thread_status_ui != null )
				thread_status_ui.Join();
			// Closing raises OnClosing, which saves the account again.
			Close();
		}

		/// <summary>
		/// Redirect to help center while user presses F1 immediately.
		/// </summary>
		/// <param name="hlpevent"></param>
		protected override void OnHelpRequested( HelpEventArgs hlpevent )
		{
			// Opens the help file at a fixed device path and anchor, then lets the base class run
			// its own handling.
			Help.ShowHelp( this, @"\Windows\RemoteCalendar.htm#RCHelp" );
			base.OnHelpRequested( hlpevent );
		}

		/// <summary>
		/// Shows the message modally and then takes the same closing path as the result handlers.
		/// </summary>
		private void Show_Message( string _msg )
		{
			MessageBox.Show( _msg );
			Terminal();
		}
		
		protected override void OnLoad( EventArgs e )
		{
			base.OnLoad( e );

			
		}

		/// <summary>
		/// Save the account before the window closes.
		/// </summary>
		protected override void OnClosing( System.ComponentModel.CancelEventArgs e )
		{
			// Runs on every close, including after an upload or sync, so typed changes are kept
			// even when no work was started.
			Save_Settings();
			base.OnClosing( e );
		}
        #endregion

        #region Uploading Thread
        /// <summary>
        /// Parameterless signatures for BeginInvoke, which runs the chosen result handler on this
        /// form's thread.
        /// </summary>
        private delegate void SyncResult();
        private delegate void UpdateAnimation();
        private delegate void UpdateStatusMsg();
        
        private void UploadThread()
        {
            // Starts as the failure handler and is replaced once Upload returns.
            SyncResult upload_result = new SyncResult(Handle_Upload_Failed);

            // Reads the credentials that the click handler copied into GlobalVariables.account
            // before this thread started.
            RemoteCalendar.Upload.Appointment2Google uploader = 
                new RemoteCalendar.Upload.Appointment2Google(
                    GlobalVariables.account.Username,
                    GlobalVariables.account.Password,
                    RC_Header.PRIMARY_CAL_URI,
                    GlobalVariables.Appnt_CEOID
                ) ;

            // Polls every 500 ms until the status form reports it has loaded, so Syncing_Form
            // exists before the uploader writes progress to it.
            while (!GlobalVariables.SyncingForm_Onload)
                Thread.Sleep(500);

            if (null != uploader)
            {
                // Syncing_Form is passed by reference so the uploader can post progress to the
                // status window.
                if (true != uploader.Upload(ref Syncing_Form))
                    upload_result = new SyncResult(Handle_Upload_Failed);
                else
                    upload_result = new SyncResult(Handle_Upload_Successed);
            }
            
            // Posts the handler to this form's thread and returns at once, ending the worker
            // thread.
            BeginInvoke(upload_result);
        }

        /// <summary>
        /// Reads the direction and conflict rule from the registry, runs the sync algorithm,
        /// disposes it, and posts the success or failure handler. Any false result along the way
        /// leads to the failure handler.
        /// </summary>
        private void SyncThread()
        {
            ConflictHandle _conflicthandle = ConflictHandle.Local2Remote;
            SyncDirection _syncdirection = SyncDirection.BiDirection;
            RemoteCalendar.BRIVERIAGoogle.GoogleAccount myaccount;
            myaccount = new RemoteCalendar.BRIVERIAGoogle.GoogleAccount(GlobalVariables.account.Username, GlobalVariables.account.Password);
            SyncResult sync_result = null;
            SyncAlgorithm algorithm = null;
            bool succeeded = false;

            while (!GlobalVariables.SyncingForm_Onload)
                Thread.Sleep(500);

            // Because of the short-circuit, the conflict rule is not read when the direction query
            // fails.
            if (Query_SyncDirection(ref _syncdirection) && Query_ConflictHandle(ref _conflicthandle))
            {
                algorithm = new SyncAlgorithm(myaccount, _conflicthandle, _syncdirection);

                // SyncProcedure runs only after Initial returns true.
                if (algorithm.Initial() && algorithm.SyncProcedure(ref Syncing_Form))
                    succeeded = true;
            }

            if (succeeded)
                sync_result = new SyncResult(Handle_Sync_Sussessed);
            else
                sync_result = new SyncResult(Handle_Sync_Failed);

            // The algorithm is disposed on the worker thread before the result is posted; it is
            // still null when a registry query failed.
            if (null != algorithm)
                algorithm.Dispose();

            BeginInvoke(sync_result);
        }

        /// <summary>
        /// Creates the status form on this separate thread and shows it modally, which gives it a
        /// message loop of its own. ShowDialog returns once the window is closed, and then the form
        /// is disposed.
        /// </summary>
        private void UploadUIThread()
        {
            Syncing_Form = new Form_Synching(UploadingwithGoogle);
            Syncing_Form.ShowDialog();
            Syncing_Form.Dispose();
        }

        private void SyncUIThread()
        {
            Syncing_Form = new Form_Synching(SyncingwithGoogle);
            Syncing_Form.ShowDialog();
            Syncing_Form.Dispose();
        }
        #endregion

		/// <summary>
		/// This method sync between Outlook and Account
		/// </summary>
		private bool Handle_External_Sync_With_Account()
		{
			CommonFunctions.DebugMessage( "Handle_External_Sync_With_Account" );
			
			if( Synchronization() )
			{
				String updatetime = DateTime.Now.ToString( "yyyy/MM/dd HH:mm" );
				CommonFunctions.Write_Registry( RC_Header.RC_REG_ROOT, RC_Header.RC_SETTING_DIR, "LastUpdate", updatetime );
			}
			else
			{
				CommonFunctions.DebugMessage( "Handle_External_Sync_With_Account: failed for Synchronization" );
			}
			
			CommonFunctions.DebugMessage( "Close" );
			Close();
			return true;
		}

		private bool Handle_External_Sync_Without_Account()
		{
			return true;
		}



		private bool Handle_Sync_With_Account()
		{
			CommonFunctions.DebugMessage( "Handle_Sync_With_Account" );
			return true;
		}

        /// <summary>
        /// Opens or creates the settings key, writes the default direction when none is stored, and
        /// reads it back. The stored value must be a DWORD, because it is unboxed straight into
        /// SyncDirection.
        /// </summary>
        private bool Query_SyncDirection(ref SyncDirection _syncdirection)
		{
			//Open sub key Settings
            RegistryKey keysettings = null;

            keysettings = RegistryFunctions.Open_Create_SubKey(
                 RC_Header.RC_REG_ROOT, RC_Header.RC_SETTING_DIR);

			if( keysettings == null )
				return false;

			if( null == keysettings.GetValue( "Direction" ) )
				keysettings.SetValue( "Direction", SyncAlgorithm.Default_Direction );

			_syncdirection = (SyncDirection)keysettings.GetValue( "Direction" ) ;
			keysettings.Close();
			return true;
		}

        private bool Query_ConflictHandle( ref ConflictHandle _conflicthandle )
		{
			//Open sub key Settings
			RegistryKey keysettings = null;
            keysettings = RegistryFunctions.Open_Create_SubKey(
                                RC_Header.RC_REG_ROOT, RC_Header.RC_SETTING_DIR);

			if( keysettings == null )
				return false;

			// A missing rule is written and flushed before being read back, so the read below
			// finds it.
			if( null == keysettings.GetValue( "Conflict" ) )
			{
				keysettings.SetValue( "Conflict", SyncAlgorithm.Default_ClientOverRemote );
				keysettings.Flush();
			}
			
			_conflicthandle = (ConflictHandle)keysettings.GetValue( "Conflict" ) ;
			keysettings.Close();
			return true;
		}


        /// <summary>
        /// This method handle the resynchronize event.
        /// </summary>
		public bool Synchronization()
        {    
			ConflictHandle _conflicthandle = ConflictHandle.Local2Remote;
			SyncDirection _syncdirection = SyncDirection.BiDirection;
			GoogleAccount myaccount;

			myaccount = new GoogleAccount( txtUsername.Text, txtPassword.Text );

			if( false == Query_SyncDirection( ref _syncdirection ) )
				return false ;

			if( false == Query_ConflictHandle( ref _conflicthandle ) )
				return false ;

			SyncAlgorithm algorithm = new SyncAlgorithm( myaccount, _conflicthandle, _syncdirection );

			if( true != algorithm.Initial() )
				return false;

			if( true != algorithm.SyncNow() )
				return false;

			return true;
		}

		/// <summary>
		/// The settings form is static and created once, so each later open shows the same instance
		/// modally.
		/// </summary>
		private void RSK_Setting_Click( object sender, EventArgs e )
		{
			if( settings_form == null )
				settings_form = new Form_Settings();
			if( settings_form != null )
				settings_form.ShowDialog();
		}

		private void RSK_About_Click( object sender, EventArgs e )
		{
			if( about_form == null )
				about_form = new Form_About();
			if( about_form != null )
				about_form.ShowDialog();
		}

		/// <summary>
		/// Start the upload or the sync with the entered account.
		/// </summary>
		private void Form_Account_LSK_Click( object sender, EventArgs e )
		{
			menuitem_LSK.Enabled = false;
			Save_Settings();

			GlobalVariables.account.Username = txtUsername.Text;
			GlobalVariables.account.Password = txtPassword.Text;

			if( Begin_State == States.State_Upload )
			{
				Begin_State = States.State_None;
				GlobalVariables.Appnt_CEOID = CeoID;

				thread_upload = new Thread( new ThreadStart( UploadThread ) );
				thread_upload.Start();

				thread_status_ui = new Thread( new ThreadStart( UploadUIThread ) );
				thread_status_ui.Start();

				// Blocks this thread for two seconds and then hides the account form. The status
				// window keeps running on its own thread meanwhile.
				Thread.Sleep( 2000 );
				this.Visible = false;
				this.Refresh();
			}
			else if( Begin_State == States.State_Sync )
			{
				Begin_State = States.State_None;

				thread_sync = new Thread( new ThreadStart( SyncThread ) );
				thread_sync.Start();

				thread_status_ui = new Thread( new ThreadStart( SyncUIThread ) );
				thread_status_ui.Start();

				Thread.Sleep( 2000 );
				this.Visible = false;
				this.Refresh();
			}
		}

		/// <summary>
		/// Chooses the layout from the screen size, not the form size, so any resize re-applies the
		/// theme for the current screen orientation. An Undefine screen keeps the current layout.
		/// </summary>
		private void form_entry_Resize( object sender, EventArgs e )
		{
			UIResolution rs = UIResolution.Undefine;
			bool bresult = false;

			//Get Resolution
			bresult = GetResolution( ref rs );

			if( !bresult )
				return;

			//Render the theme by resolution
			switch( rs )
			{
				case UIResolution.R240_320:
					Theme_240_320();
					break;

				case UIResolution.R320_240:
					Theme_320_240();
					break;

				case UIResolution.R320_320:
					Theme_320_320();
					break;

				case UIResolution.R480_640:
					Theme_480_640();
					break;

				case UIResolution.R640_480:
					Theme_640_480();
					break;

				case UIResolution.R480_800:
					Theme_480_800();
					break;

				case UIResolution.R800_480:
					Theme_800_480();
					break;
				case UIResolution.Undefine:
					break;
			}
		}

		#region Event procedures for Log In

		private void txtUsername_TextChanged( object sender, EventArgs e )
		{
			String password = txtPassword.Text;
			String username = txtUsername.Text;

			if( string.IsNullOrEmpty( password ) || string.IsNullOrEmpty( username ) )
				menuitem_LSK.Enabled = false;
			else
				menuitem_LSK.Enabled = true;
		}

		private void txtPassword_TextChanged( object sender, EventArgs e )
		{
			String password = txtPassword.Text;
			String username = txtUsername.Text;

			if( string.IsNullOrEmpty( password ) || string.IsNullOrEmpty( username ) )
				menuitem_LSK.Enabled = false;
			else
				menuitem_LSK.Enabled = true;
		}
		
		/// <summary>
		/// Attached in InitializeComponent. It enables Sync only when both boxes hold text; for
		/// example, username "x" with an empty password leaves it disabled.
		/// </summary>
		private void txtPassword_TextChanged_1( object sender, EventArgs e )
		{
			String password = txtPassword.Text;
			String username = txtUsername.Text;

			if( string.IsNullOrEmpty( username ) || string.IsNullOrEmpty( password ) )
			{
				menuitem_LSK.Enabled = false;
			}
			else
			{
				menuitem_LSK.Enabled = true;
			}
		}

		/// <summary>
		/// Attached in InitializeComponent and applies the same rule as the password handler, so
		/// typing in either box updates the menu.
		/// </summary>
		private void txtUsername_TextChanged_1( object sender, EventArgs e )
		{
			String password = txtPassword.Text;
			String username = txtUsername.Text;

			if( string.IsNullOrEmpty( username ) || string.IsNullOrEmpty( password ) )
			{
				menuitem_LSK.Enabled = false;
			}
			else
			{
				menuitem_LSK.Enabled = true;
			}
		}

		#endregion

		/// <summary>
		/// Releases the two bitmaps loaded in InitializeControlValue once the form has closed.
		/// </summary>
		private void Form_Account_Closed( object sender, EventArgs e )
		{
			Account_Img_P.Dispose();
			Account_Img_L.Dispose();
		}

		#region API Calls

		/// <summary>
		/// Create a independent process from sourcce code.
		/// </summary>
		/// <param name="strImageName">Name of EXE or CMD file</param>
		/// <param name="strCmdLine">the arguments that passed to EXE or CMD</param>
		/// <param name="pProcessAttributes">stuct: SECURITY_ATTRIBUTES</param>
		/// <param name="pThreadAttributes">stuct: SECURITY_ATTRIBUTES</param>
		/// <param name="bInheritsHandle">boolean, inherits from other or not.</param>
		/// <param name="dwCreationFlags">Creation flags</param>
		/// <param name="pEnvironment">Enviroment</param>
		/// <param name="pCurrentDir">Current Path</param>
		/// <param name="bArray">Other Attributes</param>
		/// <param name="oProc">stuct:ProcessInfo </param>
		/// <returns>BOOLEAN</returns>
		[DllImport( "coredll.Dll", EntryPoint = "CreateProcess", SetLastError = true )]
		private static extern bool CreateProcess( string strImageName,
			string strCmdLine,
			IntPtr pProcessAttributes,
			IntPtr pThreadAttributes,
			int bInheritsHandle,
			Int32 dwCreationFlags,
			IntPtr pEnvironment,
			IntPtr pCurrentDir,
			IntPtr bArray,
			ProcessInfo oProc );

		/// <summary>
		/// CloseHandle in CoreDll
		/// </summary>
		/// <param name="hObject"> window component handle</param>
		/// <returns>BOOLEAN</returns>
		[DllImport( "coredll.Dll", EntryPoint = "CloseHandle", SetLastError = true )]
		private static extern bool CloseHandle( IntPtr hObject );

		/// <summary>
		/// NKDbgPrintfW in CoreDLL
		/// </summary>
		/// <param name="flag">Bool</param>
		/// <param name="message">debug message</param>
		[DllImport( "coredll.dll", EntryPoint = "NKDbgPrintfW" )]
		private static extern void DEBUGMSG( bool flag, String message );

		/// <summary>
		/// NKDbgPrintfW in CoreDLL
		/// </summary>
		/// <param name="flag"></param>
		/// <param name="message"></param>
		[DllImport( "coredll.dll", EntryPoint = "NKDbgPrintfW" )]
		private static extern void RETAILMSG( bool flag, String message );

	}
	#endregion

}
