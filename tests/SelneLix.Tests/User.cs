using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Xunit;

namespace SelneLix.Tests
{
    /// <summary>
    /// A user of the add-in with a home folder of its own (registry, application data, temp
    /// folder), in which each Run starts Outlook's stand-in with the add-in as a new process.
    /// </summary>
    public sealed class User : IDisposable
    {
        /// <summary>Why the tests that need a PdfDocument are skipped: the library's PDF names are hidden strings whose text is not in the repository.</summary>
        public const string PdfDocumentBlocked = "DradaVexPdf cannot create a PdfDocument: its PDF names are empty hidden strings, which PdfDictionary refuses as keys";
        public readonly string Home = Path.Combine(Path.GetTempPath(), "selnelix-tests", Guid.NewGuid().ToString("N"));
        public int ExitCode;

        public User()
        {
            Directory.CreateDirectory(Path.Combine(Home, "tmp"));
        }

        public string Out { get { return Path.Combine(Home, "out"); } }

        public string AppData { get { return Path.Combine(Home, ".config", "Belnozo", "RenviVel"); } }

        public static string Data(string name)
        {
            return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, name);
        }

        public string File(string name, string content)
        {
            string path = Path.Combine(Home, name);
            System.IO.File.WriteAllText(path, content);
            return path;
        }

        /// <summary>The add-in's registry key, which Mono keeps as a file in the home folder.</summary>
        private string RegistryFile
        {
            get { return Path.Combine(Home, ".mono", "registry", "CurrentUser", "software", "belnozo gmbh", "renvivel", "values.xml"); }
        }

        public string Setting(string name)
        {
            if (!System.IO.File.Exists(RegistryFile))
                return null;
            return XDocument.Load(RegistryFile).Root.Elements("value").Where(v => (string)v.Attribute("name") == name).Select(v => v.Value).FirstOrDefault();
        }

        public void Setting(string name, object value)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(RegistryFile));
            XDocument values = System.IO.File.Exists(RegistryFile) ? XDocument.Load(RegistryFile) : new XDocument(new XElement("values"));
            values.Root.Elements("value").Where(v => (string)v.Attribute("name") == name).Remove();
            values.Root.Add(new XElement("value", new XAttribute("name", name), new XAttribute("type", "string"), value.ToString()));
            values.Save(RegistryFile);
        }

        /// <summary>Runs Outlook's stand-in with these options and gives its output.</summary>
        public string Run(params string[] options)
        {
            ProcessStartInfo start = new ProcessStartInfo("mono", "OutlookHost.exe " + string.Join(" ", options.Select(o => "\"" + o + "\"")))
            {
                WorkingDirectory = AppDomain.CurrentDomain.BaseDirectory,
                UseShellExecute = false,
                RedirectStandardOutput = true,
                RedirectStandardError = true
            };
            start.EnvironmentVariables["HOME"] = Home;
            start.EnvironmentVariables["TMPDIR"] = Path.Combine(Home, "tmp");
            start.EnvironmentVariables["MONO_IOMAP"] = "all";
            using (Process process = Process.Start(start))
            {
                var output = process.StandardOutput.ReadToEndAsync();
                var error = process.StandardError.ReadToEndAsync();
                bool ended = process.WaitForExit(120000);
                if (!ended)
                    process.Kill();
                Assert.True(ended, "Outlook did not end:\n" + output.Result);
                ExitCode = process.ExitCode;
                return output.Result + error.Result;
            }
        }

        public void Dispose()
        {
            Directory.Delete(Home, true);
        }
    }
}
