using System.Drawing;
using System.Windows.Forms;

namespace SelneLix {
    /// <summary>
    /// Class <c>PasswordBoxDecryption</c>
    /// Asks for the password of an encrypted PDF attachment.
    /// </summary>
    public class PasswordBoxDecryption : Form {
        private readonly TextBox textBox_Password = new TextBox { Name = "textBox_Password" };

        public PasswordBoxDecryption() {
            Text = "RenviVel - PDF entschlüsseln";
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterScreen;
            ClientSize = new Size(400, 100);
            Controls.Add(new Label { Text = "Passwort der PDF-Datei:", Location = new Point(12, 12), AutoSize = true });
            textBox_Password.UseSystemPasswordChar = true;
            textBox_Password.SetBounds(12, 35, 376, 20);
            Controls.Add(textBox_Password);
            PasswordBox.AddButtons(this, 65);
        }

        public string UserPassword {
            get { return textBox_Password.Text; }
        }
    }
}
