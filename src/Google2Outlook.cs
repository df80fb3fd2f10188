/*
 * Converts a Google Calendar event entry into a Pocket Outlook appointment on the device.
 * AddAnEvent2Outlook creates a new appointment and hands it to Event2Appointment, which copies
 * title, location, times, reminder, category, attendees, busy status, sensitivity and body, then
 * stores the Google event Id in a hidden property and saves the item. Recurrence text from the
 * event goes through Event_Recurrenc2Appnt, which reads the iCalendar DTSTART, DTEND or DURATION
 * and RRULE lines into the appointment's recurrence pattern. ParseDateTime and ParseDate turn
 * compact iCalendar dates into ISO-style strings that DateTime.Parse accepts, and the recurrence
 * parser relies on them for its start, end and UNTIL values.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;

using Microsoft.Win32;
using Google.GData.Client;
using Google.GData.Calendar;
using Google.GData.Extensions;
using Microsoft.WindowsMobile.PocketOutlook;

namespace RemoteCalendar
{
    /// <summary>
    /// Holds no per-instance state used by the conversion; every conversion method is static, so
    /// callers use the class name directly.
    /// </summary>
    class Google2Outlook
    {
        /// <summary>
        /// Name tables for appointment busy status and sensitivity and for event transparency and
        /// visibility, each kept in alphabetical order.
        /// </summary>
        string[] appnt_status = new string[]{ "Busy",
                                              "Free",
                                              "OutofOffice",
                                              "Tentative"};

        string[] event_transparency = new string[]{"opaque",
                                                   "transparent"};

        string[] appnt_sensitivity = new string[]{"Confidential",
                                                  "Normal",
                                                  "Personal",
                                                  "Private"};

        string[] event_visibility = new string[]{"Default",
                                                 "Private",
                                                 "Public"};

        public Google2Outlook() { }

        #region public methods
        /// <summary>
        /// Turns an iCalendar date-time such as "20090101T090000Z" into "2009-01-01T09:00:00Z",
        /// keeping a trailing Z so DateTime.Parse treats the value as UTC.
        /// </summary>
        public static string ParseDateTime(string icalDate)
        {
            try
            {
                // Anything shorter than 15 characters cannot hold "yyyyMMddTHHmmss", so it is read
                // as a date only; for example "20090101" becomes "2009-01-01T00:00:00".
                if (icalDate.Length < 15) return ParseDate(icalDate);
                
                // Position 8 holds the 'T' separator, which is why the time fields are read from
                // 9, 11 and 13.
                string str = icalDate.Substring(0, 4) 
                    + "-" 
                    + icalDate.Substring(4, 2) 
                    + "-" 
                    + icalDate.Substring(6, 2) 
                    + "T" 
                    + icalDate.Substring(9, 2) 
                    + ":" 
                    + icalDate.Substring(11, 2) 
                    + ":" 
                    + icalDate.Substring(13, 2);
                if (icalDate.EndsWith("Z")) str = str + "Z";

                // Each field is converted to a number so that non-digit input throws and falls
                // through to the date-only parse below; the numbers themselves are not needed to
                // build the result.
                int year = System.Convert.ToInt32(icalDate.Substring(0, 4));
                int month = System.Convert.ToInt32(icalDate.Substring(4, 2));
                int day = System.Convert.ToInt32(icalDate.Substring(6, 2));
                int hour = System.Convert.ToInt32(icalDate.Substring(9, 2));
                int minute = System.Convert.ToInt32(icalDate.Substring(11, 2));
                int second = System.Convert.ToInt32(icalDate.Substring(13, 2));
                
                return str;
            }
            catch (Exception)
            {
                // Strings that are too short or hold non-digits in the time fields end up here and
                // keep only their date part.
                return ParseDate(icalDate);
            }
        }

        /// <summary>
        /// Reads the first eight characters as yyyyMMdd and sets the time to midnight, so
        /// "20090315" gives "2009-03-15T00:00:00".
        /// </summary>
        public static string ParseDate(string icalDate)
        {
            string str;

            try
            {
                str = icalDate.Substring(0, 4) 
                    + "-"
                    + icalDate.Substring(4, 2)
                    + "-"
                    + icalDate.Substring(6, 2)
                    + "T00:00:00";
                if (icalDate.EndsWith("Z")) str = str + "Z";
                return str;
            }
            catch (Exception)
            {
                // Input shorter than eight characters lands here; the sortable "s" format already
                // puts a 'T' between date and time, so DateTime.MaxValue serves as a far-future
                // date that still parses.
                str = String.Format("{0:s}", DateTime.MaxValue);
                str.Replace(" ", "T");
                return str;
            }
        }

        #region private static methods
        /// <summary>
        /// Fills the appointment's start, end or duration and its recurrence pattern from an
        /// iCalendar block whose first line is DTSTART and which holds a RRULE line; a null block
        /// clears any existing pattern.
        /// </summary>
        private static void Event_Recurrenc2Appnt(string ERecurrence, Appointment appointment)
        {
            if (ERecurrence == null)
            {
                if (appointment.RecurrencePattern != null)
                    appointment.RecurrencePattern.Clear();
                return;
            }

            try
            {
                string rruleStr = ERecurrence;

                const string RRULE = "RRULE:";
                const string END_OF_STRING = "\n";

                var startStr = string.Empty;
                var endStr = string.Empty;
                var durationStr = string.Empty;
                var DTSTART = string.Empty;
                var DTEND = string.Empty;
                var duration = string.Empty;

                // Points just past "RRULE:", where the rule's parameters begin.
                int index = rruleStr.IndexOf(RRULE) + RRULE.Length;

                string[] RRuleParms;
                bool isNoEndDate;

                // The first line is DTSTART; the value after its last colon is the date, so
                // "DTSTART;TZID=Europe/London:20090101T090000" yields "20090101T090000".
                startStr = rruleStr.Substring(0, rruleStr.IndexOf(END_OF_STRING));
                DTSTART = startStr.Substring(startStr.LastIndexOf(":") + 1);
                appointment.Start = DateTime.Parse(ParseDateTime(DTSTART));

                //if exit duration, no end time.
                if (rruleStr.IndexOf("DURATION:") == -1)
                {
                    // Takes text from "DTEND" up to the character before "RRULE:", dropping the
                    // line break, so DTEND must come before RRULE; if DTEND is absent, Substring
                    // throws and the catch clears the pattern.
                    endStr = rruleStr.Substring(rruleStr.IndexOf("DTEND"), rruleStr.IndexOf("RRULE:") - 1 - rruleStr.IndexOf("DTEND"));
                    DTEND = endStr.Substring(endStr.LastIndexOf(":") + 1);
                    appointment.End = DateTime.Parse(ParseDateTime(DTEND));       
                }
                else
                {
                    durationStr = rruleStr.Substring(rruleStr.IndexOf("DURATION:"), rruleStr.IndexOf("RRULE:") - 1 - rruleStr.IndexOf("DURATION:"));
                    // Strips "DURATION:PT" and the trailing unit letter and reads the rest as
                    // seconds, so "DURATION:PT3600S" gives "3600" and a one-hour duration.
                    duration = durationStr.Substring("DURATION:PT".Length, durationStr.Length - "DURATION:PT".Length - 1);
                    appointment.Duration = new TimeSpan(0, 0, System.Convert.ToInt32(duration));
                }
                
                //recurrence start from index(value)
                if (index < 0) return;
                
                // Takes the rule's parameter list up to the end of its line, for example
                // "FREQ=WEEKLY;BYDAY=MO,WE;UNTIL=20091231T000000Z".
                string rruleSubStr = rruleStr.Substring(index, rruleStr.IndexOf(END_OF_STRING, index) - index);

                RRuleParms = rruleSubStr.Split(new Char[] { ';' });
                isNoEndDate = true;

                for (int parameter = 0; parameter < RRuleParms.Length; parameter++)
                {
                    // Each parameter must look like NAME=VALUE; one with no '=' makes the [1]
                    // index throw, and the whole pattern is then cleared by the catch.
                    string Name = RRuleParms[parameter].Split(new char[] { '=' })[0];
                    string Value = RRuleParms[parameter].Split(new char[] { '=' })[1];

                    // Parameters are applied in the order they appear, and names with no case
                    // here, such as COUNT, are skipped.
                    switch (Name.ToUpper())
                    {
                        case "FREQ":
                            switch (Value.ToUpper())
                            {
                                case "DAILY":
                                    appointment.RecurrencePattern.RecurrenceType = RecurrenceType.Daily;
                                    break;
                                case "WEEKLY":
                                    appointment.RecurrencePattern.RecurrenceType = RecurrenceType.Weekly;
                                    break;
                                case "MONTHLY":
                                    appointment.RecurrencePattern.RecurrenceType = RecurrenceType.Monthly;
                                    break;
                                case "YEARLY":
                                    appointment.RecurrencePattern.RecurrenceType = RecurrenceType.Yearly;

                                    // A yearly rule repeats on the start date's day and month, so
                                    // both are taken from the start already set above.
                                    appointment.RecurrencePattern.DayOfMonth = appointment.Start.Day;
                                    switch (appointment.Start.Month)
                                    {
                                        case 1:
                                            appointment.RecurrencePattern.MonthOfYear = Month.January;
                                            break;
                                        case 2:
                                            appointment.RecurrencePattern.MonthOfYear = Month.February;
                                            break;
                                        case 3:
                                            appointment.RecurrencePattern.MonthOfYear = Month.March;
                                            break;
                                        case 4:
                                            appointment.RecurrencePattern.MonthOfYear = Month.April;
                                            break;
                                        case 5:
                                            appointment.RecurrencePattern.MonthOfYear = Month.May;
                                            break;
                                        case 6:
                                            appointment.RecurrencePattern.MonthOfYear = Month.June;
                                            break;
                                        case 7:
                                            appointment.RecurrencePattern.MonthOfYear = Month.July;
                                            break;
                                        case 8:
                                            appointment.RecurrencePattern.MonthOfYear = Month.August;
                                            break;
                                        case 9:
                                            appointment.RecurrencePattern.MonthOfYear = Month.September;
                                            break;
                                        case 10:
                                            appointment.RecurrencePattern.MonthOfYear = Month.October;
                                            break;
                                        case 11:
                                            appointment.RecurrencePattern.MonthOfYear = Month.November;
                                            break;
                                        case 12:
                                            appointment.RecurrencePattern.MonthOfYear = Month.December;
                                            break;
                                    }
                                    break;
                            }
                            break;
                        case "BYMONTHDAY":
                            appointment.RecurrencePattern.DayOfMonth = System.Convert.ToInt32(Value);
                            break;
                        // BYMONTH is not used; the month for yearly rules comes from the start
                        // date instead.
                        case "BYMONTH":
                            
                            break;
                        case "BYDAY":
                            // Days are OR-ed into the mask, so "MO,WE" gives Monday | Wednesday;
                            // prefixed forms such as "1MO" match no case and add nothing.
                            string[] values = Value.Split(new char[] { ',' });
                            for (int j = 0; j < values.Length; j++)
                            {
                              switch (values[j].ToUpper())
                              {
                                case "SU":
                                appointment.RecurrencePattern.DaysOfWeekMask |= DaysOfWeek.Sunday;
                                break;
                              case "MO":
                                appointment.RecurrencePattern.DaysOfWeekMask |= DaysOfWeek.Monday;
                                break;
                              case "TU":
                                appointment.RecurrencePattern.DaysOfWeekMask |= DaysOfWeek.Tuesday;
                                break;
                              case "WE":
                                appointment.RecurrencePattern.DaysOfWeekMask |= DaysOfWeek.Wednesday;
                                break;
                              case "TH":
                                appointment.RecurrencePattern.DaysOfWeekMask |= DaysOfWeek.Thursday;
                                break;
                              case "FR":
                                appointment.RecurrencePattern.DaysOfWeekMask |= DaysOfWeek.Friday;
                                break;
                              case "SA":
                                appointment.RecurrencePattern.DaysOfWeekMask |= DaysOfWeek.Saturday;
                                break;
                              }
                            }
                            break;
                        case "INTERVAL":
                            // The interval is not applied to yearly rules; it checks the type set
                            // by FREQ, so it only holds back when FREQ comes before INTERVAL in
                            // the rule.
                            if (appointment.RecurrencePattern.RecurrenceType != RecurrenceType.Yearly)
                            {
                                appointment.RecurrencePattern.Interval = System.Convert.ToInt32(Value);
                            }
                            break;
                        case "UNTIL":
                            // UNTIL bounds the pattern from the appointment start to this date and
                            // marks the pattern as having an end.
                            DateTime endDate = DateTime.Parse(ParseDateTime(Value));
                            appointment.RecurrencePattern.PatternStartDate = appointment.Start;
                            appointment.RecurrencePattern.PatternEndDate = endDate;
                            
                            isNoEndDate = false;
                            break;
                        case "WKST":
                            break;
                    }
                }

                // Without UNTIL the pattern repeats with no end date.
                if (isNoEndDate) appointment.RecurrencePattern.NoEndDate = true;
            }
            catch (Exception)
            {
                // Any parse failure leaves the appointment without recurrence, though start, end
                // or duration set before the failure stay in place.
                appointment.RecurrencePattern.Clear();
            }
        }
        #endregion

        #region methods for convertion from Google event to Outlook Appointment
        /// <summary>
        /// Returns false for null arguments or a failed conversion; the item from AddNew is saved
        /// by the Update below only after a successful conversion.
        /// </summary>
        public static bool AddAnEvent2Outlook(EventEntry google, OutlookSession outlook)
        {
            if (google == null || outlook == null)
            {
                CommonFunctions.DebugMessage("AddAnEvent2Outlook: Fail- null params");
                return false;
            }

            Appointment appointment = outlook.Appointments.Items.AddNew();
            
            if (!Event2Appointment(google, appointment))
            {
                CommonFunctions.DebugMessage("AddAnEvent2Outlook: false from Event2Appointments");
                return false;
            }

            appointment.Update();
            return true;
        }

        /// <summary>
        /// Copies an event into an existing or new appointment and saves it, returning false on
        /// null arguments or when the save throws.
        /// </summary>
        public static bool Event2Appointment(EventEntry GEvent, Appointment OAppointment)
        {
            if (GEvent == null || OAppointment == null)
            {
                CommonFunctions.DebugMessage("Event2Appointment: Fail- null params");
                return false;
            }

            OAppointment.Subject = GEvent.Title.Text;
            // Only the first location is used; an event with none clears the appointment's
            // location.
            OAppointment.Location = GEvent.Locations.Count > 0 ? GEvent.Locations[0].ValueString : string.Empty;

            // Only the first time entry is copied; with no times, the start and end already on the
            // appointment stay, unless recurrence data below sets them.
            if (GEvent.Times.Count > 0)
            {
                if (GEvent.Times[0] != null)
                {
                    OAppointment.Start = GEvent.Times[0].StartTime;
                    OAppointment.End = GEvent.Times[0].EndTime;
                    OAppointment.AllDayEvent = GEvent.Times[0].AllDay;
                }
            }

            if (GEvent.Recurrence != null)
            {                
                // Recurrence parsing can overwrite the start and end just copied from the times.
                Event_Recurrenc2Appnt(GEvent.Recurrence.Value, OAppointment);
            }

            if (GEvent.Reminder != null)
            {
                OAppointment.ReminderSet = true;
                OAppointment.ReminderDialog = true;
                OAppointment.ReminderLed = true;
                OAppointment.ReminderSound = true;
                // Converts the reminder to minutes; 1 day, 2 hours and 30 minutes give (1*24 +
                // 2)*60 + 30 = 1590.
                OAppointment.ReminderMinutesBeforeStart = (GEvent.Reminder.Days * 24 + GEvent.Reminder.Hours) * 60 + GEvent.Reminder.Minutes;
            }

            // Scans extension elements for the extended property that carries the category; if
            // several match, the last one wins.
            for (int i = 0; i < GEvent.ExtensionElements.Count; i++) //get local information
            {
                ExtendedProperty ep = GEvent.ExtensionElements[i] as ExtendedProperty;
                
                if (ep != null)
                {
                    //search category synke
                    if (ep.Name.Equals(Outlook2Google.REMOTE_CATEGORY_NAME))
                    {
                        OAppointment.Categories = ep.Value;
                    }
                }
            }

            //remove all attendees
            for (int i = OAppointment.Recipients.Count, j = 0; j < i; j++) OAppointment.Recipients.Remove(0);

            if (GEvent.Participants.Count > 0)
            {
                Recipient attendee = null;
                for (int i = 0; i < GEvent.Participants.Count; i++)
                {
                    // Only participants with both a display name and an email address become
                    // recipients.
                    if (GEvent.Participants[i].ValueString.Length > 0 && GEvent.Participants[i].Email.Length > 0)
                    {
                        attendee = new Recipient(GEvent.Participants[i].ValueString, GEvent.Participants[i].Email);
                        OAppointment.Recipients.Add(attendee);
                        attendee = null;
                    }
                }
            }

            // Opaque maps to Busy and transparent to Free; any other value leaves the busy status
            // as it was.
            if (GEvent.EventTransparency != null)
            {
                if (GEvent.EventTransparency.Value.Equals("http://schemas.google.com/g/2005#event.opaque"))
                    OAppointment.BusyStatus = BusyStatus.Busy;
                
                if (GEvent.EventTransparency.Value.Equals("http://schemas.google.com/g/2005#event.transparent"))
                    OAppointment.BusyStatus = BusyStatus.Free;
            }

            if (GEvent.EventVisibility != null)
            {
              // Default and public both map to Normal, and any unknown value also falls to Normal.
              switch (GEvent.EventVisibility.Value)
              {
                case "http://schemas.google.com/g/2005#event.default":
                  OAppointment.Sensitivity = Sensitivity.Normal;
                  break;

                case "http://schemas.google.com/g/2005#event.confidential":
                  OAppointment.Sensitivity = Sensitivity.Confidential;
                  break;

                case "http://schemas.google.com/g/2005#event.private":
                  OAppointment.Sensitivity = Sensitivity.Private;
                  break;

                case "http://schemas.google.com/g/2005#event.public":
                default:
                  OAppointment.Sensitivity = Sensitivity.Normal;
                  break;
              }
            }

            OAppointment.Body = GEvent.Content.Content.ToString();
            
            //associate google event and outlook
            if (!OAppointment.Properties.Contains(RC_Header.ADDED_APNT_PROPERTY_NAME) 
                || OAppointment.Properties[RC_Header.ADDED_APNT_PROPERTY_NAME] == null) 
            {
               OAppointment.Properties.Add(RC_Header.ADDED_APNT_PROPERTY_NAME
                   , "".GetType(), PimPropertyFlags.Hidden);

               OAppointment.Properties[RC_Header.ADDED_APNT_PROPERTY_NAME] = GEvent.Id.AbsoluteUri;
            }

            try
            {
                // This save happens on every successful call, including calls from
                // AddAnEvent2Outlook, which saves again afterwards.
                OAppointment.Update();
            }
            catch (Exception)
            {
               System.Diagnostics.Debug.WriteLine("Write Line");
               return false;
            }

            return true;
        }
        #endregion
        #endregion
    }
}
