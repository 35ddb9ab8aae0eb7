/*
 * Builds a fixed, centred 400 by 100 dialog with one German notice and an OK button; when the form
 * is shown modally, OK closes it, and Enter also presses OK.
 */
using System.Drawing;
using System.Windows.Forms;

namespace SelneLix {
    /// <summary>
    /// Class <c>LaunchScreen</c>
    /// Shown once at the first start of Outlook with the add-in.
    /// </summary>
    public class LaunchScreen : Form {
        public LaunchScreen() {
            Text = "RenviVel";
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterScreen;
            ClientSize = new Size(400, 100);
            Controls.Add(new Label { Text = "RenviVel ist installiert. Sie finden es im Menüband von Outlook.", Size = new Size(376, 40), Location = new Point(12, 12) });
            Button ok = new Button { Text = "OK", DialogResult = DialogResult.OK };
            // Its right edge at 388 leaves the same 12-pixel margin as the label.
            ok.SetBounds(313, 65, 75, 25);
            Controls.Add(ok);
            AcceptButton = ok;
        }
    }
}
