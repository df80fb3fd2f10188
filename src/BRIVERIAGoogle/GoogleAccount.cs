/*
 * Holds a Google user name and password as two strings, which are empty by default and are set
 * through the constructor or the properties without any checks.
 */
namespace RemoteCalendar.BRIVERIAGoogle
{
    class GoogleAccount
    {
        public string Username
        {
            get { return username; }
            set { username = value; }
        }

        public string Password
        {
            get { return password; }
            set { password = value; }
        }

        private string username = string.Empty;
        private string password = string.Empty;

        public GoogleAccount(string p_username, string p_password)
        {
            Username = p_username;
            Password = p_password;

        }

        public GoogleAccount()
        {
            Username = string.Empty;
            Password = string.Empty;
        }
    }
}
