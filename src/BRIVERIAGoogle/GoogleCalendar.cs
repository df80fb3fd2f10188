/*
 * Declares an empty calendar class with only a parameterless constructor.
 */
using Google.GData.Calendar;



namespace RemoteCalendar.BRIVERIAGoogle
{
    class GoogleCalendar
    {
        public GoogleCalendar()
        {

        }
    }
}
