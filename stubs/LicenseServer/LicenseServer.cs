// Stand-in for the vendor's licence server, whose handlers the add-in's LicenseManager asks over
// HTTPS (ActivateLicense, DeactivateLicense, CheckLicense, GetLatestVersionInfo). The server can't
// be had: registered for the server's address, this stand-in answers those requests in the same
// process. It refuses every licence ("false"), so the add-in stays in demo mode; the update check
// gets the latest version it was given.
using System;
using System.IO;
using System.Net;
using System.Text;

namespace LicenseServer
{
    public class LicenseServerStandIn : IWebRequestCreate
    {
        private readonly string latestVersion;

        /// <summary>How many times the latest version was asked for.</summary>
        public static int VersionRequests;

        private LicenseServerStandIn(string latestVersion) { this.latestVersion = latestVersion; }

        /// <summary>Requests to serverAddress are answered by the stand-in from now on.</summary>
        public static void Register(string serverAddress, string latestVersion)
        {
            WebRequest.RegisterPrefix(serverAddress, new LicenseServerStandIn(latestVersion));
        }

        public WebRequest Create(Uri uri)
        {
            if (!uri.AbsolutePath.EndsWith("/GetLatestVersionInfo.ashx", StringComparison.OrdinalIgnoreCase))
                return new Request("false");
            System.Threading.Interlocked.Increment(ref VersionRequests);
            return new Request(latestVersion);
        }

        private class Request : WebRequest
        {
            private readonly string answer;

            public Request(string answer) { this.answer = answer; }

            public override string Method { get; set; } = "GET";

            public override WebResponse GetResponse() { return new Response(answer); }
        }

        private class Response : WebResponse
        {
            private readonly string answer;

            public Response(string answer) { this.answer = answer; }

            public override Stream GetResponseStream() { return new MemoryStream(Encoding.UTF8.GetBytes(answer)); }
        }
    }
}
