// Stand-in for Outlook's mail item with its attachments, recipients and MAPI properties
// (Microsoft.Office.Interop.Outlook): a mail held in memory, whose attachments hold the bytes of
// the files they were added from.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Runtime.InteropServices;
using System.Text.RegularExpressions;

namespace Microsoft.Office.Interop.Outlook
{
    public class MailItem
    {
        private readonly Application application;
        private string body;
        private string htmlBody;

        internal MailItem(Application application)
        {
            this.application = application;
            Attachments = new Attachments();
            PropertyAccessor = new PropertyAccessor();
        }

        public string EntryID { get; private set; }
        public string Subject { get; set; }
        public string To { get; set; }
        public string CC { get; set; }
        public OlBodyFormat BodyFormat { get; set; } = OlBodyFormat.olFormatHTML;
        public object RTFBody { get; set; }
        public OlImportance Importance { get; set; } = OlImportance.olImportanceNormal;
        public bool ReadReceiptRequested { get; set; }
        public string SenderName { get; set; }
        public string SenderEmailAddress { get; set; } = "";
        public string SenderEmailType { get; set; } = "SMTP";
        public AddressEntry Sender { get; set; }
        public Account SendUsingAccount { get; set; }
        public MAPIFolder SaveSentMessageFolder { get; set; }
        public bool Sent { get; set; }
        public DateTime SentOn { get; set; }
        public bool UnRead { get; set; }
        public object Parent { get; internal set; }
        public Attachments Attachments { get; }
        public PropertyAccessor PropertyAccessor { get; }

        /// <summary>Without a plain body of its own, the text of the HTML body.</summary>
        public string Body
        {
            get { return body ?? WebUtility.HtmlDecode(Regex.Replace(htmlBody ?? "", "<[^>]*>", "")); }
            set { body = value; }
        }

        /// <summary>Setting it makes the mail an HTML mail; without one, the plain body as HTML.</summary>
        public string HTMLBody
        {
            get { return htmlBody ?? "<html><body>" + WebUtility.HtmlEncode(body ?? "").Replace("\n", "<br>") + "</body></html>"; }
            set { htmlBody = value; BodyFormat = OlBodyFormat.olFormatHTML; }
        }

        /// <summary>
        /// A new collection built from To and CC on each read, with no Add or index. Outlook's
        /// Recipients is the item's own collection, which can be changed and also holds BCC
        /// recipients.
        /// </summary>
        public Recipients Recipients { get { return new Recipients(To, CC); } }

        public void Save()
        {
            if (EntryID == null)
                EntryID = Guid.NewGuid().ToString("N").ToUpperInvariant();
        }

        /// <summary>Opens the mail in an inspector, which becomes the active one.</summary>
        public void Display(object Modal = null)
        {
            // Modal is ignored, and the only effect is to make this mail the current item. In
            // Outlook, a true Modal keeps the call waiting until the inspector closes.
            application.inspector = new Inspector { CurrentItem = this };
        }

        /// <summary>Raises ItemSend; unless a handler cancels, the mail is sent and filed in its sent folder.</summary>
        public void Send()
        {
            if (application.RaiseItemSend(this))
                return;
            if (application.inspector != null && application.inspector.CurrentItem == this)
                application.inspector = null;
            Save();
            Sent = true;
            SentOn = DateTime.Now;
            SenderEmailAddress = SendUsingAccount?.SmtpAddress ?? "";
            SenderName = SenderEmailAddress;
            Move(SaveSentMessageFolder);
        }

        /// <summary>
        /// Returns nothing and keeps this same object in the new folder, whereas Outlook's Move
        /// returns the moved item.
        /// </summary>
        public void Move(MAPIFolder DestFldr)
        {
            (Parent as MAPIFolder)?.Items.Remove(this);
            DestFldr.Items.Add(this);
        }

        /// <summary>
        /// Only takes the mail out of its folder. Outlook's Delete moves it to Deleted Items unless
        /// it is already there.
        /// </summary>
        public void Delete()
        {
            (Parent as MAPIFolder)?.Items.Remove(this);
        }
    }

    public class Attachments : IEnumerable
    {
        private readonly List<Attachment> list = new List<Attachment>();

        public int Count { get { return list.Count; } }

        /// <summary>1-based, as in Outlook.</summary>
        public Attachment this[int Index] { get { return list[Index - 1]; } }

        public IEnumerator GetEnumerator() { return list.ToArray().GetEnumerator(); }

        /// <summary>Adds a copy of the file Source; DisplayName defaults to its file name.</summary>
        public Attachment Add(object Source, object Type = null, object Position = null, object DisplayName = null)
        {
            // Source must be a file path, and Type and Position are ignored. Outlook also accepts
            // an Outlook item as Source.
            string path = (string)Source;
            Attachment attachment = new Attachment(this, Path.GetFileName(path), File.ReadAllBytes(path));
            if (!string.IsNullOrEmpty(DisplayName as string))
                attachment.DisplayName = (string)DisplayName;
            list.Add(attachment);
            return attachment;
        }

        public void Remove(int Index)
        {
            list.RemoveAt(Index - 1);
        }

        internal int IndexOf(Attachment attachment) { return list.IndexOf(attachment) + 1; }

        internal void Delete(Attachment attachment) { list.Remove(attachment); }
    }

    public class Attachment
    {
        private readonly Attachments owner;
        private readonly byte[] content;

        internal Attachment(Attachments owner, string fileName, byte[] content)
        {
            this.owner = owner;
            this.content = content;
            FileName = fileName;
            DisplayName = fileName;
            PropertyAccessor = new PropertyAccessor();
            // An attachment that is no inline image has an empty content id.
            PropertyAccessor.SetProperty(PropertyAccessor.PR_ATTACH_CONTENT_ID, "");
        }

        public string FileName { get; }
        public string DisplayName { get; set; }
        public int Index { get { return owner.IndexOf(this); } }
        public PropertyAccessor PropertyAccessor { get; }

        public void SaveAsFile(string Path)
        {
            File.WriteAllBytes(Path, content);
        }

        public void Delete()
        {
            owner.Delete(this);
        }
    }

    /// <summary>MAPI properties by their schema name; reading one that was never set fails, as in Outlook.</summary>
    public class PropertyAccessor
    {
        internal const string PR_ATTACH_CONTENT_ID = "http://schemas.microsoft.com/mapi/proptag/0x3712001E";
        internal const string PR_SMTP_ADDRESS = "http://schemas.microsoft.com/mapi/proptag/0x39FE001E";
        private readonly Dictionary<string, object> properties = new Dictionary<string, object>();

        public dynamic GetProperty(string SchemaName)
        {
            object value;
            if (!properties.TryGetValue(SchemaName, out value))
                throw new COMException("The property \"" + SchemaName + "\" is unknown or cannot be found.");
            return value;
        }

        public void SetProperty(string SchemaName, object Value)
        {
            properties[SchemaName] = Value;
        }
    }

    /// <summary>The recipients named in To and CC, separated by semicolons.</summary>
    public class Recipients : IEnumerable
    {
        private readonly List<Recipient> list;

        internal Recipients(string to, string cc)
        {
            list = Split(to).Concat(Split(cc)).ToList();
        }

        private static IEnumerable<Recipient> Split(string addresses)
        {
            return (addresses ?? "").Split(';').Select(a => a.Trim()).Where(a => a.Length > 0)
                .Select(a => new Recipient(a));
        }

        public int Count { get { return list.Count; } }

        public IEnumerator GetEnumerator() { return list.GetEnumerator(); }
    }

    public class Recipient
    {
        internal Recipient(string address)
        {
            Address = address;
            AddressEntry = new AddressEntry(address);
        }

        public string Address { get; }
        public AddressEntry AddressEntry { get; }
    }

    /// <summary>An SMTP address entry.</summary>
    public class AddressEntry
    {
        public AddressEntry(string address)
        {
            Name = address;
            PropertyAccessor = new PropertyAccessor();
            PropertyAccessor.SetProperty(PropertyAccessor.PR_SMTP_ADDRESS, address);
        }

        public string Name { get; }
        /// <summary>
        /// Fixed in this stub. Outlook gives each entry's own type, such as an Exchange user.
        /// </summary>
        public OlAddressEntryUserType AddressEntryUserType { get { return OlAddressEntryUserType.olSmtpAddressEntry; } }
        public PropertyAccessor PropertyAccessor { get; }

        /// <summary>Null: an SMTP address belongs to no Exchange user.</summary>
        public ExchangeUser GetExchangeUser() { return null; }
    }

    public class ExchangeUser
    {
        public string PrimarySmtpAddress { get; set; }
    }

    public class Account
    {
        public string SmtpAddress { get; set; }
    }
}
