/*
 * Edits the search settings in a dialog that works on a copy. On load it takes the settings from
 * the main form and clones their mapping table. The list, the type boxes and the Set and Remove
 * buttons change only that copy. OK writes the search types and the copy back into the shared
 * settings and saves them to the file, while Cancel only hides the form.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;

namespace MSCRM2011
{
    /// <summary>
    /// Edits the search settings of the running plug-in: the contact types offered to the chat client,
    /// and for each type the fields searched (or a FetchXML query) and the columns shown.
    /// </summary>
    public class frmSearchOptions : Form
    {
        private AppSettings Settings;
        /// <summary>
        /// A copy of the settings' table, keyed by lower-case type, that holds all edits until OK.
        /// </summary>
        private Hashtable Mappings;

        internal TextBox txtSearchTypes = new TextBox();
        internal ListBox lstTypes = new ListBox();
        internal TextBox txtType = new TextBox();
        internal TextBox txtSearchFields = new TextBox();
        internal TextBox txtColumnFields = new TextBox();
        internal TextBox txtColumnHeaders = new TextBox();
        internal TextBox txtFetchXML = new TextBox();
        internal Button btnSet = new Button();
        internal Button btnRemove = new Button();
        internal Button btnOK = new Button();
        internal Button btnCancel = new Button();

        public frmSearchOptions()
        {
            InitializeComponent();
        }

        private void InitializeComponent()
        {
            int Y = 12;
            AddRow("Search types:", txtSearchTypes, "txtSearchTypes", ref Y);
            lstTypes.Name = "lstTypes";
            lstTypes.SetBounds(130, Y, 240, 80);
            Controls.Add(lstTypes);
            Y += 90;
            AddRow("Type:", txtType, "txtType", ref Y);
            AddRow("Search fields:", txtSearchFields, "txtSearchFields", ref Y);
            AddRow("Column fields:", txtColumnFields, "txtColumnFields", ref Y);
            AddRow("Column headers:", txtColumnHeaders, "txtColumnHeaders", ref Y);
            AddRow("FetchXML:", txtFetchXML, "txtFetchXML", ref Y);
            txtFetchXML.Multiline = true;
            txtFetchXML.Height = 80;
            Y += 60;
            AddButton(btnSet, "btnSet", "Set", 130, Y, btnSet_Click);
            AddButton(btnRemove, "btnRemove", "Remove", 210, Y, btnRemove_Click);
            AddButton(btnOK, "btnOK", "OK", 210, Y + 36, btnOK_Click);
            AddButton(btnCancel, "btnCancel", "Cancel", 290, Y + 36, btnCancel_Click);
            lstTypes.SelectedIndexChanged += new EventHandler(lstTypes_SelectedIndexChanged);
            AcceptButton = btnOK;
            CancelButton = btnCancel;
            ClientSize = new Size(384, Y + 72);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterScreen;
            Name = "frmSearchOptions";
            Text = "Search Options";
            Load += new EventHandler(frmSearchOptions_Load);
        }

        /// <summary>
        /// Puts the caption at x 12 and the box at x 130 on one row, then moves Y down by 30, so
        /// the first row at 12 leaves Y at 42 for the next call.
        /// </summary>
        private void AddRow(string Caption, TextBox Box, string BoxName, ref int Y)
        {
            Box.Name = BoxName;
            Label L = new Label();
            L.Text = Caption;
            L.SetBounds(12, Y + 3, 115, 20);
            Box.SetBounds(130, Y, 240, 22);
            Controls.Add(L);
            Controls.Add(Box);
            Y += 30;
        }

        private void AddButton(Button B, string ButtonName, string Caption, int X, int Y, EventHandler Click)
        {
            B.Name = ButtonName;
            B.Text = Caption;
            B.SetBounds(X, Y, 75, 28);
            B.Click += Click;
            Controls.Add(B);
        }

        private void frmSearchOptions_Load(object sender, EventArgs e)
        {
            // Edits a copy; the settings change only on OK.
            Settings = MSCRM2011.My.MyProject.Forms.frmCRM2011.GetSettings();
            // Hashtable.Clone copies only the table, so both tables share the same SearchMapping
            // objects; this holds up because Set always stores a new object instead of changing a
            // shared one.
            Mappings = (Hashtable)Settings.GetSearchMappings().Clone();
            // Shows the types as one comma-separated text, the form that Split reads back on OK.
            txtSearchTypes.Text = string.Join(",", Settings.SearchTypeList);
            lstTypes.Items.Clear();
            foreach (string T in Mappings.Keys)
            {
                lstTypes.Items.Add(T);
            }
        }

        private void lstTypes_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (lstTypes.SelectedItem == null)
            {
                return;
            }
            // The list items come from the table's keys, so the lookup finds a mapping for every
            // item still listed.
            SearchMapping SM = (SearchMapping)Mappings[lstTypes.SelectedItem];
            txtType.Text = (string)lstTypes.SelectedItem;
            txtSearchFields.Text = string.Join(",", SM.SearchFields);
            txtColumnFields.Text = string.Join(",", SM.ColumnFields);
            txtColumnHeaders.Text = string.Join(",", SM.ColumnHeaders);
            txtFetchXML.Text = SM.FetchXML;
        }

        private void btnSet_Click(object sender, EventArgs e)
        {
            // Lower-casing matches the keys the loader makes, so typing "Account" edits the
            // existing account entry rather than adding a second one.
            string T = txtType.Text.Trim().ToLower();
            if (T.Length == 0)
            {
                return;
            }
            SearchMapping SM = new SearchMapping();
            SM.SearchFields = SearchMapping.Split(txtSearchFields.Text);
            SM.ColumnFields = SearchMapping.Split(txtColumnFields.Text);
            SM.ColumnHeaders = SearchMapping.Split(txtColumnHeaders.Text);
            SM.FetchXML = txtFetchXML.Text.Trim();
            // Only a new type gets a list entry; an existing one keeps its entry and just has its
            // mapping replaced.
            if (!Mappings.ContainsKey(T))
            {
                lstTypes.Items.Add(T);
            }
            Mappings[T] = SM;
        }

        private void btnRemove_Click(object sender, EventArgs e)
        {
            if (lstTypes.SelectedItem != null)
            {
                // The table is updated first, while the item is still selected, because removing
                // it from the list clears the selection.
                Mappings.Remove(lstTypes.SelectedItem);
                lstTypes.Items.Remove(lstTypes.SelectedItem);
            }
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            // Lower-cased, split at commas and trimmed, so " Account, Contact " becomes account
            // and contact.
            Settings.SearchTypeList = SearchMapping.Split(txtSearchTypes.Text.ToLower());
            // Clears and refills the shared table in place because AppSettings offers only a
            // getter for it, and every holder of the table sees the change.
            Settings.GetSearchMappings().Clear();
            foreach (DictionaryEntry M in Mappings)
            {
                Settings.GetSearchMappings()[M.Key] = M.Value;
            }
            // Saves to the settings file, then hides the form rather than closing it, so MyForms
            // hands back this same instance next time.
            Settings.SaveAppSettings();
            Hide();
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            Hide();
        }
    }
}
