/*
 * Manages a product license and a demo allowance, keeping both as encrypted files in a per-user
 * application data folder under a passphrase built from the hardware ID. Activation first asks a
 * license server whether a number is valid, then asks it to activate the number and saves it
 * locally. Later calls to HasValidActivatedLicense reload that saved number and check it with the
 * server again, caching the answer in two static fields for eight hours. Without a valid license,
 * IsMailEncryptAllowed permits mail encryption only when a stored timestamp, written by the caller
 * through WriteLastMailEncryptDemo, is more than sixteen hours old. The class also builds a
 * version string, compares it with the server's latest version and lists running processes by
 * name.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Deployment.Application;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Security;
using System.Security.Principal;
using System.Text;
using System.Windows.Forms;

namespace SelneLix.licensing
{
    /// <summary>
    /// All members are static, so the two cache fields below are shared by every caller in the
    /// process.
    /// </summary>
    class LicenseManager
    {
        #region parameters

        /// <summary>
        /// Time of the last server check made by CheckPreActivatedLicense; null makes the next call
        /// contact the server.
        /// </summary>
        private static DateTime? lastActivatedLicenseCheckWas = null;
        /// <summary>
        /// Cached server answer, returned unchanged while the check window is still open.
        /// </summary>
        private static bool lastActivatedLicenseCheckWasSuccessful = false;

        /// <summary>
        /// Compared with &gt;=, so a check made at 09:00 is reused until exactly 17:00.
        /// </summary>
        const int CHECK_LICESE_EVERY_HOURS = 8;
        /// <summary>
        /// Compared with a strict &gt;, so a demo encryption at 10:00 blocks another until just
        /// after 02:00 the next day.
        /// </summary>
        const int DEMO_ALLOWS_MAIL_EVERY_HOURS = 16;
        const string LICENSESERVER_URI_GET_LATEST_VERSION_INFO = "https://www.license-server.example/RenviVelLicenseServer/GetLatestVersionInfo.ashx";
        const string LICENSESERVER_URI_ACTIVATE_LICENSE = "https://www.license-server.example/RenviVelLicenseServer/ActivateLicense.ashx";
        const string LICENSESERVER_URI_DEACTIVATE_LICENSE = "https://www.license-server.example/RenviVelLicenseServer/DeactivateLicense.ashx";
        const string LICENSESERVER_URI_CHECK_LICENSE = "https://www.license-server.example/RenviVelLicenseServer/CheckLicense.ashx";

        #endregion parameters

        #region license file handling

        /// <summary>
        /// Produces "Name Major.Minor.Build (publish as X)" for a ClickOnce deployment and "Name
        /// Major.Minor.Build (direct)" otherwise; CheckForUpdates relies on this layout.
        /// </summary>
        public static string GetVersionString()
        {
            Assembly myAssembly = Assembly.GetExecutingAssembly();

            string ret = "";

            try
            {
                // ApplicationDeployment.CurrentDeployment throws InvalidDeploymentException when
                // the application was not network-deployed, which selects the fallback below.
                ret = myAssembly.GetName().Name + " " + myAssembly.GetName().Version.ToString(3) + " (publish as " + ApplicationDeployment.CurrentDeployment.CurrentVersion.ToString() + ")";
            }
            catch (System.Deployment.Application.InvalidDeploymentException)
            {
                ret = myAssembly.GetName().Name + " " + myAssembly.GetName().Version.ToString(3) + " (direct)";
            }


            return ret;
        }

        /// <summary>
        /// Creates the folder on first access, so callers can build file paths in it without
        /// checking for it.
        /// </summary>
        private static DirectoryInfo diProgramAppdata
        {
            get
            {
                DirectoryInfo di = new DirectoryInfo(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "Belnozo", "RenviVel"));
                if (!di.Exists)
                {
                    di.Create();
                }
                return di;
            }
        }

        private static FileInfo GetLicenseFileInfo()
        {
            FileInfo retVal = new FileInfo(Path.Combine(diProgramAppdata.FullName, "license.bin"));
            return retVal;
        }

        private static FileInfo GetLastDemoMailEncryptedFile()
        {
            FileInfo retVal = new FileInfo(Path.Combine(diProgramAppdata.FullName, "ldem.bin"));
            return retVal;
        }

        /// <summary>
        /// Both stored files are encrypted with this key, so a different result from GetHardwareID
        /// yields a different key for the same file.
        /// </summary>
        static string passPhrase
        {
            get
            {
                return "PASSPHRASE_PREFIX_PLACEHOLDER" + HardwareID.GetHardwareID();
            }
        }

        /// <summary>
        /// Clears the cache so the next CheckPreActivatedLicense call asks the server again.
        /// </summary>
        public static void TriggerNewRealLicenseCheck()
        {
            lastActivatedLicenseCheckWas = null;
            lastActivatedLicenseCheckWasSuccessful = false;
        }

        public static bool HasValidActivatedLicense()
        {
            // The && skips the server check entirely when no license file exists.
            return GetLicenseFileInfo().Exists && CheckPreActivatedLicense();
        }

        public static void DeactivateLicense()
        {
            FileInfo fi = GetLicenseFileInfo();
            if (fi.Exists)
            {
                // The server's answer is ignored; the local file is deleted either way, and
                // HasValidActivatedLicense then returns false because the file is gone, even
                // though the cached result is not cleared.
                SendDeactivateRequestToLicenseServer(LoadActivatedLicenseNumber());
                fi.Delete();
            }
        }


        public static bool IsMailEncryptAllowed()
        {
            // A licensed user is never limited by the demo window.
            if (HasValidActivatedLicense()) return true;

            FileInfo fi = GetLastDemoMailEncryptedFile();
            if (fi.Exists)
            {
                CryptoHelper.CryptoHelper<DateTime> ch = new CryptoHelper.CryptoHelper<DateTime>();

                DateTime dtLast = ch.DeSerializeFromBinaryFileEncrypted(fi.FullName, passPhrase);

                return DateTime.Now.Subtract(dtLast).TotalHours > DEMO_ALLOWS_MAIL_EVERY_HOURS;
            }
            // No timestamp file means no demo encryption has been recorded, so the first one is
            // allowed.
            return true;
        }

        /// <summary>
        /// Callers must record each demo encryption here, or the sixteen-hour limit never takes
        /// effect.
        /// </summary>
        public static void WriteLastMailEncryptDemo(DateTime dt)
        {
            FileInfo fi = GetLastDemoMailEncryptedFile();
            CryptoHelper.CryptoHelper<DateTime> ch = new CryptoHelper.CryptoHelper<DateTime>();

            ch.SerializeToBinaryFileEncrypted(fi.FullName, passPhrase, dt);
        }

        #endregion license file handling

        #region license requests

        /// <summary>
        /// Each out flag reports one stage, so a caller can tell which stage failed; the later two
        /// stay false when the check fails.
        /// </summary>
        public static bool ActivateLicense(string licenseNumber, out bool successCheck, out bool successActivate, out bool successSaveActivation)
        {
            // check license
            successCheck = CheckLicense(licenseNumber);

            successActivate = false;
            successSaveActivation = false;
            // if check license successfull then activate license
            if (successCheck)
            {
                // remote activate license
                successActivate = SendActivateLicenseRequestToLicenseServer(licenseNumber);

                // local save activated license number
                successSaveActivation = SaveLicenseNumberLocal(licenseNumber);
            }

            // The non-short-circuit & still yields true only when all three stages succeeded.
            return successCheck & successActivate & successSaveActivation;
        }


        public static bool CheckPreActivatedLicense()
        {
            // Contacts the server on the first call, after TriggerNewRealLicenseCheck, or once
            // CHECK_LICESE_EVERY_HOURS have passed; otherwise the cached answer is returned.
            if (!lastActivatedLicenseCheckWas.HasValue || DateTime.Now.Subtract(lastActivatedLicenseCheckWas.Value).TotalHours >= CHECK_LICESE_EVERY_HOURS)
            {
                string lnr = LoadActivatedLicenseNumber(); // null if no license file exists
                if (lnr != null)
                {
                    lastActivatedLicenseCheckWasSuccessful = CheckLicense(lnr);
                    lastActivatedLicenseCheckWas = DateTime.Now;
                }
                else
                {
                    // The timestamp is left unchanged here, so while no license is saved every
                    // call reloads the file instead of waiting out the window.
                    lastActivatedLicenseCheckWasSuccessful = false;
                }
            }

            return lastActivatedLicenseCheckWasSuccessful;
        }

        private static bool CheckLicense(string licenseNumber)
        {
            return SendCheckLicenseRequestToLicenseServer(licenseNumber);
        }

        #endregion license requests

        #region server activation/deacivation/check

        /// <summary>
        /// The server body must parse as a bool; any network, HTTP or parse error is logged and
        /// reported as false.
        /// </summary>
        private static bool SendActivateLicenseRequestToLicenseServer(string licenseNumber)
        {
            bool retVal = false;

            // send activate license request to server
            try
            {
                // The license number is appended to the query string as is, without URL encoding.
                WebRequest req = WebRequest.Create(LICENSESERVER_URI_ACTIVATE_LICENSE + "?n=" + licenseNumber);
                req.Method = "GET";
                WebResponse resp = req.GetResponse();

                using (var reader = new StreamReader(resp.GetResponseStream()))
                {
                    string returnString = reader.ReadToEnd();
                    TorreVan.Logging.Logger.Write("result for license activation is " + returnString, MethodBase.GetCurrentMethod().Name, TorreVan.Logging.LogSeverity.INFO);
                    // bool.Parse accepts "True" or "False" in any letter case and throws on
                    // anything else, which the catch turns into false.
                    retVal = bool.Parse(returnString);
                }
            }
            catch (Exception ex)
            {
                TorreVan.Logging.Logger.WriteException(ex, MethodBase.GetCurrentMethod().Name, TorreVan.Logging.LogSeverity.ERROR);
            }

            return retVal;
        }

        /// <summary>
        /// Same request and parse pattern as activation, but without logging the server's reply.
        /// </summary>
        public static bool SendDeactivateRequestToLicenseServer(string licenseNumber)
        {
            bool retVal = false;

            // send deactivate license request to server
            try
            {
                WebRequest req = WebRequest.Create(LICENSESERVER_URI_DEACTIVATE_LICENSE + "?n=" + licenseNumber);
                req.Method = "GET";
                WebResponse resp = req.GetResponse();

                using (var reader = new StreamReader(resp.GetResponseStream()))
                {
                    string returnString = reader.ReadToEnd();
                    retVal = bool.Parse(returnString);
                }
            }
            catch (Exception ex)
            {
                TorreVan.Logging.Logger.WriteException(ex, MethodBase.GetCurrentMethod().Name, TorreVan.Logging.LogSeverity.ERROR);
            }

            return retVal;
        }

        /// <summary>
        /// Same GET-and-parse pattern; an unreachable server counts as an invalid license, and
        /// CheckPreActivatedLicense caches that for the full window.
        /// </summary>
        private static bool SendCheckLicenseRequestToLicenseServer(string licenseNumber)
        {
            bool retVal = false;

            // send check license request to server
            try
            {
                WebRequest req = WebRequest.Create(LICENSESERVER_URI_CHECK_LICENSE + "?n=" + licenseNumber);
                req.Method = "GET";
                WebResponse resp = req.GetResponse();

                using (var reader = new StreamReader(resp.GetResponseStream()))
                {
                    string returnString = reader.ReadToEnd();
                    retVal = bool.Parse(returnString);
                }
            }
            catch (Exception ex)
            {
                TorreVan.Logging.Logger.WriteException(ex, MethodBase.GetCurrentMethod().Name, TorreVan.Logging.LogSeverity.ERROR);
            }

            return retVal;
        }

        #endregion server activation/deacivation/check

        #region helper

        /// <summary>
        /// just hashing anything from linceseNumber with SHA256
        /// </summary>
        /// <returns></returns>
        public static string GetLicensenumberHash()
        {
            string licenseNumber = LoadActivatedLicenseNumber();
            string hashHexString = "";
            // Returns an empty string rather than a hash when no license number is stored.
            if (!string.IsNullOrEmpty(licenseNumber))
            {
                hashHexString = CryptoHelper.HashHelper.GenerateSHA256String("LICENSE_HASH_SALT_PLACEHOLDER" + licenseNumber);
            }
            return hashHexString;
        }

        /// <summary>
        /// reads the license number locally saved, returns null if nothing exists
        /// </summary>
        /// <returns></returns>
        private static string LoadActivatedLicenseNumber()
        {
            string retVal = null;
            FileInfo fi = GetLicenseFileInfo();
            // A missing or zero-length file gives null, which CheckPreActivatedLicense treats as
            // having no license.
            if (fi.Exists && fi.Length > 0)
            {
                CryptoHelper.CryptoHelper<string> ch = new CryptoHelper.CryptoHelper<string>();

                retVal = ch.DeSerializeFromBinaryFileEncrypted(fi.FullName, passPhrase);
            }
            return retVal;
        }

        /// <summary>
        /// Overwrites any earlier saved number, and turns a write failure into false for
        /// ActivateLicense.
        /// </summary>
        private static bool SaveLicenseNumberLocal(string licenseNumber)
        {
            try
            {
                FileInfo fi = GetLicenseFileInfo();
                CryptoHelper.CryptoHelper<string> ch = new CryptoHelper.CryptoHelper<string>();

                ch.SerializeToBinaryFileEncrypted(fi.FullName, passPhrase, licenseNumber);

                return true;
            }
            catch (Exception ex)
            {
                TorreVan.Logging.Logger.WriteException(ex, MethodBase.GetCurrentMethod().Name, TorreVan.Logging.LogSeverity.ERROR);

                return false;
            }
        }

        #endregion helper

        #region update check
        public static bool CheckForUpdates()
        {
            try
            {
                WebRequest req = WebRequest.Create(LICENSESERVER_URI_GET_LATEST_VERSION_INFO);

                req.Method = "GET";

                WebResponse resp = req.GetResponse();

                string currentVersion = GetVersionString();

                // The version stands between the assembly name and " (".
                int versionStart = Assembly.GetExecutingAssembly().GetName().Name.Length + 1;
                currentVersion = currentVersion.Substring(versionStart, currentVersion.IndexOf(" (") - versionStart);

                string s;
                using (StreamReader reader = new StreamReader(resp.GetResponseStream(), Encoding.Default))
                {
                    s = reader.ReadToEnd();
                }

                // Despite its name, this holds the running version; luggedVersion holds the
                // server's reply.
                Version onlineVersion = Version.Parse(currentVersion);
                Version luggedVersion = Version.Parse(s);

                TorreVan.Logging.Logger.Write("Current version is " + currentVersion + " - found online version " + s,
                    TorreVan.Logging.LogSeverity.DEBUG);

                // Compares Major, then Minor, then Build: server 1.3.0 against running 1.2.5
                // returns true at the Minor step, while server 1.2.9 against running 1.3.0 returns
                // false.
                if (luggedVersion.Major > onlineVersion.Major)
                    return true;
                else if (luggedVersion.Major >= onlineVersion.Major && luggedVersion.Minor > onlineVersion.Minor)
                      return true;
                else if (luggedVersion.Major >= onlineVersion.Major && luggedVersion.Minor >= onlineVersion.Minor && luggedVersion.Build > onlineVersion.Build)
                      return true;

                return false;
            }
            catch (Exception ex)
            {
                // Any failure, from the request or from either Version.Parse call, reaches the
                // caller as an exception rather than as false.
                throw ex;
            }
        }
        #endregion update check

        #region running instances
        /// <summary>
        /// Process.GetProcessesByName expects the name without ".exe" and gives an empty list when
        /// nothing matches.
        /// </summary>
        public static List<Process> GetRunningInstances(string ProcessName)
        {
            return Process.GetProcessesByName(ProcessName).ToList<Process>();
        }
        #endregion running instances
    }
}
