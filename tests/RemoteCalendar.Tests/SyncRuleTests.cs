/*
 * Checks the rules SyncAlgorithm applies between the device store (appointments.xml) and the
 * file-backed calendar (gcal-store/<user>.xml). Most tests first sync both ways once so every item
 * is linked. They then edit one or both stores directly as XML, sync again in one direction, and
 * compare event titles with appointment subjects. The remaining tests call the conversion code on
 * its own: fields and recurrence rules in each direction, iCalendar date text, and the cause a
 * failed query records in GlobalVariables.Error_Message.
 */
using System;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Google.GData.Calendar;
using Google.GData.Extensions;
using Microsoft.WindowsMobile.PocketOutlook;
using RemoteCalendar.BRIVERIAGoogle;
using Xunit;

namespace RemoteCalendar.Tests
{
    /// <summary>
    /// The sync rules that J2 and J3 rest on (J7), run through SyncAlgorithm on the two stores.
    /// </summary>
    public class SyncRuleTests : DeviceTest
    {
        /// <summary>
        /// Every test in this class works against this single account.
        /// </summary>
        private const string User = "alice@example.com", Password = "secret";

        /// <summary>
        /// Runs after DeviceTest's constructor has made the working folder current, so the account
        /// file is created inside it.
        /// </summary>
        public SyncRuleTests()
        {
            CreateCalendarAccount(User, Password);
        }

        /// <summary>
        /// A first two-way sync links the appointments to their events and saves the ID list.
        /// </summary>
        private static void SyncedOnce(params XElement[] appointments)
        {
            WriteAppointments(appointments);
            Assert.True(Sync(User, Password, SyncDirection.BiDirection));
        }

        private static void ChangeEventTitle(string title, string newTitle)
        {
            // Edits the calendar file directly, as a change made by another client would appear.
            string file = Path.Combine("gcal-store", User + ".xml");
            XDocument account = XDocument.Load(file);
            // First throws if no event has the given title.
            account.Root.Elements("event").First(e => Title(e) == title).Element("title").Value = newTitle;
            account.Save(file);
        }

        private static void RemoveEvent(string title)
        {
            string file = Path.Combine("gcal-store", User + ".xml");
            XDocument account = XDocument.Load(file);
            account.Root.Elements("event").First(e => Title(e) == title).Remove();
            account.Save(file);
        }

        private static void RenameAppointment(int id, string subject)
        {
            XElement[] all = Appointments();
            // Reads the whole store, changes one subject and rewrites the store with the order
            // kept.
            all.First(a => (int)a.Attribute("ItemId") == id).SetAttributeValue("Subject", subject);
            WriteAppointments(all);
        }

        private static void RemoveAppointment(int id)
        {
            // Rewrites the store without the one item id.
            WriteAppointments(Appointments().Where(a => (int)a.Attribute("ItemId") != id).ToArray());
        }

        private static string[] EventTitles()
        {
            // Titles are sorted so the checks do not depend on the order either store keeps.
            return Events(User).Select(Title).OrderBy(t => t).ToArray();
        }

        private static string[] Subjects()
        {
            return Appointments().Select(a => (string)a.Attribute("Subject")).OrderBy(t => t).ToArray();
        }

        [Theory]
        [InlineData(ConflictHandle.Local2Remote, "Dentist at ten")]
        [InlineData(ConflictHandle.Remote2Local, "Dentist moved")]
        public void BothWaysResolvesAPairByTheConflictRule(ConflictHandle conflict, string winner)
        {
            SyncedOnce(Appointment(1, "Dentist"));
            RenameAppointment(1, "Dentist at ten");
            // Both sides of one linked pair change before the next sync, so the conflict rule
            // alone picks the winner.
            ChangeEventTitle("Dentist", "Dentist moved");

            Assert.True(Sync(User, Password, SyncDirection.BiDirection, conflict));

            // Both stores end with the single winning title; the losing side has been overwritten.
            Assert.Equal(new[] { winner }, EventTitles());
            Assert.Equal(new[] { winner }, Subjects());
        }

        [Fact]
        public void BothWaysCarriesDeletionsAndNewItemsEachWay()
        {
            SyncedOnce(Appointment(1, "Dentist"), Appointment(2, "Gym"));
            // The device loses item 1, and the calendar loses Gym.
            RemoveAppointment(1);
            RemoveEvent("Gym");
            WriteAppointments(Appointments().Concat(new[] { Appointment(3, "Lunch") }).ToArray());
            // Concert exists only in the calendar and has no link on the device.
            new CalendarWriter().Add("Concert");

            Assert.True(Sync(User, Password, SyncDirection.BiDirection));

            // Each deletion has reached the other store, and each new item has been copied across.
            Assert.Equal(new[] { "Concert", "Lunch" }, EventTitles());
            Assert.Equal(new[] { "Concert", "Lunch" }, Subjects());
        }

        [Fact]
        public void LocalToRemoteMakesTheCalendarFollowTheDevice()
        {
            SyncedOnce(Appointment(1, "Dentist"), Appointment(2, "Gym"), Appointment(3, "Lunch"));
            RenameAppointment(1, "Dentist at ten");
            // The calendar loses Gym while the device still holds it.
            RemoveEvent("Gym");
            RemoveAppointment(3);
            WriteAppointments(Appointments().Concat(new[] { Appointment(4, "Concert") }).ToArray());

            Assert.True(Sync(User, Password, SyncDirection.Local2Remote));

            // The calendar follows the device: the rename is pushed, Gym is added again, Lunch's
            // event is removed and Concert is added.
            Assert.Equal(new[] { "Concert", "Dentist at ten", "Gym" }, EventTitles());
            // Every appointment's GCalID names an event that now exists.
            Assert.All(Appointments(), a => Assert.Contains(GCalID(a), Events(User).Select(e => (string)e.Attribute("id"))));
        }

        [Fact]
        public void ARemoteDeletionThatFailsFailsTheSyncAndIsTriedAgain()
        {
            SyncedOnce(Appointment(1, "Dentist"));
            RemoveAppointment(1);
            SyncAlgorithm algorithm = new SyncAlgorithm(new GoogleAccount(User, Password), ConflictHandle.Local2Remote, SyncDirection.BiDirection);
            // Initial runs while the store is still reachable.
            algorithm.Initial();
            GCalendarService service = new GCalendarService(User, Password, "test");
            // The feed is read before the store is made unreachable, so only the deletion step of
            // Sync_Both can fail.
            GEventFeed feed = service.QueryEvents(RC_Header.PRIMARY_CAL_URI);
            Environment.SetEnvironmentVariable("GCAL_STORE", Path.Combine(Folder, "missing"));

            // Sync_Both, the two-way step, reports false when it cannot delete the event.
            Assert.False((bool)Call(algorithm, "Sync_Both", service, feed));

            Environment.SetEnvironmentVariable("GCAL_STORE", null);
            // With the store back, a full sync tries the deletion again, and both stores end
            // empty.
            Assert.True(Sync(User, Password, SyncDirection.BiDirection));
            Assert.Empty(EventTitles());
            Assert.Empty(Appointments());
        }

        [Fact]
        public void RemoteToLocalMakesTheDeviceFollowTheCalendar()
        {
            SyncedOnce(Appointment(1, "Dentist"), Appointment(2, "Gym"));
            ChangeEventTitle("Dentist", "Dentist moved");
            RemoveEvent("Gym");
            new CalendarWriter().Add("Concert");

            Assert.True(Sync(User, Password, SyncDirection.Remote2Local));

            // The device follows the calendar: the renamed event changes the subject, Gym's
            // removal removes the appointment and Concert is added.
            Assert.Equal(new[] { "Concert", "Dentist moved" }, Subjects());
        }

        [Fact]
        public void EveryFieldCrossesToTheCalendarAndBack()
        {
            XElement dentist = Appointment(1, "Dentist");
            dentist.Add(new XAttribute("Location", "Main St 5"), new XAttribute("ReminderSet", true),
                new XAttribute("ReminderMinutesBeforeStart", 15), new XAttribute("Categories", "Health"),
                new XAttribute("Body", "Bring the card"), new XAttribute("BusyStatus", "Free"),
                new XAttribute("Sensitivity", "Private"),
                new XElement("Recipient", new XAttribute("Name", "Dr Who"), new XAttribute("Address", "who@example.com")));
            XElement holiday = Appointment(2, "Holiday");
            holiday.SetAttributeValue("AllDayEvent", true);
            holiday.SetAttributeValue("Start", "2026-12-24T00:00:00");
            holiday.SetAttributeValue("End", "2026-12-25T00:00:00");
            WriteAppointments(dentist, holiday);
            // The first sync uploads both appointments.
            Assert.True(Sync(User, Password, SyncDirection.Local2Remote));

            WriteAppointments();
            // Clearing the device and the ID list makes the next sync treat every event as new and
            // download it.
            File.Delete(IdList);
            Assert.True(Sync(User, Password, SyncDirection.Remote2Local));

            XElement back = Appointments().Single(a => (string)a.Attribute("Subject") == "Dentist");
            foreach (string name in new[] { "Location", "Start", "End", "ReminderSet", "ReminderMinutesBeforeStart",
                "Categories", "Body", "BusyStatus", "Sensitivity" })
                Assert.Equal((string)dentist.Attribute(name), (string)back.Attribute(name), StringComparer.OrdinalIgnoreCase);
            Assert.Equal("who@example.com", (string)back.Element("Recipient").Attribute("Address"));
            XElement day = Appointments().Single(a => (string)a.Attribute("Subject") == "Holiday");
            // The all-day flag and its midnight start survive the round trip.
            Assert.Equal("true", (string)day.Attribute("AllDayEvent"));
            Assert.Equal("2026-12-24T00:00:00", (string)day.Attribute("Start"));
        }

        [Fact]
        public void AWeeklyRuleCrossesToTheCalendarAndBack()
        {
            XElement meeting = Appointment(1, "Team meeting");
            meeting.Add(new XElement("Recurrence", new XAttribute("Type", "Weekly"),
                new XAttribute("DaysOfWeekMask", "Monday, Wednesday"), new XAttribute("Interval", 2)));
            WriteAppointments(meeting);
            Assert.True(Sync(User, Password, SyncDirection.Local2Remote));
            // The days are written as MO,WE in BYDAY, and the interval as INTERVAL=2.
            Assert.Contains("RRULE:FREQ=WEEKLY;BYDAY=MO,WE;INTERVAL=2;", (string)Events(User)[0].Element("recurrence"));

            WriteAppointments();
            File.Delete(IdList);
            Assert.True(Sync(User, Password, SyncDirection.Remote2Local));

            XElement back = Appointments().Single();
            Assert.Equal("2026-12-20T09:00:00", (string)back.Attribute("Start"));
            Assert.Equal("2026-12-20T10:00:00", (string)back.Attribute("End"));
            XElement rule = back.Element("Recurrence");
            Assert.Equal("Weekly", (string)rule.Attribute("Type"));
            Assert.Equal("Monday, Wednesday", (string)rule.Attribute("DaysOfWeekMask"));
            Assert.Equal("2", (string)rule.Attribute("Interval"));
            // The rule had no end, so the downloaded pattern is marked as having no end date.
            Assert.Equal("true", (string)rule.Attribute("NoEndDate"));
        }

        [Theory]
        [InlineData("MonthByNumber", "RRULE:FREQ=MONTHLY;BYDAY=2TU;INTERVAL=1;UNTIL=")]
        [InlineData("YearByNumber", "RRULE:FREQ=YEARLY;BYMONTH=12;BYDAY=2TU;UNTIL=")]
        public void ARuleByNumberWithAnEndCrossesToTheCalendar(string type, string rule)
        {
            XElement board = Appointment(1, "Board meeting");
            board.SetAttributeValue("Start", "2026-12-08T14:00:00");
            board.SetAttributeValue("End", "2026-12-08T15:00:00");
            // Instance 2 with a Tuesday mask means the second Tuesday; the rule's BYDAY becomes
            // 2TU.
            board.Add(new XElement("Recurrence", new XAttribute("Type", type), new XAttribute("DaysOfWeekMask", "Tuesday"),
                new XAttribute("Instance", 2), new XAttribute("PatternEndDate", "2027-06-08T00:00:00")));
            WriteAppointments(board);

            Assert.True(Sync(User, Password, SyncDirection.Local2Remote));

            // UNTIL is the pattern's end day at the appointment's start time, converted to UTC and
            // written as yyyyMMdd'T'HHmmss'Z'.
            Assert.Contains(rule + new DateTime(2027, 6, 8, 14, 0, 0).ToUniversalTime().ToString("yyyyMMdd'T'HHmmss'Z'") + ";",
                (string)Events(User)[0].Element("recurrence"));
        }

        [Fact]
        public void ARuleWithADurationAndAnEndDateIsRead()
        {
            EventEntry daily = new EventEntry();
            daily.Id = new Google.GData.Client.AtomId("http://www.google.com/calendar/feeds/default/private/full/daily");
            // DURATION is 1800 seconds, which is 30 minutes; UNTIL is given in UTC.
            daily.Recurrence = new Recurrence { Value = "DTSTART;TZID=Europe/Stockholm:20261201T080000\nDURATION:PT1800S\nRRULE:FREQ=DAILY;UNTIL=20261231T080000Z\n" };
            Appointment appointment = new OutlookSession().Appointments.Items.AddNew();

            Assert.True(Google2Outlook.Event2Appointment(daily, appointment));

            // The start keeps the wall-clock time written in DTSTART.
            Assert.Equal(new DateTime(2026, 12, 1, 8, 0, 0), appointment.Start);
            Assert.Equal(TimeSpan.FromMinutes(30), appointment.Duration);
            Assert.Equal(RecurrenceType.Daily, appointment.RecurrencePattern.RecurrenceType);
            Assert.Equal(DateTime.Parse("2026-12-31T08:00:00Z"), appointment.RecurrencePattern.PatternEndDate);
            // An UNTIL in the rule gives an end date, so NoEndDate is false.
            Assert.False(appointment.RecurrencePattern.NoEndDate);
        }

        [Theory]
        [InlineData("20261215T093000Z", "2026-12-15T09:30:00Z")]
        [InlineData("20261215", "2026-12-15T00:00:00")]
        [InlineData("2026121xT093000", "2026-12-1xT00:00:00")]
        [InlineData("2026", "9999-12-31T23:59:59")]
        public void ICalendarDatesAreTurnedIntoDateTimeText(string ical, string expected)
        {
            Assert.Equal(expected, Google2Outlook.ParseDateTime(ical));
        }

        [Fact]
        public void AWrongPasswordOrAnUnreachableServerEndsTheQueryWithItsCause()
        {
            Assert.Null(new GCalendarService(User, "wrong", "test").QueryEvents(RC_Header.PRIMARY_CAL_URI));
            // A failed query returns null and leaves the exception's type name in Error_Message.
            Assert.Equal("InvalidCredentialsException", GlobalVariables.Error_Message);

            Environment.SetEnvironmentVariable("GCAL_STORE", Path.Combine(Folder, "missing"));
            Assert.Null(new GCalendarService(User, Password, "test").QueryEvents(RC_Header.PRIMARY_CAL_URI));
            // An unreachable store records a different exception name, and a full sync then
            // reports false.
            Assert.Equal("GDataRequestException", GlobalVariables.Error_Message);
            Assert.False(Sync(User, Password, SyncDirection.BiDirection));
        }

        /// <summary>
        /// Adds an event as another calendar client would, through the program's own upload code.
        /// </summary>
        private class CalendarWriter
        {
            /// <summary>
            /// Builds an appointment with only a subject, turns it into an event with the program's
            /// own conversion and inserts it into the primary calendar, so the event has no link on
            /// the device.
            /// </summary>
            public void Add(string title)
            {
                GCalendarService service = new GCalendarService(User, Password, "test");
                service.setUserCredentials(User, Password);
                Appointment appointment = new OutlookSession().Appointments.Items.AddNew();
                appointment.Subject = title;
                EventEntry entry = new EventEntry();
                Outlook2Google.Appointment2Event(appointment, entry);
                service.Insert(new Uri(RC_Header.PRIMARY_CAL_URI), entry);
            }
        }
    }
}
