// Stand-in for the Google Data client library (Google.GData.Client): only the members that
// RemoteCalendar calls. The calendar server behind it is CalendarService's store (Calendar.cs).
using System;
using System.Collections.Generic;
using System.Net;

namespace Google.GData.Client
{
    public class AtomUri
    {
        private readonly string content;

        public AtomUri(string uri)
        {
            content = uri;
        }

        public override string ToString()
        {
            return content;
        }
    }

    public class AtomId
    {
        public AtomId(string uri)
        {
            Uri = new AtomUri(uri);
        }

        public AtomUri Uri { get; private set; }

        public string AbsoluteUri
        {
            get { return Uri.ToString(); }
        }
    }

    public enum AtomTextConstructElementType
    {
        Title
    }

    public class AtomTextConstruct
    {
        public AtomTextConstruct(AtomTextConstructElementType type, string text)
        {
            Text = text;
        }

        public string Text { get; set; }
    }

    public enum AtomPersonType
    {
        Unknown
    }

    public class AtomPerson
    {
        public AtomPerson(AtomPersonType type, string name)
        {
            Name = name;
        }

        public string Name { get; set; }
    }

    public class AtomContent
    {
        private string content = string.Empty;

        public string Content
        {
            get { return content; }
            set { content = value ?? string.Empty; }
        }
    }

    public class AtomEntry
    {
        public AtomId Id { get; set; }
        public AtomUri EditUri { get; set; }
        public AtomTextConstruct Title { get; set; } = new AtomTextConstruct(AtomTextConstructElementType.Title, string.Empty);
        public AtomContent Content { get; set; } = new AtomContent();
        public List<AtomPerson> Authors { get; } = new List<AtomPerson>();
        public List<object> ExtensionElements { get; } = new List<object>();

        /// <summary>
        /// Hands back the entry to send; the service's Update is what writes it to the server.
        /// </summary>
        public AtomEntry Update()
        {
            // Returns this same entry without contacting any server, unlike the library, which
            // sends the entry through its service and returns the entry the server sends back.
            return this;
        }
    }

    /// <summary>
    /// The server could not be reached, or refused the request.
    /// </summary>
    public class GDataRequestException : Exception
    {
        public GDataRequestException(string message) : base(message)
        {
        }

        public WebResponse Response
        {
            // This stub always gives null, whereas the library gives the server's response to the
            // failed request.
            get { return null; }
        }
    }

    public class GDataForbiddenException : GDataRequestException
    {
        public GDataForbiddenException(string message) : base(message)
        {
        }
    }

    public class InvalidCredentialsException : Exception
    {
        public InvalidCredentialsException(string message) : base(message)
        {
        }
    }
}
