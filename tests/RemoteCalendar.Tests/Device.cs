/*
 * Gives each test its own device and calendar server, then offers the helpers the tests use to
 * drive the program. The constructor makes a fresh temporary folder holding a gcal-store
 * directory, links the rc_*.png images into it, copies the help page into /Windows, clears the
 * store environment variables, the settings registry tree and the program's global sync flags, and
 * finally makes that folder the current directory. From then on, every store helper reads and
 * writes XML files relative to that directory, and settings go through the registry. Private
 * fields and methods are reached by reflection. Dispose only restores the directory that was
 * current before the test.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows.Forms;
using System.Xml.Linq;
using Microsoft.Win32;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace RemoteCalendar.Tests
{
    /// <summary>
    /// Each test gets a device and a calendar server of its own: a working folder with the device's
    /// files laid as start.sh lays them, an appointment store, a calendar store and an empty registry.
    /// </summary>
    public abstract class DeviceTest : IDisposable
    {
        /// <summary>
        /// Registry path under LocalMachine that holds the account and sync settings; StoreAccount
        /// writes it and Setting reads it.
        /// </summary>
        protected const string SettingsKey = @"Software\Briveria\RemoteCalendar\Settings";
        /// <summary>
        /// ID list file of the sync; tests delete it so the next sync starts with no saved links.
        /// </summary>
        protected const string IdList = @"\Windows\EA656802-6012-4FA7-A2F9-1E4B9FABE22D";
        /// <summary>
        /// Working folder of one test; once it is the current directory, every relative store path
        /// lands inside it.
        /// </summary>
        protected readonly string Folder;
        /// <summary>
        /// Field initializers run before the constructor body, so this captures the directory that
        /// was current before the constructor changes it.
        /// </summary>
        private readonly string oldFolder = Environment.CurrentDirectory;

        /// <summary>
        /// Binds libc's symlink(target, linkpath), so the images are linked by name rather than
        /// copied; this ties the fixture to a Unix-like host.
        /// </summary>
        [DllImport("libc")]
        private static extern int symlink(string target, string linkpath);

        /// <summary>
        /// Runs once, before any test touches Registry, so every test shares one registry folder
        /// under the temp path; each constructor then empties its own subtree.
        /// </summary>
        static DeviceTest()
        {
            Environment.SetEnvironmentVariable("MONO_REGISTRY_PATH", Path.Combine(Path.GetTempPath(), "rc-tests-registry"));
        }

        protected DeviceTest()
        {
            // The "N" format writes the GUID as 32 hex digits with no dashes, so no two tests
            // share a folder.
            Folder = Path.Combine(Path.GetTempPath(), "rc-tests", Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Path.Combine(Folder, "gcal-store"));
            string device = Path.GetDirectoryName(typeof(DeviceTest).Assembly.Location);
            // Each link's name is the literal text "\Windows\" followed by the file name, placed
            // directly inside Folder.
            foreach (string png in Directory.GetFiles(device, "rc_*.png"))
                symlink(png, Folder + "/\\Windows\\" + Path.GetFileName(png));
            // The help page is copied to the filesystem root with overwrite on, so repeated runs
            // replace the earlier copy; J9 reads it back.
            Directory.CreateDirectory("/Windows");
            File.Copy(Path.Combine(device, "RemoteCalendar.htm"), "/Windows/RemoteCalendar.htm", true);
            // File.Delete does nothing when the file is absent, so a first run on a clean machine
            // does not fail here.
            File.Delete(IdList);
            Environment.CurrentDirectory = Folder;
            // Setting a variable to null removes it. A test that pointed GCAL_STORE at a missing
            // folder would otherwise leak that state into the next test.
            Environment.SetEnvironmentVariable("GCAL_STORE", null);
            Environment.SetEnvironmentVariable("POOM_STORE", null);

            // Passing false means no exception when the tree is absent, so every test starts with
            // an empty settings registry.
            Registry.LocalMachine.DeleteSubKeyTree(@"Software\Briveria", false);
            // These statics live for the whole test process, so a previous test's error text or
            // sync flags would otherwise still be set.
            GlobalVariables.Error_Message = string.Empty;
            GlobalVariables.SyncStart = GlobalVariables.SyncEnd = GlobalVariables.SyncingForm_Onload = false;
        }

        public void Dispose()
        {
            Environment.CurrentDirectory = oldFolder;
        }

        /// <summary>
        /// Gives the same ciphertext each time for the same password, which lets tests compare a
        /// saved Password value with Encrypt of the expected text.
        /// </summary>
        protected static string Encrypt(string password)
        {
            return new SymmCrypto(SymmCrypto.SymmProvEnum.Rijndael).Encrypting(password, "<ENCRYPTION_KEY>");
        }

        /// <summary>
        /// Stores an account as the account screen does, with the sync direction and conflict rule.
        /// </summary>
        protected static void StoreAccount(string user, string password, SyncDirection direction = SyncDirection.BiDirection,
            ConflictHandle conflict = ConflictHandle.Local2Remote)
        {
            // CreateSubKey opens the key if it exists; the enums are stored as integers, the type
            // the settings screen expects to read.
            using (RegistryKey key = Registry.LocalMachine.CreateSubKey(SettingsKey))
            {
                key.SetValue("Username", user);
                key.SetValue("Password", Encrypt(password));
                key.SetValue("Direction", (int)direction);
                key.SetValue("Conflict", (int)conflict);
            }
        }

        /// <summary>
        /// Returns null both when the key is missing and when the value is missing; tests use that
        /// to tell "never written" from an empty string.
        /// </summary>
        protected static object Setting(string name)
        {
            using (RegistryKey key = Registry.LocalMachine.OpenSubKey(SettingsKey))
                return key == null ? null : key.GetValue(name);
        }

        protected static void CreateCalendarAccount(string user, string password)
        {
            // A new account file holds only the password and no events, so Events returns an empty
            // array until a sync adds some.
            new XElement("account", new XAttribute("password", password)).Save(Path.Combine("gcal-store", user + ".xml"));
        }

        protected static XElement[] Events(string user)
        {
            // Throws if the account file is missing or not well-formed XML.
            return XDocument.Load(Path.Combine("gcal-store", user + ".xml")).Root.Elements("event").ToArray();
        }

        protected static string Title(XElement e)
        {
            return (string)e.Element("title");
        }

        protected static void WriteAppointments(params XElement[] appointments)
        {
            // Replaces the whole device store; called with no arguments, it leaves an empty
            // Appointments root, which clears the device.
            new XElement("Appointments", appointments).Save("appointments.xml");
        }

        protected static XElement Appointment(int id, string subject, string gcalId = null)
        {
            // Every appointment gets the same one-hour slot, so tests differ only in id, subject
            // and link.
            XElement e = new XElement("Appointment", new XAttribute("ItemId", id), new XAttribute("Subject", subject),
                new XAttribute("Start", "2026-12-20T09:00:00"), new XAttribute("End", "2026-12-20T10:00:00"));
            // The GCalID property ties the appointment to an event id; leaving it out makes the
            // appointment unlinked.
            if (gcalId != null)
                e.Add(new XElement("Property", new XAttribute("Name", "GCalID"), new XAttribute("Value", gcalId)));
            return e;
        }

        protected static XElement[] Appointments()
        {
            return XDocument.Load("appointments.xml").Root.Elements("Appointment").ToArray();
        }

        protected static string GCalID(XElement appointment)
        {
            // Returns null for an unlinked appointment; tests assert that null to check that a
            // link was removed.
            XElement p = appointment.Elements("Property").FirstOrDefault(x => (string)x.Attribute("Name") == "GCalID");
            return p == null ? null : (string)p.Attribute("Value");
        }

        protected static bool Sync(string user, string password, SyncDirection direction, ConflictHandle conflict = ConflictHandle.Local2Remote)
        {
            SyncAlgorithm algorithm = new SyncAlgorithm(new BRIVERIAGoogle.GoogleAccount(user, password), conflict, direction);
            // Because && short-circuits, SyncNow runs only when Initial succeeded, and a failed
            // Initial makes the result false.
            return algorithm.Initial() && algorithm.SyncNow();
        }

        protected static object Field(object owner, string name)
        {
            // GetField returns null for an unknown name, so a misspelt field ends in a
            // NullReferenceException rather than a clear message.
            return owner.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(owner);
        }

        protected static object Call(object owner, string name, params object[] args)
        {
            // A Type argument selects a static call with a null target; any other object is the
            // instance to call on.
            Type type = owner as Type ?? owner.GetType();
            return type.GetMethod(name, BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance | BindingFlags.Static)
                .Invoke(owner is Type ? null : owner, args);
        }

        protected static Form WaitForForm(string typeName)
        {
            // Polls up to 300 times at 100 ms, about 30 seconds in all, before giving up.
            for (int i = 0; i < 300; i++)
            {
                Thread.Sleep(100);
                // Copies the open forms into an array before filtering, and skips hidden forms, so
                // a form that is still loading or already hidden is not returned.
                Form form = Application.OpenForms.Cast<Form>().ToArray().FirstOrDefault(f => f.GetType().Name == typeName && f.Visible);
                if (form != null)
                    return form;
            }
            throw new TimeoutException("No " + typeName + " was shown.");
        }

        /// <summary>
        /// Waits for the program's next message box, presses the named button and returns the message.
        /// </summary>
        protected static string AnswerMessageBox(string button)
        {
            Form box = WaitForForm("MessageBoxForm");
            // The text is read before the click, because clicking closes the box.
            string text = (string)Field(box, "msgbox_text");
            // The click runs on the box's own UI thread through Invoke, since this helper runs on
            // the answering thread.
            box.Invoke((MethodInvoker)delegate
            {
                ((Button[])Field(box, "buttons")).First(b => b != null && b.Text.Replace("&", "") == button).PerformClick();
            });
            return text;
        }

        /// <summary>
        /// Runs the program's Main and answers its windows from another thread, as its user would.
        /// </summary>
        protected static void RunProgram(string[] args, Action answer)
        {
            Exception failure = null;
            // An exception on the answering thread is kept rather than thrown there, where it
            // would not fail the test.
            Thread user = new Thread(() => { try { answer(); } catch (Exception e) { failure = e; } });
            // The answering thread starts first because Main blocks this thread in its message
            // loop until the program ends.
            user.Start();
            RunProgram(args);
            // Waits for the answers to finish before the failure is checked and before the test's
            // own assertions run.
            user.Join();
            if (failure != null)
                throw failure;
        }

        /// <summary>
        /// Presses the account screen's left menu item, as its user does.
        /// </summary>
        protected static void PressLeftMenuItem()
        {
            Form account = WaitForForm("Form_Account");
            // Calls the private click handler directly, with the form as sender, instead of
            // clicking a menu item.
            account.Invoke((MethodInvoker)delegate { Call(account, "Form_Account_LSK_Click", account, EventArgs.Empty); });
        }

        /// <summary>
        /// Runs the program's Main with the given arguments, as the device starts it.
        /// </summary>
        protected static void RunProgram(params string[] args)
        {
            // The array is wrapped in object[], so args is passed as Main's one string[] parameter
            // and not spread as separate arguments.
            Call(typeof(Program), "Main", new object[] { args });
        }
    }
}
