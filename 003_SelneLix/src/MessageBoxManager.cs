/*
 * Shows message boxes while suppressing repeats of the same text within a short window, using two
 * static fields shared across all callers.
 */
using TorreVan.Logging;
using System;
using System.Reflection;
using System.Windows.Forms;

namespace SelneLix
{
    public static class MessageBoxManager
    {
        private static DateTime LastDateTime;
        private static string LastMessage = "";
        public static void Show(string Message, string Title = "")
        {
            try
            {
                // Same text within 10 seconds of the last shown box is dropped; shown at t, a
                // repeat at t+9s is skipped and one at t+11s is shown.
                if ((LastMessage == Message) && (LastDateTime.AddSeconds(10) >= DateTime.Now))
                    return;

                if (Title != "")
                    MessageBox.Show(Message, Title);
                else
                    MessageBox.Show(Message);

                // Updated only after a box is shown, so skipped repeats never extend the window.
                LastDateTime = DateTime.Now;
                LastMessage = Message;

            }
            catch (Exception ex)
            {
                // Any failure shows a generic notice and logs the exception under this method's
                // name.
                MessageBox.Show("Unbekannter Fehler. Falls RenviVel nicht mehr funktioniert, melden Sie sich bei der Support-Emailadresse.");
                Logger.WriteException(ex, MethodBase.GetCurrentMethod().Name, LogSeverity.Error);
            }
        }
    }
}
