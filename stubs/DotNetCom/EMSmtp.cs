// Stand-in for the DotNetCom e-mail component's EMSmtp: composes the mail with MimeKit, sends it over
// SMTP with MailKit, previews it in a dialog and keeps e-mail addresses in a local file database.
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using MailKit.Net.Smtp;
using MailKit.Security;
using MimeKit;
using MimeKit.Text;

namespace DotNetCom
{
    public class EMSmtp
    {
        // Index order of the TransferEncoding value: Base64, EightBit, QuotedPrintable, SevenBit; others leave the default.
        private static readonly ContentEncoding[] TransferEncodings = { ContentEncoding.Base64, ContentEncoding.EightBit, ContentEncoding.QuotedPrintable, ContentEncoding.SevenBit };

        public string CncEmailsAdress, Host, From, FromName, UserLogin, Password, StrAttachments, DebugEmailDirectory, StrNameEncoding, NotificationEmail;
        public int Port, TimeOut, TransferEncoding;
        public bool SaveMailOnFile;
        public string[] ListAttachments;
        private readonly List<KeyValuePair<string, string>> customHeaders = new List<KeyValuePair<string, string>>();

        public void AddCustomHeader(string name, string value)
        {
            customHeaders.Add(new KeyValuePair<string, string>(name, value));
        }

        public string SendMail(string to, string from, string cc, string subject, string body, ref string[] attachments, string separator, ref string err, string fromName)
        {
            try
            {
                MimeMessage message = Compose(to, from, cc, subject, body, attachments, separator, fromName);
                if (SaveMailOnFile)
                {
                    message.WriteTo(Path.Combine(DebugEmailDirectory ?? "", message.MessageId + ".eml"));
                }
                using (SmtpClient client = new SmtpClient())
                {
                    if (TimeOut > 0) client.Timeout = TimeOut;
                    client.Connect(Host, Port, SecureSocketOptions.Auto);
                    if (!string.IsNullOrEmpty(UserLogin) && client.Capabilities.HasFlag(SmtpCapabilities.Authentication))
                    {
                        client.Authenticate(UserLogin, Password);
                    }
                    client.Send(message);
                    client.Disconnect(true);
                }
                return "OK";
            }
            catch (Exception e)
            {
                err = e.Message;
                return "KO";
            }
        }

        public string SendMail(string to, string from, string cc, string subject, string body, ref string err, string fromName)
        {
            string[] attachments = null;
            return SendMail(to, from, cc, subject, body, ref attachments, ",", ref err, fromName);
        }

        public string ShowPreview(ref string to, ref string from, ref string cc, ref string subject, ref string body, ref string err, ref string fromName)
        {
            return ShowPreview2(ref to, ref from, ref cc, ref subject, ref body, ref err, ref fromName, null, null);
        }

        // Shows the composed message; listEmails adds its recipients, each "address|label" shown with its label.
        public string ShowPreview2(ref string to, ref string from, ref string cc, ref string subject, ref string body, ref string err, ref string fromName, string listEmails, string listRefQuery)
        {
            try
            {
                MimeMessage message = Compose(to, from, cc, subject, body, null, ",", fromName);
                StringBuilder text = new StringBuilder();
                text.AppendLine("From: " + message.From).AppendLine("To: " + message.To).AppendLine("Cc: " + message.Cc).AppendLine("Subject: " + message.Subject);
                foreach (MimePart attachment in message.Attachments.OfType<MimePart>())
                {
                    text.AppendLine("Attachment: " + attachment.FileName);
                }
                foreach (InternetAddress recipient in Addresses(listEmails, ";", NameEncoding()))
                {
                    text.AppendLine("Recipient: " + recipient);
                }
                text.AppendLine().Append(message.HtmlBody);
                if (Preview(text.ToString()))
                {
                    return "OK";
                }
                err = "Preview cancelled";
            }
            catch (Exception e)
            {
                err = e.Message;
            }
            return "KO";
        }

        // Keeps, in messages, each address of the list ("address|label;...") that the database holds.
        public bool SelectEmail(string list, ref string messages, ref string err)
        {
            try
            {
                DataTable emails = FileDb.Open(CncEmailsAdress, "Emails", "Email");
                foreach (InternetAddress address in Addresses(list, ";", Encoding.UTF8))
                {
                    string email = ((MailboxAddress)address).Address;
                    if (Holds(emails, email)) messages += email + ";";
                }
                return true;
            }
            catch (Exception e)
            {
                err = e.Message;
                return false;
            }
        }

        // Adds each address of messages ("address;...") that the database does not hold yet.
        public bool SaveEmailInDB(string messages, ref string err)
        {
            try
            {
                DataTable emails = FileDb.Open(CncEmailsAdress, "Emails", "Email");
                foreach (InternetAddress address in Addresses(messages, ";", Encoding.UTF8))
                {
                    string email = ((MailboxAddress)address).Address;
                    if (!Holds(emails, email)) emails.Rows.Add(email);
                }
                FileDb.Save(emails, CncEmailsAdress);
                return true;
            }
            catch (Exception e)
            {
                err = e.Message;
                return false;
            }
        }

        private static bool Holds(DataTable emails, string email)
        {
            return emails.Rows.Cast<DataRow>().Any(row => string.Equals((string)row["Email"], email, StringComparison.OrdinalIgnoreCase));
        }

        // Puts each local image of the HTML into its img tag as a data URI.
        public bool ConvertToEmbeddedImg(ref string html)
        {
            try
            {
                html = Regex.Replace(html, "(<img[^>]*\\ssrc\\s*=\\s*[\"'])([^\"']+)", m => File.Exists(m.Groups[2].Value)
                    ? m.Groups[1].Value + "data:" + MimeTypes.GetMimeType(m.Groups[2].Value) + ";base64," + Convert.ToBase64String(File.ReadAllBytes(m.Groups[2].Value))
                    : m.Value, RegexOptions.IgnoreCase);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        private MimeMessage Compose(string to, string from, string cc, string subject, string body, string[] attachments, string separator, string fromName)
        {
            Encoding encoding = NameEncoding();
            MimeMessage message = new MimeMessage();
            message.From.Add(new MailboxAddress(encoding, fromName, from));
            message.To.AddRange(Addresses(to, separator, encoding));
            message.Cc.AddRange(Addresses(cc, separator, encoding));
            message.Headers.Replace(HeaderId.Subject, encoding, subject ?? "");
            foreach (KeyValuePair<string, string> header in customHeaders)
            {
                message.Headers.Add(header.Key, header.Value);
            }
            if (!string.IsNullOrEmpty(NotificationEmail))
            {
                message.Headers.Replace("Disposition-Notification-To", NotificationEmail);
            }
            TextPart html = new TextPart(TextFormat.Html) { Text = body ?? "" };
            html.ContentTransferEncoding = TransferEncoding >= 0 && TransferEncoding < TransferEncodings.Length ? TransferEncodings[TransferEncoding] : ContentEncoding.Default;
            List<string> files = (attachments ?? new string[0]).Concat((StrAttachments ?? "").Split(';')).Concat(ListAttachments ?? new string[0])
                .Where(file => !string.IsNullOrEmpty(file)).ToList();
            if (files.Count == 0)
            {
                message.Body = html;
                return message;
            }
            Multipart mixed = new Multipart("mixed") { html };
            foreach (string file in files)
            {
                mixed.Add(new MimePart(MimeTypes.GetMimeType(file))
                {
                    Content = new MimeContent(new MemoryStream(File.ReadAllBytes(file))),
                    ContentDisposition = new ContentDisposition(ContentDisposition.Attachment),
                    ContentTransferEncoding = ContentEncoding.Base64,
                    ContentId = MimeKit.Utils.MimeUtils.GenerateMessageId(),
                    FileName = Path.GetFileName(file)
                });
            }
            message.Body = mixed;
            return message;
        }

        // The encoding of names and subject, by the name of its Encoding property (ASCII, Unicode, UTF8, UTF7, UTF32).
        private Encoding NameEncoding()
        {
            PropertyInfo property = string.IsNullOrEmpty(StrNameEncoding) ? null
                : typeof(Encoding).GetProperty(StrNameEncoding, BindingFlags.Public | BindingFlags.Static | BindingFlags.IgnoreCase);
            return property == null ? Encoding.UTF8 : (Encoding)property.GetValue(null, null);
        }

        // Entries are split on the separator or ';'; an entry "address|label" gives the label as name.
        private static IEnumerable<InternetAddress> Addresses(string list, string separator, Encoding encoding)
        {
            foreach (string entry in (list ?? "").Split((separator + ";").ToCharArray(), StringSplitOptions.RemoveEmptyEntries))
            {
                string[] parts = entry.Trim().Split('|');
                yield return new MailboxAddress(encoding, parts.Length > 1 ? parts[1] : "", parts[0]);
            }
        }

        private static bool Preview(string text)
        {
            using (Form preview = new Form { Text = "Preview", Width = 600, Height = 500, StartPosition = FormStartPosition.CenterScreen })
            {
                Button ok = new Button { Text = "OK", DialogResult = DialogResult.OK, Dock = DockStyle.Bottom };
                Button cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel, Dock = DockStyle.Bottom };
                preview.Controls.AddRange(new Control[] { new TextBox { Multiline = true, ReadOnly = true, ScrollBars = ScrollBars.Both, Dock = DockStyle.Fill, Text = text }, ok, cancel });
                preview.AcceptButton = ok;
                preview.CancelButton = cancel;
                return preview.ShowDialog() == DialogResult.OK;
            }
        }
    }
}
