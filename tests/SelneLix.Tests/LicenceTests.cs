/*
 * Enters a licence number through the User helper and tries to activate it, expecting the licence
 * server to refuse. The output must show the failure and demo mode, and no licenseNumber setting
 * or license.bin file may be left behind.
 */
using System;
using System.IO;
using Xunit;

namespace SelneLix.Tests
{
    [Collection("Outlook")]
    public class LicenceTests : IDisposable
    {
        private readonly User user = new User();

        public void Dispose() { user.Dispose(); }

        [Fact]
        public void TheLicenceServerRefusesActivationSoTheAddInStaysInDemoMode()
        {
            string output = user.Run("--ribbon=openLicenseDialog", "--input=textBox_LicenseNumber=ABCD-1234", "--click=button_Activate", "--click=button_Check");

            Assert.Contains("Die Lizenz konnte nicht aktiviert werden.", output);
            Assert.Contains("Demoversion: keine aktivierte Lizenz.", output);
            Assert.DoesNotContain("Die Lizenz ist aktiviert.", output);
            Assert.Null(user.Setting("licenseNumber"));
            Assert.False(File.Exists(Path.Combine(user.AppData, "license.bin")));
        }
    }
}
