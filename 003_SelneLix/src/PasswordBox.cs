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
            Text = "RenviVel - E-Mail verschlüsseln";
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterScreen;
            ClientSize = new Size(400, 185);
            Controls.Add(new Label { Text = "Passwort für die verschlüsselte E-Mail:", Location = new Point(12, 12), AutoSize = true });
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
