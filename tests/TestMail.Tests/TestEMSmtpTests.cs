/*
 * Opens the test form in a temporary working folder and drives it the way a user would: private
 * controls are found by reflection through Get, filled through Set and pressed through Click, and
 * the results are read from labels and from files in that folder. Mail goes to loopback servers, a
 * netDumbster SMTP server or a Pop3Mailbox, and what they receive is parsed with MimeKit.
 * DialogAnswer closes the modal dialogs a button opens and keeps their text. The constructor makes
 * the folder current and Dispose switches back, because the current directory is shared by the
 * whole process.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Text;
using System.Windows.Forms;
using DotNetCom;
using MimeKit;
using netDumbster.smtp;
using Xunit;

namespace TestMail.Tests
{
    /// <summary>
    /// Drives the test form's buttons, in a working folder of its own, against mail servers on loopback.
    /// </summary>
    public class TestEMSmtpTests : IDisposable
    {
        /// <summary>
        /// The current directory before the test, restored in Dispose.
        /// </summary>
        private readonly string home = Environment.CurrentDirectory;
        /// <summary>
        /// A new folder for each test instance, so files from one test never reach another.
        /// </summary>
        private readonly string folder = Path.Combine(Path.GetTempPath(), "TestMail-" + Guid.NewGuid().ToString("N"));
        private readonly TestEMSmtp form;

        public TestEMSmtpTests()
        {
            Directory.CreateDirectory(folder);
            // Relative paths used by the tests and by the form, such as DataTest.xml, resolve
            // inside this folder.
            Environment.CurrentDirectory = folder;
            form = new TestEMSmtp();
            // PerformClick raises Click only if the button can be selected, which needs the form
            // to be visible.
            form.Show();
        }

        public void Dispose()
        {
            // The folder stops being current before it is deleted.
            form.Dispose();
            Environment.CurrentDirectory = home;
            Directory.Delete(folder, true);
        }

        private T Get<T>(string name)
        {
            // Finds a private instance field of the form by name and casts it to T; a wrong name
            // gives a null field and so an exception, and a wrong type fails the cast.
            return (T)typeof(TestEMSmtp).GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(form);
        }

        private void Set(string name, string text)
        {
            Get<Control>(name).Text = text;
        }

        private void Click(string button)
        {
            // PerformClick runs the button's handler at once, so the checks that follow see its
            // results.
            Get<Button>(button).PerformClick();
        }

        /// <summary>
        /// Fills the fields every send test shares; the port is typed as text, as a user would type
        /// it.
        /// </summary>
        private void FillServer(int port)
        {
            Set("tbHost", "127.0.0.1");
            Set("tbPort", port.ToString());
            Set("tbFrom", "sender@mail.example");
            Set("tbFromName", "Émile Sender");
            Set("tbCC", "copy@mail.example");
            Set("tbSujet", "Offre spéciale");
        }

        /// <summary>Under MONO_IOMAP=all a Windows path of the form names folders below the current one: they are made here.</summary>
        private static void WindowsFolder(string path)
        {
            // For example E:\brol\client\PromoMail.html gives E:/brol/client, a folder made below
            // the current one.
            Directory.CreateDirectory(path.Substring(0, path.LastIndexOf('\\')).Replace('\\', '/'));
        }

        private static MimeMessage Parse(SmtpMessage mail)
        {
            // Data is the raw message text the server received, turned back into bytes so MimeKit
            // can parse it.
            return MimeMessage.Load(new MemoryStream(Encoding.UTF8.GetBytes(mail.Data)));
        }

        [Fact]
        public void SendMailsOneToAllAndThenOneByOne()
        {
            // A random loopback port keeps parallel runs apart; the server is disposed when the
            // test ends.
            using (SimpleSmtpServer server = Configuration.Configure().WithAddress(IPAddress.Loopback).WithRandomPort().Build())
            {
                File.WriteAllText("mail.html", "<p>Gabarit du mail</p>");
                File.WriteAllText("report.txt", "report body");
                File.WriteAllText("terms.txt", "terms body");
                // These four bytes encode in base64 as "iVBORw==", the text the per-recipient
                // check expects inside the image's data URI.
                File.WriteAllBytes("logo.png", new byte[] { 137, 80, 78, 71 });
                WindowsFolder(@"E:\brol\client\PromoMail.html");
                // The per-recipient mails are expected to carry the image from this page inlined
                // as a data URI.
                File.WriteAllText(@"E:\brol\client\PromoMail.html", "<p>Promo</p><img src=\"logo.png\">");
                FillServer(server.Configuration.Port);
                // Both addresses in one comma-separated field, for the single mail to all
                // recipients.
                Set("tbTo", "first@mail.example,second@mail.example");
                Set("tbGabarit", Path.Combine(folder, "mail.html"));
                Set("tbAttach01", "report.txt");
                Get<ComboBox>("comboTransferEncoding").SelectedItem = "QuotedPrintable";
                Click("btLoadMail");

                Click("btSend");

                Assert.Equal("Send OK", Get<Control>("lbErr").Text);
                // Single requires that both recipients share exactly one message.
                MimeMessage sent = Parse(server.ReceivedEmail.Single());
                Assert.Equal(new[] { "first@mail.example", "second@mail.example" }, sent.To.Mailboxes.Select(m => m.Address));
                Assert.Equal("copy@mail.example", sent.Cc.Mailboxes.Single().Address);
                Assert.Equal("Émile Sender", sent.From.Mailboxes.Single().Name);
                Assert.Equal("Offre spéciale", sent.Subject);
                Assert.Contains("<p>Gabarit du mail</p>", sent.HtmlBody);
                Assert.Equal(ContentEncoding.QuotedPrintable, ((TextPart)sent.BodyParts.First()).ContentTransferEncoding);
                Assert.StartsWith("mailid=", sent.Headers["X-custom-header"]);
                Assert.Equal("mailer@mailer.example", sent.Headers["InReplyTo"]);
                Assert.Equal("report body", ((TextPart)sent.Attachments.Single()).Text);

                // Clearing lets the next checks count only the mails sent one by one.
                server.ClearReceivedEmail();
                // Semicolons with a trailing one: still exactly two mails are expected, so the
                // empty last entry sends nothing.
                Set("tbTo", "first@mail.example;second@mail.example;");
                Set("tbAttach02", "terms.txt");
                Click("bt_multiByOne");

                // One status line per recipient, each ending in a newline.
                Assert.Equal("first@mail.example Send OK" + Environment.NewLine + "second@mail.example Send OK" + Environment.NewLine, Get<Control>("lbErr").Text);
                List<MimeMessage> mails = server.ReceivedEmail.Select(Parse).ToList();
                // Sorting makes the check independent of the order in which the server received
                // the mails.
                Assert.Equal(new[] { "first@mail.example", "second@mail.example" }, mails.Select(m => m.To.Mailboxes.Single().Address).OrderBy(a => a));
                foreach (MimeMessage mail in mails)
                {
                    Assert.Equal("copy@mail.example", mail.Cc.Mailboxes.Single().Address);
                    Assert.Contains("<img src=\"data:image/png;base64,iVBORw==\">", mail.HtmlBody);
                    // The attachments follow the order of the attachment boxes, first tbAttach01
                    // and then tbAttach02.
                    Assert.Equal(new[] { "report.txt", "terms.txt" }, mail.Attachments.Select(a => a.ContentDisposition.FileName));
                }
            }
        }

        [Fact]
        public void SendReportsAnInvalidPortAndTheComponentError()
        {
            FillServer(0);
            Set("tbTo", "first@mail.example");
            // A port that is not a number is reported before any connection is tried.
            Set("tbPort", "x25");
            Click("btSend");
            Assert.Equal("Invalid Port : x25", Get<Control>("lbErr").Text);

            // On loopback port 1 the send fails, and only the presence of some error text is
            // checked, not its wording.
            Set("tbPort", "1");
            Click("btSend");
            Assert.NotEqual("Send OK", Get<Control>("lbErr").Text);
            Assert.NotEmpty(Get<Control>("lbErr").Text);
        }

        [Fact]
        public void PreviewShowsTheComposedMail()
        {
            // Port 25 is never contacted: the preview only composes the mail.
            FillServer(25);
            Set("tbTo", "first@mail.example");
            Set("tbBody", "<p>Corps</p>");
            File.WriteAllText("report.txt", "report body");
            Set("tbAttach01", "report.txt");
            using (DialogAnswer answer = new DialogAnswer(form, DialogResult.OK))
            {
                Click("btPreview");
                Assert.Equal("Send OK", Get<Control>("lbErr").Text);
                // Single checks that the preview opened exactly one dialog.
                string preview = answer.Texts.Single();
                Assert.Contains("Subject: Offre spéciale", preview);
                Assert.Contains("\"Émile Sender\" <sender@mail.example>", preview);
                Assert.Contains("<p>Corps</p>", preview);

                Click("btPreviewWL");
                Assert.Equal("Send OK", Get<Control>("lbErr").Text);
                preview = answer.Texts.Last();
                Assert.Contains("Attachment: report.txt", preview);
                // These recipients are not filled in by the test, so the preview with list takes
                // them from the form's own data.
                Assert.Contains("Recipient: \"jdoe\" <jdoe@sample.example>", preview);
                Assert.Contains("Recipient: rsmith@sample.example", preview);
            }
            // With Cancel answered, the form reports the cancelled preview both in its label and
            // in a further dialog.
            using (DialogAnswer answer = new DialogAnswer(form, DialogResult.Cancel))
            {
                Click("btPreviewWL");
                Assert.Equal("Preview cancelled", Get<Control>("lbErr").Text);
                Assert.Contains("Preview cancelled", answer.Texts.Last());
            }
        }

        [Fact]
        public void SaveAndReloadTheFields()
        {
            FillServer(2525);
            Set("tbUserLogin", "login");
            Set("tbPassword", "secret");
            Set("tbTo", "first@mail.example");
            Set("tbBody", "<p>Corps</p>");
            Get<CheckBox>("cbUseSSL").Checked = true;
            Click("btSave");
            Assert.True(File.Exists("DataTest.xml"));

            // Clears every saved field, so the reload below must bring each value back from the
            // file.
            foreach (string box in new[] { "tbHost", "tbPort", "tbUserLogin", "tbPassword", "tbSujet", "tbBody", "tbFrom", "tbFromName", "tbTo", "tbCC" }) Set(box, "");
            Get<CheckBox>("cbUseSSL").Checked = false;
            Click("btReload");

            // The expected values line up with the list of boxes one by one.
            Assert.Equal(new[] { "127.0.0.1", "2525", "login", "secret", "Offre spéciale", "<p>Corps</p>", "sender@mail.example", "Émile Sender", "first@mail.example", "copy@mail.example" },
                new[] { "tbHost", "tbPort", "tbUserLogin", "tbPassword", "tbSujet", "tbBody", "tbFrom", "tbFromName", "tbTo", "tbCC" }.Select(box => Get<Control>(box).Text));
            Assert.True(Get<CheckBox>("cbUseSSL").Checked);
        }

        [Fact]
        public void SaveAndTestBouncesReportWhatStopsThem()
        {
            // A folder with the file's name makes writing DataTest.xml fail, which drives Save
            // into its error path.
            Directory.CreateDirectory("DataTest.xml");
            Click("btSave");
            Assert.StartsWith("Serialisation XML Err : ", Get<Control>("lbErr").Text);

            // The bounce check validates the port the same way the send does.
            Set("tbPort", "pop");
            Click("bt_TestBounces");
            Assert.Equal("Invalid Port : pop", Get<Control>("lbErr").Text);
        }

        [Fact]
        public void LoadCfgXmlReadsTheChosenFile()
        {
            FillServer(2525);
            Click("btSave");
            File.Copy("DataTest.xml", "Other.xml");
            Set("tbHost", "smtp.mail.example");
            Click("btSave");
            // The file dialog takes the file name typed into it only through its Open button.
            using (Timer open = new Timer { Interval = 50 })
            {
                // The forms timer ticks on the UI thread, inside the file dialog's modal loop,
                // while Click is still waiting.
                open.Tick += (sender, e) =>
                {
                    // ToList takes a copy, because pressing Open closes the dialog and changes the
                    // list of open forms.
                    foreach (Form dialog in Application.OpenForms.Cast<Form>().Where(f => f != form && f.Visible).ToList())
                    {
                        Descendants(dialog).OfType<ComboBox>().First(box => box.Text == "DataTest.xml").Text = "Other.xml";
                        Descendants(dialog).OfType<Button>().First(b => b.Text == "Open").PerformClick();
                    }
                };
                open.Start();
                // Returns only after the file dialog has closed.
                Click("btLoadCfgXml");
            }
            Assert.Equal("127.0.0.1", Get<Control>("tbHost").Text);
        }

        private static IEnumerable<Control> Descendants(Control control)
        {
            // Depth first: each child comes before its own children, followed by its next sibling.
            return control.Controls.Cast<Control>().SelectMany(child => new[] { child }.Concat(Descendants(child)));
        }

        [Fact]
        public void SelectFromAndSaveIntoTheMailDatabase()
        {
            // Both databases share one folder, so the single WindowsFolder call below makes it for
            // both.
            string selectDb = @"Z:\develop\DotNet\Studio\DLL\Test_DotNetCom\Test_DotNetCom\bin\Debug\email.mdb";
            string saveDb = @"Z:\develop\DotNet\Studio\DLL\Test_DotNetCom\Test_DotNetCom\bin\Debug\emails.mdb";
            string err = "";
            WindowsFolder(selectDb);
            // Seeds the select database through the component directly, with its connection string
            // pointing at the file.
            Assert.True(new EMSmtp { CncEmailsAdress = "Data Source=" + selectDb }.SaveEmailInDB("rsmith@sample.example;", ref err));

            using (DialogAnswer answer = new DialogAnswer(form, DialogResult.OK))
            {
                Click("btSelectDB");
                // The list holds the seeded address plus one the form itself adds.
                Assert.Contains("jane.roe@mail.example;rsmith@sample.example;", answer.Texts.Single());
                Click("btSaveInDB");
                Assert.Contains("Save OK", answer.Texts.Last());
            }
            Assert.Contains("jane.roe@mail.example", File.ReadAllText(selectDb));
            Assert.Contains("jane.roe@mail.example", File.ReadAllText(saveDb));
            // Reads the database files as plain text, enough to find or miss an address.
            Assert.DoesNotContain("jdoe", File.ReadAllText(selectDb));
        }

        [Fact]
        public void VersionShowsTheComponentAssembly()
        {
            Click("btVersion");
            // The version text lists the component assembly's fields, each line ending in CRLF.
            Assert.Contains("Name : DotNetCom" + "\r\n", Get<Control>("tbBody").Text);
            Assert.Contains("CodeBase : file:", Get<Control>("tbBody").Text);
        }

        [Fact]
        public void TestBouncesListsTheBouncesOfTheMailbox()
        {
            MimeMessage returned = new MimeMessage();
            returned.Headers.Add("X-custom-header", "mailid=4567=30/09/2019 16:34:15");
            returned.Subject = "Promo";
            // Only this bounce carries the custom header of a tracked mail; the other bounce and
            // the plain mail must not count.
            MimeMessage bounce = Bounce(returned);
            MimeMessage otherBounce = Bounce(new MimeMessage { Subject = "Other" });
            MimeMessage mail = new MimeMessage { Subject = "Hello", Body = new TextPart("plain") { Text = "Hello" } };

            using (Pop3Mailbox mailbox = new Pop3Mailbox("bounces", "secret", mail, bounce, otherBounce))
            {
                Set("tbHost", "127.0.0.1");
                Set("tbPort", mailbox.Port.ToString());
                Set("tbUserLogin", "bounces");
                Set("tbPassword", "secret");
                Get<CheckBox>("cbDeleteBounceMsg").Checked = true;
                Click("bt_TestBounces");

                // One bounce counted out of the mailbox's three messages.
                Assert.Equal("Bounces Record Count : 1 / 3 Messages.", Get<Control>("lbBounceCount").Text);
                Assert.Equal("mailid=4567=30/09/2019 16:34:15 => MessageID : " + bounce.MessageId + Environment.NewLine, Get<Control>("lbErr").Text);
                // The counted bounce is second in the mailbox, and DELE numbers start at 1, so
                // only 2 is deleted.
                Assert.Equal(new[] { 2 }, mailbox.Deleted);
                // The bounce list is written to bounces.xml in the working folder.
                Assert.Contains(bounce.MessageId, File.ReadAllText("bounces.xml"));
            }
        }

        private static MimeMessage Bounce(MimeMessage returned)
        {
            // A multipart/report delivery-status mail: a text part, a status part and the returned
            // mail embedded as a message part.
            return new MimeMessage
            {
                Subject = "Undelivered Mail Returned to Sender",
                Body = new MultipartReport("delivery-status") { new TextPart("plain") { Text = "Delivery failed" }, new MessageDeliveryStatus(), new MessagePart { Message = returned } }
            };
        }
    }

    /// <summary>
    /// Answers each dialog that opens over the form with the given result, keeping the text it showed.
    /// </summary>
    sealed class DialogAnswer : IDisposable
    {
        /// <summary>
        /// A forms timer ticks on the UI thread's message loop, so it also fires while a modal
        /// dialog is open.
        /// </summary>
        private readonly Timer timer = new Timer { Interval = 50 };
        public readonly List<string> Texts = new List<string>();

        public DialogAnswer(Form main, DialogResult result)
        {
            timer.Tick += (sender, e) =>
            {
                // Every visible form besides the main one counts as a dialog; ToList copies the
                // list before any dialog closes.
                foreach (Form dialog in Application.OpenForms.Cast<Form>().Where(f => f != main && f.Visible).ToList())
                {
                    // The text is recorded before the dialog closes.
                    Texts.Add(Describe(dialog));
                    // Setting DialogResult on a form shown modally closes it with that result.
                    dialog.DialogResult = result;
                }
            };
            timer.Start();
        }

        // The texts of the dialog's controls and fields (a message box paints its text from a field).
        private static string Describe(Control control)
        {
            // Only the control's string fields are read, by reflection, since a message box keeps
            // its text there rather than in a child control.
            IEnumerable<string> fields = control.GetType().GetFields(BindingFlags.NonPublic | BindingFlags.Instance)
                .Where(field => field.FieldType == typeof(string)).Select(field => (string)field.GetValue(control));
            // The control's own Text comes first, then its string fields, then each child
            // described the same way, all joined by newlines; null fields join as empty text.
            return string.Join("\n", new[] { control.Text }.Concat(fields).Concat(control.Controls.Cast<Control>().Select(Describe)));
        }

        public void Dispose()
        {
            // Stops the timer, so dialogs opened after this are no longer answered.
            timer.Dispose();
        }
    }
}
