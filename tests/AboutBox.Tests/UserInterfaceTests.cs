/*
 * Runs the DTM host's user-interface command in this process and checks its exit code and what it
 * writes. Every test goes through Open. Open registers the module on a new FrameHost whose output
 * goes to a string, puts the command name ahead of the arguments, and returns both the exit code
 * and the text. The about-box tests write an info document to a temporary file, pass it as
 * --info=path, delete the file, and then look for fragments of the XML in the output. Exit code 0
 * marks success, and 1 marks a layout name or info file that was refused.
 */
using System.IO;
using DtmHost;
using Xunit;

// The user interfaces are windows of one process; they open one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace AboutBox.Tests
{
    /// <summary>
    /// The DTM's user interface as the host program opens it, under Xvfb.
    /// </summary>
    public class UserInterfaceTests
    {
        /// <summary>
        /// The tests build variants of this template with string Replace, so the gateway name,
        /// tg.xml, the package display name and the PackageVersion element must stay in it exactly
        /// as written. Its attributes use single quotes while the expected output uses double
        /// quotes, so the assertions check the document as the program writes it back out.
        /// </summary>
        private const string InfoFile =
            "<AboutBoxInfo xmlns='urn:test'>" +
            "<DeviceTypeInformation><Name>Test gateway</Name><ProductFamily>Gateways</ProductFamily><ProductRoot>TG</ProductRoot>" +
            "<ProductProtocol>EtherNet/IP</ProductProtocol><ProductFirmware>2.0</ProductFirmware><DeviceTypeVersion>9.8.7.6</DeviceTypeVersion><BuildDate>2020-01-02</BuildDate></DeviceTypeInformation>" +
            "<DeviceTypeProject><File name='tg.xml'><MD5>0123</MD5></File></DeviceTypeProject>" +
            "<Package name='Test.Package'><PackageVersion>5.4</PackageVersion><PackageDisplayName>Test package</PackageDisplayName></Package>" +
            "</AboutBoxInfo>";

        /// <summary>
        /// Each call builds a new host and a new module. Everything the host wrote is returned
        /// through shown.
        /// </summary>
        private static int Open(out string shown, params string[] args)
        {
            StringWriter output = new StringWriter();
            FrameHost host = new FrameHost(output);
            new UserInterfaceModule().Register(host);
            // The command name comes first, so Open(out s, "x") runs { "userinterface", "x" }.
            // With no arguments, only the command name runs.
            string[] command = new string[args.Length + 1];
            command[0] = "userinterface";
            args.CopyTo(command, 1);
            int exitCode = host.Run(command);
            shown = output.ToString();
            return exitCode;
        }

        private static string WriteInfoFile(string content)
        {
            string file = Path.GetTempFileName();
            File.WriteAllText(file, content);
            return file;
        }

        [Fact]
        public void User_interface_starts_with_the_identification_area_of_the_dtm_settings()
        {
            string shown;
            Assert.Equal(0, Open(out shown));
            Assert.Contains("IdentificationArea: OfflineIdentificationAreaMenu (OFFLINE)", shown);
        }

        [Fact]
        public void Builder_serves_the_custom_module_layout_in_any_casing_and_leaves_other_names_to_its_base()
        {
            string shown;
            // "customMODULE" is served despite its casing and exits with 0. "Standard" is not
            // served: the run exits with 1, and the message names the layout.
            Assert.Equal(0, Open(out shown, "customMODULE"));
            Assert.Contains("AboutBoxInfo: <AboutBoxInfo>", shown);
            Assert.Equal(1, Open(out shown, "Standard"));
            Assert.Contains("No user-interface layout \"Standard\"", shown);
        }

        [Fact]
        public void About_box_shows_product_version_and_packages_of_the_info_file()
        {
            string file = WriteInfoFile(InfoFile);
            string shown;
            Assert.Equal(0, Open(out shown, "--info=" + file));
            File.Delete(file);
            Assert.Contains("<Name>Test gateway</Name>", shown);
            Assert.Contains("<DeviceTypeVersion>9.8.7.6</DeviceTypeVersion>", shown);
            Assert.Contains("<File name=\"tg.xml\">", shown);
            Assert.Contains("<Package name=\"Test.Package\">", shown);
            Assert.Contains("<PackageDisplayName>Test package</PackageDisplayName>", shown);
        }

        [Fact]
        public void About_box_shows_names_with_markup_characters_as_the_info_file_holds_them()
        {
            // The file holds the escapes &amp;, &lt; and &gt;. The output must show each one
            // escaped exactly once, neither decoded nor escaped a second time.
            string file = WriteInfoFile(InfoFile.Replace("Test gateway", "Test &amp; gateway").Replace("tg.xml", "tg&amp;co.xml")
                .Replace("Test package", "Tools &lt;&amp;&gt; drivers"));
            string shown;
            Assert.Equal(0, Open(out shown, "--info=" + file));
            File.Delete(file);
            Assert.Contains("<Name>Test &amp; gateway</Name>", shown);
            Assert.Contains("<File name=\"tg&amp;co.xml\">", shown);
            Assert.Contains("<PackageDisplayName>Tools &lt;&amp;&gt; drivers</PackageDisplayName>", shown);
        }

        [Fact]
        public void About_box_refuses_an_info_file_that_lacks_a_required_element()
        {
            // Removing only PackageVersion leaves the document otherwise intact. The run must
            // still exit with 1 and print the exception's type name.
            string file = WriteInfoFile(InfoFile.Replace("<PackageVersion>5.4</PackageVersion>", ""));
            string shown;
            Assert.Equal(1, Open(out shown, "--info=" + file));
            File.Delete(file);
            Assert.Contains("ContractViolationException", shown);
        }
    }
}
