/*
 * Each test runs the add-in's host process through User with options that compose a mail, switch
 * encryption on from the ribbon and send it, then checks the process's combined output and the
 * attachment files written under the output folder. Settings are written into the user's registry
 * file before Run, because the new process reads them when it starts. AssertOpensOnlyWith is the
 * shared check on an encrypted PDF, and Concat lets one shared option array be sent twice with a
 * different leading option. Every test gets its own User, whose home folder Dispose deletes.
 */
using System;
using System.IO;
using System.Text;
using DradaVexPdf;
using Xunit;

namespace SelneLix.Tests
{
    /// <summary>
    /// xUnit runs the classes of one collection one after another, never in parallel with each
    /// other.
    /// </summary>
    [Collection("Outlook")]
    public class SendTests : IDisposable
    {
        /// <summary>
        /// xUnit builds a new instance for each test, so each test starts with an empty home
        /// folder.
        /// </summary>
        private readonly User user = new User();

        public void Dispose() { user.Dispose(); }

        /// <summary>
        /// Passes only if the PDF at path is encrypted, refuses to open without a password or with
        /// a wrong one, and opens with exactly this password.
        /// </summary>
        internal static void AssertOpensOnlyWith(string path, string password)
        {
            // An encrypted PDF carries an /Encrypt entry in its trailer, so the raw bytes read as
            // ASCII must contain that key.
            Assert.Contains("/Encrypt", Encoding.ASCII.GetString(File.ReadAllBytes(path)));
            Assert.ThrowsAny<DradaVexPdfException>(() => PdfDocument.FromFile(path));
            // Appending "x" gives a password that differs from the right one by a single
            // character, so a file that opens with any password fails here.
            Assert.ThrowsAny<DradaVexPdfException>(() => PdfDocument.FromFile(path, password + "x"));
            // Any exception on the right password fails the test; Close releases the file so the
            // home folder can be deleted afterwards.
            PdfDocument.FromFile(path, password).Close();
        }

        [Fact(Skip = User.PdfDocumentBlocked)]
        public void AMailMarkedForEncryptionIsSentAsOnePdfThatOpensOnlyWithItsPassword()
        {
            string html = user.File("mail.html", "<html><body><p>Hallo Welt</p></body></html>");
            string notes = user.File("Notizen.txt", "Notizen zum Vertrag");

            // The output goes under user.Out, where each sent mail's attachments land in a folder
            // named sent1, sent2 and so on.
            string output = user.Run("--password=geheim", "--to=kunde@example.com", "--subject=Vertrag", "--html=" + html,
                "--attach=" + notes, "--attach=" + User.Data("Vertrag.pdf"), "--ribbon=toggleEncrypt=true", "--send", "--out=" + user.Out);

            Assert.Contains("Sie verwenden die Demoversion", output);
            // In this mode the subject is blanked and the body and both attachments travel as the
            // single attachment eMail.pdf.
            Assert.Contains("sent1: subject= | to=kunde@example.com | attachments=eMail.pdf\n", output);
            Assert.Contains("Diese E-Mail wurde mit RenviVel verschlüsselt.", output);
            // The body text is only inside the encrypted PDF, so it must not show in the printed
            // mail.
            Assert.DoesNotContain("Hallo Welt", output);
            AssertOpensOnlyWith(Path.Combine(user.Out, "sent1", "eMail.pdf"), "geheim");
        }

        [Fact(Skip = User.PdfDocumentBlocked)]
        public void WithTheOptionOnlyThePdfAttachmentsAreEncryptedInPlace()
        {
            // With this setting the mail itself stays readable and only its PDF attachments are
            // encrypted.
            user.Setting("onlyAndDirectlyEncryptPDFAttachments", true);
            string html = user.File("mail.html", "<html><body><p>Hallo Welt</p></body></html>");

            string output = user.Run("--password=geheim", "--to=kunde@example.com", "--subject=Vertrag", "--html=" + html,
                "--attach=" + User.Data("Vertrag.pdf"), "--ribbon=toggleEncrypt=true", "--send", "--out=" + user.Out);

            // Unlike the whole-mail mode, this mode shows no demo notice.
            Assert.DoesNotContain("Demoversion", output);
            Assert.Contains("sent1: subject=Vertrag | to=kunde@example.com | attachments=Vertrag.pdf\n", output);
            Assert.Contains("<p>Hallo Welt</p>", output);
            AssertOpensOnlyWith(Path.Combine(user.Out, "sent1", "Vertrag.pdf"), "geheim");
        }

        [Fact(Skip = User.PdfDocumentBlocked)]
        public void ThePasswordDatabaseKeepsTheRecipientsPasswordForTheNextMail()
        {
            user.Setting("onlyAndDirectlyEncryptPDFAttachments", true);
            user.Setting("userPasswordManagerEnabled", true);
            // No password option here: Concat puts a different one in front for each run.
            string[] mail = { "--to=kunde@example.com", "--subject=Vertrag", "--attach=" + User.Data("Vertrag.pdf"), "--ribbon=toggleEncrypt=true", "--send", "--out=" + user.Out };

            user.Run(Concat("--password=erstes", mail));
            // The first run must have created the password database in the add-in's application
            // data folder.
            Assert.True(File.Exists(Path.Combine(user.AppData, "renviVel.m2p")));
            // No password is typed now: the password box comes filled in from the database.
            user.Run(Concat("--answer", mail));

            AssertOpensOnlyWith(Path.Combine(user.Out, "sent1", "Vertrag.pdf"), "erstes");
        }

        [Fact(Skip = User.PdfDocumentBlocked)]
        public void CancellingTheDemoPromptSendsTheMailUnencryptedOnlyWhenTheUserSaysSo()
        {
            string html = user.File("mail.html", "<html><body><p>Hallo Welt</p></body></html>");
            // Rejecting the demo prompt leads to the question whether to send unencrypted; there
            // is no attachment and no output folder.
            string[] mail = { "--reject=Demoversion", "--to=kunde@example.com", "--subject=Vertrag", "--html=" + html, "--ribbon=toggleEncrypt=true", "--send" };

            // Here only the demo prompt is rejected, so the unencrypted-send question is accepted
            // and the mail goes out readable.
            string sent = user.Run(Concat("--password=geheim", mail));
            // Rejecting the unencrypted-send question as well keeps the mail as a draft instead of
            // sending it.
            string kept = user.Run(Concat("--reject=wirklich unverschlüsselt", mail));

            Assert.Contains("wirklich unverschlüsselt Senden?", sent);
            Assert.Contains("sent1: subject=Vertrag | to=kunde@example.com | attachments=\n", sent);
            Assert.Contains("<p>Hallo Welt</p>", sent);
            Assert.Contains("draft: subject=Vertrag", kept);
            Assert.DoesNotContain("sent1:", kept);
        }

        /// <summary>
        /// Returns a new array with option first and the elements of options after it, leaving
        /// options unchanged; for example ("--answer", [a, b]) gives ["--answer", a, b].
        /// </summary>
        private static string[] Concat(string option, string[] options)
        {
            string[] all = new string[options.Length + 1];
            all[0] = option;
            options.CopyTo(all, 1);
            return all;
        }
    }
}
