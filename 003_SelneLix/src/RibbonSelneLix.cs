/*
 * Serves as the Outlook ribbon callback object: it supplies the ribbon XML and icons and handles
 * button clicks for the mail open in the active inspector or for the explorer's inline reply. The
 * encryption toggles persist a flag on the MailItem through MailEncrypter, and
 * getToggleEncryptState and getToggleEncryptStateInline read that flag, or first initialise it
 * from settings, to report the button state. In compatibility mode the toggle is hidden and a
 * plain encrypt button is shown instead. doDecrypt looks up a password in the DBHelper store,
 * strips protection from PDF attachments and unpacks an "ame.encrypted" payload whose key is
 * unwrapped with the user's RSA certificate. Ribbon_Load must run before toogleButtonEncryptState
 * is set, because its setter invalidates the stored ribbon.
 */
namespace SelneLix
{
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.IO;
    using System.Linq;
    using System.Security.Cryptography;
    using System.Text;
    using System.Text.RegularExpressions;
    using System.Windows.Forms;

    using TorreVan.Logging;

    using CryptoHelper;

    using Microsoft.Office.Interop.Outlook;

    using SelneLix.DB;
    using SelneLix.licensing;

    using Office = Microsoft.Office.Core;
    using Attachment = Microsoft.Office.Interop.Outlook.Attachment;
    using Exception = System.Exception;
    using Regex = System.Text.RegularExpressions.Regex;
    using System.Reflection;

    /// <summary>
    /// Office reaches GetCustomUI and the named callbacks through COM, so the class must be
    /// COM-visible.
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(true)]
    public class RibbonSelneLix : Office.IRibbonExtensibility
    {
        #region private properties
        /// <summary>
        /// Set by Ribbon_Load. It is null until Office has loaded the ribbon, and the
        /// toogleButtonEncryptState setter calls Invalidate on it.
        /// </summary>
        private Office.IRibbonUI ribbon;
        /// <summary>
        /// Matches the decrypted "ame.encrypted" text. Group 1 is the RSA-wrapped key in Base64,
        /// group 2 is the encrypted body, and group 3 is the attachment part, which may be empty
        /// because it uses * rather than +. No group may contain '&lt;'.
        /// </summary>
        private Regex regexEncMsg = new Regex(@"<ame>([^<]+)</ame><message>([^<]+)</message><attachment>([^<]*)</attachment>");
        Explorer activeExplorer = null;
        #endregion

        /// <summary>
        /// Holds the most recently constructed ribbon object, assigned in the constructor, so code
        /// outside the class can reach it.
        /// </summary>
        public static RibbonSelneLix Instance = null;
        /// <summary>
        /// Backing field for toogleButtonEncryptState. The getToggle callbacks write it directly,
        /// so refreshing it does not invalidate the ribbon.
        /// </summary>
        private bool _toogleButtonEncryptState = false;
        
        public RibbonSelneLix()
        {
            Instance = this;
        }

        /// <summary>
        /// Office passes a ribbon ID, but the same embedded XML is returned for every ID. The
        /// result is null if no resource with that name exists.
        /// </summary>
        public string GetCustomUI(string ribbonID)
        {
            return GetResourceText("SelneLix.RibbonSelneLix.xml");
        }

        #region ImageCallbacks
        /// <summary>
        /// Imagecombo callbacks
        /// Returns resource as an image
        /// </summary>
        /// <param name="control"></param>
        /// <returns>bitmap</returns>
        public Bitmap imageEncrypt_GetImage(Office.IRibbonControl control)
        {
            return Properties.Resources.AGME;
        }

        /// <summary>
        /// Imagecombo callbacks
        /// Returns resource as an image
        /// </summary>
        /// <param name="control"></param>
        /// <returns>bitmap</returns>
        public Bitmap imagePasswordManager_GetImage(Office.IRibbonControl control)
        {
            return Properties.Resources.Password_Manager;
        }
        /// <summary>
        /// Imagecombo callbacks
        /// Returns resource as an image
        /// </summary>
        /// <param name="control"></param>
        /// <returns>bitmap</returns>
        public Bitmap imageLicenseManager_GetImage(Office.IRibbonControl control)
        {
            return Properties.Resources.License_Manager;
        }
        /// <summary>
        /// Imagecombo callbacks
        /// Returns resource as an image
        /// </summary>
        /// <param name="control"></param>
        /// <returns>bitmap</returns>
        public Bitmap imageOptions_GetImage(Office.IRibbonControl control)
        {
            return Properties.Resources.Options;
        }
        /// <summary>
        /// Imagecombo callbacks
        /// Returns resource as an image
        /// </summary>
        /// <param name="control"></param>
        /// <returns>bitmap</returns>
        public Bitmap imageSaveTemplate_GetImage(Office.IRibbonControl control)
        {
            return Properties.Resources.Icon_Template;
        }
        /// <summary>
        /// Imagecombo callbacks
        /// Returns resource as an image
        /// </summary>
        /// <param name="control"></param>
        /// <returns>bitmap</returns>
        public Bitmap imageManual_GetImage(Office.IRibbonControl control)
        {
            return Properties.Resources.Icon_Manual;
        }

        /// <summary>
        /// Imagecombo callbacks
        /// Returns resource as an image
        /// </summary>
        /// <param name="control"></param>
        /// <returns>bitmap</returns>
        public Bitmap imageContactSupport_GetImage(Office.IRibbonControl control)
        {
            return Properties.Resources.Icon_Support;
        }
        #endregion

        #region Button-Events

        #region General
        /// <summary>
        /// Ribbon loading event
        /// </summary>
        /// <param name="ribbonUI">current status</param>
        public void Ribbon_Load(Office.IRibbonUI ribbonUI)
        {
            // Kept so that later state changes can call Invalidate and make Office query the
            // getters again.
            ribbon = ribbonUI;
        }
        #endregion 
        /// <summary>
        /// pressed is the toggle's new state. The draft is saved both before and after the flag is
        /// written, so the flag is stored with the item.
        /// </summary>
        public void toggleEncrypt(Office.IRibbonControl control, bool pressed)
        {
            Microsoft.Office.Interop.Outlook.Inspector inspector = Globals.ThisAddIn.Application.ActiveInspector();
            MailItem mailItem = inspector.CurrentItem as MailItem;
            mailItem.Save();
            MailEncrypter.SetEncryptionFlag(mailItem, pressed);
            mailItem.Save();
        }

        /// <summary>
        /// Same as toggleEncrypt, but for a reply composed inline in the explorer. It does nothing
        /// when there is no inline response or when it is not a MailItem.
        /// </summary>
        public void toggleEncryptInline(Office.IRibbonControl control, bool pressed)
        {
            object currentInlineResponse = Globals.ThisAddIn.Application.ActiveExplorer().ActiveInlineResponse;
            MailItem mailItem = currentInlineResponse as MailItem;

            if (mailItem == null)
                return;

            mailItem.Save();
            MailEncrypter.SetEncryptionFlag(mailItem, pressed);
            mailItem.Save();
        }

        /// <summary>
        /// Always returns the opposite of getEncryptionButtonVisible, so exactly one of the two
        /// encryption controls is shown.
        /// </summary>
        public bool getEncryptionToggleVisible(Office.IRibbonControl control)
        {
            if (SettingsManager.compatibilityMode)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// The plain button, wired to encryptMail, is shown only in compatibility mode, where the
        /// toggle is hidden.
        /// </summary>
        public bool getEncryptionButtonVisible(Office.IRibbonControl control)
        {
            if (SettingsManager.compatibilityMode)
            {
                return true;
            }
            return false;
        }
        /// <summary>
        /// Decrypts the mail open in the active inspector. Protected PDF attachments are rewritten
        /// without a password and added as "dec_" copies. If an "ame.encrypted" attachment is
        /// present, the HTML body and an optional attachment are rebuilt from it, and the item is
        /// saved.
        /// </summary>
        public void doDecrypt(Office.IRibbonControl control)
        {
            var dbHelper = new DBHelper(SettingsManager.networkFilePath);
            // The password store is unlocked before the GetValue lookup on the sender address
            // below. The result of the unlock call is not checked here.
            ThisAddIn.UnlockDB(SettingsManager.networkFilePath);

            Microsoft.Office.Interop.Outlook.Inspector inspector = Globals.ThisAddIn.Application.ActiveInspector();
            MailItem mailItem = (inspector.CurrentItem as MailItem);


            // GetTempFileName creates an empty file. Deleting it leaves a unique, unused path that
            // SaveAsFile can then write to.
            var tempFilePath = Path.GetTempFileName();
            File.Delete(tempFilePath);

            var tempFolder = new DirectoryInfo(Path.Combine(Path.GetTempPath(), "renvivel"));
            if (!tempFolder.Exists)
                tempFolder.Create();

            // One fixed file name is reused for every PDF. Each loop pass overwrites it with
            // SaveAsFile and deletes it at the end.
            FileInfo fiPDFOriginal = new FileInfo(Path.Combine(tempFolder.FullName, "eMail_verschluesselt.pdf"));


            bool isMessageEncrypted = false;
            bool isAttachmentEncrypted = false;
            string plainText = "";
            // The password stored for the sender's address is the first one tried on each PDF.
            var password = dbHelper.GetValue(mailItem.SenderEmailAddress);
            // Outlook collections are 1-based, and the loop walks them from the end. Copies added
            // during the loop are appended past the current index, so they are never visited. For
            // example, with 2 attachments the loop starts at 2; adding one makes Count 3, but the
            // next index checked is 1.
            for (int iIndex = mailItem.Attachments.Count; iIndex > 0; iIndex--)
            {

                Attachment oAtt = mailItem.Attachments[iIndex];
                // Once the payload is found it is read and removed, and the loop stops.
                // Attachments at lower indexes, including PDFs, are not processed in this call.
                if (oAtt.FileName == "ame.encrypted")
                {
                    //open dbeMail tmp file
                    oAtt.SaveAsFile(tempFilePath);
                    plainText = File.ReadAllText(tempFilePath);
                    File.Delete(tempFilePath);

                    //delete ame.encrypted file
                    isMessageEncrypted = true;
                    mailItem.Attachments.Remove(oAtt.Index);

                    break;
                }

                // The extension check ignores case, so a name such as "A.PDF" also matches.
                if (oAtt.FileName.ToLower().EndsWith(".pdf"))
                {
                    FileInfo fiPDF = new FileInfo(Path.Combine(tempFolder.FullName, "dec_" + Path.GetFileName(oAtt.FileName)));
                    if (fiPDF.Exists)
                        fiPDF.Delete();

                    //save
                    oAtt.SaveAsFile(fiPDFOriginal.FullName);

                    // Opening or writing the PDF is retried until it succeeds. Any exception
                    // prompts for a password. If the user cancels, the whole method returns
                    // without saving the mail.
                    while (true)
                    {
                        try
                        {
                            //decrypt
                            DradaVexPdf.PdfDocument pdfDocument = DradaVexPdf.PdfDocument.FromFile(fiPDFOriginal.FullName, password);
                            pdfDocument.SerialNumber = "YOUR-HIQPDF-SERIAL-NUMBER";
                            // Clearing both the open and permissions passwords makes the written
                            // copy unprotected.
                            pdfDocument.Security.OpenPassword = "";
                            pdfDocument.Security.PermissionsPassword = "";
                            pdfDocument.WriteToFile(fiPDF.FullName);
                            pdfDocument.Close();
                        }
                        catch (Exception)
                        {
                            PasswordBoxDecryption passwordBox = new PasswordBoxDecryption();
                            if (passwordBox.ShowDialog() == DialogResult.OK)
                            {
                                // The typed password replaces the sender's stored password for
                                // every PDF that follows.
                                password = passwordBox.UserPassword;
                            }
                            else
                            {
                                return;
                            }
                            continue;
                        }
                        break;
                    }

                    // The decrypted copy is added next to the encrypted original. It gets a "dec_"
                    // prefix so the two can be told apart.
                    Attachment decryptedAttachment = mailItem.Attachments.Add(fiPDF.FullName, Type.Missing, Type.Missing, Type.Missing);
                    decryptedAttachment.DisplayName = "dec_" + oAtt.DisplayName;

                    isAttachmentEncrypted = true;

                    fiPDFOriginal.Delete();
                    fiPDF.Delete();
                }
            }
            // There are three outcomes: nothing was found, only PDFs were decrypted (so just
            // save), or the payload must be parsed.
            if (!isMessageEncrypted && !isAttachmentEncrypted)
                MessageBox.Show("Keine verschlüsselten Daten gefunden!");
            else if (!isMessageEncrypted)
                mailItem.Save();
            else
            {
                // Carriage returns and line feeds are removed before matching, so the captured
                // Base64 and encrypted fields contain no line breaks.
                var match = regexEncMsg.Match(plainText.Replace("\r", "").Replace("\n", ""));

                RSACryptoServiceProvider certRsa = null;
                if (match.Success)
                {
                    try {
                        var mailPassword = match.Groups[1].Value;
                        var htmlBodyEncoded = match.Groups[2].Value;

                        certRsa = RSACSPHelper.LoadCertificate(SettingsManager.userCertificate);
                        // false selects PKCS#1 v1.5 padding rather than OAEP. The unwrapped bytes
                        // are read as a UTF-8 string, which then serves as the password for both
                        // the body and the attachment.
                        password = Encoding.UTF8.GetString(certRsa.Decrypt(Convert.FromBase64String(mailPassword), false));
                        plainText = OpenSSL.Decrypt(htmlBodyEncoded, password);

                    }
                    catch (Exception ex)
                    {
                        // Any failure in loading the certificate or decrypting leaves the mail
                        // unchanged. The error is logged and the user is told.
                        Logger.WriteException(ex, "MailDecryptRibbon", LogSeverity.Error);
                        MessageBox.Show("Nachricht kann nicht entschlüsselt werden!");
                        return;
                    }
                    if (match.Groups[3].Value != "")
                    {
                        // The attachment part has the form name######content. Index 0 holds the
                        // encrypted file name and index 1 the encrypted bytes.
                        var attPlainText = match.Groups[3].Value.Split(new string[] { "######" }, StringSplitOptions.None);
                        var fileName = OpenSSL.Decrypt(attPlainText[0], password);
                        var fileContent = OpenSSL.DecryptAsBytes(attPlainText[1], password);

                        // Path.GetFileName keeps only the last segment of the decrypted name, so
                        // the file is written directly into the temp folder.
                        var newFile = new FileInfo(Path.Combine(Path.GetTempPath(), Path.GetFileName(fileName)));
                        File.WriteAllBytes(newFile.FullName, fileContent);

                        fileContent = null;

                        // The temp file is deleted once it has been added as an attachment.
                        mailItem.Attachments.Add(newFile.FullName, Type.Missing, Type.Missing, Type.Missing);
                        newFile.Delete();
                    }
                    // The body format is switched to HTML before the decrypted text is assigned to
                    // HTMLBody.
                    mailItem.BodyFormat = OlBodyFormat.olFormatHTML;
                    mailItem.HTMLBody = plainText;
                    mailItem.Save();
                }
                else
                {
                    MessageBox.Show("Nachricht kann nicht entschlüsselt werden!");
                }
            }
        }

        /// <summary>
        /// Encrypts the mail in the active inspector. Any exception is logged, and the user sees
        /// the exception type name.
        /// </summary>
        public void encryptMail(Office.IRibbonControl control)
        {
            try
            {
                Microsoft.Office.Interop.Outlook.Inspector inspector = Globals.ThisAddIn.Application.ActiveInspector();
                MailItem mailItem = inspector.CurrentItem as MailItem;

                EncryptEMailItem(mailItem);
            }
            catch (Exception e)
            {
                MessageBoxManager.Show($"Es gab leider einen Fehler beim Verschlüsseln Ihrer E-Mail. ({e.GetType().Name})", "");

                Logger.WriteException(e, MethodBase.GetCurrentMethod().Name, LogSeverity.Error);
            }

        }

        /// <summary>
        /// Inline-reply counterpart of encryptMail, with the same error handling.
        /// </summary>
        public void encryptMailInline(Office.IRibbonControl control)
        {
            try
            {
                object currentInlineResponse = Globals.ThisAddIn.Application.ActiveExplorer().ActiveInlineResponse;
                MailItem mailItem = currentInlineResponse as MailItem;

                EncryptEMailItem(mailItem);
            }
            catch (Exception e)
            {
                MessageBoxManager.Show($"Es gab leider einen Fehler beim Verschlüsseln Ihrer E-Mail. ({e.GetType().Name})", "");

                Logger.WriteException(e, MethodBase.GetCurrentMethod().Name, LogSeverity.Error);
            }

        }

        /// <summary>
        /// If MailEncrypter reports failure, the flag is set back to false so the item is not
        /// marked as encrypted, and the user is warned that the mail is still plain.
        /// </summary>
        private static void EncryptEMailItem(MailItem mailItem)
        {
            bool mailEncrypted = MailEncrypter.EncryptMailItem(mailItem);

            if (!mailEncrypted)
            {
                MailEncrypter.SetEncryptionFlag(mailItem, false);

                Logger.Write("Unbekannter Fehler während des Verschlüsselungsvorgangs.", MethodBase.GetCurrentMethod().Name, LogSeverity.Error);

                MessageBoxManager.Show("Achtung: Ihre E-Mail konnte nicht verschlüsselt werden und ist weiterhin unverschlüsselt.", "");
            }
        }

        /// <summary>
        /// Opens the dialog modally, so Outlook waits until the user closes it.
        /// </summary>
        public void openLicenseDialog(Office.IRibbonControl control)
        {
            LicenseManagerUI licenseManagerUI = new LicenseManagerUI();
            licenseManagerUI.ShowDialog();
        }

        /// <summary>
        /// Opens the options dialog modally.
        /// </summary>
        public void openOptions(Office.IRibbonControl control)
        {
            Options options = new Options();
            options.ShowDialog();
        }

        /// <summary>
        /// After the user confirms, the current draft is saved, its body format is stored in
        /// settings, and its body is written to the custom template file. Choosing No leaves
        /// everything unchanged.
        /// </summary>
        public void saveContentAsTemplate(Office.IRibbonControl control)
        {
            DialogResult dialogResult = MessageBox.Show("Aktuellen Mailinhalt als Standardvorlage für verschlüsselte E-Mails speichern?",
                                "RenviVel", MessageBoxButtons.YesNo);
            if (dialogResult == DialogResult.No)
            {
                return;
            }
            //write template
            Microsoft.Office.Interop.Outlook.Inspector inspector = Globals.ThisAddIn.Application.ActiveInspector();
            MailItem mailItem = inspector.CurrentItem as MailItem;
            mailItem.Save();
            SettingsManager.defaultMailFormat = (int)mailItem.BodyFormat;
            SettingsManager.Save();
            FileInfo fi = ThisAddIn.fiCustomMailTemplate;
            try
            {
                if (mailItem.BodyFormat == OlBodyFormat.olFormatHTML)
                {
                    var html = mailItem.HTMLBody;
                    // Attachments that have a content ID are saved next to the template as
                    // "index_FileName", and their "cid:" references in the HTML are rewritten to
                    // that name. For example, attachment 2 "logo.png" with ID "x1" is saved as
                    // "2_logo.png", and "cid:x1" becomes "2_logo.png".
                    for (int i = 1; i <= mailItem.Attachments.Count; i++)
                    {
                        var a = mailItem.Attachments[i];
                        string embeddedCidReference = (string)a.PropertyAccessor.GetProperty(
                            "http://schemas.microsoft.com/mapi/proptag/0x3712001E");
                        if (embeddedCidReference != String.Empty)
                        {
                            a.SaveAsFile(Path.Combine(fi.Directory.FullName, (i).ToString() + "_" + a.FileName));
                            html = html.Replace("cid:" + embeddedCidReference, i.ToString() + "_" + a.FileName);
                        }
                    }
                    File.WriteAllText(fi.FullName, html);
                }
                else
                {
                    File.WriteAllText(fi.FullName, mailItem.Body);
                }

                // If the default template folder has this image, it is copied into the custom
                // template folder, overwriting any earlier copy.
                if (File.Exists(Path.Combine(MailEncrypter.GetTemplateFolder(), @"secured-by-altevel.png")))
                {
                    File.Copy(Path.Combine(MailEncrypter.GetTemplateFolder(), @"secured-by-altevel.png"),
                    Path.Combine(ThisAddIn.diCustomMailTemplateFolder.FullName, "secured-by-altevel.png"), true);
                }

            }
            catch (Exception e)
            {
                // Failures while writing the template are reported and logged. The settings saved
                // above stay changed.
                MessageBoxManager.Show("Fehler beim speichern der Standardvorlage.", "");

                Logger.WriteException(e, MethodBase.GetCurrentMethod().Name, LogSeverity.Error);
            }

        }

        /// <summary>
        /// Setting this value invalidates the whole ribbon so that Office calls the getters again.
        /// It requires that Ribbon_Load has already run.
        /// </summary>
        public bool toogleButtonEncryptState
        {
            get
            {
                return _toogleButtonEncryptState;
            }

            set
            {
                _toogleButtonEncryptState = value;
                this.ribbon.Invalidate();
            }
        }


        /// <summary>
        /// If the item has no flag yet, one is written from the "remind to encrypt for all
        /// recipients" setting, so later calls read the stored value. With no inspector open, a
        /// null item is passed to MailEncrypter.
        /// </summary>
        public bool getToggleEncryptState(Office.IRibbonControl control)
        {
            var inspector = Globals.ThisAddIn.Application.ActiveInspector();
            var mailItem = inspector == null ? null : inspector.CurrentItem as MailItem;

            if (MailEncrypter.HasEncryptionFlag(mailItem))
            {
                this._toogleButtonEncryptState = MailEncrypter.GetEncryptionFlagValue(mailItem);
            }
            else
            {
                // Die Mail hat noch keine Verschlüsselungseigenschaft
                
                // Sollen Mails an alle Empfänger verschlüsselt werden?
                if (SettingsManager.remindToEncryptEmailsForAllRecipients)
                {
                    MailEncrypter.SetEncryptionFlag(mailItem, true);
                    this._toogleButtonEncryptState = true;
                }
                // Sonst setzen wir den Button zurück
                else
                {
                    MailEncrypter.SetEncryptionFlag(mailItem, false);
                    this._toogleButtonEncryptState = false;
                }
            }

            return this.toogleButtonEncryptState;
        }

        /// <summary>
        /// Inline-reply version of getToggleEncryptState. It returns false in compatibility mode or
        /// when there is no inline MailItem.
        /// </summary>
        public bool getToggleEncryptStateInline(Office.IRibbonControl control)
        {
            if (SettingsManager.compatibilityMode)
                return false;

            object currentInlineResponse = Globals.ThisAddIn.Application.ActiveExplorer().ActiveInlineResponse;
            MailItem mailItem = currentInlineResponse as MailItem;

            if (mailItem == null)
                return false;

            if (MailEncrypter.HasEncryptionFlag(mailItem))
            {
                this._toogleButtonEncryptState = MailEncrypter.GetEncryptionFlagValue(mailItem);
            }
            else
            {
                // Die Mail hat noch keine Verschlüsselungseigenschaft
                
                // Sollen Mails an alle Empfänger verschlüsselt werden?
                if (SettingsManager.remindToEncryptEmailsForAllRecipients)
                {
                    MailEncrypter.SetEncryptionFlag(mailItem, true);
                    this._toogleButtonEncryptState = true;
                }
                // Sonst setzen wir den Button zurück
                else
                {
                    MailEncrypter.SetEncryptionFlag(mailItem, false);
                    this._toogleButtonEncryptState = false;
                }
            }

            return this.toogleButtonEncryptState;

        }

        /// <summary>
        /// Creates a new HTML mail that already contains the installed version and opens it
        /// non-modally for the user to complete and send.
        /// </summary>
        public void openContactSupport(Office.IRibbonControl control)
        {
            var version = LicenseManager.GetVersionString();
            MailItem mailItem = ThisAddIn.Instance.Application.CreateItem(OlItemType.olMailItem);
            mailItem.BodyFormat = OlBodyFormat.olFormatHTML;
            mailItem.Subject = "RenviVel - Supportanfrage";
            mailItem.To = "support@vendor.example";
            mailItem.HTMLBody = $"Installierte Version: {version}<br /><br />";
            mailItem.Importance = OlImportance.olImportanceNormal;
            mailItem.Display(false);
        }

        public void openManual(Office.IRibbonControl control)
        {
            try
            {
                // Process.Start opens the PDF in whatever program the system associates with the
                // file type. A missing file or program is reported and logged.
                System.Diagnostics.Process.Start(System.IO.Path.Combine(ThisAddIn.AddInDirectory.FullName, "RenviVel Manual.pdf"));
            }
            catch (Exception e)
            {
                MessageBoxManager.Show("Fehler beim öffnen des Handbuchs.","");
                Logger.WriteException(e, MethodBase.GetCurrentMethod().Name, LogSeverity.Error);
            }
        }
        #endregion

        /// <summary>
        /// Reacts only to changes of "To", and only when both auto-encrypt and the password manager
        /// are enabled. The recipients are joined with ";" in the order MailEncrypter returns, and
        /// that string is the key looked up in the store. A non-empty result turns encryption on
        /// through the property, which refreshes the ribbon. This handler only ever turns
        /// encryption on, never off.
        /// </summary>
        void MailItem_PropertyChange(string Name)
        {
            if (SettingsManager.compatibilityMode) return;

            System.Diagnostics.Debugger.Log(100, "Info", "Mailitem PropertyChange\r\n");

            if (SettingsManager.autoEncryptEmailsForStoredRecipients && SettingsManager.userPasswordManagerEnabled)
            {
                if (Name == "To")
                {
                    try
                    {

                        //connect to network share
                        String path = SettingsManager.networkFilePath;
                        var dbHelper = new DBHelper(path);

                        //get mail add-in
                        Microsoft.Office.Interop.Outlook.Inspector inspector = Globals.ThisAddIn.Application.ActiveInspector();
                        MailItem mailItem = inspector.CurrentItem as MailItem;

                        // The lookup runs only if the store unlocks. Otherwise the handler leaves
                        // the flag as it is.
                        if (ThisAddIn.UnlockDB(path))
                        {
                            List<string> mailadresses = MailEncrypter.GetMailRecipientsOrdered(mailItem);
                            var pw = dbHelper.GetValue(String.Join(";", mailadresses.ToArray()));
                            if (!String.IsNullOrEmpty(pw))
                            {
                                toogleButtonEncryptState = true;
                                MailEncrypter.SetEncryptionFlag(mailItem, toogleButtonEncryptState);
                            }

                        }

                    }
                    catch (Exception e)
                    {
                        MessageBoxManager.Show("Fehler bei der automatischen Verschlüsselung für gespeicherte Kontakte. Sie müssen die Mail manuell verschlüsseln.", "");
                        Logger.WriteException(e, MethodBase.GetCurrentMethod().Name, LogSeverity.Error);
                    }

                }
            }

        }

        /// <summary>
        /// Searches the assembly's embedded resource names without regard to case and returns the
        /// first match as text. It returns null when no name matches.
        /// </summary>
        private static string GetResourceText(string resourceName)
        {
            Assembly asm = Assembly.GetExecutingAssembly();
            string[] resourceNames = asm.GetManifestResourceNames();
            for (int i = 0; i < resourceNames.Length; ++i)
            {
                if (string.Compare(resourceName, resourceNames[i], StringComparison.OrdinalIgnoreCase) == 0)
                {
                    using (StreamReader resourceReader = new StreamReader(asm.GetManifestResourceStream(resourceNames[i])))
                    {
                        if (resourceReader != null)
                        {
                            return resourceReader.ReadToEnd();
                        }
                    }
                }
            }
            return null;
        }
        
    }
}
