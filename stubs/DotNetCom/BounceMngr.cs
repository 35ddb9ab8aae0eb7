// Stand-in for the DotNetCom e-mail component's BounceMngr: reads the bounce mailbox over POP3 with
// MailKit, lists the delivery-status reports found there and keeps them in the bounce buffer database.
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using MailKit.Net.Pop3;
using MailKit.Security;
using MimeKit;

namespace DotNetCom
{
    public class BounceMngr
    {
        public BounceConfig Config = new BounceConfig();
        public BounceRecords Bounces = new BounceRecords();
        public string BounceBufferCnc, ErrMessage;

        // Number of messages in the mailbox, or -1 with ErrMessage set.
        public int CountAll()
        {
            try
            {
                using (Pop3Client client = Connect())
                {
                    int count = client.Count;
                    client.Disconnect(true);
                    return count;
                }
            }
            catch (Exception e)
            {
                ErrMessage = e.Message;
                return -1;
            }
        }

        // Reads the messages from position skip on (at most max of them, all when max is 0) and keeps the
        // bounces; a key other than empty or "*" keeps only those whose returned mail has that header.
        public bool Recup(string key, int skip, int max, bool delete)
        {
            bool all = string.IsNullOrEmpty(key) || key == "*";
            Bounces = new BounceRecords();
            try
            {
                using (Pop3Client client = Connect())
                {
                    int end = max > 0 ? Math.Min(client.Count, skip + max) : client.Count;
                    for (int i = skip; i < end; i++)
                    {
                        MimeMessage message = client.GetMessage(i);
                        MultipartReport report = message.Body as MultipartReport;
                        if (report == null || !string.Equals(report.ReportType, "delivery-status", StringComparison.OrdinalIgnoreCase)) continue;
                        MimeMessage returned = report.OfType<MessagePart>().Select(part => part.Message).FirstOrDefault();
                        string header = all || returned == null ? null : returned.Headers[key];
                        if (!all && header == null) continue;
                        Bounces.Rows.Add(new[] { message.Subject, message.MessageId, header });
                        if (delete) client.DeleteMessage(i);
                    }
                    client.Disconnect(true);
                }
                if (!string.IsNullOrEmpty(BounceBufferCnc))
                {
                    DataTable buffer = FileDb.Open(BounceBufferCnc, "Bounces", "Subject", "MessageID", "CustomHeader");
                    foreach (string[] row in Bounces.Rows) buffer.Rows.Add(row);
                    FileDb.Save(buffer, BounceBufferCnc);
                }
                return true;
            }
            catch (Exception e)
            {
                ErrMessage = e.Message;
                return false;
            }
        }

        private Pop3Client Connect()
        {
            Pop3Client client = new Pop3Client();
            client.Connect(Config.Host, Config.Port, Config.UseSSL ? SecureSocketOptions.SslOnConnect : SecureSocketOptions.StartTlsWhenAvailable);
            client.Authenticate(Config.UserName, Config.Password);
            return client;
        }
    }

    public class BounceConfig
    {
        public string Host, UserName, Password;
        public bool UseSSL;
        public int Port;
    }

    // Cursor over the bounces that Recup kept: Subject, MessageID and CustomHeader of the current one.
    public class BounceRecords
    {
        internal readonly List<string[]> Rows = new List<string[]>();
        private int position;

        public int RecordCount { get { return Rows.Count; } }
        public bool EOF { get { return position >= Rows.Count; } }
        public string Subject { get { return Rows[position][0]; } }
        public string MessageID { get { return Rows[position][1]; } }
        public string CustomHeader { get { return Rows[position][2]; } }

        public void MoveNext()
        {
            position++;
        }
    }
}
