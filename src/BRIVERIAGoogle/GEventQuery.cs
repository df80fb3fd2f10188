using System.Windows.Forms;

using Google.GData.Calendar;

namespace RemoteCalendar.BRIVERIAGoogle
{
    /// <summary>
    /// Thin wrapper that passes the feed URI to EventQuery.
    /// </summary>
    public class GEventQuery : EventQuery
    {
        public GEventQuery(string uri) : base(uri)
        {
        }
    }
}
