/*
 * Opens or creates writable registry subkeys, turning the listed exceptions into debug output and
 * null results. Open_Create_SubKey tries Open_SubKey first and calls Creat_SubKey only when no key
 * came back, so an existing key is reused rather than recreated. A null root or path yields null
 * from all three methods, and callers own any key that is returned.
 */
using System;
using Microsoft.Win32;

namespace RemoteCalendar
{
    class RegistryFunctions
    {
        public static RegistryKey Open_Create_SubKey(RegistryKey root, string path)
        {
            if (root == null || path == null) return null;
            RegistryKey subkey = Open_SubKey(root, path);
            if (subkey == null)
            {
                // Open_SubKey also returns null after a caught exception, so a failed open leads
                // to a create attempt as well.
                subkey = Creat_SubKey(root, path);
            }
            return subkey;
        }

        public static RegistryKey Creat_SubKey(RegistryKey root, string name)
        {
            if (root == null || name == null) return null;
            RegistryKey subkey = null;
            try
            {
                subkey = root.CreateSubKey(name);
                // Flush commits the new key to the registry store at once; a null from
                // CreateSubKey skips it.
                if (subkey != null) subkey.Flush();
            }
            catch (System.ArgumentNullException)
            {
                System.Diagnostics.Debug.WriteLine("subkey is a null reference (Nothing in Visual Basic)");
            }
            catch (ArgumentException)
            {
                System.Diagnostics.Debug.WriteLine("subkey is longer than the maximum length allowed (255 characters)");
            }
            catch (ObjectDisposedException)
            {
                System.Diagnostics.Debug.WriteLine("RegistryKey on which this method is being invoked is closed (closed keys cannot be accessed)");
            }
            catch (UnauthorizedAccessException)
            {
                System.Diagnostics.Debug.WriteLine("The RegistryKey cannot be written to; for example, it was not opened as a writable key , or the user does not have the necessary access rights");
            }

            // After a caught exception subkey is still null, so callers see null for every handled
            // failure, while exception types not listed here propagate.
            return subkey;
        }

        public static RegistryKey Open_SubKey(RegistryKey root, string name)
        {
            if (root == null || name == null) return null;
            RegistryKey subkey = null;
            try
            {
                // Opened with write access; a key that does not exist gives null without an
                // exception, which is what lets Open_Create_SubKey fall back to creating it.
                subkey = root.OpenSubKey(name, true);
            }
            catch (ArgumentNullException)
            {
                System.Diagnostics.Debug.WriteLine("name is a null reference (Nothing in Visual Basic)"); return null;
            }
            catch (ArgumentException)
            {
                System.Diagnostics.Debug.WriteLine("name is longer than the maximum length allowed (255 characters)"); return null;
            }
            catch (ObjectDisposedException)
            {
                System.Diagnostics.Debug.WriteLine("RegistryKey is closed (closed keys cannot be accessed)"); return null;
            }

            return subkey;
        }
    }
}
