/*
 * Turns an outgoing Outlook mail into an encrypted form in one of two modes. In full mode, a
 * header table, the body with its inline images, every attachment and an optional .eml copy are
 * packed into one password-protected PDF named eMail.pdf, and the body is replaced by a
 * notification template. In PDF-only mode, each PDF attachment is encrypted in place.
 * EncryptMailItem drives all of this: it works in fixed folders under the system temp path that
 * CleanupAndGenerateTempDirs wipes and recreates first, takes the password from a recipient-keyed
 * database or a dialog, and may register it with an online portal to get a hash for a retrieval
 * link. It shares ThisAddIn.dicItems (an unencrypted copy keyed by GUID) and
 * ThisAddIn.dicEntryID_EncryptedBody (the stripped encrypted body per EntryID), and marks items
 * with named MAPI properties that IsMailEncrypted and the flag helpers read back.
 */
using DradaVexPdf;
using SelneLix.DB;
using SelneLix.licensing;
using Microsoft.Office.Interop.Outlook;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Mail;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using Attachment = Microsoft.Office.Interop.Outlook.Attachment;

namespace SelneLix
{
    /// <summary>
    /// Holds only static members, so all state lives in SettingsManager, ThisAddIn, the temp
    /// folders and the mail items' own properties.
    /// </summary>
    class MailEncrypter
    {
        #region properties
        /// <summary>
        /// Read from SettingsManager on every access; it replaces the real subject only when
        /// subject encryption stays switched on after the password dialog.
        /// </summary>
        private static string SUBJECT_ENCRYPTED_MAIL { get { return SettingsManager.eMailSubject; } }
        /// <summary>
        /// Read afresh on every access. A custom template file, when present, wins over
        /// templates\mailbody.html in the add-in folder, and both are read as UTF-8.
        /// </summary>
        private static string MESSAGE_ENCRYPTED_MAIL
        {
            get
            {
                if (ThisAddIn.fiCustomMailTemplate.Exists)
                    return File.ReadAllText(ThisAddIn.fiCustomMailTemplate.FullName, Encoding.UTF8);
                else
                    return GetTemplate("mailbody");
            }
        }
        #endregion

        #region public functions
        /// <summary>
        /// True only if every check passes, in order. The item must have an EntryID and a body
        /// recorded for it by EncryptMailItem. Its current stripped body must equal that record, so
        /// any text edit after encryption yields false. The stored attachment-count property must
        /// equal the real attachment count, and the first attachment must be eMail.pdf. The
        /// &amp;&amp; chain short-circuits, so the property read that could fail runs only after
        /// HasMailEncryptionAttachmentCountFlag has confirmed the property can be read.
        /// </summary>
        public static bool IsMailEncrypted(MailItem mailItem)
        {
            return mailItem.EntryID != null && ThisAddIn.dicEntryID_EncryptedBody.ContainsKey(mailItem.EntryID) && GetStrippedHTMLBody(mailItem) == ThisAddIn.dicEntryID_EncryptedBody[mailItem.EntryID] &&
                HasMailEncryptionAttachmentCountFlag(mailItem) && mailItem.Attachments.Count == mailItem.PropertyAccessor.GetProperty("http://schemas.microsoft.com/mapi/string/{FFF40745-D92F-4C11-9E14-92701F001EB3}/renviVelAttachmentsCount") 
                && mailItem.Attachments.Count > 0 && mailItem.Attachments[1].FileName == "eMail.pdf";
        }

        /// <summary>
        /// Any exception from the property read, such as for a property that was never set, is
        /// turned into false instead of reaching the caller.
        /// </summary>
        public static bool HasMailEncryptionAttachmentCountFlag(MailItem mailItem)
        {
            try
            {
                return mailItem.PropertyAccessor.GetProperty("http://schemas.microsoft.com/mapi/string/{FFF40745-D92F-4C11-9E14-92701F001EB3}/renviVelAttachmentsCount") != null;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Builds the path &lt;add-in folder&gt;\templates\&lt;name&gt;.html without checking that
        /// the file exists.
        /// </summary>
        public static FileInfo GetTemplateFile(string templateName)
        {
            return new FileInfo(Path.Combine(ThisAddIn.AddInDirectory.FullName, @"templates\" + templateName + ".html"));
        }

        /// <summary>
        /// Same path as GetTemplateFile, read as UTF-8; File.ReadAllText throws if the file is
        /// missing.
        /// </summary>
        public static string GetTemplate(string templateName)
        {
            return File.ReadAllText(Path.Combine(ThisAddIn.AddInDirectory.FullName, @"templates\" + templateName + ".html"), Encoding.UTF8);
        }

        /// <summary>
        /// The trailing backslash is kept, so callers can combine it directly with a file name
        /// taken from a template's src attribute.
        /// </summary>
        public static string GetTemplateFolder()
        {
            return Path.Combine(ThisAddIn.AddInDirectory.FullName, @"templates\");
        }


        /// <summary>
        /// Verschlüsselt den übergebenen MailItem und fügt eine verschlüsselte 
        /// Kopie des MailItms als Anhang hinzu.
        /// </summary>
        /// <param name="mailItem">Zu verschlüsselnde MailItem Instanz</param>
        /// <returns>Konnte Mail verschlüsselt werden</returns>
        public static bool EncryptMailItem(MailItem mailItem)
        {
            #region get all config properties from MaiCrypt

            // These settings are read once at the start; the password dialog may later override
            // the subject and PDF-only choices for this mail only.
            bool saveInSent = SettingsManager.saveMailDecryptedInSentFolder;
            bool hasValidLicense = SelneLix.licensing.LicenseManager.HasValidActivatedLicense();
            // Per-item opt-in stored as a named property; GetMailItemProperty returns false when
            // it is unset or unreadable.
            bool transferPWToPortal = GetMailItemProperty<bool>(mailItem, "renviVelTransferToPortal");
            bool encryptMailSubjectOut = !SettingsManager.keepSubjectUnencrypted;
            bool onlyEncryptPDFAttachments = SettingsManager.onlyAndDirectlyEncryptPDFAttachments;

            #endregion

            #region declare and wellformed new variables

            // In PDF-only mode pdfFile stays null; every later use of it sits behind a
            // !onlyEncryptPDFAttachments or null check.
            PdfDocument pdfFile = null;
            HtmlToPdf converter = null;

            // Collects the saved paths of the individually encrypted PDFs, which are attached
            // again after the originals are removed.
            List<string> encryptedFileList = new List<string>();
            // Stays empty unless the portal answers with OK:; the download link is added to the
            // body only when it is non-empty.
            string mHash = "";

            // Keys the unencrypted copy in ThisAddIn.dicItems and, with saveInSent, is written to
            // the item as the belnozoFileGUID property so the two can be matched later.
            string guid = System.Guid.NewGuid().ToString();
            // The folder is deleted and recreated by CleanupAndGenerateTempDirs on the next step,
            // so this object only names the path.
            DirectoryInfo dirMailFiles = GetTempDirMail();

            #endregion

            #region prepare temporary directory

            // Clears leftovers from earlier runs in all three temp folders and returns the
            // not-yet-existing <temp>\selnelix\eMail.pdf that will receive the encrypted mail PDF.
            FileInfo tmpEncryptedPdfFile = CleanupAndGenerateTempDirs();

            #endregion

            /* wenn die Mail gespeichert werden soll, aber in den gesendeten Elementen bereits verschlüsselt eingefügt werden soll muss eine Kopie erstellt
             * werden. Diese Kopie muss bereits im Vorfeld erstellt werden, da sonst die Anlagen verloren gehen.
             */ 
            mailItem.Save();

            #region save Mail if option has been set, because then a new mail has to be created

            // The copy is built before any attachment is removed or the body replaced, so it still
            // holds the readable content for the sent folder.
            if (saveInSent)
            {
                // A fresh item from the Outlook application; the two ThisAddIn helpers below fill
                // it from the mail being encrypted.
                MailItem itemCopy = ThisAddIn.Instance.Application.CreateItem(OlItemType.olMailItem);
                ThisAddIn.CopyMailItemPartsToBeEncrypted(ref itemCopy, ref mailItem);
                ThisAddIn.CopyMailItemPartsIndependentFromEncryption(ref itemCopy, ref mailItem);
                // Every abort path after this point removes this entry again, so a cancelled run
                // leaves no orphan copy keyed by guid.
                ThisAddIn.dicItems.Add(guid, itemCopy);
                ThisAddIn.Instance.SetItemsAddEvent(mailItem.SaveSentMessageFolder);
            }

            #endregion

            #region check for other attachments than pdfs
            // Inline jpg/png/gif images with a content id and PDFs keep the PDF-only option; any
            // other file turns it off. For example, a.pdf plus b.docx ends with
            // onlyEncryptPDFAttachments false, because a .docx cannot be encrypted as a PDF.
            string attachmentCid;
            foreach (Attachment att in mailItem.Attachments)
            {
                // Reads the attachment's content-id property as a string; an empty value means the
                // attachment is not referenced inline by the body.
                attachmentCid = att.PropertyAccessor.GetProperty("http://schemas.microsoft.com/mapi/proptag/0x3712001E");

                // is image
                if (attachmentCid != string.Empty && (att.FileName.ToLower().EndsWith(".jpg") || att.FileName.ToLower().EndsWith(".png") ||
                    att.FileName.ToLower().EndsWith(".gif")))
                {
                }
                else if (att.FileName.ToLower().EndsWith(".pdf"))
                {
                    // do nothing
                }
                else
                {
                    onlyEncryptPDFAttachments = false;
                }
            }

            // With nothing attached there is nothing to encrypt one by one, so the mail always
            // goes through the full-PDF route.
            if (mailItem.Attachments.Count == 0)
            {
                onlyEncryptPDFAttachments = false;
            }
            #endregion

            #region Mail-PW Manager

            // The helper is created even when the password manager is off; it is used only behind
            // the userPasswordManagerEnabled checks.
            string dbPath = SettingsManager.networkFilePath;
            DBHelper dbh = new DBHelper(dbPath);
            string password = "";
            List<string> mailRecipientsSorted = new List<string>();

            if (SettingsManager.userPasswordManagerEnabled)
            {
                //if there are any recipients, then get the password from the db
                if (mailItem.Recipients.Count > 0)
                {
                    // Sorting gives one key per set of recipients: To b@y and a@x becomes the key
                    // a@x;b@y in either order.
                    mailRecipientsSorted = GetMailRecipientsOrdered(mailItem);

                    // If the database cannot be unlocked the password stays empty, and the dialog
                    // below is shown.
                    if (ThisAddIn.UnlockDB(dbPath))
                    {
                        password = dbh.GetValue(string.Join(";", mailRecipientsSorted.ToArray()));
                    }
                }
            }
            #endregion

            #region get password from user

            // if no password was found in case and Mail-PW Manager is enabled then get a new one from user
            if ((string.IsNullOrEmpty(password) || !SettingsManager.dontAskForPasswortForStoredRecipients) || onlyEncryptPDFAttachments || !SelneLix.licensing.LicenseManager.HasValidActivatedLicense())  
            {
                // The dialog opens when no stored password exists, when the settings ask for one
                // every time, in PDF-only mode, or without a valid license; a stored password
                // pre-fills it.
                var pwBox = new PasswordBox();
                pwBox.UserPassword = password;
                pwBox.ShowOnlinePortalPasswordNotification = transferPWToPortal;
                pwBox.EncryptSubject = encryptMailSubjectOut;
                pwBox.OnlyAndDirectlyEncryptPDFAttachments = onlyEncryptPDFAttachments;

                // Cancel removes the temp PDF and the message folder and drops the sent-folder
                // copy, then reports failure to the caller.
                if (pwBox.ShowDialog() == System.Windows.Forms.DialogResult.Cancel)
                {
                    // deleting temporary files
                    if (tmpEncryptedPdfFile.Exists) tmpEncryptedPdfFile.Delete();

                    if (null != pdfFile)
                        pdfFile.Close();

                    // Recursive delete, because the folder may already hold files from this run.
                    dirMailFiles.Delete(true);

                    // if the items should be saved delete the dictionary entry
                    if (saveInSent)
                        ThisAddIn.dicItems.Remove(guid);

                    // return false for failure
                    return false;
                }

                // get the password from the form
                password = pwBox.UserPassword;
                // The user's choices in the dialog replace the settings values for the rest of
                // this run.
                encryptMailSubjectOut = pwBox.EncryptSubject;
                onlyEncryptPDFAttachments = pwBox.OnlyAndDirectlyEncryptPDFAttachments;


                // The dialog's password is written back under the same recipient key used for
                // lookup, replacing any earlier value, whenever the database unlocks.
                if (SettingsManager.userPasswordManagerEnabled)
                {
                    if (mailRecipientsSorted.Count > 0)
                    {
                        if (ThisAddIn.UnlockDB(dbPath))
                        {
                            // OrderBy on the already sorted list leaves the joined key identical
                            // to the one built for the lookup.
                            dbh.SetValue(string.Join(";", mailRecipientsSorted.OrderBy(p => p).ToArray()), pwBox.UserPassword);
                        }
                    }
                }
            }

            #endregion


            #region create EML file and encrypted PDF

            // Full mode only: builds one HTML document with a header table plus the body and
            // renders it into pdfFile.
            if (!onlyEncryptPDFAttachments)
            {
                /* create email pdf. and save it to a specific location.
                 * the pdf has to contain all information that are in an standard outlook mail.
                 * therefore the attahment files have to be saved and then in the pdf file
                 * the attachment image divs have to be replaced with the temporary mail attachment files.
                 * this has to be done for each email format that exists
                 */

                // now create a pdf converter
                pdfFile = new PdfDocument();
                // The page is laid out as if 800 pixels wide; the margins below are 35 at the top
                // and 25 on the other sides, in the converter's units.
                converter = new HtmlToPdf();
                converter.SerialNumber = "HIQPDF-SERIAL-NUMBER-PLACEHOLDER";
                converter.BrowserWidth = 800;

                converter.Document.Margins.Top = 35f;
                converter.Document.Margins.Left = 25f;
                converter.Document.Margins.Right = 25f;
                converter.Document.Margins.Bottom = 25f;

                // The HTML is built by plain string concatenation, so values such as To, CC and
                // Subject are inserted without escaping.
                string mailHtmlCompletePDFbody = "";

                // Without a valid license the user must confirm a demo notice. Cancel returns
                // false after dropping the dicItems copy, and OK prepends a red banner to the PDF.
                if (!hasValidLicense)
                {
                    if (MessageBox.Show("Sie verwenden die Demoversion von RenviVel. In die verschlüsselte PDF wird ein Hinweis eingefügt.",
                        "Demo Version", System.Windows.Forms.MessageBoxButtons.OKCancel) == System.Windows.Forms.DialogResult.Cancel)
                    {
                        if (saveInSent)
                            ThisAddIn.dicItems.Remove(guid);

                        return false;
                    }

                    mailHtmlCompletePDFbody += "<div style=\"margin-bottom: 20px; background-color: #FF0000\"><h1 style=\"font-size: 20px;\">Diese E-Mail wurde mit der Demo Version von RenviVel verschlüsselt.</h1>";
                    mailHtmlCompletePDFbody += "Besuchen Sie uns im Web unter: https://www.vendor.example/outlook-e-mail-verschlusseln/</div>";
                }

                // The To line also serves as the page heading above the black rule.
                mailHtmlCompletePDFbody += "<h2 style=\"margin: 0\">" + mailItem.To + "</h2>";
                mailHtmlCompletePDFbody += "<hr style=\"height: 4px; border: none; background-color: black\">";
                mailHtmlCompletePDFbody += "<table style=\"font-family: Arial;\" width=\"100%\" border=\"0\" cellspacing=\"0\" cellpadding=\"0\"><tbody>";

                // GetSenderMailAddress returns an empty string if the lookup throws, leaving the
                // cell blank.
                mailHtmlCompletePDFbody += "<tr><td width=\"15%\">Von:</td><td width=\"85%;\">" + GetSenderMailAddress(mailItem) + "</td></tr>";

                // The date row is the local time of encryption, not a send time, formatted as
                // day.month.year with 24-hour time.
                mailHtmlCompletePDFbody += "<tr><td>Gesendet:</td><td>" + DateTime.Now.ToString("dd.MM.yyyy HH:mm") + "</td></tr>";
                mailHtmlCompletePDFbody += "<tr><td>An:</td><td>" + mailItem.To + "</td></tr>";
                // The CC row is left out entirely when CC is empty or null.
                if (!string.IsNullOrEmpty(mailItem.CC))
                {
                    mailHtmlCompletePDFbody += "<tr><td>Cc:</td><td>" + mailItem.CC + "</td></tr>";
                }
                // The subject is taken before it may be replaced later, so the PDF keeps the real
                // subject.
                mailHtmlCompletePDFbody += "<tr><td>Betreff:</td><td>" + mailItem.Subject + "</td></tr>";
                string attList = "";



                // create a list with already used file names to prevent doubling it
                List<string> cidFilenames = new List<string>();

                // collecting attachment names
                for (int attInd = 1; attInd <= mailItem.Attachments.Count; attInd++)
                {
                    // Outlook attachment collections are 1-based, so the loop runs from 1 to Count
                    // inclusive.
                    Attachment currAtt = mailItem.Attachments[attInd];

                    string fileName = currAtt.FileName;

                    // count up index until a nou used file name is found
                    int dupind = 1;
                    // Duplicates get a numeric suffix built from the original name each time: the
                    // second report.pdf becomes report-1.pdf, and a third tries report-1.pdf,
                    // finds it taken, and becomes report-2.pdf.
                    while (cidFilenames.Contains(fileName))
                    {
                        FileInfo file = new FileInfo(Path.Combine(dirMailFiles.FullName, currAtt.FileName));
                        fileName = file.Name.Substring(0, file.Name.Length - file.Extension.Length) + "-" + dupind.ToString() + file.Extension;
                        dupind++;
                    }

                    cidFilenames.Add(fileName);

                    // Listed are attachments without a content id and those with one that are not
                    // jpg/png/gif. Inline images are left out because they appear inside the
                    // rendered body.
                    string cid = currAtt.PropertyAccessor.GetProperty("http://schemas.microsoft.com/mapi/proptag/0x3712001E");
                    if (cid == string.Empty)
                    {
                        attList += fileName + "; ";
                    }
                    else if (!(currAtt.FileName.ToLower().EndsWith(".jpg") || currAtt.FileName.ToLower().EndsWith(".png") ||
                        currAtt.FileName.ToLower().EndsWith(".gif")))
                    {
                        attList += fileName + "; ";
                    }
                }

                // Each entry ends with "; ", so the row is added only when at least one name was
                // collected.
                if (attList.Length > 0)
                {
                    mailHtmlCompletePDFbody += "<tr><td>Anlagen:</td><td>" + attList + "</td></tr>";
                }

                // An empty spacer row separates the header table from the body.
                mailHtmlCompletePDFbody += "<tr><td>&nbsp;</td><td>&nbsp;</td></tr>";
                mailHtmlCompletePDFbody += "</tbody></table>";

                // For HTML mails, every inline image is saved into the message folder and each
                // cid: reference in the body is pointed at that file, so the converter can load it
                // from the base URL.
                if (mailItem.BodyFormat == OlBodyFormat.olFormatHTML)
                {
                    mailHtmlCompletePDFbody += mailItem.HTMLBody;

                    // create a list with already used file names to prevent doubling it
                    List<string> cidFilenamesMainFile = new List<string>();

                    // replacing embedded images
                    for (int attInd = 1; attInd <= mailItem.Attachments.Count; attInd++)
                    {
                        Attachment currAtt = mailItem.Attachments[attInd];

                        string fileName = currAtt.FileName;

                        // count up index until a nou used file name is found
                        int dupind = 1;

                        // Uses the same renaming rule as the header loop with its own list, so the
                        // same attachment gets the same de-duplicated name in both.
                        while (cidFilenamesMainFile.Contains(fileName))
                        {
                            FileInfo file = new FileInfo(Path.Combine(dirMailFiles.FullName, currAtt.FileName));
                            fileName = file.Name.Substring(0, file.Name.Length - file.Extension.Length) + "-" + dupind.ToString() + file.Extension;
                            dupind++;
                        }

                        cidFilenamesMainFile.Add(fileName);

                        var cid = currAtt.PropertyAccessor.GetProperty("http://schemas.microsoft.com/mapi/proptag/0x3712001E");
                        // is image
                        if (cid != string.Empty && (currAtt.FileName.ToLower().EndsWith(".jpg") || currAtt.FileName.ToLower().EndsWith(".png") ||
                            currAtt.FileName.ToLower().EndsWith(".gif")))
                        {
                            // The 1-based index prefix keeps names apart, for example 2_logo.png
                            // and 3_logo-1.png.
                            string attFileName = Path.Combine(dirMailFiles.FullName, attInd + "_" + fileName);

                            currAtt.SaveAsFile(attFileName);

                            // Replaces every occurrence of cid:<id> with the relative file name,
                            // e.g. cid:image001 becomes 2_logo.png.
                            mailHtmlCompletePDFbody = mailHtmlCompletePDFbody.Replace("cid:" + cid, attInd + "_" + fileName);
                        }
                    }

                    // get safe path for base url
                    Uri uri = new Uri(dirMailFiles.FullName);

                    // The file URI of the message folder, plus a trailing slash, makes the
                    // relative image names resolve inside that folder.
                    pdfFile = converter.ConvertHtmlToPdfDocument(mailHtmlCompletePDFbody, uri.AbsoluteUri + "/");
                }
                else if (mailItem.BodyFormat == OlBodyFormat.olFormatRichText)
                {
                    // Setting the format to HTML changes the mail item itself, so that HTMLBody
                    // returns an HTML version of the rich-text body before it is appended.
                    mailItem.BodyFormat = OlBodyFormat.olFormatHTML;
                    pdfFile = converter.ConvertHtmlToPdfDocument(
                       mailHtmlCompletePDFbody + "<br /><br />"
                       + mailItem.HTMLBody, null);
                }
                else
                {
                    // add the mail itself to the mail
                    pdfFile = converter.ConvertHtmlToPdfDocument(
                        mailHtmlCompletePDFbody + "<br /><br />"
                        + mailItem.HTMLBody, null);
                }
            }
            #endregion

            #region Attachment-Fuktion

            // Attachments with these extensions trigger a warning. No aborts with the same cleanup
            // as a dialog cancel, and Yes continues with the next attachment.
            string[] dangerousExtensions = { ".exe", ".vbs", ".zip" };

            foreach (Attachment att in mailItem.Attachments)
            {
                // Inline images are skipped both here and in the file loop below.
                if (IsEmbeddedResource(att))
                {
                    continue;
                }
                else if (dangerousExtensions.Contains(Path.GetExtension(att.FileName).ToLower()))
                {
                    if (MessageBox.Show("Die Datei " + att.FileName + " kann vom Empfänger möglicherweise nicht geöffnet werden. Der Adobe Acrobat unterstützt das Öffnen von Dateien mit der Endung " + Path.GetExtension(att.FileName) + " nicht. Möchten Sie fortfahren?", "Hinweis", MessageBoxButtons.YesNo, MessageBoxIcon.Warning) == System.Windows.Forms.DialogResult.No)
                    {
                        // The same cleanup as the dialog cancel: temp PDF, the PDF document if
                        // opened, the message folder and the dicItems copy.
                        if (tmpEncryptedPdfFile.Exists) tmpEncryptedPdfFile.Delete();
                        if (null != pdfFile)
                            pdfFile.Close();
                        dirMailFiles.Delete(true);
                        if (saveInSent)
                            ThisAddIn.dicItems.Remove(guid);
                        return false;
                    }
                }
            }
            #endregion


            #region create files

            // create a list with already used file names to prevent doubling it
            List<string> usedFileNames = new List<string>();

            // create all encrypted files and store their filepath within the list
            foreach (Attachment att in mailItem.Attachments)
            {
                // Inline images are not saved as files here; in HTML mails they were already
                // rendered into the PDF body.
                if (IsEmbeddedResource(att))
                {
                    continue;
                }

                string fileName = att.FileName;

                // count up index until a nou used file name is found
                int dupind = 1;
                // The same suffix scheme as above, so two report.pdf files are saved as report.pdf
                // and report-1.pdf instead of overwriting each other.
                while (usedFileNames.Contains(fileName))
                {
                    FileInfo file = new FileInfo(Path.Combine(dirMailFiles.FullName, att.FileName));
                    fileName = file.Name.Substring(0, file.Name.Length - file.Extension.Length) + "-" + dupind.ToString() + file.Extension;
                    dupind++;
                }

                usedFileNames.Add(fileName);

                // The file is saved into the message folder under the de-duplicated name.
                string savedAttFilePath = Path.Combine(dirMailFiles.FullName, fileName);

                // Replacement runs on the whole path string, so Übersicht.pdf is saved as
                // Uebersicht.pdf.
                savedAttFilePath = RemoveUmlaute(savedAttFilePath);

                // GetTempFileName creates an empty file right away; the check at the end of the
                // loop deletes it if it was not moved.
                string tmpEncFileName = Path.GetTempFileName();

                // save attachments to file
                att.SaveAsFile(savedAttFilePath);

                // PDF-only mode encrypts this file on its own; in full mode the file is instead
                // embedded in the mail PDF.
                if (onlyEncryptPDFAttachments && Path.GetExtension(savedAttFilePath).ToLower() == ".pdf")
                {
                    // load pdf using password
                    PdfDocument localPDF = null;
                    try
                    {
                        // A PDF that is already password-protected fails to load; the library's
                        // "Invalid password" message is taken as a sign that the file is already
                        // protected.
                        localPDF = PdfDocument.FromFile(savedAttFilePath);
                    }
                    catch (DradaVexPdfException ex)
                    {
                        localPDF = null;

                        // In that case the file is kept unchanged and still added to
                        // encryptedFileList below; any other load error aborts the whole
                        // encryption.
                        if (ex.Message == "Invalid password")
                        {
                            // do nothing because the pdf had a password and is ready to use
                        }
                        else
                        {
                            MessageBox.Show("Fehler beim Verschlüsseln der PDF " + att.FileName + ".\r\nFehler: " + ex.Message);
                            if (saveInSent)
                                ThisAddIn.dicItems.Remove(guid);

                            return false;
                        }
                    }

                    // localPDF is null only in the already-protected case, which skips
                    // re-encryption.
                    if (null != localPDF)
                    {
                        try
                        {
                            // encrypt document
                            localPDF.Security.EncryptionLevel = PdfEncryptionLevel.High;
                            // AES at the high level, with the same password for opening and for
                            // permissions.
                            localPDF.Security.EncryptionMode = PdfEncryptionMode.AES;
                            localPDF.Security.OpenPassword = password;
                            localPDF.Security.PermissionsPassword = password;

                            localPDF.SerialNumber = "HIQPDF-SERIAL-NUMBER-PLACEHOLDER";

                            // Writes to the temp file first, then replaces the saved attachment; a
                            // failure before the move leaves the original file in place.
                            localPDF.WriteToFile(tmpEncFileName);
                            localPDF.Close();

                            File.Delete(savedAttFilePath);
                            File.Move(tmpEncFileName, savedAttFilePath);
                        }
                        catch (System.Exception ex)
                        {
                            MessageBox.Show("Fehler beim Verschlüsseln der PDF " + att.FileName + ".\r\nFehler: " + ex.Message);
                            if (saveInSent)
                                ThisAddIn.dicItems.Remove(guid);
                            return false;
                        }
                        finally
                        {
                            // Runs after both success and failure, so the document is closed on
                            // every path through the try.
                            localPDF.Close();
                        }
                    }


                    // Added whether newly encrypted or already protected; these paths replace the
                    // originals on the mail.
                    encryptedFileList.Add(savedAttFilePath);
                }
                else if (!onlyEncryptPDFAttachments)
                {
                    // Full mode: the saved file becomes an embedded file inside the mail PDF, with
                    // an empty description.
                    pdfFile.CreateAttachmentFromFile(savedAttFilePath, "");
                }

                // Deletes the empty temp file when it was not moved, as in full mode or after a
                // failed encryption.
                if (File.Exists(tmpEncFileName)) File.Delete(tmpEncFileName);
            }
            #endregion

            // Full mode only: optionally builds an .eml copy of the original mail and embeds it in
            // the PDF.
            if (!onlyEncryptPDFAttachments)
            {
                #region file pdf and mail content

                // generate guid and one temporary directory for each email
                
                DirectoryInfo dirMailTMP = new DirectoryInfo(Path.Combine(dirMailFiles.FullName, "pickup"));
                // Stays null unless an .eml copy is produced; null simply skips embedding.
                FileInfo file = null;
                if (SettingsManager.embedMSGFileToEncryptedMail)
                {
                    #region create copy of the current mail
                    try
                    {
                        // The pickup folder is emptied first so that the *.eml search below finds
                        // only this message.
                        if (dirMailTMP.Exists)
                        {
                            dirMailTMP.Delete(true);
                        }

                        dirMailTMP.Create();

                        string senderAddress = "";
                        // The list is filled here when the password manager did not build it; with
                        // no recipients, indexing it throws and the catch continues without the
                        // copy.
                        if (mailRecipientsSorted.Count == 0)
                            mailRecipientsSorted = GetMailRecipientsOrdered(mailItem);

                        senderAddress = GetSenderMailAddress(mailItem);

                        // create a copy mail of the current mail and use it in our pdf as the original mail
                        using (SmtpClient client = new SmtpClient("localhost"))
                        {
                            // With a pickup directory, SmtpClient writes the message as an .eml
                            // file into that folder and opens no network connection, so the host
                            // name is never contacted.
                            client.DeliveryMethod = SmtpDeliveryMethod.SpecifiedPickupDirectory;
                            // Points the pickup directory at the emptied pickup folder, so the
                            // written .eml is the only file of that type there.
                            client.PickupDirectoryLocation = dirMailTMP.FullName;

                            using (System.Net.Mail.MailMessage msg = new System.Net.Mail.MailMessage(senderAddress, mailRecipientsSorted[0]))
                            {
                                // HTML mails get an HTML alternate view with linked resources, so
                                // inline images keep their content ids in the .eml.
                                if (mailItem.BodyFormat == OlBodyFormat.olFormatHTML)
                                {
                                    msg.IsBodyHtml = true;

                                    string emailContent = mailItem.HTMLBody;

                                    AlternateView htmlView = AlternateView.CreateAlternateViewFromString(emailContent, null, "text/html");
                                    msg.AlternateViews.Add(htmlView);

                                    for (int attInd = 1; attInd <= mailItem.Attachments.Count; attInd++)
                                    {
                                        Attachment currAtt = mailItem.Attachments[attInd];
                                        var cid = currAtt.PropertyAccessor.GetProperty("http://schemas.microsoft.com/mapi/proptag/0x3712001E");

                                        // Every attachment with a content id is treated as inline
                                        // here, regardless of its extension, and saved as
                                        // <index>_<name>.
                                        if (cid != string.Empty)
                                        {
                                            currAtt.SaveAsFile(Path.Combine(dirMailTMP.FullName, attInd + "_" + currAtt.FileName));
                                            // The MIME subtype is everything after the first dot:
                                            // logo.png gives image/png, and a.b.png gives
                                            // image/b.png.
                                            string lastPart = currAtt.FileName.Substring(currAtt.FileName.IndexOf(".") + 1);
                                            LinkedResource inline = new LinkedResource(Path.Combine(dirMailTMP.FullName, attInd + "_" + currAtt.FileName), "image/" + lastPart.ToLower());
                                            inline.ContentId = cid;
                                            htmlView.LinkedResources.Add(inline);

                                            // adding attachment to mail
                                            System.Net.Mail.Attachment mime = new System.Net.Mail.Attachment(Path.Combine(dirMailTMP.FullName, attInd + "_" + currAtt.FileName));
                                            // Each inline file is also added as an inline
                                            // attachment, in addition to the linked resource.
                                            mime.ContentDisposition.Inline = true;
                                            msg.Attachments.Add(mime);
                                        }
                                    }

                                    // The HTML is also set as the body; the alternate view above
                                    // carries the linked images.
                                    msg.Body = emailContent;
                                }
                                else // checks for text AND RTF
                                {
                                    // Both plain-text and rich-text mails are written using the
                                    // plain-text Body.
                                    msg.IsBodyHtml = false;
                                    msg.Body = mailItem.Body;
                                }

                                // coyping normal file attachments
                                for (int attInd = 1; attInd <= mailItem.Attachments.Count; attInd++)
                                {
                                    Attachment currAtt = mailItem.Attachments[attInd];
                                    var cid = currAtt.PropertyAccessor.GetProperty("http://schemas.microsoft.com/mapi/proptag/0x3712001E");
                                    // Regular attachments without a content id are saved under
                                    // their original names and added as normal attachments.
                                    if (cid == string.Empty)
                                    {
                                        currAtt.SaveAsFile(Path.Combine(dirMailTMP.FullName, currAtt.FileName));
                                        // adding attachment to mail
                                        System.Net.Mail.Attachment mime = new System.Net.Mail.Attachment(Path.Combine(dirMailTMP.FullName, currAtt.FileName));
                                        msg.Attachments.Add(mime);
                                    }
                                }

                                // send mail to temp folder
                                client.Send(msg);
                            }

                            // get the copy of the message
                            file = dirMailTMP.GetFiles("*.eml").SingleOrDefault();
                        }
                    }
                    catch (System.Exception ex)
                    {
                        // Any failure while building the copy is logged and reported, and the PDF
                        // is still produced without the .eml.
                        TorreVan.Logging.Logger.WriteException(ex, MethodBase.GetCurrentMethod().Name, TorreVan.Logging.LogSeverity.Error);
                        MessageBoxManager.Show("Fehler beim Anhängen der Originalnachricht. PDF Datei wird ohne Originalnachricht erzeugt.", "");
                        file = null;
                    }
                    #endregion
                }

                /***
                * 
                * So, now we should have all the mail parts we need to generate a pdf with all mail contents inside
                * 
                */
                if (SettingsManager.embedMSGFileToEncryptedMail)
                {
                    #region add mail message

                    // The .eml is renamed to eMail.eml, and a new FileInfo is built because the
                    // PDF library is given the path.
                    if (file != null && file.Exists)
                    {
                        file.MoveTo(Path.Combine(file.Directory.FullName, "eMail.eml"));
                        file = new FileInfo(Path.Combine(file.Directory.FullName, "eMail.eml"));
                        // add the mail file to the pdf attachment list
                        pdfFile.CreateAttachmentFromFile(file.FullName, "");
                    }

                    #endregion
                }
                #endregion
            }

            #region delete attachments after they have been handed over to pdf
            // delete outlook attachments
            for (int attInd = mailItem.Attachments.Count; attInd > 0; attInd--)
            {
                // Full mode removes every attachment, since all of them now live inside the PDF.
                if (!onlyEncryptPDFAttachments)
                {
                    mailItem.Attachments.Remove(attInd);
                }
                else if (Path.GetExtension(mailItem.Attachments[attInd].FileName).ToLower() == ".pdf")
                {
                    mailItem.Attachments.Remove(attInd);
                }
            }
            #endregion

            #region add new attachments

            // now add encrypted attachments
            if (onlyEncryptPDFAttachments)
            {
                // Each encrypted PDF is attached from the message folder under its file name,
                // which may differ from the original because of the umlaut and duplicate renaming.
                foreach (string filepath in encryptedFileList)
                {
                    Microsoft.Office.Interop.Outlook.Attachment newAttachment = mailItem.Attachments.Add(filepath, Type.Missing, Type.Missing, Type.Missing);
                    newAttachment.DisplayName = Path.GetFileName(filepath);
                }
            }


            // add pdf attachment only if its not only and directly an encrypted pdf attachment from the outlook mail
            if (!onlyEncryptPDFAttachments)
            {
                // The mail PDF uses the same AES settings and password as the individually
                // encrypted PDFs.
                pdfFile.Security.EncryptionLevel = PdfEncryptionLevel.High;
                pdfFile.Security.EncryptionMode = PdfEncryptionMode.AES;
                pdfFile.Security.OpenPassword = password;
                pdfFile.Security.PermissionsPassword = password;

                pdfFile.SerialNumber = "HIQPDF-SERIAL-NUMBER-PLACEHOLDER";

                // save encrypted file
                pdfFile.WriteToFile(tmpEncryptedPdfFile.FullName);

                // close the file. it can only be added AFTER it has been closed.
                pdfFile.Close();
            }
            #endregion

            #region submit password to password portal for password retreieving once for each mail address
            // For each recipient, the password is sent to the portal, and a hash identifying this
            // mail is collected for the download link.
            if (transferPWToPortal)
            {
                // save the password at the encryption portal
                using (WebClient webClient = new WebClient())
                {
                    // Only a warning; with no recipients the loop below does nothing and
                    // encryption continues.
                    if (mailItem.Recipients.Count == 0)
                    {
                        MessageBox.Show("Die E-Mail hat keinen Empfänger, daher kann das Passwort nicht an das Onlineportal übertragen werden.");
                    }


                    // The base URL to which the auth.php requests below are resolved.
                    Uri baseUrl = new Uri("https://encrypt.vendor.example");

                    // add password to the portal for this user
                    foreach (Recipient rec in mailItem.Recipients)
                    {
                        // get the recipients email for pw manager
                        string email = rec.Address.ToLower();

                        // get smtp of recipient for exchange users
                        if (rec.AddressEntry != null && (rec.AddressEntry.AddressEntryUserType == OlAddressEntryUserType.olExchangeUserAddressEntry ||
                            rec.AddressEntry.AddressEntryUserType == OlAddressEntryUserType.olExchangeRemoteUserAddressEntry))
                        {
                            // Exchange recipients are registered under their primary SMTP address;
                            // if it cannot be read, the whole encryption is aborted.
                            try
                            {
                                email = rec.AddressEntry.GetExchangeUser().PrimarySmtpAddress;
                            }
                            catch
                            {
                                System.Windows.Forms.MessageBox.Show("Empfänger hat keine gültige SMTP Adresse, daher kann das Passwort nicht im Online Portal bereitgestellt werden.", "Vorgang abgebrochen");
                                if (saveInSent)
                                    ThisAddIn.dicItems.Remove(guid);
                                return false;
                            }
                        }

                        // using UrlEncode escapes characters that are not allowed within an url like +
                        string mailEncoded = WebUtility.UrlEncode(email);
                        // UrlEncode makes characters such as +, & or spaces survive as query
                        // values.
                        string passwordEncoded = WebUtility.UrlEncode(password);

                        // The first request carries no mhash; each later one passes the hash from
                        // the previous reply, so all recipients of one mail go out with the same
                        // mhash.
                        Uri actionUrl = null;

                        // first password for this mail then just attach
                        if (mHash == "")
                        {
                            actionUrl = new Uri(baseUrl, "auth.php?add=1&shash=" + LicenseManager.GetLicensenumberHash() +
                                    "&rcptmail=" + mailEncoded +
                                    "&password=" + passwordEncoded);
                        }
                        else
                        {
                            // add password to online portal and get the mHash for creating the pasword url
                            actionUrl = new Uri(baseUrl, "auth.php?add=1&shash=" + LicenseManager.GetLicensenumberHash() +
                                "&rcptmail=" + mailEncoded +
                                "&password=" + passwordEncoded +
                                "&mhash=" + mHash);
                        }

                        // Kept so that an unexpected reply can restore the last good hash before
                        // the error is raised.
                        string previousHash = mHash;
                        try
                        {
                            mHash = webClient.DownloadString(actionUrl.AbsoluteUri);

                            // OK: means a mhash comes as well. so we are okay
                            if (mHash.StartsWith("OK:"))
                            {
                                // A reply of OK:abc123 leaves mHash as abc123.
                                mHash = mHash.Substring(3);// delete double dot automatically by this substring
                            }
                            // Fehler: means an error occured and we have to abort the process
                            else if (mHash.StartsWith("Fehler:"))
                            {
                                // A reply starting with Fehler: shows the text after the prefix
                                // and aborts, dropping the dicItems copy.
                                MessageBoxManager.Show(mHash.Substring(7), "Fehler - Vorgang abgebrochen");

                                if (saveInSent)
                                    ThisAddIn.dicItems.Remove(guid);

                                return false;
                            }
                            else
                            {
                                // Any other reply restores the previous hash and throws, which
                                // leads into the catch below.
                                mHash = previousHash;
                                throw new System.Exception("Portal error");
                            }
                        }
                        catch (System.Exception ex)
                        {
                            TorreVan.Logging.Logger.WriteException(ex, MethodBase.GetCurrentMethod().Name, TorreVan.Logging.LogSeverity.Error);

                            MessageBoxManager.Show("Passwort kann nicht an das Onlineportal übertragen werden.", "");
                            // break stops registering the remaining recipients, but encryption
                            // goes on, with any hash already received.
                            break;
                        }
                    }
                }
            }
            #endregion

            #region prepare mail for sending

            if (!onlyEncryptPDFAttachments)
            {
                // ading encrypted pdf file
                var att = mailItem.Attachments.Add(tmpEncryptedPdfFile.FullName, Type.Missing, Type.Missing, Type.Missing);
                // IsMailEncrypted expects this name on the first attachment, which holds because
                // every other attachment was removed before it was added.
                att.DisplayName = "eMail.pdf";

                tmpEncryptedPdfFile.Delete();

                // encrypt mail subject if option has been set
                if (encryptMailSubjectOut)
                {
                    // Replaced only if subject encryption was still chosen after the dialog.
                    mailItem.Subject = SUBJECT_ENCRYPTED_MAIL;
                }

                // add the email body
                string mailbodytemplate = MESSAGE_ENCRYPTED_MAIL;

                #region embed online portal if mhash is set
                // since we have a valid mHash value from the online password portal then replace fun to insert the portal url into the email
                if (mHash != "")
                {

                    // The link is the portal root with ?mhash=<hash> as its only query.
                    Uri baseUrl = new Uri("https://encrypt.vendor.example");
                    Uri url = new Uri(baseUrl, "?mhash=" + mHash);
                    // The link goes to the ##portalurl## placeholder if the template has one,
                    // otherwise right after <body>, and otherwise in front of the whole template.
                    if (mailbodytemplate.Contains("##portalurl##"))
                    {
                        mailbodytemplate = mailbodytemplate.Replace("##portalurl##", url.AbsoluteUri);
                    }
                    else if (mailbodytemplate.Contains("<body>"))
                    {
                        mailbodytemplate = mailbodytemplate.Replace("<body>", "<body>Link zum Abruf des Kennwortes zur Entschlüsselung: <a href=\"" + url.AbsoluteUri + "\">" + url.AbsoluteUri + "</a><br /><br />");
                    }
                    else
                    {
                        mailbodytemplate = "Link zum Abruf des Kennwortes zur Entschlüsselung: <a href=\"" + url.AbsoluteUri + "\">" + url.AbsoluteUri + "</a><br /><br />" + mailbodytemplate;
                    }
                }
                #endregion

                // The badge image is appended only if it exists in the folder of the template in
                // use: the templates folder for the built-in template, the custom folder
                // otherwise.
                if (!ThisAddIn.fiCustomMailTemplate.Exists && File.Exists(Path.Combine(GetTemplateFolder(), "secured-by-ae.png")))
                {
                    mailbodytemplate = mailbodytemplate.Replace("</body>", "</body><p><img src=\"secured-by-ae.png\" /></p>");
                }
                else if (ThisAddIn.fiCustomMailTemplate.Exists && File.Exists(Path.Combine(ThisAddIn.diCustomMailTemplateFolder.FullName, "secured-by-ae.png")))
                {
                    mailbodytemplate = mailbodytemplate.Replace("</body>", "</body><p><img src=\"secured-by-ae.png\" /></p>");
                }

                #region embed image for online portal if mhash is set or in any other case where images are referenced

                // Starts at 1 to count eMail.pdf. With two resolved images the stored value
                // becomes 3, matching the three attachments IsMailEncrypted will count.
                int attachmentCount = 1;

                // match all src's within the mail template
                var srcMatches = Regex.Matches(mailbodytemplate, @"src=(""|')([^""']+)('|"")");

                // image id is just hisghest number used previously within pdf or eml + 1 because
                // we want a unique id
                var imageID = 356;

                // create mail attachments and move encrypted files
                foreach (Match match in srcMatches)
                {
                    // Skips a match that lacks the captured path group.
                    if (match.Groups.Count < 2)
                    {
                        continue;
                    }

                    FileInfo fileInfo = null;
                    // image is not within the template directory but within a custom mail template
                    if (ThisAddIn.fiCustomMailTemplate.Exists)
                    {
                        // With a custom template, src paths resolve against the custom template
                        // folder; otherwise they resolve against the templates folder.
                        fileInfo = new FileInfo(Path.Combine(ThisAddIn.diCustomMailTemplateFolder.FullName, match.Groups[2].Value));
                    }
                    // image is making use of the standard template
                    else
                    {
                        fileInfo = new FileInfo(Path.Combine(GetTemplateFolder(), match.Groups[2].Value));
                    }

                    // Sources with no matching local file, such as web URLs, are left in the body
                    // unchanged and are not counted.
                    if (!fileInfo.Exists)
                    {
                        continue;
                    }

                    // every image tag has to have a unique content id
                    imageID++;

                    // Each local image referenced by the template is attached to the mail so it
                    // can be shown inline.
                    Attachment inlineAttachment = mailItem.Attachments.Add(fileInfo.FullName, OlAttachmentType.olEmbeddeditem, null, "");

                    // myInlineAttachment must be found
                    string cid = fileInfo.Name + "@" + imageID.ToString();
                    inlineAttachment.PropertyAccessor.SetProperty("http://schemas.microsoft.com/mapi/proptag/0x3712001E", cid);


                    // Every occurrence of the src text in the template is replaced, so one image
                    // used twice gets only one attachment.
                    mailbodytemplate = mailbodytemplate.Replace(match.Groups[2].Value, "cid:" + cid);

                    // Only files that were found and attached are counted.
                    attachmentCount++;
                }

                // store the number of embedded image attachments within the mail
                mailItem.PropertyAccessor.SetProperty("http://schemas.microsoft.com/mapi/string/{FFF40745-D92F-4C11-9E14-92701F001EB3}/renviVelAttachmentsCount", attachmentCount);
                #endregion

                // The original body is replaced here; from now on it exists only inside the
                // encrypted PDF.
                mailItem.HTMLBody = mailbodytemplate;
            }
            #endregion

            #region save flags to be able to detect encrypted mails
            if (saveInSent)
            {
                // Links this item to the unencrypted copy stored in dicItems under the same GUID.
                mailItem.PropertyAccessor.SetProperty("http://schemas.microsoft.com/mapi/string/{FFF40745-D92F-4C11-9E14-92701F001EB3}/belnozoFileGUID", guid);
            }

            // SetEncryptionFlag saves the item before and after setting the flag.
            SetEncryptionFlag(mailItem, true);

            // After saving, EntryID is read to key the stripped-body record.
            mailItem.Save();

            // deleting temporary directories

            #region save encrypted body
                string strippedbody = GetStrippedHTMLBody(mailItem);
                // The stripped body is recorded, or overwritten, per EntryID; IsMailEncrypted
                // compares against this value.
                if (ThisAddIn.dicEntryID_EncryptedBody.ContainsKey(mailItem.EntryID))
                {
                    ThisAddIn.dicEntryID_EncryptedBody[mailItem.EntryID] = strippedbody;
                }
                else
                {
                    ThisAddIn.dicEntryID_EncryptedBody.Add(mailItem.EntryID, strippedbody);                
                }


                // The message folder with saved attachments, images and the .eml is removed; in
                // full mode the temp PDF was already deleted above.
                dirMailFiles.Delete(true);

            #endregion

            #endregion

            // true means the item now carries encrypted content and the flags above.
            return true;
        }

        /// <summary>
        /// Deletes the temp PDF, the message and copy folders, and then the root folder, then
        /// recreates the root before its subfolders, because creating a subfolder needs its parent.
        /// Returns the PDF path without creating the file.
        /// </summary>
        public static FileInfo CleanupAndGenerateTempDirs()
        {

            // delete temporary files
            FileInfo tmpEncryptedPdfFile = GetTempEncryptedPdfFile();

            DirectoryInfo diTemp = GetTempDir();
            DirectoryInfo dirMailFiles = GetTempDirMail();
            DirectoryInfo dirCopyFiles = GetTempDirMailCopy();

            if (tmpEncryptedPdfFile.Exists) tmpEncryptedPdfFile.Delete();
            if (dirMailFiles.Exists) dirMailFiles.Delete(true);
            if (dirCopyFiles.Exists) dirCopyFiles.Delete(true);
            if (diTemp.Exists) diTemp.Delete(true);

            diTemp.Create();
            dirMailFiles.Create();
            dirCopyFiles.Create();

            return tmpEncryptedPdfFile;
        }
        /// <summary>
        /// Only a path under the root temp folder; nothing is created here.
        /// </summary>
        public static FileInfo GetTempEncryptedPdfFile()
        {
            return new FileInfo(Path.Combine(GetTempDir().FullName, "eMail.pdf"));
        }

        /// <summary>
        /// &lt;system temp&gt;\selnelix\cpy. It is created only on request, and Refresh updates the
        /// cached Exists flag after creating it.
        /// </summary>
        public static DirectoryInfo GetTempDirMailCopy(bool createIfNotExists = false)
        {
            DirectoryInfo di = new DirectoryInfo(
                Path.Combine(Path.GetTempPath(), "selnelix", "cpy"));

            if (createIfNotExists && !di.Exists)
            {
                di.Create();
                di.Refresh();
            }

            return di;
        }

        /// <summary>
        /// &lt;system temp&gt;\selnelix\message, which holds saved attachments, rendered images and
        /// the pickup subfolder during one encryption.
        /// </summary>
        public static DirectoryInfo GetTempDirMail(bool createIfNotExists = false)
        {
            DirectoryInfo di = new DirectoryInfo(
                Path.Combine(Path.GetTempPath(), "selnelix", "message"));

            if (createIfNotExists && !di.Exists)
            {
                di.Create();
                di.Refresh();
            }

            return di;
        }

        /// <summary>
        /// The shared root &lt;system temp&gt;\selnelix of all temp folders used here.
        /// </summary>
        public static DirectoryInfo GetTempDir(bool createIfNotExists = false)
        {
            DirectoryInfo di = new DirectoryInfo(Path.Combine(Path.GetTempPath(), "selnelix"));

            if (createIfNotExists && !di.Exists)
            {
                di.Create();
                di.Refresh();
            }

            return di;
        }
        #endregion

        #region helper functions
        /// <summary>
        /// Case-sensitive replacement of German umlauts and ß with two-letter forms, e.g. Größe
        /// becomes Groesse; other characters pass through.
        /// </summary>
        private static string RemoveUmlaute(string str)
        {
            str = str.Replace("Ä", "Ae")
            .Replace("Ö", "Oe")
            .Replace("Ü", "Ue")
            .Replace("ä", "ae")
            .Replace("ö", "oe")
            .Replace("ü", "ue")
            .Replace("ß", "ss");

            return str;
        }

        /// <summary>
        /// The same inline-image test as the attachment scan: a non-empty content id and a .jpg,
        /// .png or .gif file name.
        /// </summary>
        private static bool IsEmbeddedResource(Attachment oAttachment)
        {
            string cid = oAttachment.PropertyAccessor.GetProperty("http://schemas.microsoft.com/mapi/proptag/0x3712001E");
            if (cid != string.Empty && (oAttachment.FileName.ToLower().EndsWith(".jpg") || oAttachment.FileName.ToLower().EndsWith(".png") ||
                oAttachment.FileName.ToLower().EndsWith(".gif"))) return true;
            else
                return false;
        }
        /// <summary>
        /// Exceptions from the lookup give an empty string, but a null result from
        /// GetSenderSMTPAddress is passed on as null.
        /// </summary>
        private static string GetSenderMailAddress(MailItem mailItem)
        {

            string ret = "";

            try
            {
                ret = GetSenderSMTPAddress(mailItem);
            }
            catch
            {
            }


            return ret;
        }

        /// <summary>
        /// Removes line breaks, style blocks, tags and all whitespace, so &lt;p&gt;Hallo
        /// Welt&lt;/p&gt; becomes HalloWelt and only the visible text is compared.
        /// </summary>
        internal static string GetStrippedHTMLBody(MailItem mailItem)
        {
            string strippedbody = mailItem.HTMLBody.Replace("\r", "").Replace("\n", "");

            // Line breaks are removed first so that .* can span a multi-line style block; the
            // pattern is greedy and runs from the first <style> to the last </style>.
            strippedbody = Regex.Replace(strippedbody, "<style>.*</style>", "");
            strippedbody = Regex.Replace(strippedbody, @"<[^>]*>", "");
            strippedbody = Regex.Replace(strippedbody, @"\s+", "");

            return strippedbody;
        }

        /// <summary>
        /// Returns one entry per recipient, sorted with the default string comparison, with
        /// duplicates kept; the joined result is the password database key.
        /// </summary>
        internal static List<string> GetMailRecipientsOrdered(MailItem mailItem)
        {
            List<string> mailRecipientsSorted = new List<string>();
            string email;
            // get all recipients and sort by their smpt mail address
            foreach (Recipient rec in mailItem.Recipients)
            {
                email = "";
                // get the recipients email for pw manager
                if (rec.Address != null)
                {
                    // Non-Exchange recipients use the lower-cased address.
                    email = rec.Address.ToLower();
                }

                // get smtp of recipient for exchange users and distribution lists
                if (rec.AddressEntry != null)
                {
                    try
                    {
                        if (rec.AddressEntry.AddressEntryUserType == OlAddressEntryUserType.olExchangeUserAddressEntry ||
                            rec.AddressEntry.AddressEntryUserType == OlAddressEntryUserType.olExchangeRemoteUserAddressEntry)
                        {
                            // Exchange users use their primary SMTP address, which, unlike the
                            // other cases, is not lower-cased.
                            email = rec.AddressEntry.GetExchangeUser().PrimarySmtpAddress;
                        }
                        else if (rec.AddressEntry.AddressEntryUserType == OlAddressEntryUserType.olOutlookDistributionListAddressEntry ||
                            rec.AddressEntry.AddressEntryUserType == OlAddressEntryUserType.olExchangeDistributionListAddressEntry)
                        {
                            // Distribution lists are keyed by display name plus the marker "
                            // (Verteilerliste)" rather than by an address.
                            email = rec.AddressEntry.Name + " (Verteilerliste)";
                        }
                    }
                    catch
                    {
                        // If reading the address entry fails, the lower-cased plain address is
                        // used again.
                        email = rec.Address.ToLower();
                    }
                }

                mailRecipientsSorted.Add(email);
            }

            return mailRecipientsSorted.OrderBy(p => p).ToList();
        }
        /// <summary>
        /// Saves before and after setting the named boolean property, so the flag is stored on the
        /// item.
        /// </summary>
        internal static void SetEncryptionFlag(MailItem mailItem, bool encryptMail)
        {
            mailItem.Save();
            mailItem.PropertyAccessor.SetProperty("http://schemas.microsoft.com/mapi/string/{FFF40745-D92F-4C11-9E14-92701F001EB3}/renviVelEncryptMail", encryptMail);
            mailItem.Save();
        }

        /// <summary>
        /// A missing or unreadable property counts as not flagged.
        /// </summary>
        internal static bool HasEncryptionFlag(MailItem mailItem)
        {
            try
            {
                return (bool)mailItem.PropertyAccessor.GetProperty("http://schemas.microsoft.com/mapi/string/{FFF40745-D92F-4C11-9E14-92701F001EB3}/renviVelEncryptMail");
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Returns null when the GUID property is missing, for example when the mail was not saved
        /// to the sent folder.
        /// </summary>
        internal static string GetBelnozoFileGuid(MailItem mailItem)
        {
            try
            {
                return (string)mailItem.PropertyAccessor.GetProperty("http://schemas.microsoft.com/mapi/string/{FFF40745-D92F-4C11-9E14-92701F001EB3}/belnozoFileGUID");
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Reads the same property as HasEncryptionFlag through the generic helper, and also falls
        /// back to false.
        /// </summary>
        internal static bool GetEncryptionFlagValue(MailItem mailItem)
        {
            return GetMailItemProperty<bool>(mailItem, "renviVelEncryptMail");
        }

        /// <summary>
        /// GetProperty returns an object whose value is converted to T on return; any failure,
        /// including a missing property or a failed conversion, yields default(T).
        /// </summary>
        private static T GetMailItemProperty<T>(MailItem mailItem, string property)
        {
            try
            {
                return mailItem.PropertyAccessor.GetProperty("http://schemas.microsoft.com/mapi/string/{FFF40745-D92F-4C11-9E14-92701F001EB3}/" + property);
            }
            catch
            {
                return default(T);
            }
        }

        /// <summary>
        /// Throws on a null mail; otherwise returns an SMTP address or null, never an empty string.
        /// </summary>
        private static string GetSenderSMTPAddress(Microsoft.Office.Interop.Outlook.MailItem mail)
        {
            // The MAPI property tag the code reads for an address entry's SMTP address.
            string PR_SMTP_ADDRESS =
                @"http://schemas.microsoft.com/mapi/proptag/0x39FE001E";

            if (mail == null)
            {
                throw new ArgumentNullException();
            }

            // For Exchange senders ("EX"), an Exchange user's primary SMTP is used, otherwise the
            // entry's SMTP property; with no Sender, the sending account's SMTP is used.
            if (mail.SenderEmailType == "EX")
            {
                Microsoft.Office.Interop.Outlook.AddressEntry sender = mail.Sender;

                if (sender != null)
                {
                    // Handle ExchangeUser and ExchangeDistributionList situations
                    if (sender.AddressEntryUserType ==
                        OlAddressEntryUserType.olExchangeUserAddressEntry
                        || sender.AddressEntryUserType ==
                        OlAddressEntryUserType.olExchangeRemoteUserAddressEntry)
                    {
                        //Use the ExchangeUser object PrimarySMTPAddress
                        Microsoft.Office.Interop.Outlook.ExchangeUser exchUser =
                            sender.GetExchangeUser();

                        if (exchUser != null)
                        {
                            return exchUser.PrimarySmtpAddress;
                        }
                        else
                        {
                            return null;
                        }
                    }
                    else
                    {
                        return sender.PropertyAccessor.GetProperty(
                            PR_SMTP_ADDRESS) as string;
                    }
                }
                else if (mail.SendUsingAccount != null
                    && !string.IsNullOrEmpty(
                           mail.SendUsingAccount.SmtpAddress))
                {
                    return mail.SendUsingAccount.SmtpAddress;
                }
                else
                {
                    return null;
                }
            }
            else if (!string.IsNullOrEmpty(mail.SenderEmailAddress))
            {
                return mail.SenderEmailAddress;
            }
            else if (mail.SendUsingAccount != null
                && !string.IsNullOrEmpty(mail.SendUsingAccount.SmtpAddress))
            {
                return mail.SendUsingAccount.SmtpAddress;
            }
            else
            {
                return null;
            }
        }
        #endregion
    }
}
