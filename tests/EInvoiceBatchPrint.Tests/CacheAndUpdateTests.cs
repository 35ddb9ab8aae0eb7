/*
 * Round-trips the cached login and printer settings through the byte-array helpers, and builds and
 * unpacks update packages in temp folders. The login test reads the private _password field by
 * reflection to show that the stored form differs from the plain text yet decrypts back to it. The
 * update tests check which files reach the target folder, including an entry whose path climbs
 * above it.
 */
using EInvoiceBatchPrint.DTO;
using EInvoiceBatchPrint.Utils;
using System.IO;
using System.IO.Compression;
using System.Reflection;
using Xunit;

namespace EInvoiceBatchPrint.Tests
{
    public class CacheAndUpdateTests
    {
        [Fact]
        public void CachedLoginKeepsItsValuesEncryptedAndPrinterSettingsComeBack()
        {
            var login = new LoginCachedDTO { remember = true, taxCode = "0100109106", username = "ketoan", password = "Mật khẩu 1", port = 443 };
            var printer = new PrinterCachedDTO { paperSize = "A5", orientation = "Landscape", publishStatus = 1, convertBy = "Lan" };

            LoginCachedDTO cachedLogin = Utilities.FromByteArray<LoginCachedDTO>(Utilities.ToByteArray(login));
            PrinterCachedDTO cachedPrinter = Utilities.FromByteArray<PrinterCachedDTO>(Utilities.ToByteArray(printer));

            string stored = (string)typeof(LoginCachedDTO).GetField("_password", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(cachedLogin);
            Assert.NotEqual("Mật khẩu 1", stored);
            Assert.Equal("Mật khẩu 1", EncryptionHelper.Decrypt(stored));
            Assert.Equal("Mật khẩu 1", cachedLogin.password);
            Assert.Equal("0100109106", cachedLogin.taxCode);
            // url was never set on login, yet it reads back as an empty string rather than null.
            Assert.Equal("", cachedLogin.url);
            Assert.Equal(443, cachedLogin.port);
            Assert.Equal("Landscape", cachedPrinter.orientation);
            Assert.Equal("Lan", cachedPrinter.convertBy);
        }

        [Fact]
        public void UpdatePackageIsCompressedAndExtractedWithItsSubfolders()
        {
            string app = Folder("einvoice-app"), dest = Folder("einvoice-update");
            Directory.CreateDirectory(Path.Combine(app, "Files"));
            File.WriteAllText(Path.Combine(app, "EInvoiceBatchPrint.exe"), "exe");
            File.WriteAllText(Path.Combine(app, "Files", "vietqr_banks.json"), "banks");
            File.WriteAllText(Path.Combine(app, "ZipExtractor.exe"), "extractor");
            File.WriteAllText(Path.Combine(app, "old.zip"), "zip");

            UpdateUtils.Compress(app);
            // old.zip was in the folder when Compress ran, so removing it now means its absence in
            // dest shows that the package left it out.
            File.Delete(Path.Combine(app, "old.zip"));
            UpdateUtils.ExtractCompress(app, dest);

            Assert.Equal("exe", File.ReadAllText(Path.Combine(dest, "EInvoiceBatchPrint.exe")));
            Assert.Equal("banks", File.ReadAllText(Path.Combine(dest, "Files", "vietqr_banks.json")));
            Assert.False(File.Exists(Path.Combine(dest, "ZipExtractor.exe")));
            Assert.False(File.Exists(Path.Combine(dest, "old.zip")));
        }

        [Fact]
        public void UpdateEntriesOutsideTheTargetFolderAreSkipped()
        {
            string source = Folder("einvoice-package"), dest = Folder("einvoice-target");
            using (ZipArchive zip = ZipFile.Open(Path.Combine(source, "update.zip"), ZipArchiveMode.Create))
            {
                // This entry name climbs one level, so unpacked as given it would land beside dest
                // rather than in it; the asserts show it is skipped while kept.txt still arrives.
                using (var writer = new StreamWriter(zip.CreateEntry("../escaped.txt").Open())) writer.Write("x");
                using (var writer = new StreamWriter(zip.CreateEntry("kept.txt").Open())) writer.Write("y");
            }

            UpdateUtils.ExtractCompress(source, dest);

            Assert.True(File.Exists(Path.Combine(dest, "kept.txt")));
            Assert.False(File.Exists(Path.Combine(Path.GetDirectoryName(dest), "escaped.txt")));
        }

        /// <summary>
        /// Gives a fresh empty folder under the temp path, deleting any folder left from an earlier
        /// run so that old files cannot satisfy the asserts.
        /// </summary>
        private static string Folder(string name)
        {
            string path = Path.Combine(Path.GetTempPath(), name);
            if (Directory.Exists(path))
                Directory.Delete(path, true);
            Directory.CreateDirectory(path);
            return path;
        }
    }
}
