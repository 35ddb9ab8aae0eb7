/*
 * Lays out a licence dialog through PasswordBox.SetUpDialog, fills in the stored licence number
 * and wires four buttons. Activate, Deactivate and Check each call LicenseManager and change
 * SettingsManager.licenseNumber only where shown. The constructor and those three handlers all end
 * by refreshing the state label from HasValidActivatedLicense.
 */
using System;
using System.Reflection;
using System.Windows.Forms;
using TorreVan.Logging;
using SelneLix.licensing;

namespace SelneLix {
    /// <summary>
    /// Class <c>LicenseManagerUI</c>
    /// Licence dialog: activates, deactivates and checks the licence and shows the version.
    /// </summary>
    public class LicenseManagerUI : Form {
        private readonly TextBox textBox_LicenseNumber = new TextBox { Name = "textBox_LicenseNumber" };
        private readonly Label label_LicenseState = new Label { Name = "label_LicenseState" };
        private readonly Label label_Version = new Label { Name = "label_Version" };

        public LicenseManagerUI() {
            // A height of 150 leaves room for the button row, which sits at y=115 and is 25 pixels
            // tall.
            PasswordBox.SetUpDialog(this, "RenviVel - Lizenz", 150, "Lizenznummer:");
            textBox_LicenseNumber.SetBounds(12, 35, 376, 20);
            textBox_LicenseNumber.Text = SettingsManager.licenseNumber;
            label_LicenseState.SetBounds(12, 65, 376, 20);
            label_Version.SetBounds(12, 85, 376, 20);
            Controls.AddRange(new Control[] { textBox_LicenseNumber, label_LicenseState, label_Version });
            AddButton("button_Activate", "Aktivieren", 12, button_Activate_Click);
            AddButton("button_Deactivate", "Deaktivieren", 105, button_Deactivate_Click);
            AddButton("button_Check", "Prüfen", 198, button_Check_Click);
            // Close is the cancel button, so Escape also closes the dialog; it changes nothing
            // about the licence.
            CancelButton = AddButton("button_Close", "Schließen", 291, (sender, e) => Close());
            // If reading the version fails, the error is logged and the label stays empty, so the
            // dialog still opens.
            try {
                label_Version.Text = LicenseManager.GetVersionString();
            } catch (Exception ex) {
                Logger.WriteException(ex, MethodBase.GetCurrentMethod().Name);
            }
            ShowLicenseState();
        }

        /// <summary>
        /// Puts each button in the shared row at y=115, 90 wide. The left edges 12, 105, 198 and
        /// 291 step by 93, leaving 3 pixels between buttons.
        /// </summary>
        private Button AddButton(string name, string text, int left, EventHandler click) {
            Button button = new Button { Name = name, Text = text };
            button.SetBounds(left, 115, 90, 25);
            button.Click += click;
            Controls.Add(button);
            return button;
        }

        private void ShowLicenseState() {
            label_LicenseState.Text = LicenseManager.HasValidActivatedLicense() ? "Die Lizenz ist aktiviert." : "Demoversion: keine aktivierte Lizenz.";
        }

        private void button_Activate_Click(object sender, EventArgs e) {
            bool checkSuccessful, activateSuccessful, saveSuccessful;
            // Only the return value decides the outcome. The trimmed number is stored only on
            // success, so a failed attempt keeps the number stored before.
            if (LicenseManager.ActivateLicense(textBox_LicenseNumber.Text.Trim(), out checkSuccessful, out activateSuccessful, out saveSuccessful)) {
                SettingsManager.licenseNumber = textBox_LicenseNumber.Text.Trim();
                MessageBox.Show("Die Lizenz wurde aktiviert.", "RenviVel");
            } else {
                MessageBox.Show("Die Lizenz konnte nicht aktiviert werden.", "RenviVel");
            }
            ShowLicenseState();
        }

        private void button_Deactivate_Click(object sender, EventArgs e) {
            LicenseManager.DeactivateLicense();
            // The stored number and the text box are cleared once DeactivateLicense returns,
            // whatever its outcome.
            SettingsManager.licenseNumber = "";
            textBox_LicenseNumber.Text = "";
            ShowLicenseState();
        }

        private void button_Check_Click(object sender, EventArgs e) {
            LicenseManager.TriggerNewRealLicenseCheck();
            ShowLicenseState();
        }
    }
}
