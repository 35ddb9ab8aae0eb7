// Stand-in for the CRM SDK's sample helper ServerConnection (sample code, not in the SDK package):
// builds the configuration of an on-premises organization from the server URL, the user and the
// organization it is given.
using System;
using System.Net;
using System.ServiceModel.Description;

namespace Microsoft.Crm.Sdk.Samples
{
    public class ServerConnection
    {
        public class Configuration
        {
            public Uri OrganizationUri;
            public Uri HomeRealmUri;
            public ClientCredentials Credentials;
            public ClientCredentials DeviceCredentials;
            public Uri WebApplication;
        }

        /// <summary>
        /// For "http://crm:5555", organization "Contoso": the web application is
        /// http://crm:5555/Contoso/ and the organization service
        /// http://crm:5555/Contoso/XRMServices/2011/Organization.svc. Windows credentials carry the
        /// user, password and domain.
        /// </summary>
        public Configuration GetServerConfiguration(string url, string username, string password, string domain, string organization)
        {
            string Root = url.TrimEnd('/') + "/";
            if (!string.IsNullOrEmpty(organization))
                Root += organization + "/";
            Configuration C = new Configuration();
            C.WebApplication = new Uri(Root);
            C.OrganizationUri = new Uri(Root + "XRMServices/2011/Organization.svc");
            C.Credentials = new ClientCredentials();
            C.Credentials.Windows.ClientCredential = new NetworkCredential(username, password, domain);
            return C;
        }
    }
}
