/*
 * Runs each user job through the program itself. A test lays out the registry and both XML stores
 * with DeviceTest's helpers. It then either builds a form and works its private controls by
 * reflection, or runs Main with the arguments the device passes (none, "Sync", or "Upload" and an
 * item id) while another thread answers the windows. Afterwards it checks the saved registry
 * values, the calendar events and the appointments' GCalID links.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;
using Microsoft.Win32;
using Xunit;

namespace RemoteCalendar.Tests
{
    /// <summary>
    /// One test a job of shared/JOBS.md, through the program as it starts.
    /// </summary>
    public class JobTests : DeviceTest
    {
        [Fact]
        public void J1_AccountScreenShowsTheStoredAccountAndSavesItOnClosing()
        {
            StoreAccount("alice@example.com", "secret");
            // LastUpdate is stored as text, and the screen shows it after the "Last Update:"
            // prefix.
            Registry.LocalMachine.CreateSubKey(SettingsKey).SetValue("LastUpdate", "2026/12/01 10:00");
            // A Log value of 1 on the parent key makes DebugMessage write to the console, which
            // the StringWriter captures below.
            Registry.LocalMachine.CreateSubKey(@"Software\Briveria\RemoteCalendar").SetValue("Log", 1);
            StringWriter log = new StringWriter();
            Console.SetOut(log);

            Form_Account form = new Form_Account(null);
            TextBox password = (TextBox)Field(form, "txtPassword");
            Assert.Equal("alice@example.com", ((TextBox)Field(form, "txtUsername")).Text);
            Assert.Equal("secret", password.Text);
            Assert.Equal("Last Update:2026/12/01 10:00", ((Label)Field(form, "lbl_LastUpdated")).Text);
            Assert.True(((MenuItem)Field(form, "menuitem_LSK")).Enabled);
            CommonFunctions.DebugMessage("logged");
            Assert.Contains("logged", log.ToString());

            // Emptying the password disables the left menu item, so the screen cannot go on
            // without one.
            password.Text = "";
            Assert.False(((MenuItem)Field(form, "menuitem_LSK")).Enabled);
            form.Show();
            form.Close();
            // An empty password is saved as an empty string, not as ciphertext.
            Assert.Equal("", Setting("Password"));

            form = new Form_Account(null);
            ((TextBox)Field(form, "txtPassword")).Text = "n3w";
            form.Show();
            form.Close();
            // Closing the screen saves the new password encrypted; Encrypt gives the same text for
            // the same input, so the two are compared directly.
            Assert.Equal(Encrypt("n3w"), Setting("Password"));
        }

        [Theory]
        [InlineData(SymmCrypto.SymmProvEnum.DES, "longer than eight")]
        [InlineData(SymmCrypto.SymmProvEnum.RC2, "five5")]
        [InlineData(SymmCrypto.SymmProvEnum.Rijndael, "twenty characters!!!")]
        public async Task J1_APasswordComesBackWithAnyProviderAndKeyLength(SymmCrypto.SymmProvEnum provider, string key)
        {
            Task<string> back = Task.Run(() => new SymmCrypto(provider).Decrypting(new SymmCrypto(provider).Encrypting("secret", key), key));
            // If the round trip takes more than 10 seconds, WhenAny returns the delay task and
            // Assert.Same fails, so the test ends instead of hanging.
            Assert.Same(back, await Task.WhenAny(back, Task.Delay(10000)));
            Assert.Equal("secret", await back);
        }

        [Fact]
        public void J2_SyncNowSyncsAndAsksToViewTheCalendar()
        {
            StoreAccount("alice@example.com", "secret");
            CreateCalendarAccount("alice@example.com", "secret");
            WriteAppointments(Appointment(1, "Dentist"));
            string message = null;

            // Yes tries to start calendar.exe, which this machine lacks; the program goes on.
            RunProgram(new string[0], () => { PressLeftMenuItem(); message = AnswerMessageBox("Yes"); });

            Assert.Equal("View Calendar Event", message);
            Assert.Equal("Dentist", Title(Events("alice@example.com").Single()));
            // The appointment's GCalID must equal the id of the event the sync created.
            Assert.Equal((string)Events("alice@example.com")[0].Attribute("id"), GCalID(Appointments().Single()));
            // The time is saved as year/month/day hour:minute, four digits for the year and two
            // for each other field.
            Assert.Matches(@"^\d{4}/\d\d/\d\d \d\d:\d\d$", (string)Setting("LastUpdate"));
        }

        [Theory]
        [InlineData("wrong", "Invalid Username and/or Password")]
        [InlineData("no server", "Connection failed!")]
        [InlineData("broken account", "Failed to sync")]
        public void J2_AFailedSyncSaysWhy(string fault, string expected)
        {
            // Only the "wrong" case stores a password that differs from the calendar account's.
            StoreAccount("alice@example.com", fault == "wrong" ? "wrong" : "secret");
            CreateCalendarAccount("alice@example.com", "secret");
            if (fault == "no server")
                Environment.SetEnvironmentVariable("GCAL_STORE", Path.Combine(Folder, "missing"));
            if (fault == "broken account")
                File.WriteAllText(Path.Combine("gcal-store", "alice@example.com.xml"), "<account");
            WriteAppointments(Appointment(1, "Dentist"));
            string message = null;

            RunProgram(new string[0], () => { PressLeftMenuItem(); message = AnswerMessageBox("OK"); });

            Assert.Equal(expected, message);
            // A failed sync from the account screen writes LastUpdate as an empty string; a failed
            // scheduled sync leaves it unset, as the next test shows.
            Assert.Equal("", Setting("LastUpdate"));
        }

        [Fact]
        public void J3_ScheduledSyncRunsInTheStoredDirectionAndNotesTheTime()
        {
            StoreAccount("alice@example.com", "secret", SyncDirection.Local2Remote);
            CreateCalendarAccount("alice@example.com", "secret");
            WriteAppointments(Appointment(1, "Dentist"), Appointment(2, "Gym"));

            // With the "Sync" argument the program syncs without showing any window to answer.
            RunProgram("Sync");

            Assert.Equal(new[] { "Dentist", "Gym" }, Events("alice@example.com").Select(Title).OrderBy(t => t));
            Assert.All(Events("alice@example.com"), e => Assert.StartsWith("https://", (string)e.Attribute("id")));
            Assert.All(Appointments(), a => Assert.NotNull(GCalID(a)));
            Assert.NotNull(Setting("LastUpdate"));
        }

        [Fact]
        public void J3_AFailedScheduledSyncLeavesTheTimeAlone()
        {
            StoreAccount("alice@example.com", "wrong");
            CreateCalendarAccount("alice@example.com", "secret");
            WriteAppointments(Appointment(1, "Dentist"));

            RunProgram("Sync");

            // Null means the value was never written, unlike the empty string the account screen
            // leaves.
            Assert.Null(Setting("LastUpdate"));
            Assert.Empty(Events("alice@example.com"));
        }

        [Fact]
        public void J4_UploadAddsTheAppointmentOnceAndThenUpdatesItsEvent()
        {
            StoreAccount("alice@example.com", "secret");
            CreateCalendarAccount("alice@example.com", "secret");
            WriteAppointments(Appointment(1, "Dentist"), Appointment(2, "Gym"));

            // The "Upload" argument with an item id uploads only that item; here it is the second
            // appointment.
            RunProgram("Upload", "2");
            // Index 1 is item 2, because WriteAppointments keeps the order it was given.
            string linked = GCalID(Appointments()[1]);
            // Rewriting item 2 with its link and a new subject makes the second upload an update
            // of the linked event, not a new event.
            WriteAppointments(Appointment(1, "Dentist"), Appointment(2, "Gym at six", linked));
            RunProgram("Upload", "2");

            Assert.Equal("Gym at six", Title(Events("alice@example.com").Single()));
            Assert.Equal(linked, (string)Events("alice@example.com")[0].Attribute("id"));
            // The appointment is read back through the upload code's own lookup by item id, which
            // must give the new subject.
            Assert.Equal("Gym at six", new Upload.Appointment2Google("alice@example.com", "secret", RC_Header.PRIMARY_CAL_URI, 2)
                .GetAppointment(new Microsoft.WindowsMobile.PocketOutlook.ItemId(2)).Subject);
        }

        [Fact]
        public void J4_WithoutAStoredAccountTheAccountScreenUploads()
        {
            CreateCalendarAccount("alice@example.com", "secret");
            WriteAppointments(Appointment(1, "Dentist"));

            RunProgram(new[] { "Upload", "1" }, () =>
            {
                Form account = WaitForForm("Form_Account");
                account.Invoke((MethodInvoker)delegate
                {
                    // With no stored account, the left menu item reads Upload. The assertion runs
                    // inside Invoke, and a failure there is rethrown on the answering thread and
                    // then reported by RunProgram.
                    Assert.Equal("Upload", ((MenuItem)Field(account, "menuitem_LSK")).Text);
                    ((TextBox)Field(account, "txtUsername")).Text = "alice@example.com";
                    ((TextBox)Field(account, "txtPassword")).Text = "secret";
                });
                PressLeftMenuItem();
            });

            Assert.Equal("Dentist", Title(Events("alice@example.com").Single()));
            Assert.NotNull(GCalID(Appointments().Single()));
        }

        [Fact]
        public void J4_UploadingAnItemTheDeviceDoesNotHoldFails()
        {
            StoreAccount("alice@example.com", "secret");
            CreateCalendarAccount("alice@example.com", "secret");
            WriteAppointments(Appointment(1, "Dentist"));
            string message = null;

            // Item 7 is not in the store, so the upload fails and its message box is the only
            // window.
            RunProgram(new[] { "Upload", "7" }, () => message = AnswerMessageBox("OK"));

            Assert.Equal("Upload failed!", message);
            Assert.Empty(Events("alice@example.com"));
        }

        [Fact]
        public void J5_SettingsScreenShowsAndSavesTheSettings()
        {
            Form_Settings form = new Form_Settings();
            ComboBox mode = (ComboBox)Field(form, "combobox_auto_manual_synchronization");
            ComboBox period = (ComboBox)Field(form, "combobox_synchronization_period");
            ComboBox direction = (ComboBox)Field(form, "combobox_direction");
            // On an empty registry the mode box starts at index 1, and the period box is disabled.
            Assert.Equal(1, mode.SelectedIndex);
            Assert.False(period.Enabled);
            Assert.Equal("Both", direction.Text);

            mode.SelectedIndex = 0;
            // Choosing index 0 in the mode box enables the period box.
            Assert.True(period.Enabled);
            period.SelectedIndex = 3;
            direction.SelectedIndex = 2;
            ((ComboBox)Field(form, "combobox_when_conflict")).SelectedIndex = 1;
            form.Show();
            Call(form, "menuitem_ok_Click", form, EventArgs.Empty);

            // The period is saved as text one above its index: index 3 gives "4".
            Assert.Equal("4", Setting("Period"));
            // Mode index 0 is saved as ManualSync 0; direction and conflict are saved as their
            // indexes.
            Assert.Equal(0, Setting("ManualSync"));
            Assert.Equal(2, Setting("Direction"));
            Assert.Equal(1, Setting("Conflict"));
            // Confirming the settings also writes Enable = 1 on the parent key.
            Assert.Equal(1, Registry.LocalMachine.OpenSubKey(@"Software\Briveria\RemoteCalendar").GetValue("Enable"));
        }

        [Fact]
        public void J5_CancelKeepsTheStoredSettings()
        {
            Form_Settings form = new Form_Settings();
            ((ComboBox)Field(form, "combobox_direction")).SelectedIndex = 1;
            form.Show();
            Call(form, "menuitem_cancel_Click", form, EventArgs.Empty);

            // The registry started empty, so this 0 is a default the screen writes itself, not the
            // chosen index 1.
            Assert.Equal(0, Setting("Direction"));
        }

        [Fact]
        public void J5_ASettingStoredWithTheWrongTypeShowsTheDefault()
        {
            // A string "2" in place of an integer makes the screen fall back to index 0.
            Registry.LocalMachine.CreateSubKey(SettingsKey).SetValue("Direction", "2");

            using (Form_Settings form = new Form_Settings())
                Assert.Equal(0, ((ComboBox)Field(form, "combobox_direction")).SelectedIndex);
        }

        [Fact]
        public void J6_AboutScreenShowsTheProgramAndClosesOnOK()
        {
            Form_About form = new Form_About();
            form.Show();

            Assert.Equal("About", form.Text);
            // The form's controls are compared in their collection order.
            Assert.Equal(new[] { "Remote Calendar", "Version 1.0.2.6", "Copyright", "ASUSTeK Computer Inc." },
                form.Controls.Cast<Control>().Select(c => c.Text));
            ((MenuItem)Field(form, "menuitem_ok")).PerformClick();
            // OK hides the form.
            Assert.False(form.Visible);
        }

        [Fact]
        public void J8_ANewUsernameUnlinksTheAppointmentsSoTheNextSyncUploadsThem()
        {
            StoreAccount("alice@example.com", "secret");
            CreateCalendarAccount("alice@example.com", "secret");
            CreateCalendarAccount("bob@example.com", "pass");
            WriteAppointments(Appointment(1, "Dentist"));
            // The first sync links the appointment to an event in the first account.
            Assert.True(Sync("alice@example.com", "secret", SyncDirection.BiDirection));

            Form_Account form = new Form_Account(null);
            ((TextBox)Field(form, "txtUsername")).Text = "bob@example.com";
            ((TextBox)Field(form, "txtPassword")).Text = "pass";
            form.Show();
            // Closing the screen with a different username saves the new account and removes the
            // old links.
            form.Close();

            // The appointment has lost its GCalID, and looking up the primary calendar URI in the
            // appointment store finds nothing.
            Assert.Null(GCalID(Appointments().Single()));
            Assert.Null(new BRIVERIAOutlook.OutlookAppointments(new Microsoft.WindowsMobile.PocketOutlook.OutlookSession().Appointments.Items, false)
                .GetById(RC_Header.PRIMARY_CAL_URI));
            // The ID list file no longer holds an ID_URL entry.
            Assert.DoesNotContain("ID_URL", File.ReadAllText(IdList));
            // With no links left, the sync to the second account uploads the appointment as new.
            Assert.True(Sync("bob@example.com", "pass", SyncDirection.BiDirection));
            Assert.Equal("Dentist", Title(Events("bob@example.com").Single()));
            Assert.Equal((string)Events("bob@example.com")[0].Attribute("id"), GCalID(Appointments().Single()));
        }

        [Fact]
        public void J9_TheHelpPageTheFormsNameShipsWithItsAnchor()
        {
            // Mono's Help.ShowHelp does nothing, so the page that F1 names is checked where it is laid.
            Assert.Contains("name=\"RCHelp\"", File.ReadAllText(@"\Windows\RemoteCalendar.htm"));
        }

        [Fact]
        public void J10_FormsTakeTheLayoutOfTheDeviceScreen()
        {
            // The layout checks below only mean something on a 240 by 320 screen, so the size is
            // asserted first.
            Assert.Equal(new System.Drawing.Size(240, 320), Screen.PrimaryScreen.Bounds.Size);
            Form_Account account = new Form_Account(null);
            account.Show();
            // DoEvents lets the form handle its pending messages before its fields are read.
            Application.DoEvents();
            Form_Synching status = new Form_Synching("");
            status.Show();
            Application.DoEvents();

            // At this screen size the account screen shows its portrait image, and the status
            // screen uses its portrait image list for the animation.
            Assert.Same(Field(account, "Account_Img_P"), ((PictureBox)Field(account, "pic_google_logo")).Image);
            Assert.Same(Field(status, "ImgList_Google_P"), Field(status, "animation_logo_list"));
            status.Close();
            account.Close();

            // A screen of no listed size picks no layout, and the frames still turn.
            using (Form_Synching unlaid = new Form_Synching(""))
                Call(unlaid, "Animation_Move");
        }
    }
}
