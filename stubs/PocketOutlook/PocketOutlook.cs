// Stand-in for the Windows Mobile device's Pocket Outlook store (Microsoft.WindowsMobile.PocketOutlook):
// only the members that RemoteCalendar calls. The device's appointments are one XML file, named by the
// environment variable POOM_STORE (default: "appointments.xml" in the working folder):
// <Appointments> with one <Appointment ItemId="..." Subject="..." Start="..." End="..."/> per item.
// Changes reach the file only through Update() and Delete(), as on the phone.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;
using System.Xml.Linq;

namespace Microsoft.WindowsMobile.PocketOutlook
{
    public enum BusyStatus
    {
        Free,
        Tentative,
        Busy,
        OutOfOffice
    }

    public enum Sensitivity
    {
        Normal,
        Personal,
        Private,
        Confidential
    }

    public enum RecurrenceType
    {
        NoRecurrence,
        Daily,
        Weekly,
        Monthly,
        MonthByNumber,
        Yearly,
        YearByNumber
    }

    [Flags]
    public enum DaysOfWeek
    {
        Sunday = 1,
        Monday = 2,
        Tuesday = 4,
        Wednesday = 8,
        Thursday = 16,
        Friday = 32,
        Saturday = 64
    }

    public enum Month
    {
        January = 1, February, March, April, May, June, July, August, September, October, November, December
    }

    [Flags]
    public enum PimPropertyFlags
    {
        CanBeSearched = 1,
        Hidden = 2
    }

    public class ItemId
    {
        public ItemId(int id)
        {
            Value = id;
        }

        public int Value { get; private set; }

        public override bool Equals(object obj)
        {
            ItemId other = obj as ItemId;
            return other != null && other.Value == Value;
        }

        public override int GetHashCode()
        {
            return Value;
        }
    }

    public class Recipient
    {
        public Recipient(string name, string address)
        {
            Name = name;
            Address = address;
        }

        public string Name { get; set; }
        public string Address { get; set; }
    }

    public class RecipientCollection
    {
        private readonly List<Recipient> items = new List<Recipient>();

        public int Count
        {
            get { return items.Count; }
        }

        public Recipient this[int index]
        {
            get { return items[index]; }
        }

        public void Add(Recipient recipient)
        {
            items.Add(recipient);
        }

        public void Remove(int index)
        {
            items.RemoveAt(index);
        }
    }

    /// <summary>
    /// Custom properties: each is added with a name and type, then read and set by name; an added
    /// property that was never set reads as null.
    /// </summary>
    public class PimPropertySet
    {
        internal readonly Dictionary<string, object> values = new Dictionary<string, object>();

        public bool Contains(string name)
        {
            return values.ContainsKey(name);
        }

        /// <summary>
        /// The type and flags are ignored in this stub, so the property only gains its name, with
        /// null as its value, whereas the real property set creates a property of the given type.
        /// </summary>
        public void Add(string name, Type type, PimPropertyFlags flags)
        {
            if (!values.ContainsKey(name))
                values.Add(name, null);
        }

        public object this[string name]
        {
            get
            {
                if (!values.ContainsKey(name))
                    throw new ArgumentException("No property named " + name);
                return values[name];
            }
            set
            {
                if (!values.ContainsKey(name))
                    throw new ArgumentException("No property named " + name);
                values[name] = value;
            }
        }
    }

    public class RecurrencePattern
    {
        public RecurrenceType RecurrenceType { get; set; }
        public DaysOfWeek DaysOfWeekMask { get; set; }
        public int DayOfMonth { get; set; }
        public int Instance { get; set; }
        public Month MonthOfYear { get; set; } = Month.January;
        public int Interval { get; set; } = 1;
        public DateTime PatternStartDate { get; set; }
        public DateTime PatternEndDate { get; set; }
        public bool NoEndDate { get; set; }

        public void Clear()
        {
            RecurrenceType = RecurrenceType.NoRecurrence;
            DaysOfWeekMask = 0;
            DayOfMonth = Instance = 0;
            MonthOfYear = Month.January;
            Interval = 1;
            PatternStartDate = PatternEndDate = default(DateTime);
            NoEndDate = false;
        }
    }

    public abstract class PimItem
    {
        public ItemId ItemId { get; internal set; }
        public PimPropertySet Properties { get; } = new PimPropertySet();

        public abstract void Update();
        public abstract void Delete();
    }

    public class Appointment : PimItem
    {
        private string subject = string.Empty, location = string.Empty, categories = string.Empty, body = string.Empty;

        internal Appointment()
        {
            Start = End = DateTime.Today;
        }

        /// <summary>
        /// Loads the saved appointment with that id; throws when the store holds none.
        /// </summary>
        public Appointment(ItemId id)
        {
            XElement saved = Store.Load().Root.Elements("Appointment").FirstOrDefault(e => (int)e.Attribute("ItemId") == id.Value);
            if (saved == null)
                throw new ArgumentException("The device holds no appointment with the id " + id.Value);
            Store.Read(saved, this);
        }

        public string Subject { get { return subject; } set { subject = value ?? string.Empty; } }
        public string Location { get { return location; } set { location = value ?? string.Empty; } }
        public string Categories { get { return categories; } set { categories = value ?? string.Empty; } }
        public string Body { get { return body; } set { body = value ?? string.Empty; } }
        public DateTime Start { get; set; }
        public DateTime End { get; set; }
        public bool AllDayEvent { get; set; }
        public bool ReminderSet { get; set; }
        public bool ReminderDialog { get; set; }
        public bool ReminderLed { get; set; }
        public bool ReminderSound { get; set; }
        public int ReminderMinutesBeforeStart { get; set; }
        public BusyStatus BusyStatus { get; set; } = BusyStatus.Busy;
        public Sensitivity Sensitivity { get; set; }
        public RecipientCollection Recipients { get; } = new RecipientCollection();
        public RecurrencePattern RecurrencePattern { get; } = new RecurrencePattern();

        public TimeSpan Duration
        {
            get { return End - Start; }
            set { End = Start + value; }
        }

        public bool IsRecurring
        {
            get { return RecurrencePattern.RecurrenceType != RecurrenceType.NoRecurrence; }
        }

        /// <summary>
        /// Saves the item; a new one gets an id that no other item has.
        /// </summary>
        public override void Update()
        {
            XDocument store = Store.Load();
            if (ItemId == null)
                ItemId = new ItemId(store.Root.Elements("Appointment").Select(e => (int)e.Attribute("ItemId")).DefaultIfEmpty(0).Max() + 1);
            Store.Find(store, ItemId)?.Remove();
            store.Root.Add(Store.Write(this));
            Store.Save(store);
        }

        public override void Delete()
        {
            XDocument store = Store.Load();
            if (ItemId != null)
                Store.Find(store, ItemId)?.Remove();
            Store.Save(store);
        }
    }

    public class AppointmentCollection
    {
        private readonly List<Appointment> items;
        private readonly OutlookSession session;

        internal AppointmentCollection(List<Appointment> items, OutlookSession session)
        {
            this.items = items;
            this.session = session;
        }

        public int Count
        {
            get { return Items().Count; }
        }

        public Appointment this[int index]
        {
            get { return Items()[index]; }
        }

        /// <summary>
        /// The collection is read through its session, so it can't be read once that is disposed.
        /// </summary>
        private List<Appointment> Items()
        {
            if (session.disposed)
                throw new ObjectDisposedException("OutlookSession");
            return items;
        }

        /// <summary>
        /// A new appointment, saved only by its Update().
        /// </summary>
        public Appointment AddNew()
        {
            return new Appointment();
        }
    }

    public class AppointmentFolder
    {
        private readonly OutlookSession session;

        internal AppointmentFolder(OutlookSession session)
        {
            this.session = session;
        }

        /// <summary>
        /// The saved appointments as they are at this moment.
        /// </summary>
        public AppointmentCollection Items
        {
            get
            {
                List<Appointment> items = new List<Appointment>();
                foreach (XElement e in Store.Load().Root.Elements("Appointment"))
                {
                    Appointment appointment = new Appointment();
                    Store.Read(e, appointment);
                    items.Add(appointment);
                }
                return new AppointmentCollection(items, session);
            }
        }
    }

    public class OutlookSession : IDisposable
    {
        internal bool disposed;

        public OutlookSession()
        {
            Appointments = new AppointmentFolder(this);
        }

        public AppointmentFolder Appointments { get; private set; }

        public void Dispose()
        {
            disposed = true;
        }
    }

    internal static class Store
    {
        private static string FileName
        {
            get
            {
                string name = Environment.GetEnvironmentVariable("POOM_STORE");
                return string.IsNullOrEmpty(name) ? "appointments.xml" : name;
            }
        }

        internal static XDocument Load()
        {
            return File.Exists(FileName) ? XDocument.Load(FileName) : new XDocument(new XElement("Appointments"));
        }

        internal static void Save(XDocument store)
        {
            store.Save(FileName);
        }

        internal static XElement Find(XDocument store, ItemId id)
        {
            return store.Root.Elements("Appointment").FirstOrDefault(e => (int)e.Attribute("ItemId") == id.Value);
        }

        /// <summary>
        /// The device keeps local times.
        /// </summary>
        private static string Date(DateTime time)
        {
            return (time.Kind == DateTimeKind.Utc ? time.ToLocalTime() : time).ToString("yyyy-MM-ddTHH:mm:ss");
        }

        private static DateTime Date(XAttribute text, DateTime fallback)
        {
            return text == null ? fallback : DateTime.SpecifyKind(XmlConvert.ToDateTime((string)text, XmlDateTimeSerializationMode.Unspecified), DateTimeKind.Unspecified);
        }

        private static T Value<T>(XElement e, string name, T fallback)
        {
            XAttribute a = e.Attribute(name);
            if (a == null)
                return fallback;
            if (typeof(T).IsEnum)
                return (T)Enum.Parse(typeof(T), a.Value);
            return (T)Convert.ChangeType(a.Value, typeof(T), System.Globalization.CultureInfo.InvariantCulture);
        }

        internal static XElement Write(Appointment a)
        {
            XElement e = new XElement("Appointment",
                new XAttribute("ItemId", a.ItemId.Value), new XAttribute("Subject", a.Subject),
                new XAttribute("Location", a.Location), new XAttribute("Start", Date(a.Start)),
                new XAttribute("End", Date(a.End)), new XAttribute("AllDayEvent", a.AllDayEvent),
                new XAttribute("ReminderSet", a.ReminderSet), new XAttribute("ReminderDialog", a.ReminderDialog),
                new XAttribute("ReminderLed", a.ReminderLed), new XAttribute("ReminderSound", a.ReminderSound),
                new XAttribute("ReminderMinutesBeforeStart", a.ReminderMinutesBeforeStart),
                new XAttribute("Categories", a.Categories), new XAttribute("Body", a.Body),
                new XAttribute("BusyStatus", a.BusyStatus), new XAttribute("Sensitivity", a.Sensitivity));

            for (int i = 0; i < a.Recipients.Count; i++)
                e.Add(new XElement("Recipient", new XAttribute("Name", a.Recipients[i].Name ?? string.Empty),
                    new XAttribute("Address", a.Recipients[i].Address ?? string.Empty)));

            RecurrencePattern r = a.RecurrencePattern;
            if (a.IsRecurring)
                e.Add(new XElement("Recurrence", new XAttribute("Type", r.RecurrenceType),
                    new XAttribute("DaysOfWeekMask", r.DaysOfWeekMask), new XAttribute("DayOfMonth", r.DayOfMonth),
                    new XAttribute("Instance", r.Instance), new XAttribute("MonthOfYear", r.MonthOfYear),
                    new XAttribute("Interval", r.Interval),
                    new XAttribute("PatternStartDate", Date(r.PatternStartDate)),
                    new XAttribute("PatternEndDate", Date(r.PatternEndDate)), new XAttribute("NoEndDate", r.NoEndDate)));

            foreach (KeyValuePair<string, object> p in a.Properties.values)
            {
                XElement property = new XElement("Property", new XAttribute("Name", p.Key));
                if (p.Value != null)
                    property.Add(new XAttribute("Value", p.Value));
                e.Add(property);
            }
            return e;
        }

        internal static void Read(XElement e, Appointment a)
        {
            a.ItemId = new ItemId((int)e.Attribute("ItemId"));
            a.Subject = Value(e, "Subject", string.Empty);
            a.Location = Value(e, "Location", string.Empty);
            a.Start = Date(e.Attribute("Start"), DateTime.Today);
            a.End = Date(e.Attribute("End"), a.Start);
            a.AllDayEvent = Value(e, "AllDayEvent", false);
            a.ReminderSet = Value(e, "ReminderSet", false);
            a.ReminderDialog = Value(e, "ReminderDialog", false);
            a.ReminderLed = Value(e, "ReminderLed", false);
            a.ReminderSound = Value(e, "ReminderSound", false);
            a.ReminderMinutesBeforeStart = Value(e, "ReminderMinutesBeforeStart", 0);
            a.Categories = Value(e, "Categories", string.Empty);
            a.Body = Value(e, "Body", string.Empty);
            a.BusyStatus = Value(e, "BusyStatus", BusyStatus.Busy);
            a.Sensitivity = Value(e, "Sensitivity", Sensitivity.Normal);

            foreach (XElement x in e.Elements("Recipient"))
                a.Recipients.Add(new Recipient(Value(x, "Name", string.Empty), Value(x, "Address", string.Empty)));

            XElement r = e.Element("Recurrence");
            if (r != null)
            {
                a.RecurrencePattern.RecurrenceType = Value(r, "Type", RecurrenceType.NoRecurrence);
                a.RecurrencePattern.DaysOfWeekMask = Value(r, "DaysOfWeekMask", (DaysOfWeek)0);
                a.RecurrencePattern.DayOfMonth = Value(r, "DayOfMonth", 0);
                a.RecurrencePattern.Instance = Value(r, "Instance", 0);
                a.RecurrencePattern.MonthOfYear = Value(r, "MonthOfYear", Month.January);
                a.RecurrencePattern.Interval = Value(r, "Interval", 1);
                a.RecurrencePattern.PatternStartDate = Date(r.Attribute("PatternStartDate"), a.Start);
                a.RecurrencePattern.PatternEndDate = Date(r.Attribute("PatternEndDate"), default(DateTime));
                a.RecurrencePattern.NoEndDate = Value(r, "NoEndDate", r.Attribute("PatternEndDate") == null);
            }

            // Custom property values come back from the file as strings, or as null when never
            // set, whatever type they were added with, whereas the real store gives values of the
            // property's own type.
            foreach (XElement x in e.Elements("Property"))
                a.Properties.values[(string)x.Attribute("Name")] = (string)x.Attribute("Value");
        }
    }
}
