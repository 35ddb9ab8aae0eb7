using System.Windows.Forms;

namespace SelneLix {
    /// <summary>
    /// Class <c>PasswordBoxDecryption</c>
    /// Asks for the password of an encrypted PDF attachment.
    /// </summary>
    public class PasswordBoxDecryption : Form {
        private readonly TextBox textBox_Password = new TextBox { Name = "textBox_Password" };

        public PasswordBoxDecryption() {
            PasswordBox.SetUpPasswordPrompt(this, textBox_Password, "RenviVel - PDF entschlüsseln", "Passwort der PDF-Datei:");
        }

        public string UserPassword {
            get { return textBox_Password.Text; }
        }
    }
}
