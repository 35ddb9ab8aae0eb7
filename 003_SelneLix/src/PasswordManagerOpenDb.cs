using System;
using System.Windows.Forms;
using SelneLix.DB;

namespace SelneLix {
    /// <summary>
    /// Class <c>PasswordManagerOpenDb</c>
    /// Asks for the password of the password database. It closes with OK only once the password
    /// opens dbHelper's database, and then uses that password for the database from now on.
    /// </summary>
    public class PasswordManagerOpenDb : Form {
        public DBHelper dbHelper;
        private readonly TextBox textBox_Password = new TextBox { Name = "textBox_Password" };

        public PasswordManagerOpenDb() {
            Button ok = PasswordBox.SetUpPasswordPrompt(this, textBox_Password, "RenviVel - Passwortdatenbank öffnen", "Passwort der Passwortdatenbank:");
            ok.DialogResult = DialogResult.None;
            ok.Click += button_OK_Click;
        }

        private void button_OK_Click(object sender, EventArgs e) {
            if (dbHelper.CheckDBPassword(textBox_Password.Text)) {
                DBHelper.setPassPhrase(textBox_Password.Text);
                DialogResult = DialogResult.OK;
            } else {
                MessageBox.Show("Das Passwort der Passwortdatenbank ist falsch.", "RenviVel");
                textBox_Password.Text = "";
            }
        }
    }
}
