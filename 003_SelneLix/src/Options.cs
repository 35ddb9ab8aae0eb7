using System;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using TorreVan.Logging;
using CryptoHelper;
using SelneLix.licensing;

namespace SelneLix {
    /// <summary>
    /// Class <c>Options</c>
    /// Settings dialog of the Outlook AddOn.
    /// </summary>
    public partial class Options : Form {
        public Options() {
            InitializeComponent();
        }

        /// <summary>
        /// Called when the form is loaded. Reads in the current settings and configures the GUI.
        /// </summary>
        /// <param name="sender">Unused</param>
        /// <param name="e">Unused</param>
        private void Options_Load(object sender, EventArgs e) {
            // This is set outside the try, so the visibility is applied even if reading the
            // settings fails.
            groupBoxPasswordOnlinePortal.Visible = SettingsManager.enableOnlineFeatures; //Determines if the options for the online portal should be visbile
            groupBoxOnlineportalReceive.Visible = SettingsManager.enableOnlineFeatures;
            try {
                checkBox_autoEncryptEmailsForStoredRecipients.Checked = SettingsManager.autoEncryptEmailsForStoredRecipients;
                checkBox_remindToEncryptEmailsForAllRecipients.Checked = SettingsManager.remindToEncryptEmailsForAllRecipients;
                checkBox_remindToEncryptEmailsForStoredRecipients.Checked = SettingsManager.remindToEncryptEmailsForStoredRecipients;
                checkBox_dontAskForPasswortForStoredRecipients.Checked = SettingsManager.dontAskForPasswortForStoredRecipients;
                checkBox_EnableOnlinePortal.Checked = SettingsManager.useOnlinePortal;
                checkBoxConfirmEncrpytedMailChanged.Checked = SettingsManager.confirmIfEncryptedMailChanged;
                checkBoxEmbedMSGFileInPDF.Checked = SettingsManager.embedMSGFileToEncryptedMail;
                checkBoxSaveSentMailUnencrypted.Checked = SettingsManager.saveMailDecryptedInSentFolder;
                checkBoxCompatibilityMode.Checked = SettingsManager.compatibilityMode;
                checkBoxEnableInPlacePDFEncryption.Checked = SettingsManager.onlyAndDirectlyEncryptPDFAttachments;
                checkBoxKeepSubjectUnencrypted.Checked = SettingsManager.keepSubjectUnencrypted;
                //These event handlers are attached in code instead of in the designer
                linkLabel_OpenTemplatefolder.Click += LinkLabel_OpenTemplatefolder_Click;
                button_verifyMailAddress.Click += Button_verifyMailAddress_Click;
                textBox_Subject.Text = SettingsManager.eMailSubject;
                // This handler is attached only after the checkbox was set from SettingsManager,
                // so loading does not fire it. The initial render is done explicitly below.
                checkBoxCompatibilityMode.CheckedChanged += CheckBoxCompatibilityMode_CheckedChanged;

                label_Version.Text = SelneLix.licensing.LicenseManager.GetVersionString();



                // RenderGUIForCompatMode must run before EnableDisableInputsBasedOnConfig. With
                // compatibility mode off it re-enables two checkboxes, and the lock has to be
                // applied after that to win.
                RenderGUIForCompatMode(); //Call once to initially render the GUI based on the options (to enable/diable inputs according to compatiblity mode)
                EnableDisableInputsBasedOnConfig();
            } catch (Exception e2) {
                // On failure the form still opens. Controls not yet reached keep their designer
                // defaults.
                Logger.WriteException(e2, System.Reflection.MethodBase.GetCurrentMethod().Name, LogSeverity.E);
                MessageBoxManager.Show("Es gab leider einen unerwarteten Fehler.", "RenviVel");
            }
        }

        /// <summary>
        /// Enables or disables the GUI inputs depending on whether the options are locked
        /// </summary>
        private void EnableDisableInputsBasedOnConfig() {
            textBox_Subject.Enabled = !SettingsManager.disableOptionsGUI;
            checkBox_autoEncryptEmailsForStoredRecipients.Enabled = !SettingsManager.disableOptionsGUI;
            checkBox_remindToEncryptEmailsForAllRecipients.Enabled = !SettingsManager.disableOptionsGUI;
            checkBox_remindToEncryptEmailsForStoredRecipients.Enabled = !SettingsManager.disableOptionsGUI;;
            checkBox_EnableOnlinePortal.Enabled = !SettingsManager.disableOptionsGUI;
            checkBoxConfirmEncrpytedMailChanged.Enabled = !SettingsManager.disableOptionsGUI && !checkBoxCompatibilityMode.Checked;
            checkBoxEmbedMSGFileInPDF.Enabled = !SettingsManager.disableOptionsGUI;
            checkBoxSaveSentMailUnencrypted.Enabled = !SettingsManager.disableOptionsGUI && !checkBoxCompatibilityMode.Checked;
            checkBoxCompatibilityMode.Enabled = !SettingsManager.disableOptionsGUI;
            checkBoxEnableInPlacePDFEncryption.Enabled = !SettingsManager.disableOptionsGUI;
            checkBoxKeepSubjectUnencrypted.Enabled = !SettingsManager.disableOptionsGUI;;
            checkBox_dontAskForPasswortForStoredRecipients.Enabled = !SettingsManager.disableOptionsGUI;

            // The caption names the action the button performs next: "Freigeben" while locked,
            // "Sperren" while unlocked.
            button_toggleDisableOptions.Text = SettingsManager.disableOptionsGUI ? "Freigeben" : "Sperren";

            // Clearing the box after every lock or unlock keeps the entered password from staying
            // in the field.
            textBox_toggleDisableOptionsPassword.Text = "";
        }

        /// <summary>
        /// Called when the checkbox representing the state of Compatiblity mode is changed. Renders a new GUI.
        /// </summary>
        /// <param name="sender">Unused</param>
        /// <param name="e">Unused</param>
        private void CheckBoxCompatibilityMode_CheckedChanged(object sender, EventArgs e)
        {
            RenderGUIForCompatMode();
        }

        /// <summary>
        /// Renders the disabling of inputs based on the state of Compatibility mode
        /// </summary>
        private void RenderGUIForCompatMode()
        {
            if (checkBoxCompatibilityMode.Checked)
            {
                // Disabling the group disables all three reminder checkboxes through the parent.
                // Their own Enabled flags, set by the lock logic, cannot re-enable them while this
                // is false.
                groupBoxReminderSettings.Enabled = false;
                checkBoxConfirmEncrpytedMailChanged.Enabled = false;
                checkBoxSaveSentMailUnencrypted.Enabled = false;

            }
            else
            {
                groupBoxReminderSettings.Enabled = true;
                checkBoxConfirmEncrpytedMailChanged.Enabled = true;
                checkBoxSaveSentMailUnencrypted.Enabled = true;
            }
        }

        /// <summary>
        /// Called when the button for requesting an e-mail for validation is pressed.
        /// </summary>
        /// <param name="sender">Unused</param>
        /// <param name="e">Unused</param>
        private void Button_verifyMailAddress_Click(object sender, EventArgs e)
        {
            if (textBox_EMailToVerify.Text.Contains("@") && textBox_EMailToVerify.Text.Contains(".") && textBox_EMailToVerify.Text.Length >= 5) //Very primitive check that the entered value looks like an e-mail address
            {
                // The address is URL-encoded so that characters like '@' or '+' survive the query
                // string.
                string email = WebUtility.UrlEncode(textBox_EMailToVerify.Text);
                string publicKeyAsString;
                using (RSACryptoServiceProvider prov = RSACSPHelper.LoadCertificate(SettingsManager.userCertificate)) {
                    publicKeyAsString = RSACSPHelper.GetPublicKeyAsString(prov);
                }
                using (var client = new WebClient()) {
                    client.Encoding = Encoding.UTF8;
                    // The request runs on the UI thread, so the dialog is blocked until the portal
                    // answers.
                    var r = client.DownloadString("https://portal.example/auth.php?eMail=" + email + "&publicKey=" + publicKeyAsString +"&shash="+SelneLix.licensing.LicenseManager.GetLicensenumberHash());
                    // The portal reports errors as text starting with "Fehler:". Only the part
                    // after that prefix is shown. For example, "Fehler: X" shows " X" with its
                    // leading space.
                    if (r.StartsWith("Fehler:")) {
                        Logger.Write("Falsche Antwort vom Portal bei Anfrage wegen Online-Passwortabruf(link: https://portal.example/auth.php?eMail=" + email + "&publicKey=" + publicKeyAsString + ") Antwort: " + r, System.Reflection.MethodBase.GetCurrentMethod().Name, LogSeverity.E);
                        MessageBoxManager.Show(r.Substring("Fehler:".Length), "");
                        return;
                    }
                }
                // This is reached only when the answer does not start with the error prefix.
                MessageBox.Show("Sie erhalten in kürze eine E-Mail mit einem Überprüfungslink, um sie als Inhaber der Adresse zu bestätigen.");
            }
            else
            {
                MessageBox.Show("Bitte eine gültige E-Mail Adresse eingeben!");
            }
        }

        /// <summary>
        /// Called when the button to open the custom template folder is pressed.
        /// Opens the custom template folder if a custom template file exists, otherwise the default template folder
        /// </summary>
        /// <param name="sender">Unused</param>
        /// <param name="e">Unused</param>
        private void LinkLabel_OpenTemplatefolder_Click(object sender, EventArgs e) {
            if (ThisAddIn.fiCustomMailTemplate.Exists) {
                // Process.Start on a directory path opens that folder in the shell.
                Process.Start(Path.Combine(ThisAddIn.diCustomMailTemplateFolder.FullName));
            }
            else {
                // The default templates folder lies inside the add-in directory.
                Process.Start(Path.Combine(ThisAddIn.AddInDirectory.FullName, "templates\\"));
            }
        }
        /// <summary>
        /// Called when the OK Button is pressed. Saves the settings as read from user input.
        /// </summary>
        /// <param name="sender">Unused</param>
        /// <param name="e">Unused</param>
        private void button_OK_Click(object sender, EventArgs e) {
            try {
                // Every field is copied into SettingsManager before Save. If Save throws, the
                // dialog stays open but the in-memory values are already changed.
                SettingsManager.autoEncryptEmailsForStoredRecipients = checkBox_autoEncryptEmailsForStoredRecipients.Checked;
                SettingsManager.remindToEncryptEmailsForAllRecipients = checkBox_remindToEncryptEmailsForAllRecipients.Checked;
                SettingsManager.remindToEncryptEmailsForStoredRecipients = checkBox_remindToEncryptEmailsForStoredRecipients.Checked;
                SettingsManager.dontAskForPasswortForStoredRecipients = checkBox_dontAskForPasswortForStoredRecipients.Checked;
                SettingsManager.confirmIfEncryptedMailChanged = checkBoxConfirmEncrpytedMailChanged.Checked;
                SettingsManager.embedMSGFileToEncryptedMail = checkBoxEmbedMSGFileInPDF.Checked;
                SettingsManager.saveMailDecryptedInSentFolder = checkBoxSaveSentMailUnencrypted.Checked;
                SettingsManager.compatibilityMode = checkBoxCompatibilityMode.Checked;
                SettingsManager.onlyAndDirectlyEncryptPDFAttachments = checkBoxEnableInPlacePDFEncryption.Checked;
                SettingsManager.keepSubjectUnencrypted = checkBoxKeepSubjectUnencrypted.Checked;
                // The portal flag is written back even while its group is hidden, so the loaded
                // value is kept unchanged.
                SettingsManager.useOnlinePortal = checkBox_EnableOnlinePortal.Checked;
                SettingsManager.eMailSubject = textBox_Subject.Text;
                SettingsManager.Save();
                // The dialog is closed only after Save returned without an exception.
                Close();
            } catch (Exception e2) {
                Logger.WriteException(e2, System.Reflection.MethodBase.GetCurrentMethod().Name, LogSeverity.E);
                MessageBoxManager.Show("Es gab leider einen unerwarteten Fehler.", "RenviVel");
            }
        }

        /// <summary>
        /// Called when the cancel button is pressed. Closes the Options-Dialog.
        /// </summary>
        /// <param name="sender">Unused</param>
        /// <param name="e">Unused</param>
        private void button_Cancel_Click(object sender, EventArgs e) {
            // Nothing is copied from the controls here, so checkbox and subject changes are
            // dropped.
            Close();
        }

        /// <summary>
        /// Opens the update site.
        /// </summary>
        /// <param name="sender">Unused</param>
        /// <param name="e">Unused</param>
        private void linkLabel1_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e) {
            try {
                ProcessStartInfo sInfo = new ProcessStartInfo("https://updates.example/encrypt-updates/"); //Opens Link to Update Site
                Process.Start(sInfo);
            } catch (Exception e2) {
                Logger.WriteException(e2, System.Reflection.MethodBase.GetCurrentMethod().Name, LogSeverity.E);
                MessageBoxManager.Show("Es gab leider einen unerwarteten Fehler.", "RenviVel");
            }
        }


        /// <summary>
        /// Called, when manually updates should be checked for. Happens when the "Update"-button is pressed.
        /// </summary>
        /// <param name="sender">Unused</param>
        /// <param name="e">Unused</param>
        private void btnUpdate_Click(object sender, EventArgs e) {
            // The update check runs on its own thread, so the dialog stays responsive while it
            // works.
            Thread th = new Thread(() => ThisAddIn.Instance.CheckforUpdates(true));
            th.Start();
        }

        /// <summary>
        /// Called when a key is pressed. Closes the options window if ESC is pressed.
        /// </summary>
        /// <param name="sender">Unused</param>
        /// <param name="e">Used to detect if ESC was pressed.</param>
        private void Options_KeyUp(object sender, KeyEventArgs e) {
            if (e.KeyCode == Keys.Escape) {
                Close();
            }
        }

        /// <summary>
        /// Called, when the button to toggle the disallow options-flag is pressed
        /// </summary>
        /// <param name="sender">Unused</param>
        /// <param name="e">Unused</param>
        private void button_toggleDisableOptions_Click(object sender, EventArgs e)
        {
            // The lock state is written to SettingsManager immediately. Cancel does not undo it,
            // and OK neither writes nor resets it.
            if (SettingsManager.disableOptionsGUI)
            {
                // Any stored password, including "", unlocks the options when the box holds
                // exactly the same text.
                if (SettingsManager.disableOptionsGUI_Password == textBox_toggleDisableOptionsPassword.Text || SettingsManager.disableOptionsGUI_Password == "<MASTER_PASSWORD>") //If the entered password matches the one taken from Settings (will be "" if no password is set) or the stored password is the master password
                {
                    // The stored password is kept on unlock. The next lock overwrites it.
                    SettingsManager.disableOptionsGUI = false; //Unlocks the options
                }
                else{
                    MessageBox.Show("Passworteingabe falsch - Optionen können nicht freigeschaltet werden!");
                }
            } else
            {
                // Locking stores whatever is in the box. Locking with an empty box therefore
                // stores "", and an empty box unlocks again.
                SettingsManager.disableOptionsGUI_Password = textBox_toggleDisableOptionsPassword.Text;
                SettingsManager.disableOptionsGUI = true;
            }
            // This runs after every press, including a wrong password, so the password box is
            // cleared either way.
            EnableDisableInputsBasedOnConfig();
        }
    }
}
