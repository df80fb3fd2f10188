// Stand-in for the Google Data calendar library (Google.GData.Calendar) and the calendar server:
// only the members that RemoteCalendar calls. The server is a folder on this machine, named by the
// environment variable GCAL_STORE (default: "gcal-store" in the working folder), holding one file
// per account, <username>.xml: <account password="..."> with one <event> element per event.
// Nothing goes over the network; the feed URI names the signed-in account's calendar.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;
using System.Xml.Linq;
using Google.GData.Client;
using Google.GData.Extensions;

namespace Google.GData.Calendar
{
    public class EventQuery
    {
        public EventQuery(string uri)
        {
            Uri = uri;
        }

        public string Uri { get; private set; }
    }

    public class EventFeed
    {
        public List<AtomEntry> Entries { get; } = new List<AtomEntry>();

        /// <summary>
        /// The store hands over every event at once, so there is never a next chunk.
        /// </summary>
        public string NextChunk
        {
            // This stub always gives null, so a loop that follows chunks stops after the first
            // query, whereas the real feed gives the link to the next page when the server splits
            // the results.
            get { return null; }
        }
    }

    public class EventEntry : AtomEntry
    {
        public class Transparency
        {
            public static readonly Transparency OPAQUE = new Transparency("http://schemas.google.com/g/2005#event.opaque");
            public static readonly Transparency TRANSPARENT = new Transparency("http://schemas.google.com/g/2005#event.transparent");

            public Transparency(string value)
            {
                Value = value;
            }

            public string Value { get; private set; }
        }

        public class Visibility
        {
            public static readonly Visibility DEFAULT = new Visibility("http://schemas.google.com/g/2005#event.default");
            public static readonly Visibility CONFIDENTIAL = new Visibility("http://schemas.google.com/g/2005#event.confidential");
            public static readonly Visibility PRIVATE = new Visibility("http://schemas.google.com/g/2005#event.private");

            public Visibility(string value)
            {
                Value = value;
            }

            public string Value { get; private set; }
        }

        public List<Where> Locations { get; } = new List<Where>();
        public List<When> Times { get; } = new List<When>();
        public List<Who> Participants { get; } = new List<Who>();
        public Recurrence Recurrence { get; set; }
        public Reminder Reminder { get; set; }
        public Transparency EventTransparency { get; set; }
        public Visibility EventVisibility { get; set; }
    }

    public class CalendarService
    {
        private string username = string.Empty;
        private string password = string.Empty;

        /// <summary>
        /// The application name is ignored here, whereas the real service sends it to the server
        /// with each request.
        /// </summary>
        public CalendarService(string applicationName)
        {
        }

        public void setUserCredentials(string username, string password)
        {
            this.username = username ?? string.Empty;
            this.password = password ?? string.Empty;
        }

        /// <summary>
        /// The query's URI is ignored, so every stored event of the signed-in account comes back,
        /// whereas the real service fetches only the feed that the URI names, with its query
        /// parameters.
        /// </summary>
        public EventFeed Query(EventQuery query)
        {
            EventFeed feed = new EventFeed();
            foreach (XElement e in SignIn().Root.Elements("event"))
                feed.Entries.Add(FromXml(e));
            return feed;
        }

        /// <summary>
        /// Stores the entry under a new id and edit URI and returns the stored event.
        /// </summary>
        public AtomEntry Insert(Uri feedUri, AtomEntry entry)
        {
            XDocument account = SignIn();
            string id = feedUri.ToString().TrimEnd('/') + "/" + Guid.NewGuid().ToString("N");
            entry.Id = new AtomId(id);
            entry.EditUri = new AtomUri(id + "/edit");
            XElement stored = ToXml((EventEntry)entry);
            account.Root.Add(stored);
            Save(account);
            return FromXml(stored);
        }

        /// <summary>
        /// Replaces the stored event that has the entry's id and returns it.
        /// </summary>
        public AtomEntry Update(AtomEntry entry)
        {
            XDocument account = SignIn();
            // Here the stored event is matched by the entry's id, and no match throws
            // GDataRequestException, whereas the real service sends the update to the entry's edit
            // URI.
            XElement old = Find(account, "id", entry.Id == null ? null : entry.Id.AbsoluteUri);
            XElement stored = ToXml((EventEntry)entry);
            stored.SetAttributeValue("edit", (string)old.Attribute("edit"));
            old.ReplaceWith(stored);
            Save(account);
            return FromXml(stored);
        }

        public void Delete(Uri editUri)
        {
            XDocument account = SignIn();
            Find(account, "edit", editUri.ToString()).Remove();
            Save(account);
        }

        #region Store
        private string AccountFile
        {
            get
            {
                string folder = Environment.GetEnvironmentVariable("GCAL_STORE");
                return Path.Combine(string.IsNullOrEmpty(folder) ? "gcal-store" : folder, username + ".xml");
            }
        }

        /// <summary>
        /// A missing store folder is an unreachable server; an unknown user or a wrong password is
        /// refused.
        /// </summary>
        private XDocument SignIn()
        {
            if (!Directory.Exists(Path.GetDirectoryName(AccountFile)))
                throw new GDataRequestException("The calendar server can't be reached.");
            if (username.Length == 0 || !File.Exists(AccountFile))
                throw new InvalidCredentialsException("Unknown user " + username);

            XDocument account = XDocument.Load(AccountFile);
            if ((string)account.Root.Attribute("password") != password)
                throw new InvalidCredentialsException("Wrong password for " + username);
            return account;
        }

        private void Save(XDocument account)
        {
            account.Save(AccountFile);
        }

        private static XElement Find(XDocument account, string attribute, string value)
        {
            XElement e = account.Root.Elements("event").FirstOrDefault(x => (string)x.Attribute(attribute) == value);
            if (e == null)
                throw new GDataRequestException("No event has the " + attribute + " " + value);
            return e;
        }

        private static string Date(DateTime time)
        {
            return XmlConvert.ToString(time, XmlDateTimeSerializationMode.RoundtripKind);
        }

        /// <summary>
        /// Times given with a zone come back in local time, as the server's feed is read.
        /// </summary>
        private static DateTime Date(XAttribute text)
        {
            DateTime time = XmlConvert.ToDateTime((string)text, XmlDateTimeSerializationMode.RoundtripKind);
            return time.Kind == DateTimeKind.Unspecified ? time : time.ToLocalTime();
        }

        private static XElement ToXml(EventEntry entry)
        {
            XElement e = new XElement("event",
                new XAttribute("id", entry.Id.AbsoluteUri),
                new XAttribute("edit", entry.EditUri.ToString()),
                new XElement("title", entry.Title == null ? string.Empty : entry.Title.Text),
                new XElement("content", entry.Content.Content));

            foreach (Where where in entry.Locations)
                e.Add(new XElement("where", new XAttribute("value", where.ValueString ?? string.Empty)));
            foreach (When when in entry.Times)
                e.Add(new XElement("when", new XAttribute("start", Date(when.StartTime)),
                    new XAttribute("end", Date(when.EndTime)), new XAttribute("allDay", when.AllDay)));
            if (entry.Recurrence != null)
                e.Add(new XElement("recurrence", entry.Recurrence.Value));
            if (entry.Reminder != null)
                e.Add(new XElement("reminder", new XAttribute("method", entry.Reminder.Method),
                    new XAttribute("days", entry.Reminder.Days), new XAttribute("hours", entry.Reminder.Hours),
                    new XAttribute("minutes", entry.Reminder.Minutes)));
            foreach (ExtendedProperty property in entry.ExtensionElements.OfType<ExtendedProperty>())
                e.Add(new XElement("extendedProperty", new XAttribute("name", property.Name ?? string.Empty),
                    new XAttribute("value", property.Value ?? string.Empty)));
            foreach (Who who in entry.Participants)
                e.Add(new XElement("who", new XAttribute("valueString", who.ValueString ?? string.Empty),
                    new XAttribute("email", who.Email ?? string.Empty), new XAttribute("rel", who.Rel ?? string.Empty),
                    new XAttribute("attendeeStatus", who.Attendee_Status == null ? string.Empty : who.Attendee_Status.Value ?? string.Empty)));
            if (entry.EventTransparency != null)
                e.Add(new XElement("transparency", entry.EventTransparency.Value));
            if (entry.EventVisibility != null)
                e.Add(new XElement("visibility", entry.EventVisibility.Value));
            foreach (AtomPerson author in entry.Authors)
                e.Add(new XElement("author", author.Name));
            return e;
        }

        private static EventEntry FromXml(XElement e)
        {
            EventEntry entry = new EventEntry();
            entry.Id = new AtomId((string)e.Attribute("id"));
            entry.EditUri = new AtomUri((string)e.Attribute("edit"));
            entry.Title = new AtomTextConstruct(AtomTextConstructElementType.Title, (string)e.Element("title") ?? string.Empty);
            entry.Content.Content = (string)e.Element("content");

            foreach (XElement x in e.Elements("where"))
                entry.Locations.Add(new Where { ValueString = (string)x.Attribute("value") });
            foreach (XElement x in e.Elements("when"))
                entry.Times.Add(new When { StartTime = Date(x.Attribute("start")), EndTime = Date(x.Attribute("end")), AllDay = (bool)x.Attribute("allDay") });
            if (e.Element("recurrence") != null)
                entry.Recurrence = new Recurrence { Value = (string)e.Element("recurrence") };
            XElement r = e.Element("reminder");
            if (r != null)
                entry.Reminder = new Reminder
                {
                    Method = (Reminder.ReminderMethod)Enum.Parse(typeof(Reminder.ReminderMethod), (string)r.Attribute("method")),
                    Days = (int)r.Attribute("days"),
                    Hours = (int)r.Attribute("hours"),
                    Minutes = (int)r.Attribute("minutes")
                };
            foreach (XElement x in e.Elements("extendedProperty"))
                entry.ExtensionElements.Add(new ExtendedProperty { Name = (string)x.Attribute("name"), Value = (string)x.Attribute("value") });
            foreach (XElement x in e.Elements("who"))
                entry.Participants.Add(new Who
                {
                    ValueString = (string)x.Attribute("valueString"),
                    Email = (string)x.Attribute("email"),
                    Rel = (string)x.Attribute("rel"),
                    Attendee_Status = new Who.AttendeeStatus { Value = (string)x.Attribute("attendeeStatus") }
                });
            if (e.Element("transparency") != null)
                entry.EventTransparency = new EventEntry.Transparency((string)e.Element("transparency"));
            if (e.Element("visibility") != null)
                entry.EventVisibility = new EventEntry.Visibility((string)e.Element("visibility"));
            foreach (XElement x in e.Elements("author"))
                entry.Authors.Add(new AtomPerson(AtomPersonType.Unknown, (string)x));
            return entry;
        }
        #endregion
    }
}
