// The command line of the Outlook stand-in (see Host): starts Outlook with the add-in, opens a
// draft, calls ribbon callbacks, sends the draft and shows the draft, a mail the add-in opened and
// Sent Items.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using LicenseServer;
using Outlook = Microsoft.Office.Interop.Outlook;

namespace OutlookHost
{
    public static class Program
    {
        private const string Usage = @"OutlookHost.exe [options]
  --addin=PATH            the add-in assembly (default: SelneLix.dll beside the host)
  --outlook-version=V     the version Outlook reports (default: 16.0.0.1234)
  --user=ADDRESS          the address the user sends from (default: user@example.org)
  --latest-version=V      the latest version the licence server stand-in publishes (default: 1.0.0)
  --answer                answer every dialog without a person: accept it (OK, Yes)
  --password=PW           type PW into password fields (implies --answer)
  --reject=TEXT           reject (Cancel, No) the dialogs whose text holds TEXT (implies --answer)
  --input=NAME=VALUE      set the field NAME of a dialog: text, or true/false (implies --answer)
  --click=NAME            click the button NAME of a dialog before answering it (implies --answer)
  --to=, --cc=, --subject=, --html=FILE, --body=TEXT, --attach=FILE   the draft that is opened
  --inline                answer inline in the reading pane instead of opening the draft's window
  --ribbon=CALLBACK[=true|false]   call a ribbon callback (a toggle button's new state)
  --send                  send the draft
  --out=DIR               save the attachments of the draft and of Sent Items into DIR";

        private const string LicenseServerAddress = "https://www.license-server.example/";

        public static int Main(string[] args)
        {
            List<KeyValuePair<string, string>> options = args.Select(a => a.TrimStart('-').Split(new[] { '=' }, 2))
                .Select(p => new KeyValuePair<string, string>(p[0], p.Length > 1 ? p[1] : null)).ToList();
            Func<string, string, string> option = (name, fallback) => options.Where(o => o.Key == name).Select(o => o.Value).DefaultIfEmpty(fallback).Last();
            Func<string, IEnumerable<string>> all = name => options.Where(o => o.Key == name).Select(o => o.Value);
            if (options.Any(o => o.Key == "help"))
            {
                Console.WriteLine(Usage);
                return 0;
            }

            DialogUser user = new DialogUser { Password = option("password", null) };
            user.Reject.AddRange(all("reject"));
            user.Inputs.AddRange(all("input").Select(i => i.Split(new[] { '=' }, 2)).Select(p => new KeyValuePair<string, string>(p[0], p[1])));
            user.Clicks.AddRange(all("click"));
            bool answer = options.Any(o => new[] { "answer", "password", "reject", "input", "click" }.Contains(o.Key));
            if (answer)
                user.Start();
            // Mono's WinForms breaks down when two threads create windows at once. The add-in checks
            // for updates on a thread of its own when it starts, and that check shows its message
            // box there; so, answering for the user, Outlook goes on once that box is answered.
            Action settle = () => { if (answer) user.WaitUntilAnswered(() => LicenseServerStandIn.VersionRequests > 0); };

            LicenseServerStandIn.Register(LicenseServerAddress, option("latest-version", "1.0.0"));
            Host host = new Host(option("outlook-version", "16.0.0.1234"), option("user", "user@example.org"));
            if (!host.Load(option("addin", Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "SelneLix.dll")), settle))
                Environment.Exit(1);

            string outDir = option("out", null);
            Outlook.MailItem draft = null;
            if (options.Any(o => new[] { "to", "cc", "subject", "html", "body", "attach" }.Contains(o.Key)))
            {
                draft = host.Application.CreateItem(Outlook.OlItemType.olMailItem);
                draft.To = option("to", "");
                draft.CC = option("cc", "");
                draft.Subject = option("subject", "");
                if (option("html", null) != null)
                    draft.HTMLBody = File.ReadAllText(option("html", null));
                else
                {
                    draft.BodyFormat = Outlook.OlBodyFormat.olFormatPlain;
                    draft.Body = option("body", "");
                }
                foreach (string file in all("attach"))
                    draft.Attachments.Add(file);
                if (options.Any(o => o.Key == "inline"))
                    host.Application.ActiveExplorer().ActiveInlineResponse = draft;
                else
                    draft.Display(false);
            }

            foreach (string call in all("ribbon"))
            {
                string[] parts = call.Split(new[] { '=' }, 2);
                Console.WriteLine("ribbon " + parts[0] + ": " + host.InvokeRibbon(parts[0], parts.Length > 1 && bool.Parse(parts[1])));
            }

            if (draft != null && options.Any(o => o.Key == "send"))
                draft.Send();
            if (draft != null && !draft.Sent)
                Show("draft", draft, outDir);
            Outlook.MailItem opened = host.Application.ActiveInspector()?.CurrentItem as Outlook.MailItem;
            if (opened != null && opened != draft)
                Show("opened", opened, outDir);
            int index = 0;
            foreach (Outlook.MailItem sent in host.Application.Session.GetDefaultFolder(Outlook.OlDefaultFolders.olFolderSentMail).Items)
                Show("sent" + ++index, sent, outDir);

            host.Shutdown();
            Environment.Exit(0);
            return 0;
        }

        private static void Show(string name, Outlook.MailItem mail, string outDir)
        {
            Outlook.Attachment[] attachments = mail.Attachments.Cast<Outlook.Attachment>().ToArray();
            Console.WriteLine(name + ": subject=" + mail.Subject + " | to=" + mail.To + " | attachments=" + string.Join(", ", attachments.Select(a => a.DisplayName)));
            Console.WriteLine(name + " body: " + mail.HTMLBody.Replace("\r", "").Replace("\n", " "));
            if (outDir == null)
                return;
            DirectoryInfo dir = Directory.CreateDirectory(Path.Combine(outDir, name));
            foreach (Outlook.Attachment attachment in attachments)
                attachment.SaveAsFile(Path.Combine(dir.FullName, attachment.FileName));
        }
    }
}
