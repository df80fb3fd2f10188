/*
 * Converts Pocket Outlook appointments into Google Calendar event entries and posts new ones to a
 * calendar feed. AddOneNewAppnt2Google builds a fresh EventEntry and fills it through
 * Appointment2Event. It inserts the entry with a GCalendarService and stores the returned event id
 * back on the appointment as a custom property. Appointment2Event copies title, location, times or
 * recurrence, reminder, categories, attendees, busy status, visibility, body and an author onto
 * the entry, clearing old locations, times and participants first. For recurring appointments it
 * calls Appnt_Recurrence2Event, which writes an iCalendar-style block of DTSTART, DTEND and RRULE
 * lines in UTC.
 */
using System;

using Google.GData.Calendar;
using Google.GData.Client;
using Google.GData.Extensions;
using Microsoft.WindowsMobile.PocketOutlook;

using System.Globalization;
using RemoteCalendar.BRIVERIAGoogle;

namespace RemoteCalendar 
{
    class Outlook2Google
    {
        /// <summary>
        /// Name of the extended property that carries the appointment's category text on the Google
        /// event.
        /// </summary>
        public static string REMOTE_CATEGORY_NAME = "RC_Category";

        public static string Appnt_Recurrence2Event( EventEntry GEvnet , Appointment appointment  )
        {
            string returnMsg = string.Empty;

            DateTime StartDTime, EndDTime;
            string vStartDate, vStartTime, vEndDate, vEndTime;
            string vFrequency, vBy, vInterval, vWkst, vUntil;

            // Start and end are treated as local and converted to UTC before being split into date
            // and time parts, so a start at 09:30 local in UTC+2 gives a time part of 073000
            // followed by Z.
            StartDTime = appointment.Start.ToUniversalTime();
            EndDTime = appointment.End.ToUniversalTime();

            vStartDate = StartDTime.ToString("yyyyMMdd");
            vStartTime = StartDTime.ToString("HHmmss");
            vEndDate = EndDTime.ToString("yyyyMMdd");
            vEndTime = EndDTime.ToString("HHmmss");

            // WKST follows the current culture's first day of the week, not anything in the
            // appointment.
            vWkst = CommonFunctions.ShortestDayNames(DateTimeFormatInfo.CurrentInfo.FirstDayOfWeek);

            vBy = vInterval = vFrequency = vUntil = string.Empty;


            if (appointment.RecurrencePattern.RecurrenceType == RecurrenceType.Weekly)
            {
                vFrequency = "WEEKLY";
                // OR-ing a day into the mask leaves the mask unchanged only when that day's bit is
                // already set, so each test picks out one selected day; days are appended from
                // Sunday to Saturday, each followed by a comma.
                if ((appointment.RecurrencePattern.DaysOfWeekMask | DaysOfWeek.Sunday) == appointment.RecurrencePattern.DaysOfWeekMask)
                {
                    vBy += CommonFunctions.ShortestDayNames(DayOfWeek.Sunday) + ",";
                }
                if ((appointment.RecurrencePattern.DaysOfWeekMask | DaysOfWeek.Monday) == appointment.RecurrencePattern.DaysOfWeekMask)
                {
                    vBy += CommonFunctions.ShortestDayNames(DayOfWeek.Monday) + ",";
                }
                if ((appointment.RecurrencePattern.DaysOfWeekMask | DaysOfWeek.Tuesday) == appointment.RecurrencePattern.DaysOfWeekMask)
                {
                    vBy += CommonFunctions.ShortestDayNames(DayOfWeek.Tuesday) + ",";
                }
                if ((appointment.RecurrencePattern.DaysOfWeekMask | DaysOfWeek.Wednesday) == appointment.RecurrencePattern.DaysOfWeekMask)
                {
                    vBy += CommonFunctions.ShortestDayNames(DayOfWeek.Wednesday) + ",";
                }
                if ((appointment.RecurrencePattern.DaysOfWeekMask | DaysOfWeek.Thursday) == appointment.RecurrencePattern.DaysOfWeekMask)
                {
                    vBy += CommonFunctions.ShortestDayNames(DayOfWeek.Thursday) + ",";
                }
                if ((appointment.RecurrencePattern.DaysOfWeekMask | DaysOfWeek.Friday) == appointment.RecurrencePattern.DaysOfWeekMask)
                {
                    vBy += CommonFunctions.ShortestDayNames(DayOfWeek.Friday) + ",";
                }
                if ((appointment.RecurrencePattern.DaysOfWeekMask | DaysOfWeek.Saturday) == appointment.RecurrencePattern.DaysOfWeekMask)
                {
                    vBy += CommonFunctions.ShortestDayNames(DayOfWeek.Saturday) + ",";
                }
                // Drops the last comma, so Monday and Wednesday give BYDAY= followed by their two
                // upper-cased names joined by one comma and ending in a semicolon.
                if (vBy.Length > 0) vBy = vBy.Substring(0, vBy.Length - 1);
                vBy = "BYDAY=" + vBy.ToUpper() + ";";

            }
            else if (appointment.RecurrencePattern.RecurrenceType == RecurrenceType.Monthly
                || appointment.RecurrencePattern.RecurrenceType == RecurrenceType.MonthByNumber)
            {
                vFrequency = "MONTHLY";
            }
            else if (appointment.RecurrencePattern.RecurrenceType == RecurrenceType.Yearly
                || appointment.RecurrencePattern.RecurrenceType == RecurrenceType.YearByNumber)
            {
                vFrequency = "YEARLY";
            }
            else if (appointment.RecurrencePattern.RecurrenceType == RecurrenceType.Daily)
            {
                vFrequency = "DAILY";
            }

            // Yearly rules carry no INTERVAL part, while daily, weekly and monthly ones take the
            // pattern's Interval, so every second week gives INTERVAL=2;.
            if (   appointment.RecurrencePattern.RecurrenceType != RecurrenceType.Yearly 
                && appointment.RecurrencePattern.RecurrenceType != RecurrenceType.YearByNumber 
                && appointment.RecurrencePattern.RecurrenceType != RecurrenceType.NoRecurrence)
                vInterval = "INTERVAL=" + appointment.RecurrencePattern.Interval + ";";

            // A pattern by number falls on the nth weekday of the month, such as BYDAY=2TU; the
            // fifth stands for the last.
            if (appointment.RecurrencePattern.RecurrenceType == RecurrenceType.MonthByNumber
                || appointment.RecurrencePattern.RecurrenceType == RecurrenceType.YearByNumber)
                vBy = "BYDAY=" + (appointment.RecurrencePattern.Instance == 5 ? -1 : appointment.RecurrencePattern.Instance)
                    + CommonFunctions.ShortestDayNames(appointment.Start.DayOfWeek) + ";";
            // For a yearly pattern by number, the start month goes in front of the BYDAY part, so
            // a start in March gives BYMONTH=3; first.
            if (appointment.RecurrencePattern.RecurrenceType == RecurrenceType.YearByNumber)
                vBy = "BYMONTH=" + appointment.Start.Month + ";" + vBy;

            // A series with an end runs until the start time of its last day.
            if (!appointment.RecurrencePattern.NoEndDate)
                vUntil = "UNTIL=" + (appointment.RecurrencePattern.PatternEndDate.Date + appointment.Start.TimeOfDay).ToUniversalTime().ToString("yyyyMMdd'T'HHmmss'Z'") + ";";

            // Placeholder 8 is the newline that ends each line and 9 is the optional UNTIL part; a
            // weekly rule every other week therefore reads RRULE:FREQ=WEEKLY; then BYDAY,
            // INTERVAL=2;, UNTIL if any, and WKST on its own line.
            returnMsg =
                string.Format("DTSTART:{0}T{1}Z{8}DTEND:{2}T{3}Z{8}RRULE:FREQ={4};{5}{6}{9}WKST={7}{8}",
                vStartDate, vStartTime, vEndDate, vEndTime, vFrequency, vBy, vInterval, vWkst,"\n", vUntil);




            return returnMsg;
        }

        /// <summary>
        /// Returns false only for a null appointment, and true whenever the copy finishes; fields
        /// it replaces are overwritten on the entry passed in.
        /// </summary>
        public static bool Appointment2Event(Appointment appointment, EventEntry GEvent)
        {
            if (appointment == null) return false;

            #region Setting Title
            GEvent.Title = new AtomTextConstruct(AtomTextConstructElementType.Title, appointment.Subject);
            #endregion

            #region Setting Location
            int i = 0;
            // The count is taken once and index 0 is removed that many times, which empties the
            // list whatever its length; the appointment's location then becomes the only entry.
            int nLocations = GEvent.Locations.Count;
            for (; i < nLocations; i++ ) GEvent.Locations.RemoveAt(0);
            Where loc = new Where();
            loc.ValueString = appointment.Location;
            GEvent.Locations.Add(loc);
            #endregion

            When when;
            #region Setting Time&Date
            if (!appointment.IsRecurring)
            {
                // An entry that was recurring before has its recurrence text blanked, so only the
                // single When added below applies.
                if (GEvent.Recurrence != null) GEvent.Recurrence.Value = string.Empty;
                when = new When();
                when.AllDay = appointment.AllDayEvent;
                // All-day times are passed as they are, while timed ones are marked local and
                // converted to UTC, so 10:00 local in UTC+1 is sent as 09:00.
                if (appointment.AllDayEvent)
                {
                    when.StartTime = appointment.Start;
                    when.EndTime = appointment.End;
                }
                else
                {
                    when.StartTime = System.DateTime.SpecifyKind(appointment.Start, DateTimeKind.Local).ToUniversalTime();
                    when.EndTime = System.DateTime.SpecifyKind(appointment.End, DateTimeKind.Local).ToUniversalTime();
                }

                GEvent.Times.Clear();
                GEvent.Times.Add(when);

            }
            Recurrence recurrence;
            // A recurring appointment gets its times only from the recurrence text and leaves
            // Times as they were.
            if (appointment.IsRecurring)
            {
                recurrence = new Recurrence();
                recurrence.Value = Appnt_Recurrence2Event(GEvent, appointment);
                GEvent.Recurrence = recurrence;
            }
            #endregion

            #region Setting Reminders
            // Without a reminder on the appointment, any Reminder already on the entry is left as
            // it is.
            if (appointment.ReminderSet)
            {
                GEvent.Reminder = new Reminder();
                GEvent.Reminder.Method = appointment.ReminderSet ? Reminder.ReminderMethod.alert : Reminder.ReminderMethod.none;
                GEvent.Reminder.Minutes = appointment.ReminderMinutesBeforeStart;
            }
            #endregion

            #region Setting ExtenedProperty
            // The whole category string is stored in one extended property, which is added to the
            // entry on every call.
            string[] Categories = appointment.Categories.ToString().Split(',');
            if (Categories.Length >= 0)
            {
                ExtendedProperty property = new ExtendedProperty();
                property.Name = REMOTE_CATEGORY_NAME;
                property.Value = appointment.Categories.ToString();
                                
                GEvent.ExtensionElements.Add(property);
            }
            #endregion

            #region Setting Participants   //(Participants == Attendee)
            // Participants are cleared the same way as locations; then each recipient becomes an
            // attendee marked as accepted, with its name and address.
            int nCount = GEvent.Participants.Count;
            for (i = 0; i < nCount; i++)
            {
                GEvent.Participants.RemoveAt(0);
            }
            Who participant = null;
            Who.AttendeeStatus attendeeStatus = null;

            for (i = 0; i < appointment.Recipients.Count; i++)
            {
                participant = new Who();
                participant.ValueString = appointment.Recipients[i].Name;

                attendeeStatus = new Who.AttendeeStatus();
                attendeeStatus.Value = "http://schemas.google.com/g/2005#event.accepted";

                participant.Attendee_Status = attendeeStatus;

                participant.Email = appointment.Recipients[i].Address;
                participant.Rel = "http://schemas.google.com/g/2005#event.attendee";

                GEvent.Participants.Add(participant);
                participant = null;
                attendeeStatus = null;
            }
            #endregion


            #region Setting Busy status
            // Only Busy maps to an opaque event; Free and every other status become transparent.
            if (appointment.BusyStatus.Equals(BusyStatus.Busy))
                GEvent.EventTransparency = EventEntry.Transparency.OPAQUE;  //busy
            else if (appointment.BusyStatus.Equals(BusyStatus.Free))
                GEvent.EventTransparency = EventEntry.Transparency.TRANSPARENT;
            else   
                GEvent.EventTransparency = EventEntry.Transparency.TRANSPARENT;
            #endregion

            #region Setting Sensitive
            // Private and Personal both map to PRIVATE, Confidential to CONFIDENTIAL, and Normal
            // or any other value to DEFAULT.
            switch (appointment.Sensitivity)
            {
                case Sensitivity.Normal:
                    GEvent.EventVisibility = EventEntry.Visibility.DEFAULT;
                    break;
                case Sensitivity.Confidential:
                    GEvent.EventVisibility = EventEntry.Visibility.CONFIDENTIAL;
                    break;
                case Sensitivity.Private:
                    GEvent.EventVisibility = EventEntry.Visibility.PRIVATE;
                    break;
                case Sensitivity.Personal:
                    GEvent.EventVisibility = EventEntry.Visibility.PRIVATE;
                    break;
                default:
                    GEvent.EventVisibility = EventEntry.Visibility.DEFAULT;
                    break;
            }
            #endregion
            //Adding Body
            GEvent.Content.Content = appointment.Body;

            //Adding Author
            GEvent.Authors.Add(new AtomPerson(AtomPersonType.Unknown, "PocketGCal"));
            //Return result
            return true;
        }
        /// <summary>
        /// Returns true only after the server has accepted the event and the appointment has been
        /// saved with the new remote id; a null service or any exception in that sequence returns
        /// false.
        /// </summary>
        public static bool AddOneNewAppnt2Google(ref GCalendarService service , string uri, Appointment OAppointment)
        {

            if (service == null) return false;
                        
            EventEntry NewEvent = new EventEntry();
            Appointment2Event(OAppointment, NewEvent);

            //EditURI is the URI, insert the new new event to the remote calender
            Uri postUri = new Uri(uri);

            // A malformed uri has already thrown in the Uri constructor above, outside this try,
            // so that exception reaches the caller instead of a false result.
            try
            {
                //return the event returned from the server (with updated elements)
                EventEntry insertedEntry = service.Insert(postUri, NewEvent) as EventEntry;


                // The custom string property is created on first use and flagged as searchable;
                // inserting again overwrites the stored id.
                if (!OAppointment.Properties.Contains(RC_Header.ADDED_APNT_PROPERTY_NAME))
                    OAppointment.Properties.Add(RC_Header.ADDED_APNT_PROPERTY_NAME, "".GetType(), PimPropertyFlags.CanBeSearched);

                OAppointment.Properties[RC_Header.ADDED_APNT_PROPERTY_NAME] = insertedEntry.Id.AbsoluteUri;
                
                // Update writes the property to the device store; if it throws after Insert
                // succeeded, false is returned even though the event now exists on the server.
                OAppointment.Update();
                insertedEntry = null;
            }
            catch (GDataRequestException)
            {
                return false;
            }
            catch (Exception)
            {
                return false;
            }
            finally
            {
                NewEvent = null;
                postUri = null;

            }
            return true;
        }

    }
}
