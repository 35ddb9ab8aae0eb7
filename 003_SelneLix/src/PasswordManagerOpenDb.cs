using System;
using System.Drawing;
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
            Text = "RenviVel - Passwortdatenbank öffnen";
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterScreen;
            ClientSize = new Size(400, 100);
            Controls.Add(new Label { Text = "Passwort der Passwortdatenbank:", Location = new Point(12, 12), AutoSize = true });
            textBox_Password.UseSystemPasswordChar = true;
            textBox_Password.SetBounds(12, 35, 376, 20);
            Controls.Add(textBox_Password);
            Button ok = PasswordBox.AddButtons(this, 65);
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
