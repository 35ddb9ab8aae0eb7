/*
 * Runs the example host's folder picker against an XML mailbox store written to a temporary file,
 * and checks both the tree it shows and the XML it returns. Each test calls Pick, whose timer on
 * the dialog's message loop waits until OK is enabled or a message box has appeared, then hands
 * the dialog to the test's action once. Message boxes are recorded in messages and closed. Each
 * action ends by clicking OK or Cancel, which closes the dialog so Program.Pick can return.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using ExchangePickerHost;
using ThinkAutomationExchange;
using Xunit;

// Mono's runtime now and then crashes when two test classes start at once: one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace ThinkAutomationExchange.Tests
{
    // Drives the picker the way the example host does, answering the dialog from a timer on its
    // message loop. Under Xvfb: xvfb-run -a dotnet test.
    public class FolderPickerTests : IDisposable
    {
        /// <summary>
        /// Only folders of class IPF.Note or with no class reach the tree, as the expected shapes
        /// show: Calendar and the Hidden folder under it are left out while Notes stays. Support
        /// (2) shows that a trailing count is dropped from the returned name.
        /// </summary>
        const string Store = @"<Mailboxes>
  <Mailbox Address='demo' Password='pw' Domain='CORP' Id='root-demo'>
    <Folder Id='inbox' Name='Inbox' Class='IPF.Note'>
      <Folder Id='orders' Name='Orders' Class='IPF.Note' />
      <Folder Id='support' Name='Support (2)' Class='IPF.Note' />
    </Folder>
    <Folder Id='calendar' Name='Calendar' Class='IPF.Appointment'>
      <Folder Id='hidden' Name='Hidden' Class='IPF.Note' />
    </Folder>
    <Folder Id='notes' Name='Notes' />
  </Mailbox>
  <Mailbox Address='sales@example.com' Password='x' Id='root-sales'>
    <Folder Id='sales-inbox' Name='Inbox' Class='IPF.Note' />
  </Mailbox>
</Mailboxes>";

        /// <summary>
        /// A new file per test instance, since xUnit creates one instance per test; Dispose deletes
        /// it.
        /// </summary>
        readonly string storePath = Path.Combine(Path.GetTempPath(), "exchange-store-" + Guid.NewGuid().ToString("N") + ".xml");
        readonly List<string> messages = new List<string>();

        public FolderPickerTests()
        {
            File.WriteAllText(storePath, Store);
        }

        public void Dispose()
        {
            File.Delete(storePath);
        }

        string Url => new Uri(storePath).AbsoluteUri;

        // Runs the example host's Pick; once the tree is filled (or an error was shown) act gets
        // the dialog. Message boxes are recorded and closed.
        string Pick(Action<Form, TreeView> act, params string[] args)
        {
            bool acted = false;
            // A WinForms timer ticks on the UI thread, so it keeps firing inside the modal loop
            // that Program.Pick runs.
            Timer timer = new Timer { Interval = 50 };
            timer.Tick += (s, e) =>
            {
                // Stopped while handling so a nested message loop started by act or Close cannot
                // re-enter this handler.
                timer.Stop();
                // ToArray copies the list because closing a form changes Application.OpenForms
                // during the loop.
                foreach (Form open in Application.OpenForms.Cast<Form>().ToArray())
                {
                    if (!(open is frmThinkAutomationExchange))
                    {
                        // Any other open form is taken as a message box, and its text is read from
                        // a private field by reflection.
                        messages.Add((string)open.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(open));
                        open.Close();
                    }
                    else if (!acted && (open.Controls["btnOK"].Enabled || messages.Count > 0))
                    {
                        // acted makes the action run only once; an enabled OK button means the
                        // tree was filled, a recorded message means connecting failed.
                        acted = true;
                        act(open, (TreeView)open.Controls["TreeFolders"]);
                    }
                }
                timer.Start();
            };
            timer.Start();
            try
            {
                return Program.Pick(args);
            }
            finally
            {
                // Disposed even when Pick throws, so no timer from one test ticks into the next.
                timer.Dispose();
            }
        }

        static void Click(Form form, string button)
        {
            ((Button)form.Controls[button]).PerformClick();
        }

        /// <summary>
        /// Renders nodes as Name:Text with children in brackets, e.g. Inbox with two children
        /// becomes inbox:Inbox[orders:Orders,support:Support (2)].
        /// </summary>
        static string Shape(TreeNodeCollection nodes)
        {
            return string.Join(",", nodes.Cast<TreeNode>().Select(n => n.Name + ":" + n.Text + (n.Nodes.Count > 0 ? "[" + Shape(n.Nodes) + "]" : "")));
        }

        [Fact]
        public void ConnectFillsTheTreeWithTheMailFoldersOfTheOwnMailbox()
        {
            string tree = null;
            Pick((form, folders) => { tree = Shape(folders.Nodes); Click(form, "btnCancel"); }, Url, @"CORP\demo", "pw");

            Assert.Empty(messages);
            // The root node is the mailbox, named by its Id and labelled with its address.
            Assert.Equal("root-demo:demo[inbox:Inbox[orders:Orders,support:Support (2)],notes:Notes]", tree);
        }

        [Fact]
        public void ConnectOpensTheOtherMailboxUnderItsOwnName()
        {
            string tree = null;
            Pick((form, folders) => { tree = Shape(folders.Nodes); Click(form, "btnCancel"); }, Url, @"CORP\demo", "pw", "--other=sales@example.com");

            Assert.Equal("root-sales:sales@example.com[sales-inbox:Inbox]", tree);
        }

        [Fact]
        public void CheckingAFolderChecksItsSubfoldersAndOkReturnsThemAsXml()
        {
            string xml = Pick((form, folders) => { folders.Nodes.Find("inbox", true)[0].Checked = true; Click(form, "btnOK"); }, Url, @"CORP\demo", "pw");

            // The parent comes before its children, and names are backslash paths from the mailbox
            // root.
            Assert.Equal("<Folder><Id>inbox</Id><Name>Inbox</Name></Folder>"
                + @"<Folder><Id>orders</Id><Name>Inbox\Orders</Name></Folder>"
                + @"<Folder><Id>support</Id><Name>Inbox\Support</Name></Folder>", xml);
        }

        [Fact]
        public void AnEarlierSelectionIsShownCheckedAndReturnedAgain()
        {
            string earlier = @"<Folder><Id>orders</Id><Name>Inbox\Orders</Name></Folder><Folder><Id>notes</Id><Name>Notes</Name></Folder>";
            string[] checkedIds = null;
            string xml = Pick((form, folders) =>
            {
                checkedIds = new[] { "inbox", "orders", "support", "notes" }.Where(id => folders.Nodes.Find(id, true)[0].Checked).ToArray();
                Click(form, "btnOK");
            }, Url, @"CORP\demo", "pw", earlier);

            // inbox stays unchecked although its child orders is checked, so checks spread down
            // but not up.
            Assert.Equal(new[] { "orders", "notes" }, checkedIds);
            Assert.Equal(earlier, xml);
        }

        [Fact]
        public void SingleSelectShowsNoChecksAndReturnsTheSelectedFolder()
        {
            bool checkBoxes = true;
            string preselected = null;
            string xml = Pick((form, folders) =>
            {
                checkBoxes = folders.CheckBoxes;
                preselected = folders.SelectedNode.Name;
                folders.SelectedNode = folders.Nodes.Find("notes", true)[0];
                Click(form, "btnOK");
            }, Url, @"CORP\demo", "pw", "orders", "--single");

            Assert.False(checkBoxes);
            // In single mode the earlier selection is a bare Id that becomes the selected node.
            Assert.Equal("orders", preselected);
            Assert.Equal("<Folder><Id>notes</Id><Name>Notes</Name></Folder>", xml);
        }

        [Theory]
        [InlineData("no url", "pw", "", "Error Connecting To no url")]
        [InlineData("url", "wrong", "", "(401) Unauthorized")]
        [InlineData("url", "pw", "nobody@example.com", "no mailbox")]
        public void ConnectionErrorsAreReportedAndNothingIsReturned(string url, string password, string other, string message)
        {
            // Nullable, so the NotEqual(true) check below accepts both false and an unset value.
            bool? okEnabled = null;
            string xml = Pick((form, folders) => { okEnabled = form.Controls["btnOK"].Enabled; Click(form, "btnCancel"); },
                url == "url" ? Url : url, @"CORP\demo", password, "--other=" + other);

            Assert.Contains(message, Assert.Single(messages));
            Assert.NotEqual(true, okEnabled);
            Assert.Null(xml);
        }
    }
}
