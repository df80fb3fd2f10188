/*
 * Keeps appointment entries in one XML file at a fixed device path. Clean_All replaces that file
 * with an empty one. Get_Appointments_List reads it and collects the text of every text node. Both
 * report failure by returning false rather than throwing.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.IO;

namespace RemoteCalendar.BRIVERIAOutlook
{
    static class Appointments_Database
    {
        public const string DATABASE_PATH = "\\Windows\\EA656802-6012-4FA7-A2F9-1E4B9FABE22D";
        /// <summary>
        /// Deletes and then recreates the file, so on success it exists and is empty; a failed
        /// delete returns false before any file is created.
        /// </summary>
        public static bool Clean_All()
        {
            try
            {
                File.Delete(DATABASE_PATH);
            }
            catch (Exception ex)
            {
                System.Diagnostics.Debug.WriteLine("- Failed to Delete the Database File", ex.Message.ToString());
                return false;
            }

            try
            {
                // File.Create returns an open stream, which is closed at once so the file is not
                // left locked for later reads.
                File.Create(DATABASE_PATH).Close();
            }
            catch (Exception ex)
            {
                System.Diagnostics.Debug.WriteLine("- Failed to Create the Database File", ex.Message.ToString());
                return false;
            }

            return true;
        }
        /// <summary>
        /// Appends to the list it is given without clearing it, so the caller must pass a non-null
        /// list, and items from earlier calls stay in it; only text node values are collected.
        /// </summary>
        public static bool Get_Appointments_List(ref List<string> Output)
        {
            XmlTextReader reader = new XmlTextReader(DATABASE_PATH);
            // A null resolver stops the reader from fetching external resources such as DTDs or
            // entities.
            reader.XmlResolver = null;
            try
            {
                while (reader.Read())
                {
                    switch (reader.NodeType)
                    {
                        case XmlNodeType.Element:
                            break;
                        case XmlNodeType.EndElement:
                            break;
                        case XmlNodeType.Text:
                            Output.Add(reader.Value);
                            break;
                        case XmlNodeType.Attribute:
                            break;
                    }
                }
            }
            catch (XmlException xmle)
            {
                System.Diagnostics.Debug.Assert(true, xmle.Message, "Exception object Line, pos: (" + xmle.LineNumber + "," + xmle.LinePosition + ")");
                reader.Close();
                // Text read before the error stays in Output even though false is returned.
                return false;
            }
            catch (Exception)
            {
                reader.Close();
                return false;
            }

            reader.Close();
            return true;
        }

    }
}
