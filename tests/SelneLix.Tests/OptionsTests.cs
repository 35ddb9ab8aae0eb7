/*
 * Drives the options form through the User helper, which runs the add-in with steps given as
 * arguments and returns its output; user.Setting reads stored settings back or sets them
 * beforehand. Each test gets a new User and disposes it. The tests cover saving and reloading, the
 * password lock, the inputs disabled by the lock or by compatibility mode, and the address check.
 */
using System;
using Xunit;

namespace SelneLix.Tests
{
    [Collection("Outlook")]
    public class OptionsTests : IDisposable
    {
        private readonly User user = new User();

        public void Dispose() { user.Dispose(); }

        [Fact]
        public void TheOptionsButtonSavesTheSettingsThatTheFormLoadsAgain()
        {
            // The test expects this run to store the three inputs; compatibilityMode is not
            // touched and is expected to be stored as False.
            user.Run("--ribbon=openOptions", "--input=checkBoxSaveSentMailUnencrypted=true", "--input=checkBoxEnableInPlacePDFEncryption=true",
                "--input=textBox_Subject=Verschlüsselte Nachricht");

            Assert.Equal("True", user.Setting("saveMailDecryptedInSentFolder"));
            Assert.Equal("True", user.Setting("onlyAndDirectlyEncryptPDFAttachments"));
            Assert.Equal("False", user.Setting("compatibilityMode"));
            Assert.Equal("Verschlüsselte Nachricht", user.Setting("eMailSubject"));

            // The second run changes compatibility mode and then rejects the window, so its output
            // shows the loaded values while the change is not stored.
            string output = user.Run("--ribbon=openOptions", "--reject=RenviVel - Einstellungen", "--input=checkBoxCompatibilityMode=true");

            Assert.Contains("checkBoxSaveSentMailUnencrypted=True", output);
            Assert.Contains("checkBoxEnableInPlacePDFEncryption=True", output);
            Assert.Contains("textBox_Subject=Verschlüsselte Nachricht", output);
            // Cancel keeps what was saved.
            Assert.Equal("False", user.Setting("compatibilityMode"));
        }

        [Fact]
        public void TheOptionLockTakesTheRightPasswordOnly()
        {
            // Typing a password and clicking the toggle locks the form and stores that password. A
            // wrong password leaves it locked with its inputs disabled, and the stored one unlocks
            // it.
            user.Run("--ribbon=openOptions", "--input=textBox_toggleDisableOptionsPassword=Sperre", "--click=button_toggleDisableOptions");

            Assert.Equal("True", user.Setting("disableOptionsGUI"));
            Assert.Equal("Sperre", user.Setting("disableOptionsGUI_Password"));

            string wrong = user.Run("--ribbon=openOptions", "--input=textBox_toggleDisableOptionsPassword=falsch", "--click=button_toggleDisableOptions");

            Assert.Contains("Passworteingabe falsch", wrong);
            Assert.Contains("checkBoxCompatibilityMode=False (disabled)", wrong);
            Assert.Equal("True", user.Setting("disableOptionsGUI"));

            user.Run("--ribbon=openOptions", "--input=textBox_toggleDisableOptionsPassword=Sperre", "--click=button_toggleDisableOptions");

            Assert.Equal("False", user.Setting("disableOptionsGUI"));
        }

        [Fact]
        public void ALockedFormOpensWithItsInputsDisabled()
        {
            user.Setting("disableOptionsGUI", true);

            string output = user.Run("--ribbon=openOptions", "--answer");

            // A locked form lists its inputs with " (disabled)"; the subject is empty, so nothing
            // comes before the marker.
            Assert.Contains("checkBoxCompatibilityMode=False (disabled)", output);
            Assert.Contains("textBox_Subject= (disabled)", output);
        }

        [Fact]
        public void InCompatibilityModeTheFormOpensWithTheSettingsItBlocksDisabled()
        {
            user.Setting("compatibilityMode", true);

            string output = user.Run("--ribbon=openOptions", "--answer");

            Assert.Contains("checkBoxSaveSentMailUnencrypted=False (disabled)", output);
            // Compatibility mode is expected to disable these two options as soon as the form
            // opens.
            Assert.Contains("checkBoxConfirmEncrpytedMailChanged=False (disabled)", output);
        }

        [Fact]
        public void TheAddressCheckRefusesWhatIsNoAddress()
        {
            user.Setting("enableOnlineFeatures", true);
            string output = user.Run("--ribbon=openOptions", "--input=textBox_EMailToVerify=keine-adresse", "--click=button_verifyMailAddress");

            // The text has no at sign, and the test expects the prompt asking for a valid address.
            Assert.Contains("Bitte eine gültige E-Mail Adresse eingeben!", output);
        }
    }
}
