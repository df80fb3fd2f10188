using System;
using Google.GData.Calendar;
using System.Collections.Generic;

namespace RemoteCalendar.BRIVERIAGoogle
{
    public class GEventFeed : List<EventEntry>
    {
        public GEventFeed()
        {
        }

        public bool Contains(string uri)
        {
            return (GetById(uri) != null);
        }

        /// <summary>
        /// Matches on the entry's Id URI by exact string equality; null or empty input returns
        /// null.
        /// </summary>
        public EventEntry GetById(string uri)
        {
            if (string.IsNullOrEmpty(uri))
                return null;

            for (int i = 0; i < Count; i++)
            {
                if (this[i].Id.Uri.ToString().Equals(uri))
                {
                    return this[i];
                }
            }

            return null;
        }

        /// <summary>
        /// Same lookup as GetById but on the edit URI.
        /// </summary>
        public EventEntry GetByEditId(string uri)
        {
            if (string.IsNullOrEmpty(uri))
                return null;

            for (int i = 0; i < Count; i++)
            {
                if (this[i].EditUri.ToString().Equals(uri))
                    return this[i];
            }

            return null;
        }

        /// <summary>
        /// Removes the first entry with that edit URI; false if none is found.
        /// </summary>
        public bool RemoveByEditId(string uri)
        {
            EventEntry item = GetByEditId(uri);
            if (item != null)
            {
                if (Remove(item))
                {
                    item = null;
                    return true;
                }
            }
            return false;
        }
    }
}
