using System.Security.Principal;

namespace DradaVexPdf
{
    // Identifies the Windows user account to use to launch the browser and render web pages to PDF format 
    public class BrowserImpersonation
    {
        // Use the current user when launching the browser
        private bool _impersonateCurrentUser;
        /// <summary>
        /// Nothing here ties this flag to Username, UserDomain or Password; each is stored
        /// independently.
        /// </summary>
        public bool ImpersonateCurrentUser
        {
            get { return _impersonateCurrentUser; }
            set { _impersonateCurrentUser = value; }
        }

        // The username, domain and password of a local or domain user
        private string _username;
        public string Username
        {
            get { return _username; }
            set { _username = value; }
        }
        private string _userDomain;
        public string UserDomain
        {
            get { return _userDomain; }
            set { _userDomain = value; }
        }
        private string _password;
        public string Password
        {
            get { return _password; }
            set { _password = value; }
        }

        /// <summary>
        /// AutoLogon is the only setting here that starts as true; the others start false or null
        /// until set.
        /// </summary>
        private bool _autoLogon = true;
        public bool AutoLogon
        {
            get { return _autoLogon; }
            set { _autoLogon = value; }
        }
    }
}
