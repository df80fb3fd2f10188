// Stand-in for the Google Data extension elements (Google.GData.Extensions): only the members that
// RemoteCalendar calls.
using System;

namespace Google.GData.Extensions
{
    public class Where
    {
        public string ValueString { get; set; } = string.Empty;
    }

    public class When
    {
        public DateTime StartTime { get; set; }
        public DateTime EndTime { get; set; }
        public bool AllDay { get; set; }
    }

    public class Recurrence
    {
        public string Value { get; set; }
    }

    public class Reminder
    {
        /// <summary>
        /// Only none and alert exist in this stub, whereas the real enumeration also has other
        /// methods such as email and sms.
        /// </summary>
        public enum ReminderMethod
        {
            none,
            alert
        }

        public ReminderMethod Method { get; set; }
        public int Days { get; set; }
        public int Hours { get; set; }
        public int Minutes { get; set; }
    }

    public class ExtendedProperty
    {
        public string Name { get; set; }
        public string Value { get; set; }
    }

    public class Who
    {
        public class AttendeeStatus
        {
            public string Value { get; set; }
        }

        public string ValueString { get; set; } = string.Empty;
        public string Email { get; set; } = string.Empty;
        public string Rel { get; set; }
        public AttendeeStatus Attendee_Status { get; set; }
    }
}
