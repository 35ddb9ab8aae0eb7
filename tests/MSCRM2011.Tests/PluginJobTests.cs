/*
 * Starts the plug-in program through PluginHost and drives it with calls on the host's broker.
 * Each test then checks the configuration-change calls the plug-in sent back, the forms it opened
 * and the settings file it wrote. The constructor points XDG_DATA_HOME at a new temporary folder
 * before starting the host. Dispose ends the program if it is still running and deletes the
 * folder. Forms are looked up among the application's open forms and are used only through Invoke.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using WOClientPlugin;
using WOClientPluginHost;
using Xunit;

namespace MSCRM2011.Tests
{
    /// <summary>
    /// Each test starts the plug-in program through the chat client stand-in and drives it with the
    /// broker's events. Settings are kept in a fresh user data folder for every test.
    /// </summary>
    [Collection("plug-in program")]
    public class PluginJobTests : IDisposable
    {
        // Nothing listens here, so the plug-in's CRM login fails without leaving this machine.
        private const string CrmUrl = "http://127.0.0.1:9/";
        /// <summary>
        /// A unique folder per test instance; settings.xml is later searched for anywhere below it.
        /// </summary>
        private readonly string DataHome = Path.Combine(Path.GetTempPath(), "mscrm2011-" + Guid.NewGuid().ToString("N"));
        private PluginHost Host;

        public PluginJobTests()
        {
            Directory.CreateDirectory(DataHome);
            // Set before Start so the started plug-in stores its settings here. It is an
            // environment variable, so it applies to the whole test process.
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", DataHome);
            Host = PluginHost.Start();
        }

        public void Dispose()
        {
            // A zero timeout only polls. If the program is still running, Disconnected asks it to
            // end, with up to ten seconds to do so. The folder is deleted either way.
            if (Host.WaitForExit(TimeSpan.Zero) == false)
            {
                Host.Broker.Disconnected();
                Host.WaitForExit(TimeSpan.FromSeconds(10));
            }
            Directory.Delete(DataHome, true);
        }

        private string[] Settings()
        {
            // Takes the third argument of each PluginConfigurationChange call, in the order
            // received; these are the flags and search types the plug-in announced.
            return Host.Broker.GetCalls("PluginConfigurationChange").Select(C => (string)C[2]).ToArray();
        }

        private static T WaitFor<T>(Func<T> Found) where T : class
        {
            // Polls every 20 ms until Found returns a non-null value and returns that value; after
            // 30 seconds the assertion fails the test.
            DateTime Until = DateTime.Now.AddSeconds(30);
            T R;
            while ((R = Found()) == null)
            {
                Assert.True(DateTime.Now < Until, "timed out");
                Thread.Sleep(20);
            }
            return R;
        }

        private static Form OpenForm(string Name)
        {
            // Only a visible form counts, so a form that exists but has been hidden is not taken.
            return WaitFor(() => Application.OpenForms.Cast<Form>().FirstOrDefault(F => F.Name == Name && F.Visible));
        }

        private static T Find<T>(Form F, string Name) where T : Control
        {
            // Searches child controls recursively and takes the first match; a name with no match
            // throws IndexOutOfRangeException.
            return (T)F.Controls.Find(Name, true)[0];
        }

        [Fact]
        public void UpdatePluginSettings_AnnouncesSearchTypesAndFlagsFromTheSettingsField()
        {
            // The last pipe-separated part is the settings XML. The two SearchType elements become
            // one comma-joined announcement, and each true flag becomes its own, in the order
            // asserted below.
            Host.Broker.UpdatePluginSettings(PluginHost.PluginName, "user", "secret", CrmUrl,
                "Contoso|DOM|<AppSettings ContactAreaOff='true' ChatCreatesActivity='true' ChatActivityName='new_webchat'><SearchType>account</SearchType><SearchType>lead</SearchType></AppSettings>");

            Assert.Equal(new[] { "@SEARCHLISTTYPES:account,lead", "@CRMNOCONTACTS", "@CRMCHATSAVE" }, Settings());
            frmCRM2011 F = (frmCRM2011)Application.OpenForms["frmCRM2011"];
            // The test expects the given CRM URL with the record-page path appended, keeping
            // {type} and {{crmid}} as placeholders.
            Assert.Equal("http://127.0.0.1:9/main.aspx?etc={type}&id={{crmid}}&pagetype=entityrecord", F.MainURL);
        }

        [Fact]
        public void UpdatePluginSettings_KeepsStoredSettingsOnAnEmptyFieldAndIgnoresBadData()
        {
            // Settings addressed to another plug-in name are expected to produce no announcement.
            Host.Broker.UpdatePluginSettings("OtherPlugin", "user", "secret", CrmUrl, "Contoso|DOM|<AppSettings ContactAreaOff='true' />");
            Assert.Empty(Settings());

            // A field with no third part, or one whose third part is not XML, announces nothing.
            Host.Broker.UpdatePluginSettings(PluginHost.PluginName, "user", "secret", CrmUrl, "Contoso|DOM");
            Assert.Empty(Settings());

            Host.Broker.UpdatePluginSettings(PluginHost.PluginName, "user", "secret", CrmUrl, "Contoso|DOM|not settings");
            Assert.Empty(Settings());

            Host.Broker.UpdatePluginSettings(PluginHost.PluginName, "user", "secret", CrmUrl, "Contoso|DOM|");
            // An empty third part still announces an empty search-type list.
            Assert.Equal(new[] { "@SEARCHLISTTYPES:" }, Settings());
        }

        [Fact]
        public void ShowConfiguration_EditsSearchOptionsThenSavesOrCancelsTheScreen()
        {
            Host.Broker.ShowConfiguration(PluginHost.PluginName);
            Form F = OpenForm("frmCRM2011");
            // Controls belong to the form's UI thread, so every interaction goes through Invoke.
            F.Invoke((Action)(() => Find<Button>(F, "btnSearch").PerformClick()));
            Form S = OpenForm("frmSearchOptions");
            S.Invoke((Action)(() =>
            {
                Find<TextBox>(S, "txtSearchTypes").Text = "Account";
                Find<TextBox>(S, "txtType").Text = "account";
                Find<TextBox>(S, "txtSearchFields").Text = "name, emailaddress1";
                // btnSet records the typed type and search fields as a mapping, and then OK closes
                // the options form.
                Find<Button>(S, "btnSet").PerformClick();
                Find<Button>(S, "btnOK").PerformClick();
            }));
            F.Invoke((Action)(() =>
            {
                Find<CheckBox>(F, "chkNoContact").Checked = true;
                Find<RadioButton>(F, "radCase").Checked = true;
                Find<Button>(F, "btnSave").PerformClick();
            }));

            // Save hides the form rather than closing it. The no-contacts flag is the single
            // announcement because chat activity is off.
            Assert.False(F.Visible);
            Assert.Equal(new[] { "@CRMNOCONTACTS" }, Settings());
            // Single() also asserts that exactly one settings.xml was written under the test's
            // folder.
            string Stored = File.ReadAllText(Directory.GetFiles(DataHome, "settings.xml", SearchOption.AllDirectories).Single());
            Assert.Contains("ContactAreaOff=\"true\" ChatCreatesIncident=\"true\" ChatCreatesActivity=\"false\"", Stored);
            // "name, emailaddress1" is stored as "name,emailaddress1" with the space gone, and the
            // empty headers box is stored as an empty attribute.
            Assert.Contains("<SearchType>account</SearchType><SearchMapping Type=\"account\" ColumnHeaders=\"\" SearchFields=\"name,emailaddress1\"", Stored);

            // Started again, the plug-in shows the stored settings; Cancel drops the edits.
            Host = PluginHost.Start();
            Host.Broker.ShowConfiguration(PluginHost.PluginName);
            F = OpenForm("frmCRM2011");
            F.Invoke((Action)(() =>
            {
                Assert.True(Find<RadioButton>(F, "radCase").Checked);
                Find<CheckBox>(F, "chkNoContact").Checked = false;
                Find<Button>(F, "btnCancel").PerformClick();
            }));
            Assert.False(F.Visible);
            // Read after the form is hidden: Cancel has put the checkbox back to the stored value.
            Assert.True(Find<CheckBox>(F, "chkNoContact").Checked);
        }

        [Fact]
        public void Disconnected_DetachesFromTheBrokerAndEndsTheProgram()
        {
            Host.Broker.Disconnected();

            Assert.True(Host.WaitForExit(TimeSpan.FromSeconds(30)));
            // A SinkCount of zero shows the plug-in detached every handler it had on the broker
            // before exiting.
            Assert.Equal(0, Host.Broker.SinkCount);
        }
    }
}
