// Stand-in for the Outlook Redemption library (Redemption namespace, native redemption.dll loaded
// by RedemptionLoader): a session over the MAPI session that Outlook shares, and the messages and
// folders it opens. It works on the mail items and folders of the Outlook stand-in
// (stubs/OutlookInterop) that hands its session out as MAPIOBJECT.
using System.Linq;
using Outlook = Microsoft.Office.Interop.Outlook;

namespace Redemption
{
    public static class RedemptionLoader
    {
        /// <summary>Where the native library lies; no native library is loaded here.</summary>
        public static string DllLocation64Bit { get; set; }
        public static string DllLocation32Bit { get; set; }

        public static RDOSession new_RDOSession()
        {
            return new RDOSession();
        }
    }

    public class RDOSession
    {
        private Outlook.NameSpace session;

        /// <summary>The MAPI session to share: Outlook's Session.MAPIOBJECT.</summary>
        public object MAPIOBJECT
        {
            get { return session; }
            set { session = (Outlook.NameSpace)value; }
        }

        /// <summary>The message with this entry id in any folder of the session.</summary>
        public RDOMail GetMessageFromID(string EntryIDItem)
        {
            Outlook.MailItem mail = session.Folders.SelectMany(f => f.Items.Cast<Outlook.MailItem>()).FirstOrDefault(m => m.EntryID == EntryIDItem);
            if (mail == null)
                throw new System.Runtime.InteropServices.COMException("The message " + EntryIDItem + " was not found.");
            return new RDOMail(mail);
        }

        public RDOMail GetRDOObjectFromOutlookObject(object OutlookObject)
        {
            return new RDOMail((Outlook.MailItem)OutlookObject);
        }
    }

    public class RDOMail
    {
        private readonly Outlook.MailItem mail;

        internal RDOMail(Outlook.MailItem mail) { this.mail = mail; }

        public string Subject { get { return mail.Subject; } set { mail.Subject = value; } }
        public bool Sent { get { return mail.Sent; } set { mail.Sent = value; } }
        public System.DateTime SentOn { get { return mail.SentOn; } set { mail.SentOn = value; } }
        public string SenderName { get { return mail.SenderName; } set { mail.SenderName = value; } }
        public object Sender { get { return mail.SenderEmailAddress; } set { mail.SenderEmailAddress = (string)value; } }
        public object Parent { get { return mail.Parent == null ? null : new RDOFolder((Outlook.MAPIFolder)mail.Parent); } }

        /// <summary>The recipients as To and CC lines; assigning copies them.</summary>
        public object Recipients
        {
            get { return new[] { mail.To, mail.CC }; }
            set { string[] lines = (string[])value; mail.To = lines[0]; mail.CC = lines[1]; }
        }

        public void MarkRead(bool SuppressReceipt) { mail.UnRead = false; }
        public void Save() { mail.Save(); }
        public void Move(RDOFolder DestFolder) { mail.Move(DestFolder.Folder); }
        public void Delete() { mail.Delete(); }
    }

    public class RDOFolder
    {
        internal RDOFolder(Outlook.MAPIFolder folder) { Folder = folder; }

        internal Outlook.MAPIFolder Folder { get; }
    }
}
