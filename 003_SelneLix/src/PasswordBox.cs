using System.Drawing;
using System.Windows.Forms;

namespace SelneLix {
    /// <summary>
    /// Class <c>PasswordBox</c>
    /// Asks for the password of the mail to be encrypted and for how to encrypt it.
    /// </summary>
    public class PasswordBox : Form {
        private readonly TextBox textBox_Password = new TextBox { Name = "textBox_Password" };
        private readonly CheckBox checkBox_EncryptSubject = new CheckBox { Name = "checkBox_EncryptSubject" };
        private readonly CheckBox checkBox_OnlyPDFAttachments = new CheckBox { Name = "checkBox_OnlyPDFAttachments" };
        private readonly Label label_OnlinePortal = new Label { Name = "label_OnlinePortal" };

        public PasswordBox() {
            SetUpDialog(this, "RenviVel - E-Mail verschlüsseln", 185, "Passwort für die verschlüsselte E-Mail:");
            textBox_Password.UseSystemPasswordChar = true;
            textBox_Password.SetBounds(12, 35, 376, 20);
            checkBox_EncryptSubject.Text = "Betreff verschlüsseln";
            checkBox_EncryptSubject.SetBounds(12, 65, 376, 20);
            checkBox_OnlyPDFAttachments.Text = "Nur die PDF-Anhänge verschlüsseln";
            checkBox_OnlyPDFAttachments.SetBounds(12, 90, 376, 20);
            label_OnlinePortal.Text = "Das Passwort wird im Online-Portal für die Empfänger hinterlegt.";
            label_OnlinePortal.SetBounds(12, 115, 376, 20);
            label_OnlinePortal.Visible = false;
            Controls.AddRange(new Control[] { textBox_Password, checkBox_EncryptSubject, checkBox_OnlyPDFAttachments, label_OnlinePortal });
            AddButtons(this, 150);
        }

        public string UserPassword {
            get { return textBox_Password.Text; }
            set { textBox_Password.Text = value; }
        }

        public bool ShowOnlinePortalPasswordNotification {
            set { label_OnlinePortal.Visible = value; }
        }

        public bool EncryptSubject {
            get { return checkBox_EncryptSubject.Checked; }
            set { checkBox_EncryptSubject.Checked = value; }
        }

        public bool OnlyAndDirectlyEncryptPDFAttachments {
            get { return checkBox_OnlyPDFAttachments.Checked; }
            set { checkBox_OnlyPDFAttachments.Checked = value; }
        }

        /// <summary>
        /// Lays the form out as a fixed dialog, 400 wide, in the middle of the screen, with its
        /// title and its first line of text.
        /// </summary>
        internal static void SetUpDialog(Form form, string title, int height, string prompt) {
            form.Text = title;
            form.FormBorderStyle = FormBorderStyle.FixedDialog;
            form.StartPosition = FormStartPosition.CenterScreen;
            form.ClientSize = new Size(400, height);
            form.Controls.Add(new Label { Text = prompt, Location = new Point(12, 12), AutoSize = true });
        }

        /// <summary>
        /// Lays the form out as a dialog that asks for one password: the prompt, the hidden
        /// password field, OK and Abbrechen. Returns the OK button.
        /// </summary>
        internal static Button SetUpPasswordPrompt(Form form, TextBox password, string title, string prompt) {
            SetUpDialog(form, title, 100, prompt);
            password.UseSystemPasswordChar = true;
            password.SetBounds(12, 35, 376, 20);
            form.Controls.Add(password);
            return AddButtons(form, 65);
        }

        /// <summary>
        /// Adds OK and Abbrechen at the given height; OK is the accept button, Abbrechen the cancel
        /// button.
        /// </summary>
        internal static Button AddButtons(Form form, int top) {
            Button ok = new Button { Text = "OK", DialogResult = DialogResult.OK };
            Button cancel = new Button { Text = "Abbrechen", DialogResult = DialogResult.Cancel };
            ok.SetBounds(form.ClientSize.Width - 170, top, 75, 25);
            cancel.SetBounds(form.ClientSize.Width - 87, top, 75, 25);
            form.Controls.Add(ok);
            form.Controls.Add(cancel);
            form.AcceptButton = ok;
            form.CancelButton = cancel;
            return ok;
        }
    }
}
