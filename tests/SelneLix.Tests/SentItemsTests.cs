/*
 * Sends a mail with only its PDF attachments encrypted while the option to keep a readable copy in
 * sent items is on, and checks that the sent-items entry is that readable copy. The entry's
 * subject gets an encryption marker in front, and its PDF opens without a password.
 */
using System;
using System.IO;
using DradaVexPdf;
using Xunit;

namespace SelneLix.Tests
{
    [Collection("Outlook")]
    public class SentItemsTests : IDisposable
    {
        private readonly User user = new User();

        public void Dispose() { user.Dispose(); }

        [Fact(Skip = User.PdfDocumentBlocked)]
        public void SentItemsKeepTheReadableCopyInPlaceOfTheEncryptedMail()
        {
            user.Setting("saveMailDecryptedInSentFolder", true);
            user.Setting("onlyAndDirectlyEncryptPDFAttachments", true);
            string html = user.File("mail.html", "<html><body><p>Hallo Welt</p></body></html>");

            string output = user.Run("--password=geheim", "--to=kunde@example.com", "--cc=chef@example.com", "--subject=Vertrag", "--html=" + html,
                "--attach=" + User.Data("Vertrag.pdf"), "--ribbon=toggleEncrypt=true", "--send", "--out=" + user.Out);

            Assert.Contains("sent1: subject=[Verschlüsselt versendet mit RenviVel] Vertrag | to=kunde@example.com | attachments=Vertrag.pdf\n", output);
            // No second entry, so the readable copy replaces the encrypted mail rather than adding
            // to it.
            Assert.DoesNotContain("sent2:", output);
            // Opening without a password succeeds only if the stored PDF is not encrypted.
            PdfDocument.FromFile(Path.Combine(user.Out, "sent1", "Vertrag.pdf")).Close();
        }
    }
}
