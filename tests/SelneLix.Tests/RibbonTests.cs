/*
 * Calls the add-in's ribbon callbacks through the User helper and checks the printed results, the
 * drafts and files written to user.Out, and the settings. For the decrypt test, the message
 * password is RSA-encrypted with a key stored as the userCertificate setting. The body and
 * attachment are encrypted in OpenSSL's salted form by OpenSslEncrypt. The PDF test is skipped
 * with User.PdfDocumentBlocked as its reason.
 */
using System;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using DradaVexPdf;
using Xunit;

namespace SelneLix.Tests
{
    [Collection("Outlook")]
    public class RibbonTests : IDisposable
    {
        private readonly User user = new User();

        public void Dispose() { user.Dispose(); }

        [Fact]
        public void TheRibbonShowsItsImagesAndTheToggleOutsideCompatibilityMode()
        {
            string[] images = { "imageEncrypt_GetImage", "imageSaveTemplate_GetImage", "imageOptions_GetImage", "imageLicenseManager_GetImage", "imageManual_GetImage", "imageContactSupport_GetImage" };

            // All callbacks run in one start of the program: each name becomes a --ribbon
            // argument, followed by --answer.
            string output = user.Run(images.Concat(new[] { "getEncryptionToggleVisible", "getEncryptionButtonVisible" }).Select(c => "--ribbon=" + c).Concat(new[] { "--answer" }).ToArray());

            // The newline at the end makes each check match a whole result line, not a prefix of
            // it.
            foreach (string image in images)
                Assert.Contains("ribbon " + image + ": System.Drawing.Bitmap\n", output);
            Assert.Contains("ribbon getEncryptionToggleVisible: True\n", output);
            // Outside compatibility mode the toggle shows and the separate encryption button is
            // hidden.
            Assert.Contains("ribbon getEncryptionButtonVisible: False\n", output);
        }

        [Fact]
        public void TheInlineToggleMarksTheAnsweredMailForEncryption()
        {
            // Replies inline with the toggle on, asks for its state and sends; sending is expected
            // to bring up the encryption window, whose title appears in the output.
            string output = user.Run("--password=geheim", "--inline", "--to=kunde@example.com", "--subject=Antwort", "--body=Danke",
                "--ribbon=toggleEncryptInline=true", "--ribbon=getToggleEncryptStateInline", "--send");

            Assert.Contains("ribbon getToggleEncryptStateInline: True\n", output);
            Assert.Contains("RenviVel - E-Mail verschlüsseln", output);
        }

        [Fact(Skip = User.PdfDocumentBlocked)]
        public void EncryptNowEncryptsThePdfOfTheOpenMailAndDecryptAddsItsReadableCopy()
        {
            // With this setting only the PDF is encrypted: the draft keeps Vertrag.pdf locked by
            // the password and gains a dec_ copy that must open with no password.
            user.Setting("onlyAndDirectlyEncryptPDFAttachments", true);

            string output = user.Run("--password=geheim", "--to=kunde@example.com", "--subject=Vertrag", "--attach=" + User.Data("Vertrag.pdf"),
                "--ribbon=encryptMail", "--ribbon=doDecrypt", "--out=" + user.Out);

            Assert.Contains("RenviVel - PDF entschlüsseln", output);
            Assert.Contains("draft: subject=Vertrag | to=kunde@example.com | attachments=Vertrag.pdf, dec_Vertrag.pdf\n", output);
            SendTests.AssertOpensOnlyWith(Path.Combine(user.Out, "draft", "Vertrag.pdf"), "geheim");
            PdfDocument.FromFile(Path.Combine(user.Out, "draft", "dec_Vertrag.pdf")).Close();
        }

        [Fact]
        public void DecryptOpensAMessageEncryptedForTheUsersKey()
        {
            string password = "Portal-Passwort";
            string message;
            using (RSACryptoServiceProvider rsa = new RSACryptoServiceProvider(2048))
            {
                user.Setting("userCertificate", Convert.ToBase64String(rsa.ExportCspBlob(true)));
                // The ame part holds the password encrypted with the user's key using PKCS#1 v1.5
                // padding, since false turns OAEP off. The attachment is its encrypted name and
                // content joined by six hashes.
                message = "<ame>" + Convert.ToBase64String(rsa.Encrypt(Encoding.UTF8.GetBytes(password), false)) + "</ame>"
                    + "<message>" + OpenSslEncrypt("<p>Geheime Nachricht</p>", password) + "</message>"
                    + "<attachment>" + OpenSslEncrypt("Angebot.txt", password) + "######" + OpenSslEncrypt("Angebot: 100 Euro", password) + "</attachment>";
            }
            string attachment = user.File("ame.encrypted", message);

            string output = user.Run("--answer", "--subject=Nachricht", "--attach=" + attachment, "--ribbon=doDecrypt", "--out=" + user.Out);

            // The draft is expected to carry the decrypted body, and the attachment under its
            // decrypted name with its decrypted content.
            Assert.Contains("draft: subject=Nachricht | to= | attachments=Angebot.txt\n", output);
            Assert.Contains("draft body: <p>Geheime Nachricht</p>\n", output);
            Assert.Equal("Angebot: 100 Euro", File.ReadAllText(Path.Combine(user.Out, "draft", "Angebot.txt")));
        }

        [Fact]
        public void DecryptWithNothingEncryptedLeavesNoFileInTheTempFolder()
        {
            string output = user.Run("--answer", "--subject=Nachricht", "--ribbon=doDecrypt");

            Assert.Contains("Keine verschlüsselten Daten gefunden!", output);
            // Besides the message, the temp folder under user.Home must be empty after the run.
            Assert.Empty(Directory.GetFiles(Path.Combine(user.Home, "tmp")));
        }

        [Fact]
        public void ContactSupportOpensTheSupportMailWithTheInstalledVersion()
        {
            string output = user.Run("--answer", "--ribbon=openContactSupport");

            Assert.Contains("opened: subject=RenviVel - Supportanfrage | to=support@vendor.example | attachments=\n", output);
            // The version is matched as three dot-separated numbers, so the check holds for any
            // installed build.
            Assert.Matches(@"opened body: Installierte Version: SelneLix \d+\.\d+\.\d+ \(direct\)<br />", output);
        }

        [Fact]
        public void TheMailContentIsSavedAsTheTemplateOfEncryptedMails()
        {
            string html = user.File("vorlage.html", "<html><body><p>Bitte öffnen Sie die PDF mit unserem Passwort.</p></body></html>");

            string output = user.Run("--answer", "--subject=Vorlage", "--html=" + html, "--ribbon=saveContentAsTemplate");

            Assert.Contains("Aktuellen Mailinhalt als Standardvorlage", output);
            // The stored custom template must match the HTML file's text exactly.
            Assert.Equal(File.ReadAllText(html), File.ReadAllText(Path.Combine(user.AppData, "template", "mailbodyCustom.html")));
        }

        /// <summary>The text as "openssl enc -aes-256-cbc -md md5 -base64" encrypts it.</summary>
        private static string OpenSslEncrypt(string text, string password)
        {
            // The salt is random, so the same text encrypts differently on each call; the salt
            // travels in the output header.
            byte[] salt = new byte[8];
            new Random().NextBytes(salt);
            byte[] keyAndIV = new byte[48];
            byte[] block = new byte[0];
            // Each MD5 block hashes the previous block, the password and the salt. Three 16-byte
            // blocks fill 48 bytes: the first 32 are the AES-256 key and the last 16 the IV.
            using (MD5 md5 = MD5.Create())
                for (int filled = 0; filled < 48; filled += 16)
                {
                    block = md5.ComputeHash(block.Concat(Encoding.UTF8.GetBytes(password)).Concat(salt).ToArray());
                    block.CopyTo(keyAndIV, filled);
                }
            // Aes.Create defaults to CBC mode with PKCS7 padding, matching the command in the
            // summary.
            using (Aes aes = Aes.Create())
            using (ICryptoTransform encryptor = aes.CreateEncryptor(keyAndIV.Take(32).ToArray(), keyAndIV.Skip(32).ToArray()))
            {
                byte[] plain = Encoding.UTF8.GetBytes(text);
                byte[] cipher = encryptor.TransformFinalBlock(plain, 0, plain.Length);
                // The result is the 8-byte "Salted__" marker, then the salt, then the ciphertext,
                // all in Base64.
                return Convert.ToBase64String(Encoding.ASCII.GetBytes("Salted__").Concat(salt).Concat(cipher).ToArray());
            }
        }
    }
}
