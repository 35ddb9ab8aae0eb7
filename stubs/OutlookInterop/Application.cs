// Stand-in for the Outlook object model (Microsoft.Office.Interop.Outlook): the application with
// its session, windows and folders. Outlook itself does not run here; this keeps mail items in
// memory and raises the events that Outlook raises (Startup, ItemSend, Items.ItemAdd). Members
// that Outlook's embedded interop types hand out as dynamic are dynamic here too.
using System;
using System.Collections;
using System.Collections.Generic;

namespace Microsoft.Office.Interop.Outlook
{
    public delegate void ApplicationEvents_11_ItemSendEventHandler(object Item, ref bool Cancel);
    public delegate void ApplicationEvents_11_StartupEventHandler();
    public delegate void ItemsEvents_ItemAddEventHandler(object Item);

    public enum OlItemType { olMailItem }
    public enum OlDefaultFolders { olFolderSentMail }
    public enum OlBodyFormat { olFormatPlain, olFormatHTML, olFormatRichText }
    public enum OlAttachmentType { olEmbeddeditem }
    public enum OlImportance { olImportanceNormal }
    public enum OlAddressEntryUserType
    {
        olExchangeUserAddressEntry, olExchangeDistributionListAddressEntry, olExchangeRemoteUserAddressEntry,
        olOutlookDistributionListAddressEntry, olSmtpAddressEntry
    }

    public class Application
    {
        public string Version { get; }
        public NameSpace Session { get; }
        internal Inspector inspector;
        private readonly Explorer explorer = new Explorer();
        private readonly string userAddress;

        public event ApplicationEvents_11_ItemSendEventHandler ItemSend;
        public event ApplicationEvents_11_StartupEventHandler Startup;

        /// <summary>An Outlook of the given version whose one account sends as userAddress.</summary>
        public Application(string version, string userAddress)
        {
            Version = version;
            this.userAddress = userAddress;
            Session = new NameSpace();
        }

        public Inspector ActiveInspector() { return inspector; }

        public Explorer ActiveExplorer() { return explorer; }

        public dynamic CreateItem(OlItemType ItemType)
        {
            return new MailItem(this)
            {
                SendUsingAccount = new Account { SmtpAddress = userAddress },
                SaveSentMessageFolder = Session.GetDefaultFolder(OlDefaultFolders.olFolderSentMail)
            };
        }

        public void Quit()
        {
            Environment.Exit(0);
        }

        /// <summary>Outlook has started: raises Startup.</summary>
        public void Start()
        {
            Startup?.Invoke();
        }

        /// <summary>Raises ItemSend as Outlook does before a mail goes out; true when a handler cancelled.</summary>
        internal bool RaiseItemSend(object item)
        {
            bool cancel = false;
            if (ItemSend != null)
                foreach (ApplicationEvents_11_ItemSendEventHandler handler in ItemSend.GetInvocationList())
                {
                    // Outlook ignores a failing event sink, as it does any COM event sink.
                    try { handler(item, ref cancel); }
                    catch (System.Exception ex) { Console.Error.WriteLine("ItemSend handler failed: " + ex); }
                }
            return cancel;
        }
    }

    public class NameSpace
    {
        public List<MAPIFolder> Folders { get; } = new List<MAPIFolder> { new MAPIFolder("Gesendete Elemente") };

        /// <summary>The session handle that MAPI libraries (Redemption) share; here the session itself.</summary>
        public object MAPIOBJECT { get { return this; } }

        public MAPIFolder GetDefaultFolder(OlDefaultFolders FolderType)
        {
            return Folders[0];
        }
    }

    public class Inspector
    {
        public object CurrentItem { get; internal set; }
    }

    public class Explorer
    {
        /// <summary>The mail being answered inline in the reading pane, or null.</summary>
        public object ActiveInlineResponse { get; set; }
    }

    public class MAPIFolder
    {
        public string Name { get; }
        public Items Items { get; }

        public MAPIFolder(string name)
        {
            Name = name;
            Items = new Items(this);
        }
    }

    public class Items : IEnumerable
    {
        private readonly List<MailItem> items = new List<MailItem>();
        private readonly MAPIFolder folder;

        public event ItemsEvents_ItemAddEventHandler ItemAdd;

        internal Items(MAPIFolder folder) { this.folder = folder; }

        public int Count { get { return items.Count; } }

        public IEnumerator GetEnumerator() { return items.ToArray().GetEnumerator(); }

        internal void Add(MailItem item)
        {
            items.Add(item);
            item.Parent = folder;
            if (ItemAdd != null)
                foreach (ItemsEvents_ItemAddEventHandler handler in ItemAdd.GetInvocationList())
                {
                    try { handler(item); }
                    catch (System.Exception ex) { Console.Error.WriteLine("ItemAdd handler failed: " + ex); }
                }
        }

        internal void Remove(MailItem item)
        {
            items.Remove(item);
            item.Parent = null;
        }
    }
}
