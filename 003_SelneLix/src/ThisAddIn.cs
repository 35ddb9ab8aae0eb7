/*
 * Hosts the add-in's startup and send-time logic for Outlook. On startup it checks the host
 * version, reactivates a stored license, starts an update check on a worker thread, prepares temp
 * and application-data folders, and fills in a missing key pair and password-database path. When
 * Outlook sends an item, Application_ItemSend decides from settings, the password database and the
 * mail's own flag whether to encrypt it, and sets Cancel to match. Items_ItemAdd, hooked per
 * folder by SetItemsAddEvent, later swaps an encrypted mail for the unencrypted copy held in
 * dicItems under the same file GUID. Static helpers copy bodies, attachments and header fields
 * between items and delete temp files in the background, while the generated region wires the
 * handlers during VSTO initialization.
 */
using Microsoft.Office.Core;
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using Outlook = Microsoft.Office.Interop.Outlook;
using System.Windows.Forms;
using System.Threading;
using System.Runtime.InteropServices;
using System.Diagnostics;
using System.Security.Cryptography;
using CryptoHelper;
using System.Windows;
using System.Reflection;
using SelneLix.DB;

namespace SelneLix
{
    [global::Microsoft.VisualStudio.Tools.Applications.Runtime.StartupObjectAttribute(0)]
    [global::System.Security.Permissions.PermissionSetAttribute(global::System.Security.Permissions.SecurityAction.Demand, Name = "FullTrust")]
    public sealed partial class ThisAddIn : global::Microsoft.Office.Tools.Outlook.OutlookAddInBase
    {

        /// <summary>
        /// Set only at the end of ThisAddIn_Startup, so it is null while startup runs and stays
        /// null if an earlier startup step throws.
        /// </summary>
        public static ThisAddIn Instance = null;
        /// <summary>
        /// Keyed by Outlook EntryID; Application_ItemSend removes the entry for a mail when that
        /// mail is sent, so entries do not outlive the send.
        /// </summary>
        public static Dictionary<string, string> dicEntryID_EncryptedBody = new Dictionary<string, string>();
        /// <summary>
        /// Only describes the per-user application-data path; ThisAddIn_Startup creates the folder
        /// when it is missing.
        /// </summary>
        public static DirectoryInfo diProgramAppdata = new DirectoryInfo(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "Belnozo", "RenviVel"));
        internal static DirectoryInfo diCustomMailTemplateFolder
        {
            get
            {
                // The folder is created on access when missing, so callers get a directory that
                // exists unless Create itself throws.
                DirectoryInfo di = new DirectoryInfo(Path.Combine(diProgramAppdata.FullName, "template"));
                if (!di.Exists)
                {
                    di.Create();
                }
                return di;
            }
        }
        /// <summary>
        /// Goes through diCustomMailTemplateFolder, so reading this property creates the template
        /// folder as a side effect; the HTML file itself is not created here.
        /// </summary>
        internal static FileInfo fiCustomMailTemplate { get { return new FileInfo(Path.Combine(diCustomMailTemplateFolder.FullName, "mailbodyCustom.html")); } }

        internal static DirectoryInfo AddInDirectory
        {
            get
            {
                System.Reflection.Assembly executingAssembly = System.Reflection.Assembly.GetExecutingAssembly();
                // CodeBase is a URI, so LocalPath turns it back into a file-system path before its
                // directory is taken; Items_ItemAdd uses the result to find the dlls folder beside
                // the add-in.
                Uri uri = new Uri(executingAssembly.CodeBase);
                return new DirectoryInfo(Path.GetDirectoryName(uri.LocalPath));
            }
        }

        /// <summary>
        /// Set for the rest of the session once the user cancels a failed database access in
        /// UnlockDB; from then on UnlockDB and Application_ItemSend skip the password database.
        /// </summary>
        internal static bool IgnorePasswordDB = false;

        /// <summary>
        /// Returns true when the stored password opens the database or the user unlocks it in the
        /// dialog, and false when the dialog is cancelled or the database is being ignored. Access
        /// errors loop: Retry repeats the whole check, Cancel sets IgnorePasswordDB and returns
        /// false.
        /// </summary>
        internal static bool UnlockDB(string dbFilePath)
        {

            if (IgnorePasswordDB)
            {
                return false;
            }

            // One helper serves the whole retry loop, so every retry and the dialog work against
            // the same database path.
            DBHelper dbh = new DBHelper(dbFilePath);

            while (true)
            {
                try
                {
                    // When the stored password fails, the dialog receives this same DBHelper so an
                    // unlock there applies to it; only DialogResult.OK counts as unlocked.
                    if (!dbh.CheckDBPassword())
                    {
                        PasswordManagerOpenDb dlg = new PasswordManagerOpenDb();
                        dlg.dbHelper = dbh;
                        DialogResult dlgResult = dlg.ShowDialog();
                        // The result is captured before Dispose, so disposing the dialog does not
                        // affect the decision below.
                        dlg.Dispose();
                        if (dlgResult == DialogResult.OK)
                        {
                            return true;
                        }
                        else
                        {
                            return false;
                        }
                    }
                    return true;
                }
                catch (Exception ex)
                {
                    // The message says the database may sit on an unavailable network drive and
                    // offers Retry or Cancel; Retry simply falls through to the next loop
                    // iteration.
                    if (System.Windows.Forms.MessageBox.Show("Fehler beim Zugriff auf die Passwortdatenbank. " +
                        "Eventuell ist das Netzlaufwerk auf dem sich die Datenbank befindet nicht verfügbar. Möchten Sie den Zugriff erneut versuchen, " +
                        "ansonsten wird für diese Outlook Sitzung die Datenbank ignoriert?", "RenviVel - Fehler beim Zugriff auf die Passwortdatenbank", MessageBoxButtons.RetryCancel) == DialogResult.Cancel)
                    {
                        IgnorePasswordDB = true;
                        return false;
                    }
                }
            }

        }

        private void ThisAddIn_Startup(object sender, System.EventArgs e)
        {

            // Only the major part of the host version is compared: major 16 passes, while 17 or
            // higher shows the message and stops startup by throwing.
            Version outlookVersion = Version.Parse(Globals.ThisAddIn.Application.Version);
            if (outlookVersion.Major > 16)
            {
                MessageBoxManager.Show("Diese Version von RenviVel unterstützt nur maximal Outlook 2019.", "");
                throw new Exception("Incompatible Outlook version.");
            }

            // Reactivation runs only when no valid activated license exists but a license number
            // is stored; a failed activation clears the stored number, so the next start skips
            // this attempt.
            if (!licensing.LicenseManager.HasValidActivatedLicense() && !string.IsNullOrEmpty(SettingsManager.licenseNumber))
            {
                string licenseKey = SettingsManager.licenseNumber;
                bool trial;
                bool activated;
                bool blackListed;
                bool activationSuccessful = licensing.LicenseManager.ActivateLicense(licenseKey, out trial, out activated, out blackListed);
                if (!activationSuccessful)
                {
                    SettingsManager.licenseNumber = "";
                }
            }



            // The update check runs on its own thread so startup does not wait for it; its prompt
            // and any quit of the host happen from that thread.
            Thread thSearchUpdates = new Thread(() => CheckforUpdates(false));
            thSearchUpdates.Start();

            try
            {
                // Temp-folder failures are shown and logged but do not stop the remaining startup
                // steps.
                MailEncrypter.CleanupAndGenerateTempDirs();
            }
            catch (Exception ex)
            {
                MessageBoxManager.Show("Fehler beim anlegen des Temporärenm Programmordners.", "");
                TorreVan.Logging.Logger.WriteException(ex, System.Reflection.MethodBase.GetCurrentMethod().Name);
            }

            // Settings are upgraded before the key and database-path defaults below are checked
            // and saved.
            SettingsManager.Upgrade();

            // A 2048-bit RSA key pair is generated only when none is stored, exported as a Base64
            // string and saved at once, so later starts reuse the same key.
            if (SettingsManager.userCertificate == "")
            {

                RSACryptoServiceProvider rsaCert = new RSACryptoServiceProvider(2048);
                string key = RSACSPHelper.ExportCertificateAsBase64String(rsaCert);
                SettingsManager.userCertificate = key;
                SettingsManager.Save();

            }

            try
            {
                // The application-data folder is created here, before the default database path
                // below points into it.
                if (!diProgramAppdata.Exists)
                {
                    diProgramAppdata.Create();
                }
            }
            catch (Exception ex)
            {
                MessageBoxManager.Show("Fehler beim anlegen des AppData-Programmordners.", "");
                TorreVan.Logging.Logger.WriteException(ex, System.Reflection.MethodBase.GetCurrentMethod().Name);
            }

            try
            {
                // An empty database path is replaced by a file inside the application-data folder
                // and saved; a path that is already configured is kept.
                if (string.IsNullOrEmpty(SettingsManager.networkFilePath))
                {
                    SettingsManager.networkFilePath = Path.Combine(diProgramAppdata.FullName, "renviVel.m2p");
                    SettingsManager.Save();
                }
            }
            catch (Exception ex)
            {
                MessageBoxManager.Show("Fehler beim anlegen der Passwortmanagerdatenbank.", "");
                TorreVan.Logging.Logger.WriteException(ex, System.Reflection.MethodBase.GetCurrentMethod().Name);
            }

            Instance = this;
        }

        /// <summary>
        /// Startup calls this on a worker thread with false; passing true also confirms when no
        /// update exists. Accepting an update starts the updater executable, waits two seconds,
        /// then quits the host; any exception is shown and logged instead of thrown.
        /// </summary>
        public void CheckforUpdates(bool showMessageBoxIfNotFound = false)
        {
            try
            {

                bool updateFound = SelneLix.licensing.LicenseManager.CheckForUpdates();

                if (updateFound)
                {
                    if (System.Windows.Forms.MessageBox.Show("Ein neues Update ist verfügbar, wollen Sie updaten?", "RenviVel Update", MessageBoxButtons.YesNo) == DialogResult.Yes)
                    {
                        System.Diagnostics.Process.Start(@"C:\ProgramData\Belnozo GmbH\Encrypt\RenviVelUpdater.exe");
                        System.Threading.Thread.Sleep(2000);
                        Application.Quit();
                    }
                }
                else if (showMessageBoxIfNotFound)
                {
                    System.Windows.Forms.MessageBox.Show("RenviVel ist auf dem neusten Stand, keine Updates gefunden.");
                }
            }
            catch (Exception ex)
            {
                SelneLix.MessageBoxManager.Show("Fehler bei der Updatesuche.", "");
                TorreVan.Logging.Logger.WriteException(ex, System.Reflection.MethodBase.GetCurrentMethod().Name);
            }

        }


        public static List<Outlook.Items> lstSentFoldersItems = new List<Outlook.Items>();

        /// <summary>
        /// Hooks Items_ItemAdd to the items of a sent folder once. The items are kept in
        /// lstSentFoldersItems, so the event source lives as long as the add-in.
        /// </summary>
        internal void SetItemsAddEvent(Outlook.MAPIFolder folder)
        {
            Outlook.Items items = folder.Items;
            if (lstSentFoldersItems.Contains(items))
                return;
            items.ItemAdd += new Outlook.ItemsEvents_ItemAddEventHandler(Items_ItemAdd);
            lstSentFoldersItems.Add(items);
        }

        /// <summary>
        /// Unencrypted copies keyed by the file GUID that the encrypted mail also carries;
        /// Items_ItemAdd consumes and removes an entry when the matching encrypted mail arrives in
        /// a hooked folder.
        /// </summary>
        public static Dictionary<string, Outlook.MailItem> dicItems = new Dictionary<string, Outlook.MailItem>();

        /// <summary>
        /// Runs for each item added to a hooked folder. Nothing changes unless saving decrypted
        /// copies is enabled, the item is a MailItem, it carries a file GUID and dicItems holds a
        /// copy for that GUID.
        /// </summary>
        private void Items_ItemAdd(object Item)
        {

            try
            {

                bool saveMailDecryptedInSentFolder = SettingsManager.saveMailDecryptedInSentFolder;
                if (!saveMailDecryptedInSentFolder)
                    return;
                TorreVan.Logging.Logger.Write("trying to save unencrypted mail..", System.Reflection.MethodBase.GetCurrentMethod().Name, TorreVan.Logging.LogSeverity.Debug);
                Outlook.MailItem mailItem = Item as Outlook.MailItem;
                if (mailItem == null)
                    return;
                TorreVan.Logging.Logger.Write("mail found", System.Reflection.MethodBase.GetCurrentMethod().Name, TorreVan.Logging.LogSeverity.Debug);
                string fileGuid = MailEncrypter.GetBelnozoFileGuid(mailItem);
                // A mail with neither the flag nor a GUID is logged as unencrypted; a flagged mail
                // without a GUID returns silently, so only the GUID decides whether the swap below
                // can happen.
                if (!MailEncrypter.HasEncryptionFlag(mailItem) && fileGuid == null)
                {
                    TorreVan.Logging.Logger.Write("mail is unencrypted", System.Reflection.MethodBase.GetCurrentMethod().Name, TorreVan.Logging.LogSeverity.Debug);
                    return;
                }
                if (fileGuid == null)
                    return;
                TorreVan.Logging.Logger.Write(string.Format("mail is encrypted (MailEncrypter.HasEncryptionFlag(mailItem) = {0}, dicItems.ContainsKey(fileGuid) = {1}", MailEncrypter.HasEncryptionFlag(mailItem), dicItems.ContainsKey(fileGuid)), System.Reflection.MethodBase.GetCurrentMethod().Name, TorreVan.Logging.LogSeverity.Debug);
                // A GUID with no stored copy leaves the added mail untouched.
                if (dicItems.ContainsKey(fileGuid))
                {
                    TorreVan.Logging.Logger.Write("mail " + fileGuid + " found in dicItems", System.Reflection.MethodBase.GetCurrentMethod().Name, TorreVan.Logging.LogSeverity.Debug);

                    Outlook.MailItem mailItemUnencrypted = dicItems[fileGuid];

                    DirectoryInfo diMailCopy = MailEncrypter.GetTempDirMailCopy(true);

                    // Each DLL path prefers the plain file in the add-in's dlls folder and falls
                    // back to the same name with a .deploy suffix when the plain file is absent.
                    Redemption.RedemptionLoader.DllLocation64Bit = File.Exists(Path.Combine(ThisAddIn.AddInDirectory.FullName, "dlls\\redemption64.dll")) ? Path.Combine(ThisAddIn.AddInDirectory.FullName, "dlls\\redemption64.dll") : Path.Combine(ThisAddIn.AddInDirectory.FullName, "dlls\\redemption64.dll.deploy");
                    Redemption.RedemptionLoader.DllLocation32Bit = File.Exists(Path.Combine(ThisAddIn.AddInDirectory.FullName, "dlls\\redemption.dll")) ? Path.Combine(ThisAddIn.AddInDirectory.FullName, "dlls\\redemption.dll") : Path.Combine(ThisAddIn.AddInDirectory.FullName, "dlls\\redemption.dll.deploy");
                    Redemption.RDOSession redemptionSession = Redemption.RedemptionLoader.new_RDOSession();
                    Redemption.RDOMail redemptionMail = null;
                    Redemption.RDOMail redemptionMailUnencryptedCopy = null;
                    try
                    {
                        // Reusing Outlook's own MAPI session object lets this session open the
                        // added mail by EntryID and wrap the Outlook item without a separate
                        // logon.
                        redemptionSession.MAPIOBJECT = Application.Session.MAPIOBJECT;


                        redemptionMail = redemptionSession.GetMessageFromID(mailItem.EntryID);

                        redemptionMailUnencryptedCopy = redemptionSession.GetRDOObjectFromOutlookObject(mailItemUnencrypted);



                        // The copy gets a marker prefix on its subject and takes sent state, send
                        // time, sender and recipients from the encrypted mail, then is marked read
                        // and saved so it stands in for the sent message.
                        redemptionMailUnencryptedCopy.Subject = "[Verschlüsselt versendet mit RenviVel] " + redemptionMailUnencryptedCopy.Subject;
                        redemptionMailUnencryptedCopy.Sent = true;
                        redemptionMailUnencryptedCopy.SentOn = redemptionMail.SentOn;
                        redemptionMailUnencryptedCopy.SenderName = redemptionMail.SenderName;
                        redemptionMailUnencryptedCopy.Sender = redemptionMail.Sender;
                        redemptionMailUnencryptedCopy.Recipients = redemptionMail.Recipients;
                        redemptionMailUnencryptedCopy.MarkRead(true);
                        redemptionMailUnencryptedCopy.Save();

                        // The copy is moved into the encrypted mail's folder before the encrypted
                        // mail is deleted, so a failed move leaves the encrypted mail in place.
                        redemptionMailUnencryptedCopy.Move((Redemption.RDOFolder)redemptionMail.Parent);
                        redemptionMail.Delete();
                    }
                    finally
                    {
                        // COM wrappers are released whether or not the swap succeeded; the session
                        // goes last because both mails were obtained through it.
                        if (redemptionMailUnencryptedCopy != null)
                            Marshal.ReleaseComObject(redemptionMailUnencryptedCopy);
                        if (redemptionMail != null)
                            Marshal.ReleaseComObject(redemptionMail);
                        Marshal.ReleaseComObject(redemptionSession);
                        redemptionSession = null;
                    }

                    TorreVan.Logging.Logger.Write("mail " + fileGuid + " saved to sent", System.Reflection.MethodBase.GetCurrentMethod().Name, TorreVan.Logging.LogSeverity.Debug);

                    // The entry is removed only after a successful swap; an exception above skips
                    // this line and leaves the copy in dicItems.
                    dicItems.Remove(fileGuid);

                }
            }
            catch (IndexOutOfRangeException ex)
            {
                // Only IndexOutOfRangeException is caught and logged here; other exceptions leave
                // the handler.
                TorreVan.Logging.Logger.WriteException(ex, System.Reflection.MethodBase.GetCurrentMethod().Name, TorreVan.Logging.LogSeverity.Error);
            }

        }

        internal static string ReplaceUmlaute(string s)
        {
            // Maps German umlauts and ß to two-letter ASCII spellings, keeping the case of the
            // first letter: "Größe" becomes "Groesse" and "Übung" becomes "Uebung".
            return s.Replace("ä", "ae").Replace("Ä", "Ae").Replace("ö", "oe").Replace("Ö", "Oe").Replace("ü", "ue").Replace("Ü", "Ue").Replace("ß", "ss");
        }

        internal static void DeleteLater(string path, int millisecondsToWait = 0)
        {
            // Returns at once; a new thread waits the given milliseconds and then deletes the
            // file, so DeleteLater(path, 5000) removes it about five seconds later without
            // blocking the caller.
            Thread thDeleteLater = new Thread(DeleteLater_Sync);
            thDeleteLater.Start(new object[] { path, millisecondsToWait });
        }
        
        internal static void DeleteLater_Sync(object o)
        {
            // A thread start passes a single object, so path and delay arrive packed in an object
            // array and are unpacked in the order DeleteLater packed them.
            object[] oArr = (object[])o;
            DeleteLater_Sync((string)(oArr[0]), (int)(oArr[1]));
        }

        internal static void DeleteLater_Sync(string path, int millisecondsToWait = 0)
        {
            // Errors are logged, not thrown: reached through DeleteLater this runs on its own
            // thread, where an unhandled exception would end the process.
            try
            {
                Thread.Sleep(millisecondsToWait);
                File.Delete(path);
            }
            catch(Exception ex) 
            {
                TorreVan.Logging.Logger.WriteException("error deleting " + path, ex, System.Reflection.MethodBase.GetCurrentMethod().Name, TorreVan.Logging.LogSeverity.Error);
            }
        }
        
        internal static void CopyMailItemPartsToBeEncrypted(ref Outlook.MailItem targetItem, ref Outlook.MailItem sourceItem)
        {



            // Copies body, subject and attachments, replacing any attachments the target had; each
            // attachment passes through a temp file. In every branch the body property matching
            // the source format is written last, and the final else uses the same order as plain
            // text.
            targetItem.BodyFormat = sourceItem.BodyFormat;
            if (sourceItem.BodyFormat == Outlook.OlBodyFormat.olFormatHTML)
            {
                targetItem.Body = sourceItem.Body;
                targetItem.RTFBody = sourceItem.RTFBody;
                targetItem.HTMLBody = sourceItem.HTMLBody;
            }
            else if (sourceItem.BodyFormat == Outlook.OlBodyFormat.olFormatRichText)
            {
                targetItem.Body = sourceItem.Body;
                targetItem.HTMLBody = sourceItem.HTMLBody;
                targetItem.RTFBody = sourceItem.RTFBody;
            }
            else if (sourceItem.BodyFormat == Outlook.OlBodyFormat.olFormatPlain)
            {
                targetItem.HTMLBody = sourceItem.HTMLBody;
                targetItem.RTFBody = sourceItem.RTFBody;
                targetItem.Body = sourceItem.Body;
            }
            else
            {
                targetItem.HTMLBody = sourceItem.HTMLBody;
                targetItem.RTFBody = sourceItem.RTFBody;
                targetItem.Body = sourceItem.Body;
            }


            targetItem.Subject = sourceItem.Subject;




            // Attachments is 1-based; deleting from the highest index down keeps the indices still
            // to be visited valid.
            for (int i = targetItem.Attachments.Count; i >= 1; i--)
            {
                targetItem.Attachments[i].Delete();
            }

            DirectoryInfo diMailDownload = MailEncrypter.GetTempDirMailCopy(false);
            List<string> lstFilesToAdd = new List<string>();

            // The temp folder is created if missing before any attachment is saved into it.
            if (!diMailDownload.Exists)
                diMailDownload.Create();
            // Names already taken in this copy, so two attachments with the same file name do not
            // overwrite each other in the temp folder.
            List<string> lstPredictedFileName = new List<string>();


            foreach (Outlook.Attachment attachment in sourceItem.Attachments)
            {

                string predictedFileName = attachment.FileName;

                int index = 1;


                // Base name and extension always come from the original file name while index
                // grows: three attachments named a.pdf become a.pdf, a-1.pdf and a-2.pdf, the
                // third trying a-1.pdf first and ending with index at 3.
                while (lstPredictedFileName.Contains(predictedFileName))
                {

                    FileInfo fiNew = new FileInfo(Path.Combine(diMailDownload.FullName, attachment.FileName));

                    predictedFileName = fiNew.Name.Substring(0, fiNew.Name.Length - fiNew.Extension.Length) + "-" + index + fiNew.Extension;

                    index++;
                }

                lstPredictedFileName.Add(predictedFileName);



                // The property is read before the file is saved and, for embedded items, written
                // back onto the new attachment so the re-added item keeps it.
                string strEmbeddedItemClassName = attachment.PropertyAccessor.GetProperty("http://schemas.microsoft.com/mapi/proptag/0x3712001E");

                attachment.SaveAsFile(Path.Combine(diMailDownload.FullName, predictedFileName));
                lstFilesToAdd.Add(Path.Combine(diMailDownload.FullName, predictedFileName));

                // A non-empty property value re-adds the file as an embedded item under the source
                // display name; otherwise it is added as an ordinary file.
                if (strEmbeddedItemClassName != string.Empty)
                {
                    Outlook.Attachment attachmentNew = targetItem.Attachments.Add(Path.Combine(diMailDownload.FullName, predictedFileName), Outlook.OlAttachmentType.olEmbeddeditem, null, attachment.DisplayName);
                    attachmentNew.PropertyAccessor.SetProperty("http://schemas.microsoft.com/mapi/proptag/0x3712001E", strEmbeddedItemClassName);


                }
                else
                {

                    Outlook.Attachment attachmentNew = targetItem.Attachments.Add(Path.Combine(diMailDownload.FullName, predictedFileName));

                    // index is still 1 only when no rename happened, so only then is the original
                    // display name kept; renamed files show their new unique name.
                    if (index == 1)
                    {
                        //first item
                        attachmentNew.DisplayName = attachment.DisplayName;
                    }
                    else
                    {
                        attachmentNew.DisplayName = predictedFileName;
                    }
                }



            }

            // The temp copies are deleted only after every attachment has been added from them.
            foreach (string filePath in lstFilesToAdd)
            {
                File.Delete(filePath);
            }

        }
        
        internal static void CopyMailItemPartsIndependentFromEncryption(ref Outlook.MailItem targetItem, ref Outlook.MailItem sourceItem)
        {

            // Copies only the To and CC lines, importance and the read-receipt request; body,
            // subject and attachments are copied by CopyMailItemPartsToBeEncrypted.
            targetItem.To = sourceItem.To;
            targetItem.CC = sourceItem.CC;
            targetItem.Importance = sourceItem.Importance;
            targetItem.ReadReceiptRequested = sourceItem.ReadReceiptRequested;





        }

        protected override IRibbonExtensibility CreateRibbonExtensibilityObject()
        {
            return new RibbonSelneLix();
        }

        private void ThisAddIn_Shutdown(object sender, System.EventArgs e)
        {
        }

        private void Application_Startup()
        {
            try
            {
                // The launch screen appears once: the setting is cleared and saved before the
                // dialog opens, so a failure while showing it does not bring it back on the next
                // start.
                SettingsManager.Upgrade();
                if (SettingsManager.showLaunchScreenOnOutlookStartup)
                {
                    SettingsManager.showLaunchScreenOnOutlookStartup = false;
                    SettingsManager.Save();
                    LaunchScreen ls = new LaunchScreen();
                    ls.ShowDialog();
                }
            }
            catch (Exception ex)
            {
                try
                {
                    // Logging is wrapped in its own try, so a failing logger cannot throw out of
                    // the Outlook startup event.
                    TorreVan.Logging.Logger.WriteException(ex, System.Reflection.MethodBase.GetCurrentMethod().Name, TorreVan.Logging.LogSeverity.Error);
                }
                catch { }
            }



        }

        private void Application_ItemSend(object Item, ref bool Cancel)
        {
            // Decides per outgoing item whether to encrypt it; Cancel set to true stops Outlook
            // from sending. The finally block resets the ribbon's encrypt toggle on every exit,
            // early returns included.
            bool encryptMail = false;
            bool encryptionSuccess = false;

            // The path is read once and used both for the DBHelper and for UnlockDB.
            string networkPasswordDBPath = SettingsManager.networkFilePath;

            try
            {

                if (Item != null && Item is Outlook.MailItem)
                {
                    // We know it's a mail because of the check above.
                    Outlook.MailItem mailItem = Item as Outlook.MailItem;

                    // Check for PasswordManager
                    DBHelper networkPwDbHelper = new DBHelper(networkPasswordDBPath);

                    // The helper is built even when the password manager is off, but it is queried
                    // only inside the block below.
                    List<string> allRecipients = new List<string>();
                    bool isRecipientStoredInPasswordManager = false;

                    // The database is consulted only when the password manager is enabled and not
                    // ignored for this session. If it cannot be unlocked, the user either sends
                    // unencrypted or cancels, and both choices return before the encryption
                    // checks.
                    if (SettingsManager.userPasswordManagerEnabled && !ThisAddIn.IgnorePasswordDB)
                    {
                        if (!UnlockDB(networkPasswordDBPath))
                        {
                            if (System.Windows.Forms.MessageBox.Show("Möchten Sie diese E-Mail wirklich unverschlüsselt Senden?", "Unverschlüsselt senden?", MessageBoxButtons.YesNo) == DialogResult.Yes)
                            {
                                Cancel = false;
                                return;
                            }
                            else
                            {
                                Cancel = true;
                                SelneLix.MessageBoxManager.Show("Senden abgebrochen, da die Passwortdatenbank nicht geöffnet werden kann.", "");
                                return;
                            }
                        }
                        if (mailItem.Recipients.Count > 0)
                        {

                            // Recipients are joined with semicolons in their returned order to
                            // form one lookup key, so recipients A and B give "A;B"; a non-empty
                            // stored value marks the recipient set as known.
                            allRecipients = MailEncrypter.GetMailRecipientsOrdered(mailItem);


                            if (!string.IsNullOrEmpty(networkPwDbHelper.GetValue(string.Join(";", allRecipients.ToArray()))))
                            {
                                isRecipientStoredInPasswordManager = true;
                            }

                        }
                    }


                    // This prompt can only turn encryption on; answering No still leaves the later
                    // branches free to set it.
                    if (SettingsManager.remindToEncrypt_askOnceBeforeEncryptionDialog)
                    {
                        if (System.Windows.Forms.MessageBox.Show("Möchten Sie diese E-Mail verschlüsseln?", "E-Mail verschlüsseln?", MessageBoxButtons.YesNo) == DialogResult.Yes)
                        {
                            encryptMail = true;
                        }
                    }
                    // At most one of these three branches runs. Auto-encryption silently encrypts
                    // mails that are neither encrypted nor carry the attachment-count flag; the
                    // reminder setting asks Yes/No for unencrypted mails; otherwise the
                    // all-recipients setting enables encryption without a prompt.
                    if (isRecipientStoredInPasswordManager && SettingsManager.autoEncryptEmailsForStoredRecipients)
                    {
                        if (!MailEncrypter.IsMailEncrypted(mailItem) && !MailEncrypter.HasMailEncryptionAttachmentCountFlag(mailItem))
                        {
                            encryptMail = true;
                        }
                    }
                    else if (isRecipientStoredInPasswordManager && SettingsManager.remindToEncryptEmailsForStoredRecipients)
                    {
                        if (!MailEncrypter.IsMailEncrypted(mailItem))
                        {
                            if (System.Windows.Forms.MessageBox.Show("Möchten Sie diese E-Mail verschlüsseln? Der Empfänger befindet sich in Ihrem Passwortmanager\r\n\r\n" +
                                ".Tipp: Sie können unter 'Optionen > Bei gespeicherten Empfängern automatisch verschlüsseln' " +
                                "einstellen, dass E-Mails an Empfänger im Passwortmanager automatisch verschlüsselt werden.", "Mail verschlüsseln?", MessageBoxButtons.YesNo) == DialogResult.Yes)
                            {
                                encryptMail = true;
                            }
                        }
                    }
                    else if (SettingsManager.remindToEncryptEmailsForAllRecipients)
                    {
                        if (!MailEncrypter.GetEncryptionFlagValue(mailItem) && !encryptMail)
                        {
                            encryptMail = true;

                        }
                    }

                    // A mail whose own encryption flag is set is encrypted whatever the settings
                    // above decided.
                    if (MailEncrypter.GetEncryptionFlagValue(mailItem))
                    {
                        encryptMail = true;
                    }


                    if (encryptMail)
                    {
                        try
                        {

                            encryptionSuccess = MailEncrypter.EncryptMailItem(mailItem);

                            // A false result without an exception lets the user send unencrypted,
                            // which also clears the mail's flag, or cancel the send.
                            if (!encryptionSuccess)
                            {
                                if (System.Windows.Forms.MessageBox.Show("Möchten Sie diese E-Mail wirklich unverschlüsselt Senden?", "E-Mail Unverschlüsselt senden?", MessageBoxButtons.YesNo) == DialogResult.Yes)
                                {
                                    Cancel = false;
                                    MailEncrypter.SetEncryptionFlag(mailItem, false);
                                }
                                else
                                {
                                    Cancel = true;
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            try
                            {
                                // Any exception from encryption cancels the send; the guarded
                                // block logs it and shows the exception type and the item's type
                                // name.
                                Cancel = true;
                                TorreVan.Logging.Logger.WriteException(ex, System.Reflection.MethodBase.GetCurrentMethod().Name, TorreVan.Logging.LogSeverity.Error);
                                SelneLix.MessageBoxManager.Show("RenviVel: Es gab leider einen Fehler beim Verschlüsseln Ihrer E-Mail (" + ex.GetType().Name + ") - Typ : " + (Item != null ? Item.GetType().FullName : "null") + " Das senden wird abgebrochen!", "Fehler beim Verschlüsseln");
                            }
                            catch { }
                        }
                    }


                    // A null EntryID is skipped because a Dictionary lookup with a null key would
                    // throw.
                    if (mailItem.EntryID != null)
                    {
                        if (dicEntryID_EncryptedBody.ContainsKey(mailItem.EntryID))
                        {
                            dicEntryID_EncryptedBody.Remove(mailItem.EntryID);
                        }
                    }

                }
            }
            catch (Exception ex)
            {
                try
                {
                    // Outer failures are logged and the user chooses: Yes sends unencrypted, No
                    // cancels; the empty catch keeps a failing logger or dialog from escaping the
                    // event.
                    TorreVan.Logging.Logger.WriteException(ex, System.Reflection.MethodBase.GetCurrentMethod().Name, TorreVan.Logging.LogSeverity.Error);
                    if (System.Windows.Forms.MessageBox.Show("Senden abgebrochen. Fehler in der Erweiterung RenviVel: " + ex.Message + "\r\nSoll die E-Mail unverschlüsselt versendet werden?", "RenviVel", MessageBoxButtons.YesNo) == DialogResult.Yes)
                    {
                        Cancel = false;
                    }
                    else
                    {
                        Cancel = true;
                    }
                }
                catch { }
            }
            finally
            {
                RibbonSelneLix.Instance.toogleButtonEncryptState = false;
            }
        }



        #region VSTO generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InternalStartup()
        {
            // FinishInitialization calls this before OnStartup, so ThisAddIn_Startup is attached
            // before the Startup event is raised.
            this.Startup += new System.EventHandler(ThisAddIn_Startup);
            this.Shutdown += new System.EventHandler(ThisAddIn_Shutdown);
            this.Application.Startup += new Outlook.ApplicationEvents_11_StartupEventHandler(Application_Startup);
            this.Application.ItemSend += new Outlook.ApplicationEvents_11_ItemSendEventHandler(Application_ItemSend);
        }

        internal global::Microsoft.Office.Tools.CustomTaskPaneCollection CustomTaskPanes;

        private global::System.Object missing = global::System.Type.Missing;

        internal global::Microsoft.Office.Interop.Outlook.Application Application;

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Never)]
        public ThisAddIn(global::Microsoft.Office.Tools.Outlook.Factory factory, global::System.IServiceProvider serviceProvider) :
                base(factory, serviceProvider, "AddIn", "ThisAddIn")
        {
            // The factory goes into Globals before Initialize runs, because InitializeControls
            // creates the task-pane collection through Globals.Factory.
            global::SelneLix.Globals.Factory = factory;
        }

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Never)]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.VisualStudio.Tools.Office.ProgrammingModel.dll", "15.0.0.0")]
        protected override void Initialize()
        {
            base.Initialize();
            // Application must be set here, before FinishInitialization, because InternalStartup
            // subscribes to its Startup and ItemSend events.
            this.Application = this.GetHostItem<global::Microsoft.Office.Interop.Outlook.Application>(typeof(global::Microsoft.Office.Interop.Outlook.Application), "Application");
            global::SelneLix.Globals.ThisAddIn = this;
            global::System.Windows.Forms.Application.EnableVisualStyles();
            this.InitializeCachedData();
            this.InitializeControls();
            this.InitializeComponents();
            this.InitializeData();
        }
        
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Never)]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.VisualStudio.Tools.Office.ProgrammingModel.dll", "15.0.0.0")]
        protected override void FinishInitialization()
        {
            this.InternalStartup();
            this.OnStartup();
        }

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Never)]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.VisualStudio.Tools.Office.ProgrammingModel.dll", "15.0.0.0")]
        protected override void InitializeDataBindings()
        {
            this.BeginInitialization();
            this.BindToData();
            this.EndInitialization();
        }
        
        /// <summary>
        /// Gets the cached data from caches into the members.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Never)]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.VisualStudio.Tools.Office.ProgrammingModel.dll", "15.0.0.0")]
        private void InitializeCachedData()
        {
            // Without a data host there is no cache; with one, cached members are filled only once
            // its cache is initialized.
            if ((this.DataHost == null))
            {
                return;
            }
            if (this.DataHost.IsCacheInitialized)
            {
                this.DataHost.FillCachedData(this);
            }
        }
        
        /// <summary>
        /// Initializes the data.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Never)]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.VisualStudio.Tools.Office.ProgrammingModel.dll", "15.0.0.0")]
        private void InitializeData()
        {
        }
        
        /// <summary>
        /// Binds to data.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Never)]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.VisualStudio.Tools.Office.ProgrammingModel.dll", "15.0.0.0")]
        private void BindToData()
        {
        }
        
        /// <summary>
        /// Starts caching. Stores the current value of the specified member in the local cache.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        private void StartCaching(string MemberName)
        {
            this.DataHost.StartCaching(this, MemberName);
        }
        
        /// <summary>
        /// Stops caching for the specified member.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        private void StopCaching(string MemberName)
        {
            this.DataHost.StopCaching(this, MemberName);
        }
        
        /// <summary>
        /// Returns whether the the specified member is cached.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        private bool IsCached(string MemberName)
        {
            return this.DataHost.IsCached(this, MemberName);
        }
        
        /// <summary>
        /// Signals the document-level customizations that initialization is about to begin.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Never)]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.VisualStudio.Tools.Office.ProgrammingModel.dll", "15.0.0.0")]
        private void BeginInitialization()
        {
            ((global::System.ComponentModel.ISupportInitialize)(this)).BeginInit();
            this.CustomTaskPanes.BeginInit();
        }
        
        /// <summary>
        /// Signals the document-level customizations that initialization is complete.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Never)]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.VisualStudio.Tools.Office.ProgrammingModel.dll", "15.0.0.0")]
        private void EndInitialization()
        {
            // Closes the task-pane collection before the add-in itself, the reverse of the order
            // in BeginInitialization.
            this.CustomTaskPanes.EndInit();
            ((global::System.ComponentModel.ISupportInitialize)(this)).EndInit();
        }
        
        /// <summary>
        /// Initializes managed controls.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Never)]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.VisualStudio.Tools.Office.ProgrammingModel.dll", "15.0.0.0")]
        private void InitializeControls()
        {
            // The collection built here is wrapped in BeginInit and EndInit during data binding
            // and disposed in OnShutdown.
            this.CustomTaskPanes = global::SelneLix.Globals.Factory.CreateCustomTaskPaneCollection(null, null, "CustomTaskPanes", "CustomTaskPanes", this);
        }
        
        /// <summary>
        /// Initializes dynamically bound components.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Never)]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.VisualStudio.Tools.Office.ProgrammingModel.dll", "15.0.0.0")]
        private void InitializeComponents()
        {
        }
        
        /// <summary>
        /// Returns whether the specified member needs to be filled.
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        private bool NeedsFill(string MemberName)
        {
            return this.DataHost.NeedsFill(this, MemberName);
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Never)]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.VisualStudio.Tools.Office.ProgrammingModel.dll", "15.0.0.0")]
        protected override void OnShutdown()
        {
            ((global::System.IDisposable)(this.CustomTaskPanes)).Dispose();
            // The task panes are disposed before the base shutdown runs.
            base.OnShutdown();
        }

        #endregion
    }
}
