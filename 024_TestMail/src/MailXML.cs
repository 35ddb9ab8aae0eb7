namespace TestMail
{
    /// <summary>
    /// The field values that the test form saves to and reloads from its XML file.
    /// </summary>
    public class MailXML
    {
        public string Host;
        public int Port;
        public string UserLogin;
        public string Password;
        public string Sujet;
        public string Body;
        public string From;
        public string FromName;
        public string To;
        public string CC;
        public bool UseSSL;
    }
}
