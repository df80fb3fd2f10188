using System;
using System.Collections.Generic;

//import google library
using Google.GData.Client;
using Google.GData.Extensions;
using Google.GData.Calendar;

// import windows mobile device library 
using Microsoft.WindowsMobile.PocketOutlook;


namespace RemoteCalendar.BRIVERIAOutlook
{
    internal class OutlookAppointments : List<Appointment>
    {
        public OutlookAppointments()
        {
        }

        /// <summary>
        /// Keeps appointments that have a non-null GCalID when Google is true, otherwise only those
        /// without one.
        /// </summary>
        public OutlookAppointments(AppointmentCollection apps, bool Google)
        {
            for (int i = 0; i < apps.Count; i++)
            {
                bool hasGCalID = apps[i].Properties.Contains(RC_Header.ADDED_APNT_PROPERTY_NAME) && apps[i].Properties[RC_Header.ADDED_APNT_PROPERTY_NAME] != null;

                if (Google && hasGCalID)
                {
                    this.Add(apps[i]);
                }
                else if (!hasGCalID && !Google)
                {
                    this.Add(apps[i]);
                }
            }
        }

        public bool Contains(string id)
        {
            return (GetById(id) != null);
        }

        /// <summary>
        /// Returns the first appointment whose GCalID text equals id, or null if there is none.
        /// </summary>
        public Appointment GetById(string id)
        {
            for (int i = 0; i < Count; i++)
            {
                if ((this[i].Properties.Contains(RC_Header.ADDED_APNT_PROPERTY_NAME)) && (this[i].Properties[RC_Header.ADDED_APNT_PROPERTY_NAME] != null) && (this[i].Properties[RC_Header.ADDED_APNT_PROPERTY_NAME].ToString() == id))
                {
                    return this[i];
                }
            }

            return null;
        }

        /// <summary>
        /// Always returns true and removes nothing.
        /// </summary>
        public bool DeleteById(string id)
        {
            return true;
        }

    }
}
