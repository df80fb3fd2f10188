/*
 * Synchronizes the Outlook appointments on the device with the primary Google calendar in one of
 * three directions. The two sides are matched by the Google event ID that each linked appointment
 * keeps in a custom property. A caller constructs the object with an account, a conflict rule and
 * a direction, calls Initial() to open the Outlook session and working lists, then calls
 * SyncProcedure or SyncNow. Those methods log in, fetch the whole event feed once and dispatch to
 * Sync_Both, Upload_All or Download_All, which all read and change that one in-memory feed. An XML
 * file of the Google IDs linked at the end of the last completed run lets a later run tell an
 * appointment deleted in Outlook from a new remote event. Each step returns false on its first
 * failure, and the callers then skip rewriting that file.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Microsoft.WindowsMobile.PocketOutlook;
using Google.GData.Calendar;
using RemoteCalendar.BRIVERIAOutlook;
using RemoteCalendar.BRIVERIAGoogle;
using System.Xml;
using System.Resources;
using System.Reflection;
using Microsoft.Win32;
using Google.GData.Client;
using System.IO;
using System.Threading;

namespace RemoteCalendar
{
    #region Synchronization

    /// <summary>
    /// Holds an Outlook session, so it implements IDisposable. SyncProcedure, and SyncNow when it
    /// succeeds, also dispose that session themselves before returning.
    /// </summary>
    class SyncAlgorithm : IDisposable
    {
        /* Set 0 means bi-direction */
        public const int Default_Direction = 0;
        /* Set 0 means client over remote */
        public const int Default_ClientOverRemote = 0;

        /// <summary>
        /// Supplies the user name and password for each GCalendarService that SyncProcedure and
        /// SyncNow create.
        /// </summary>
        private GoogleAccount account = null;

        /* HKEY_LOCAL_MACHINE */
        private Microsoft.Win32.RegistryKey root_registrykey = null;

        private GEventFeed google_conflict_list;
        private OutlookAppointments outlook_conflict_list;
        /// <summary>
        /// Set by Initial() with the flag false; Handle_New_Process uploads each of its
        /// appointments to Google as a new event.
        /// </summary>
        private OutlookAppointments outlook_addition_list;
        /// <summary>
        /// Opened by Initial(); the working appointment lists in this class are built from its
        /// appointment items.
        /// </summary>
        private OutlookSession outlook_session = null;
        private OutlookAppointments delete_local_appnts_list = null;
        private GEventFeed events_addition_list = null;
        private List<string> gappnt_database_list = null;
        private List<string> delete_remote_events_list = null;

        /// <summary>
        /// Read only by Handle_Conflict_Process, which only Sync_Both calls, so it matters only in
        /// the bi-directional mode.
        /// </summary>
        private ConflictHandle conflict_handle;
        /// <summary>
        /// Read by SyncProcedure and SyncNow to pick Sync_Both, Upload_All or Download_All.
        /// </summary>
        private SyncDirection sync_direction;

        #region Override Redundant Methods
        public GoogleAccount Account
        {
            get { return account; }
            set { account = value; }
        }

        public Microsoft.Win32.RegistryKey Root_RegistryKey
        {
            get
            {
                return root_registrykey;
            }
            set
            {
                root_registrykey = value;
            }
        }
        public OutlookAppointments Outlook_Addition_List
        {
            get
            {
                return outlook_addition_list;
            }
            set
            {
                outlook_addition_list = value;
            }
        }
        public OutlookSession Outlook_Session
        {
            get
            {
                return outlook_session;
            }
            set
            {
                outlook_session = value;
            }
        }
        public List<string> GAppnt_Database_List
        {
            get
            {
                return gappnt_database_list;
            }
            set
            {
                gappnt_database_list = value;
            }
        }
        public List<string> Delete_Remote_Events_List
        {
            get
            {
                return delete_remote_events_list;
            }
            set
            {
                delete_remote_events_list = value;
            }
        }
        public OutlookAppointments Delete_Local_Appnts_List
        {
            get
            {
                return delete_local_appnts_list;
            }
            set
            {
                delete_local_appnts_list = value;
            }
        }
        public GEventFeed Events_Addition_List
        {
            get
            {
                return events_addition_list;
            }
            set
            {
                events_addition_list = value;
            }

        }
        #endregion

        #region Constructor
        /// <summary>
        /// Only stores the settings. The Outlook session and lists stay null until Initial() runs,
        /// so Initial() must be called before SyncProcedure or SyncNow, which use them.
        /// </summary>
        public SyncAlgorithm(GoogleAccount _account, ConflictHandle _conflict_handle, SyncDirection _sync_direction)
        {
            Account = _account;
            this.conflict_handle = _conflict_handle;
            this.sync_direction = _sync_direction;

            google_conflict_list = null;
            outlook_conflict_list = null;
            Outlook_Session = null;
            Outlook_Addition_List = null;
            GAppnt_Database_List = null;
            Delete_Local_Appnts_List = null;
            Events_Addition_List = null;
            Root_RegistryKey = null;
            isdisposed = false;
        }

        #endregion

        #region IDisposable
        /// <summary>
        /// After Dispose(true) has run, finalization is suppressed, so the finalizer's
        /// Dispose(false) does not also run for this object.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);

            GC.SuppressFinalize(this);
        }

        private bool isdisposed;

        /// <summary>
        /// Disposes only the Outlook session, which is null if Initial() was never called.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            // Calls after the first do nothing. On the finalizer path (disposing false) no managed
            // object is touched.
            if (!isdisposed)
            {
                if (disposing && outlook_session != null)
                {
                    outlook_session.Dispose();
                }
            }

            isdisposed = true;
        }

        ~SyncAlgorithm()
        {
            Dispose(false);
        }
        #endregion

        #region Asynchronized Part
        /// <summary>
        /// Opens a new Outlook session and builds the working lists from its items. It always
        /// returns true, and an exception thrown while opening the session reaches the caller.
        /// </summary>
        public bool Initial()
        {
            google_conflict_list = new GEventFeed();
            outlook_conflict_list = new OutlookAppointments();
            Outlook_Session = new OutlookSession();
            Outlook_Addition_List = new OutlookAppointments(Outlook_Session.Appointments.Items, false);
            GAppnt_Database_List = new List<string>();
            Delete_Local_Appnts_List = new OutlookAppointments();
            Events_Addition_List = new GEventFeed();
            Root_RegistryKey = Registry.LocalMachine;

            return true;
        }

        /// <summary>
        /// Overwrites each paired Outlook appointment with its Google event and saves it with
        /// Update(). An event whose ID matches no appointment in the list is skipped. Always
        /// returns true.
        /// </summary>
        private bool Conflict_Remote2Local(ref GEventFeed _google_conflict_list, ref OutlookAppointments _outlook_conflict_list)
        {
            Appointment _outlook_conflict = null;

            for (int i = 0; i < _google_conflict_list.Count; ++i)
            {
                _outlook_conflict = _outlook_conflict_list.GetById(_google_conflict_list[i].Id.AbsoluteUri);
                if (_outlook_conflict != null)
                {
                    Google2Outlook.Event2Appointment(_google_conflict_list[i], _outlook_conflict);
                    _outlook_conflict.Update();
                }

                _outlook_conflict = null;
            }

            return true;
        }

        /// <summary>
        /// Copies each paired appointment into its Google event and uploads it. The first upload
        /// that throws returns false and leaves the remaining pairs unsent; a GDataRequestException
        /// also records its name in GlobalVariables.Error_Message.
        /// </summary>
        private bool Conflict_Local2Remote(ref GCalendarService _Google_Service, ref GEventFeed _google_conflict_list, ref OutlookAppointments _outlook_conflict_list)
        {
            Appointment _outlook_conflict = null;

            for (int i = 0; i < _google_conflict_list.Count; ++i)
            {
                // Matching uses the event ID as an absolute URI string, the same form that linked
                // appointments store.
                _outlook_conflict = _outlook_conflict_list.GetById(_google_conflict_list[i].Id.AbsoluteUri);

                if (_outlook_conflict != null)
                {
                    Outlook2Google.Appointment2Event(_outlook_conflict, _google_conflict_list[i]);

                    try
                    {
                        _Google_Service.Update(_google_conflict_list[i].Update());
                    }
                    catch (Google.GData.Client.GDataRequestException)
                    {
                        GlobalVariables.Error_Message = "GDataRequestException";
                        return false;
                    }
                    catch (Exception)
                    {
                        return false;
                    }
                    finally
                    {
                        _outlook_conflict = null;
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// An event forms a pair when some linked Outlook appointment stores its ID, meaning the
        /// item exists on both sides; both halves are appended to the caller's lists. Example: feed
        /// {A,B,C} and linked appointments {B,C,D} give the pairs B and C.
        /// </summary>
        private bool Get_Conflict_Lists(ref GEventFeed _Google_Events_List, ref OutlookAppointments _Appnts_With_GCalID_List,
            ref GEventFeed _google_conflict_list, ref OutlookAppointments _outlook_conflict_list)
        {
            Appointment _appnt = null;

            for (int i = 0; i < _Google_Events_List.Count; ++i)
            {
                _appnt = _Appnts_With_GCalID_List.GetById(_Google_Events_List[i].Id.AbsoluteUri);
                if (_appnt != null)
                {
                    _google_conflict_list.Add(_Google_Events_List[i]);
                    _outlook_conflict_list.Add(_appnt);
                }

                _appnt = null;
            }
            return true;
        }

        /// <summary>
        /// Queries the primary calendar feed. A forbidden error, a GData request error, any
        /// SystemException and a null feed all give false, and only the request error sets
        /// Error_Message. Other exception types reach the caller.
        /// </summary>
        private bool Login_and_Query(ref GCalendarService _Google_Service, ref GEventFeed _Google_Events_List)
        {
            try
            {
                _Google_Events_List = _Google_Service.QueryEvents(RC_Header.PRIMARY_CAL_URI);
            }
            catch (Google.GData.Client.GDataForbiddenException )
            {
                return false;
            }
            catch (Google.GData.Client.GDataRequestException )
            {
                GlobalVariables.Error_Message = "GDataRequestException";
                return false;
            }
            catch (System.SystemException)
            {
                return false;
            }

            
            if (_Google_Events_List == null) return false;

            return true;
        }

        /// <summary>
        /// Get_Previous_Appointments_List
        /// 
        /// Parse XML file to query the data of previous saved appointments.
        /// </summary>
        /// <param name="_GAppnt_Database_List"></param>
        private bool Get_Previous_Appointments_List(List<string> _GAppnt_Database_List)
        {
            // Each text node in the file is taken as one saved ID. This matches the ID_URL
            // elements written by Backup_Appointments_With_GCalID_Appointments, and element and
            // end tags are skipped.
            XmlTextReader reader = new XmlTextReader(Appointments_Database.DATABASE_PATH);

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
                            _GAppnt_Database_List.Add(reader.Value);
                            break;
                        case XmlNodeType.Attribute:
                            break;
                    }
                }
            }
            catch (XmlException exp)
            {

                CommonFunctions.DebugMessage(exp.Message.ToString());
                string str = "Exception object Line, pos: (" + exp.LineNumber + "," + exp.LinePosition + ")";
                CommonFunctions.DebugMessage(str);
            }
            catch (Exception exc)
            {
                string str = "Exception" + exc.Message.ToString();
                CommonFunctions.DebugMessage(str);
            }
            finally
            {
                // The reader is closed on every path, including after an exception.
                reader.Close();
            }

            return true;
        }

        /// <summary>
        /// Get_Outlook_Deleted_Appointments_List
        /// 
        /// Parse XML file of previous appointments saved, and compare Appnts_With_GCalID_List with the XML data. 
        /// </summary>
        /// <param name="_Google_Events_List"></param>
        /// <param name="_Appnts_With_GCalID_List"></param>
        /// <param name="_Delete_Remote_Events_List"></param>
        /// <returns></returns>
        private bool Get_Outlook_Deleted_Appointments_List(ref GEventFeed _Google_Events_List, ref OutlookAppointments _Appnts_With_GCalID_List, ref List<string> _Delete_Remote_Events_List)
        {
            Appointment _appnt = null;
            EventEntry _gevent = null;
            List<string> GAppnt_List = new List<string>();
            
            // Loads the IDs that were linked at the end of the last completed run.
            Get_Previous_Appointments_List(GAppnt_List);

            // A saved ID with no linked appointment means the appointment was deleted in Outlook
            // since that run. If Google still has the event, its edit URI is queued for deletion
            // on Google. Example: saved {A,B,C}, Outlook {A,C} and feed {A,B,C} queue B; if the
            // feed also lacks B, nothing is queued.
            for (int i = 0; i < GAppnt_List.Count; i++)
            {
                _appnt = _Appnts_With_GCalID_List.GetById(GAppnt_List[i]);
                if (_appnt == null)
                {
                    _gevent = _Google_Events_List.GetById(GAppnt_List[i]);
                    // The edit URI, not the ID, is queued, because Handle_Del_Process passes it
                    // both to the delete call and to RemoveByEditId.
                    if(_gevent!=null) _Delete_Remote_Events_List.Add(_gevent.EditUri.ToString());
                    _gevent = null;
                }
                _appnt = null;
            }
            GAppnt_List.Clear();
            return true;
        }

        /// <summary>
        /// Get_Deleted_Google_Events_List
        /// 
        /// Find the events of Outlook, which are deleted from Google remotedly.
        /// </summary>
        /// <param name="_Google_Events_List"></param>
        /// <param name="_Appnts_With_GCalID_List"></param>
        /// <param name="_Deleted_Google_Event_List"></param>
        /// <returns></returns>
        private bool Get_Deleted_Google_Events_List(ref GEventFeed _Google_Events_List, ref OutlookAppointments _Appnts_With_GCalID_List, ref OutlookAppointments _Deleted_Google_Event_List)
        {
            // A linked appointment whose stored ID is absent from the feed is taken as deleted on
            // Google. Example: linked {B,C,D} and feed {A,B,C} give D.
            for (int i = 0; i < _Appnts_With_GCalID_List.Count; i++)
            {
                if (!_Google_Events_List.Contains(_Appnts_With_GCalID_List[i].Properties[RC_Header.ADDED_APNT_PROPERTY_NAME].ToString()))
                    _Deleted_Google_Event_List.Add(_Appnts_With_GCalID_List[i]);
            }
            return true;
        }

        private bool Backup_Appointments_With_GCalID_Appointments()
        {
            // FileMode.Create empties any existing file, so afterwards the file holds only the IDs
            // written below.
            Stream XmlFile = File.Open(Appointments_Database.DATABASE_PATH, FileMode.Create);
            XmlFile.Close();
            // The linked appointments are read again from Outlook at this point, so the file
            // reflects Outlook after every change made in this run.
            OutlookAppointments _Appnts_With_GCalID_List = new OutlookAppointments(Outlook_Session.Appointments.Items, true);

            XmlTextWriter writer = new XmlTextWriter(Appointments_Database.DATABASE_PATH, null);
            writer.Formatting = Formatting.Indented;

            // Layout: a GAppointment_Database root with one ID_URL element per linked appointment,
            // whose text is the stored Google ID.
            writer.WriteStartElement("GAppointment_Database");

            for (int i = 0; i < _Appnts_With_GCalID_List.Count; i++)
            {
                writer.WriteStartElement("ID_URL");
                writer.WriteValue(_Appnts_With_GCalID_List[i].Properties[RC_Header.ADDED_APNT_PROPERTY_NAME].ToString());
                writer.WriteEndElement();
            }

            writer.WriteEndElement();

            writer.Flush();
            writer.Close();

            return true;
        }

        /// <summary>
        /// Get_New_Google_Events_List
        /// 
        /// Find the events of Google, which are not yet in Outlook and were not deleted from Outlook locally.
        /// </summary>
        /// <param name="_Google_Events_List"></param>
        /// <param name="_Appnts_With_GCalID_List"></param>
        /// <param name="_Deleted_Outlook_Appointments_List"></param>
        /// <param name="_Google_New_Events_List"></param>
        /// <returns></returns>
        private bool Get_New_Google_Events_List(ref GEventFeed _Google_Events_List, ref OutlookAppointments _Appnts_With_GCalID_List,
            ref List<string> _Deleted_Outlook_Appointments_List, ref GEventFeed _Google_New_Events_List)
        {
            Appointment _appnt = null;
            
            //New events in Google calendar
            for (int i = 0; i < _Google_Events_List.Count; i++)
            {
                // An event is new when no linked appointment carries its ID, unless its edit URI
                // is in the local-deletion list. Example: feed {A,B,E}, linked {A} and B's edit
                // URI queued give the new list {E}.
                _appnt = _Appnts_With_GCalID_List.GetById(_Google_Events_List[i].Id.AbsoluteUri);
                if (_appnt == null)
                {
                    // The deleted list holds edit URIs, so the event's edit URI is looked up.
                    if (_Deleted_Outlook_Appointments_List.Contains(_Google_Events_List[i].EditUri.ToString()))
                    {
                        continue;
                    }
                    else
                    {
                        _Google_New_Events_List.Add(_Google_Events_List[i]);
                    }
                }
                _appnt = null;
            }
            return true;
        }

        private bool Handle_Conflict_Process(ref GCalendarService _Google_Service, ref GEventFeed _Google_Events_List, ref OutlookAppointments _Appnts_With_GCalID_List)
        {
            // Pairs the items that exist on both sides and lets conflict_handle choose the winner:
            // Local2Remote pushes Outlook content to Google, and any other value pulls Google
            // content into Outlook. Every pair is overwritten, whether or not either side changed.
            GEventFeed _google_conflict_list = new GEventFeed();
            OutlookAppointments _outlook_conflict_list = new OutlookAppointments();

            Get_Conflict_Lists(ref _Google_Events_List, ref _Appnts_With_GCalID_List, ref _google_conflict_list, ref _outlook_conflict_list);

            if (conflict_handle == ConflictHandle.Local2Remote)
            {
                if (!Conflict_Local2Remote(ref _Google_Service, ref _google_conflict_list, ref _outlook_conflict_list))
                    goto BAD;
            }
            else
            {
                if (!Conflict_Remote2Local(ref _google_conflict_list, ref _outlook_conflict_list))
                    goto BAD;
            }

            google_conflict_list = null;
            _outlook_conflict_list = null;
            return true;

        BAD:
            _google_conflict_list = null;
            _outlook_conflict_list = null;
            return false;
        }

        /// <summary>
        /// Handle_Del_Process
        /// 
        /// Find the events of Outlook, which are deleted from Google remotedly.
        /// Find the events of Google, which are deleted from Outlook locally.
        /// </summary>
        /// <param name="_Google_Service"></param>
        /// <param name="_Google_Events_List"></param>
        /// <param name="_Appnts_With_GCalID_List"></param>
        /// <param name="_Deleted_Outlook_Appointments_List"></param>
        /// <returns></returns>
        private bool Handle_Del_Process(ref GCalendarService _Google_Service, ref GEventFeed _Google_Events_List, 
            ref OutlookAppointments _Appnts_With_GCalID_List, ref List<string> _Deleted_Outlook_Appointments_List)
        {
            //Events/appnts_delete is to store the deleted events/appnts for next for loop to use.
            OutlookAppointments _Deleted_Google_Event_List = new OutlookAppointments();

            //Get the deleted Outlook Appointments List, which are deleted from Google remotedly.
            Get_Outlook_Deleted_Appointments_List(ref _Google_Events_List, ref _Appnts_With_GCalID_List, ref _Deleted_Outlook_Appointments_List);

            // Each queued edit URI is deleted on Google and then dropped from the in-memory feed,
            // so later steps of this run see the feed as the server now holds it. A URI with no
            // match in the feed is ignored.
            Uri _gevent_deleted_uri = null;
            for (int i = 0; i < _Deleted_Outlook_Appointments_List.Count; i++)
            {
                try
                {
                    // The first failed deletion stops the sync with false, so the saved ID list
                    // is not rewritten and the next sync tries again.
                    _gevent_deleted_uri = new Uri(_Deleted_Outlook_Appointments_List[i]);
                    if(_gevent_deleted_uri != null) _Google_Service.Delete(_gevent_deleted_uri);
                    if (!_Google_Events_List.RemoveByEditId(_Deleted_Outlook_Appointments_List[i]))
                    {
                    }
                }
                catch (Exception)
                {
                    return false;
                }
                finally
                {
                    _gevent_deleted_uri = null;
                }
            }

            //Handle the situation that remote events is deleted and then delete the events of Outlook.
            Get_Deleted_Google_Events_List(ref _Google_Events_List, ref _Appnts_With_GCalID_List, ref _Deleted_Google_Event_List);

            // Each appointment whose event is gone from Google is taken out of the working list,
            // which the caller passes on to Handle_New_Process, and is then deleted from Outlook.
            for (int i = 0; i < _Deleted_Google_Event_List.Count; i++)
            {
                _Appnts_With_GCalID_List.Remove(_Deleted_Google_Event_List[i]);
                _Deleted_Google_Event_List[i].Delete();
            }

            return true;
        }
        /// <summary>
        /// Uploads every appointment in Outlook_Addition_List as a new Google event, then adds each
        /// new Google event to Outlook. The new-event list is computed before the uploads from the
        /// feed fetched at login, so events uploaded here are not downloaded back in the same run.
        /// Always returns true.
        /// </summary>
        private bool Handle_New_Process(ref GCalendarService _Google_Service, ref GEventFeed _Google_Events_List, ref OutlookAppointments _Appnts_With_GCalID_List, ref List<string> Deleted_Outlook_Appointments_List)
        {
            GEventFeed _Google_New_Events_List = new GEventFeed();
            
            Get_New_Google_Events_List(ref _Google_Events_List, ref _Appnts_With_GCalID_List, ref Deleted_Outlook_Appointments_List, ref _Google_New_Events_List);

            for (int i = 0; i < Outlook_Addition_List.Count; i++)
            {
                Outlook2Google.AddOneNewAppnt2Google(ref _Google_Service, RC_Header.PRIMARY_CAL_URI, Outlook_Addition_List[i]);
            }

            for (int i = 0; i < _Google_New_Events_List.Count; i++)
            {
                Google2Outlook.AddAnEvent2Outlook(_Google_New_Events_List[i], Outlook_Session);
            }

            _Google_New_Events_List.Clear();
            return true;
        }

        /// <summary>
        /// Upload_All
        /// 
        /// This method is called when bi-direction or local-to-remote.
        /// Use local outlook appointments to overwrite remote google calendar
        /// 1. Forther check whether it is new appointments or not.
        ///     New or not depends on whether Google Calendar ID is stored inside Outlook regitry key.
        ///     If New: Add the new appn
        ///     Else If Not: The Sync is performed for the last time, and the new event in Google had been applied to Outlook.
        /// </summary>
        /// <param name="_Google_Service"></param>
        /// <param name="_Google_Events_List"></param>
        private bool Upload_All(ref GCalendarService _Google_Service, ref GEventFeed _Google_Events_List)
        {
            // Outlook wins throughout. The list built with true is read through the stored ID
            // property; every appointment in the list built with false is uploaded as a new event.
            OutlookAppointments _All_Appnts_With_GCalID_List = new OutlookAppointments(Outlook_Session.Appointments.Items, true);
            OutlookAppointments _Appnts_Without_GCalID_List = new OutlookAppointments(Outlook_Session.Appointments.Items, false);
            
            //Modify events which with GcalID
            for (int i = 0; i < _All_Appnts_With_GCalID_List.Count; i++)
            {
                if (_Google_Events_List.Contains(_All_Appnts_With_GCalID_List[i].Properties[RC_Header.ADDED_APNT_PROPERTY_NAME].ToString()))
                {
                    EventEntry _gevent = _Google_Events_List.GetById(_All_Appnts_With_GCalID_List[i].Properties[RC_Header.ADDED_APNT_PROPERTY_NAME].ToString());
                    Outlook2Google.Appointment2Event(_All_Appnts_With_GCalID_List[i], _gevent);
                    try
                    {
                        _Google_Service.Update(_gevent.Update());
                    }
                    catch (Google.GData.Client.GDataRequestException )
                    {
                        GlobalVariables.Error_Message = "GDataRequestException";
                        return false;
                    }
                    catch (Exception )
                    {
                        return false;
                    }
                    finally
                    {
                        _gevent = null;
                    }
                }
                else
                    //Add new events, which are deleted. Otherwise, there will be some events which has been deleted before.
                    Outlook2Google.AddOneNewAppnt2Google(ref _Google_Service, RC_Header.PRIMARY_CAL_URI, _All_Appnts_With_GCalID_List[i]);
            }

            for (int i = 0; i < _Appnts_Without_GCalID_List.Count; i++)
            {
                Outlook2Google.AddOneNewAppnt2Google(ref _Google_Service, RC_Header.PRIMARY_CAL_URI, _Appnts_Without_GCalID_List[i]);
            }

            //Delete events from remote
            List<string> _Database_GCalID = new List<string>();
            // Starts from the IDs saved at the last completed run and strikes out every ID still
            // linked in Outlook; what is left was deleted locally since then. Example: saved {A,B}
            // and linked {A,C} leave {B}, whose event is then deleted on Google. Google events
            // that are neither linked nor saved are left alone.
            Appointments_Database.Get_Appointments_List(ref _Database_GCalID);

            for (int i = 0; i < _All_Appnts_With_GCalID_List.Count; i++)
            {
                if (_Database_GCalID.Contains(_All_Appnts_With_GCalID_List[i].Properties[RC_Header.ADDED_APNT_PROPERTY_NAME].ToString()))
                    _Database_GCalID.Remove(_All_Appnts_With_GCalID_List[i].Properties[RC_Header.ADDED_APNT_PROPERTY_NAME].ToString());
            }

            // A delete call that throws ends the method with false through the inner catch. An
            // exception from the lookup or from building the Uri reaches the outer catch, is only
            // logged, and the loop goes on.
            for (int i = 0; i < _Database_GCalID.Count; i++)
            {
                try
                {
                    EventEntry _gevent = _Google_Events_List.GetById(_Database_GCalID[i]);
                    if (_gevent != null)
                    {
                        Uri _s = new Uri(_gevent.EditUri.ToString());

                        try
                        {
                            _Google_Service.Delete(_s);
                        }
                        catch (Google.GData.Client.GDataRequestException )
                        {
                            GlobalVariables.Error_Message = "GDataRequestException";
                            return false;
                        }
                        catch (Exception)
                        {
                            return false;
                        }
                        finally 
                        {
                            _s = null;
                            _gevent = null;
                        }
                    }
                }
                catch (Exception)
                {
                    System.Diagnostics.Debug.WriteLine("Failed to Delete",_Database_GCalID[i]);
                }
            }

            //Backup newlist again
            Backup_Appointments_With_GCalID_Appointments();
            return true;
        }

        /// <summary>
        /// Download_All
        /// 
        /// This method is called when bi-direction or remote-to-lcoal.
        /// Use remote  calendar events to overwrite local outlook appointments
        /// </summary>
        /// <param name="_Google_Service"></param>
        /// <param name="_Google_Events_List"></param>
        private bool Download_All(ref GCalendarService _Google_Service, ref GEventFeed _Google_Events_List)
        {
            // Google wins throughout: each linked appointment is overwritten from its event, each
            // unmatched event is added to Outlook, and linked appointments left without an event
            // are deleted. Appointments outside this list are not changed here.
            OutlookAppointments _All_Appnts_With_GCalID_List = new OutlookAppointments(Outlook_Session.Appointments.Items, true);

            foreach (EventEntry _gevent in _Google_Events_List)
            {
                Appointment _appnt = _All_Appnts_With_GCalID_List.GetById(_gevent.Id.AbsoluteUri.ToString());
                if (_appnt != null)
                {
                    // Removing the appointment from the list spares it from the deletion loop
                    // below, as its event still exists even if conversion fails.
                    _All_Appnts_With_GCalID_List.Remove(_appnt);
                    // The appointment is saved only when the conversion reports success.
                    if (Google2Outlook.Event2Appointment(_gevent, _appnt))
                    {
                        _appnt.Update();
                    }
                }
                else
                {
                    if(Google2Outlook.AddAnEvent2Outlook(_gevent, outlook_session)) _All_Appnts_With_GCalID_List.Remove(_appnt);
                }
            }

            // What remains matched no event in the feed, so it is deleted from Outlook. Example:
            // linked {A,B,D} and feed {A,B,E} update A and B, add E and delete D.
            foreach (Appointment _appnt in _All_Appnts_With_GCalID_List)
            {
                _appnt.Delete();
            }

            // Records the links as they stand after the download, for the deletion checks of the
            // next run.
            Backup_Appointments_With_GCalID_Appointments();
            return true;
        }
        #endregion

        #region Synchronization

        /// <summary>
        /// Sync_Both
        /// 
        /// This method is called when bi-direction.
        /// 1. AppointmentsClass represents the current Outlook appointments with Google Cal ID stored inside.
        /// 2. This method uses the outcome comes from Handle_Conflict_Process(), and output the lists for Addition, Deleted and modified!
        /// 3. Update lists, which are used for next synchronization.
        /// </summary>
        /// <param name="_Google_Events_List"></param>
        private bool Sync_Both(ref GCalendarService _Google_Service, ref GEventFeed _Google_Events_List)
        {
            //This _Append represents the Appointments with Google Cal ID stored inside.
            OutlookAppointments _Appnts_With_GCalID_List = null;
            //This Deleted_Outlook_Appointments_List comes from Handle_Del_Process(), and should be updated at last
            List<string> Deleted_Outlook_Appointments_List = new List<string>();

            // Built once and handed to all three phases; Handle_Del_Process takes remotely deleted
            // appointments out of it before Handle_New_Process uses it.
            _Appnts_With_GCalID_List = new OutlookAppointments(Outlook_Session.Appointments.Items, true);

            // The order matters: pairs are reconciled first, deletions next, and new items are
            // found last. As a result, an event deleted in Outlook is removed from Google rather
            // than downloaded again as new.
            if (!Handle_Conflict_Process(ref _Google_Service, ref _Google_Events_List, ref _Appnts_With_GCalID_List))
                goto BAD;

            if (!Handle_Del_Process(ref _Google_Service, ref _Google_Events_List, ref _Appnts_With_GCalID_List, ref Deleted_Outlook_Appointments_List))
                goto BAD;

            if (!Handle_New_Process(ref _Google_Service, ref _Google_Events_List, ref _Appnts_With_GCalID_List, ref Deleted_Outlook_Appointments_List))
                goto BAD;

            /*Backup the newest database of appointment, that is, up-to-date appointments*/
            Backup_Appointments_With_GCalID_Appointments();

            Deleted_Outlook_Appointments_List.Clear();

            return true;

        // A failure skips the backup, so the saved IDs still describe the last completed run and
        // the next run compares against them.
        BAD:
            Deleted_Outlook_Appointments_List.Clear();
            return false;
        }

        /// <summary>
        /// Form-driven run: each stage shows a localized status on _msgform and pauses one second.
        /// Both exits release the resource manager, set GlobalVariables.SyncEnd and dispose the
        /// Outlook session opened by Initial().
        /// </summary>
        public bool SyncProcedure(ref Form_Synching _msgform)
        {
            //Symbolise the status on the form.
            string strStatus = string.Empty;

            GEventFeed _Google_Events_List = new GEventFeed();

            // Built from the account given to the constructor; the feed is first fetched in
            // Login_and_Query.
            GCalendarService _Google_Service = new GCalendarService(account.Username, account.Password, "Sync between Google and Outlook");
            ResourceManager rm = new ResourceManager("RemoteCalendar.Resources.MyResources", Assembly.GetExecutingAssembly());

            if (_Google_Events_List == null)
            {

            }
            else
                if (_Google_Service == null)
                {

                }
                else
                {
                    // SyncStart is raised before login, so it is set even when the run then fails.
                    GlobalVariables.SyncStart = true;
                #region Login + Query
                    strStatus = rm.GetString("STRSynchronizing") + "(" + rm.GetString("STRLogIn") + ")";
                    _msgform.Show_Status(strStatus);

                    Thread.Sleep(1000);
             
                    if (!Login_and_Query(ref _Google_Service, ref _Google_Events_List))
                        goto BAD;
                #endregion

                #region Synchronizating
                    strStatus = rm.GetString("STRSynchronizing") + "(" + rm.GetString("STRSyncingData") + ")";
                    _msgform.Show_Status(strStatus);
                    System.Threading.Thread.Sleep(1000);
                    // A direction outside the three cases runs no sync routine and still reports
                    // Done.
                    switch (sync_direction)
                    {
                        case SyncDirection.BiDirection:
                            if (!Sync_Both(ref _Google_Service, ref _Google_Events_List))
                                goto BAD;
                            break;
                        case SyncDirection.Local2Remote:
                            if (!Upload_All(ref _Google_Service, ref _Google_Events_List))
                                goto BAD;
                            break;
                        case SyncDirection.Remote2Local:
                            if (!Download_All(ref _Google_Service, ref _Google_Events_List))
                                goto BAD;
                            break;
                    }
                #endregion

                #region Done
                    strStatus = rm.GetString("STRSynchronizing") + "(" + rm.GetString("STRDone") + ")";
                    _msgform.Show_Status(strStatus);
                    #endregion
                    System.Threading.Thread.Sleep(1000);
                    GlobalVariables.SyncEnd = true;

                    rm.ReleaseAllResources();
                    rm = null;
                    outlook_session.Dispose();
                    return true;
                }
        // Reached from any failed stage; shows the Failed status before cleaning up.
        BAD:
            strStatus = rm.GetString("STRSynchronizing") + "(" + rm.GetString("STRFailed") + ")";
            _msgform.Show_Status(strStatus);
            System.Threading.Thread.Sleep(1000);
            rm.ReleaseAllResources();
            rm = null;
            GlobalVariables.SyncEnd = true;
            outlook_session.Dispose();
            return false;
        }

        /// <summary>
        /// SyncNow
        /// 
        /// The entry point for emnually or automatically synchronization procedure.
        /// 
        /// Note that: Due to the return type defined, the result returned is either void or Boolean!!!!
        /// </summary>
        /// <returns></returns>
        public bool SyncNow()
        {
            // Same flow as SyncProcedure, but status is published in GlobalVariables.SyncStatus
            // rather than on a form.
            GEventFeed _Google_Events_List = new GEventFeed();
            GCalendarService _Google_Service = new GCalendarService(account.Username, account.Password, "Sync between Google and Outlook");
            ResourceManager rm = new ResourceManager("RemoteCalendar.Resources.MyResources", Assembly.GetExecutingAssembly());

            if (_Google_Events_List == null)
            { }
            else
                if (_Google_Service == null)
                { }
                else
                {
                #region LogIn + Query
                    // The next mutex is always taken before the current one is released, so from
                    // here until Done or a failure one of LoginMutex, SyncnMutex or FinishMutex is
                    // held by this thread.
                    GlobalVariables.LoginMutex.WaitOne();
                    GlobalVariables.SyncStart = true;
                    GlobalVariables.SyncStatus = rm.GetString("STRLogIn");
                    // SyncnMutex is then held for the whole login, after STRLogIn has been
                    // published under LoginMutex.
                    GlobalVariables.SyncnMutex.WaitOne();
                    GlobalVariables.LoginMutex.ReleaseMutex();

                    System.Threading.Thread.Sleep(1000);

                    if (!Login_and_Query(ref _Google_Service, ref _Google_Events_List))
                    {
                        // The mutex held for this stage is released before the jump, because BAD
                        // releases none.
                        GlobalVariables.SyncStatus = rm.GetString("STRFailed");
                        GlobalVariables.SyncnMutex.ReleaseMutex();
                        goto BAD;
                    }
                    #endregion

                    #region Synchronizating
                    GlobalVariables.SyncStatus = rm.GetString("STRSyncingData");
                    // FinishMutex is taken before SyncnMutex is released and is held across the
                    // whole sync until the Done or Failed status is set.
                    GlobalVariables.FinishMutex.WaitOne();
                    GlobalVariables.SyncnMutex.ReleaseMutex();

                    System.Threading.Thread.Sleep(1000);
                    switch (sync_direction)
                    {
                        case SyncDirection.BiDirection:
                            if (!Sync_Both(ref _Google_Service, ref _Google_Events_List))
                            {
                                GlobalVariables.SyncStatus = rm.GetString("STRFailed");
                                GlobalVariables.FinishMutex.ReleaseMutex();
                                goto BAD;
                            }
                            break;
                        case SyncDirection.Local2Remote:
                            if (!Upload_All(ref _Google_Service, ref _Google_Events_List))
                            {
                                GlobalVariables.SyncStatus = rm.GetString("STRFailed");
                                GlobalVariables.FinishMutex.ReleaseMutex();
                                goto BAD;
                            }
                            break;
                        case SyncDirection.Remote2Local:
                            if (!Download_All(ref _Google_Service, ref _Google_Events_List))
                            {
                                GlobalVariables.SyncStatus = rm.GetString("STRFailed");
                                GlobalVariables.FinishMutex.ReleaseMutex();
                                goto BAD;
                            }
                            break;
                    }
                    #endregion

                #region Done
                    GlobalVariables.SyncStatus = rm.GetString("STRDone");
                    GlobalVariables.FinishMutex.ReleaseMutex();
                    #endregion
                    System.Threading.Thread.Sleep(1000);
                    GlobalVariables.SyncEnd = true;

                    rm.ReleaseAllResources();
                    rm = null;
                    outlook_session.Dispose();
                    return true;
                }
        // The status has already been set to Failed; this exit releases the resource manager and
        // raises SyncEnd.
        BAD:
            rm.ReleaseAllResources();
            rm = null;
            GlobalVariables.SyncEnd = true;
            return false;
        }
        #endregion
    }
    #endregion

}
