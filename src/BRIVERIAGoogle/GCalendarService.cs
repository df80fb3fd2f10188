/*
 * Extends the GData CalendarService with a stored user name and password, and with a query that
 * gathers every event of a feed, across all its pages, into one GEventFeed. QueryEvents applies
 * the stored credentials on each call and runs the first query. It then follows each page's
 * NextChunk link with a new query until none is left, adding every entry to the result. Any
 * failure returns null instead of a partial result. Bad credentials and request errors also set
 * GlobalVariables.Error_Message, and request errors log the server's response body.
 */
using System;
using System.Text;

using Google.GData.Calendar;
using Google.GData.Client;
using Google.GData.Extensions;
using System.IO;

using RemoteCalendar.BRIVERIAOutlook;

namespace RemoteCalendar.BRIVERIAGoogle
{
    public class GCalendarService : CalendarService
    {
        private string userName = string.Empty;
        private string password = string.Empty;

        private string output_filename = string.Empty;

        public string UserName
        {
            get { return userName; }
            set { userName = value; }
        }
        public string Password
        {
            get { return password; }
            set { password = value; }
        }
        public string Output_Filename
        {
            get { return output_filename; }
            set { output_filename = value; }
        }

        /// <summary>
        /// Starts with empty credentials, so UserName and Password must be assigned before
        /// QueryEvents passes them on.
        /// </summary>
        public GCalendarService(string applicationName) : 
            base(applicationName)
        {
            userName = string.Empty;
            password = string.Empty;
            output_filename = string.Empty;
        }
        public GCalendarService(string name, string pass, string applicationName) : 
            base(applicationName)
        {
            UserName = name;
            Password = pass;
        }
        public GEventFeed QueryEvents(string uri)
        {
             CommonFunctions.DebugMessage(string.IsNullOrEmpty(uri), "The parameter is NULL, goto Exit");

            GEventFeed result = new GEventFeed();

            try
            {
                // Set on every call, so credentials changed through the properties take effect on
                // the next query.
                this.setUserCredentials(UserName, Password);
                GEventQuery query = new GEventQuery(uri);
                EventFeed IOfeed = this.Query(query);

                if (IOfeed != null)
                {
                    for (int i = 0; i < IOfeed.Entries.Count; ++i )
                    {
                        result.Add(IOfeed.Entries[i] as EventEntry);
                    }
                }


                // A page without a NextChunk link is the last one; for a feed of three pages this
                // loop runs twice.
                while (IOfeed.NextChunk != null)
                {
                    query = new GEventQuery(IOfeed.NextChunk);
                    IOfeed = this.Query(query);

                    for (int i = 0; i < IOfeed.Entries.Count; ++i )
                    {
                        result.Add(IOfeed.Entries[i] as EventEntry);
                    }
                }

            }
            catch (InvalidCredentialsException ICEexc)
            {
                CommonFunctions.DebugMessage(ICEexc.Message.ToString());
                GlobalVariables.Error_Message = "InvalidCredentialsException";
                return null;
            }
            catch (GDataForbiddenException GDFexc)
            {
                // A forbidden response returns null but leaves Error_Message unchanged, unlike the
                // credential and request errors.
                CommonFunctions.DebugMessage(GDFexc.Message.ToString());

                return null;
            }
            catch (GDataRequestException GDRexc)
            {
                string msg = GDRexc.Message.ToString();
                CommonFunctions.DebugMessage(msg);

                if (GDRexc.Response != null)
                {
                    Stream Str = GDRexc.Response.GetResponseStream();
                    string res = string.Empty;
                    if (Str != null)
                    {
                        // The response body is read in 256-character blocks until Read returns 0,
                        // and both reader and stream are closed before the text is logged.
                        StreamReader reader = new StreamReader(Str);
                        char[] buffer = new char[256];
                        StringBuilder strBuilder = new StringBuilder(1024);
                        
                        int result_cnt = reader.Read(buffer, 0, 256);
                        while (result_cnt > 0)
                        {
                            strBuilder.Append(buffer, 0, result_cnt);
                            result_cnt = reader.Read(buffer, 0, 256);
                        }
                        reader.Close();
                        Str.Close();


                        res = strBuilder.ToString();
                        CommonFunctions.DebugMessage(res);
                    }
                }

                GlobalVariables.Error_Message = "GDataRequestException";
                return null;
            }
            catch (Exception Exptemp)
            {
                // Any other exception, including one raised while building the query, also yields
                // null without touching Error_Message.
                CommonFunctions.DebugMessage(Exptemp.Message.ToString());
                return null;
            }
            // Reached only when every page was read, so even a feed with no entries gives an
            // empty, non-null result and null always means failure.
            return result;

        }
        
        public bool DeleteEvent(string uri)
        {
            return true;
        }

    }


}
