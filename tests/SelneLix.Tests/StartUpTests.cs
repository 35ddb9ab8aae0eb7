/*
 * Starts the add-in twice in one home folder and checks what its first start sets up: the install
 * notice, a refused license number dropped, work folders under the temp folder, the password
 * database path and a generated 2048-bit RSA key pair. The second start must skip the notice and
 * keep the key. A host reporting a version above the supported range must end the process with
 * exit code 1.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using Xunit;

namespace SelneLix.Tests
{
    [Collection("Outlook")]
    public class StartUpTests : IDisposable
    {
        private readonly User user = new User();

        public void Dispose() { user.Dispose(); }

        [Fact]
        public void StartUpPreparesTheAddInAndShowsTheLaunchScreenOnce()
        {
            user.Setting("licenseNumber", "ABCD-1234");

            string first = user.Run("--answer");

            Assert.Equal(0, user.ExitCode);
            Assert.Contains("RenviVel ist installiert", first);
            // The server refuses the stored number, so it is dropped and the add-in stays in demo mode.
            Assert.Equal("", user.Setting("licenseNumber"));
            Assert.False(File.Exists(Path.Combine(user.AppData, "license.bin")));
            // User points TMPDIR at Home/tmp, so the add-in's temp folders are made there.
            Assert.True(Directory.Exists(Path.Combine(user.Home, "tmp", "selnelix", "message")));
            Assert.True(Directory.Exists(Path.Combine(user.Home, "tmp", "selnelix", "cpy")));
            Assert.Equal(Path.Combine(user.AppData, "renviVel.m2p"), user.Setting("networkFilePath"));
            string key = user.Setting("userCertificate");
            using (RSACryptoServiceProvider rsa = new RSACryptoServiceProvider())
            {
                // The setting holds a base64 CSP key blob; PublicOnly false means it includes the
                // private key.
                rsa.ImportCspBlob(Convert.FromBase64String(key));
                Assert.Equal(2048, rsa.KeySize);
                Assert.False(rsa.PublicOnly);
            }

            string second = user.Run("--answer");

            Assert.DoesNotContain("RenviVel ist installiert", second);
            // An unchanged key shows the pair is made only once and not regenerated on later
            // starts.
            Assert.Equal(key, user.Setting("userCertificate"));
        }

        [Fact]
        public void AnOutlookNewerThan2019StopsTheAddIn()
        {
            // A major version of 17 lies past the supported range, so the add-in refuses to load.
            string output = user.Run("--answer", "--outlook-version=17.0.0.1000");

            Assert.Equal(1, user.ExitCode);
            Assert.Contains("nur maximal Outlook 2019", output);
            Assert.Contains("add-in failed to start: Incompatible Outlook version.", output);
            Assert.DoesNotContain("RenviVel ist installiert", output);
        }
    }
}
