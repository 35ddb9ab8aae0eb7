/*
 * Acts as a hidden plug-in form that links a chat client's broker object (WOP) to a CRM connector
 * (MSD). Broker events such as chat and callback changes, contact lookups, searches and requests
 * to open a record become calls on MSD. MSD's events (contacts found, search results, login,
 * errors, settings changes) go back to the broker tagged with MyName. The broker's settings event
 * supplies credentials, a URL and a '|'-separated data string, which log MSD in and build MainURL.
 * The form hides itself right after loading and reappears only on a configuration request, where
 * OK writes the controls into MSD.Settings and saves them.
 */
using System;
using System.Collections;
using System.Diagnostics;
using System.Windows.Forms;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;
using WOClientPlugin;
namespace MSCRM2011
{
    [Microsoft.VisualBasic.CompilerServices.DesignerGenerated()]
    public partial class frmCRM2011 : Form
    {
        /// <summary>
        /// Backing field for WOP; assign through the WOP property so that the broker event handlers
        /// are moved to the new object.
        /// </summary>
        [global::System.Runtime.CompilerServices.AccessedThroughPropertyAttribute("WOP")]
        private global::WOClientPlugin.clsWOPlugin _WOP;
        
        /// <summary>
        /// Backing field for MSD; assign through the MSD property so that its five event handlers
        /// are moved to the new object.
        /// </summary>
        [global::System.Runtime.CompilerServices.AccessedThroughPropertyAttribute("MSD")]
        private global::MSCRM2011.MSD2011 _MSD;

        public frmCRM2011()
        {
            // The Load handler is attached before InitializeComponent runs, so all setup that
            // needs MSD and WOP happens in frmCRM2011_Load rather than here.
            Load += new EventHandler(frmCRM2011_Load);
            WebAccessURL = "";
            InitializeComponent();
        }

        /// <summary>
        /// Used by ShowForm to re-invoke itself on the form's UI thread.
        /// </summary>
        private delegate void ShowFormDelegate();

        private MSD2011 MSD
        {
            get
            {
                return _MSD;
            }
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                // Each handler is unhooked from the previous MSD object and hooked onto the new
                // one, so assigning null detaches the form and assigning a new object never leaves
                // handlers on the old one.
                global::MSCRM2011.MSD2011.SettingsChangeEventHandler value2 = new global::MSCRM2011.MSD2011.SettingsChangeEventHandler(MSD_SettingsChange);
                global::MSCRM2011.MSD2011.ContactReturnEventHandler value3 = new global::MSCRM2011.MSD2011.ContactReturnEventHandler(MSD_ContactReturn);
                global::MSCRM2011.MSD2011.ContactsReturnEventHandler value4 = new global::MSCRM2011.MSD2011.ContactsReturnEventHandler(MSD_ContactsReturn);
                global::MSCRM2011.MSD2011.LoggedInEventHandler value5 = new global::MSCRM2011.MSD2011.LoggedInEventHandler(MSD_LoggedIn);
                global::MSCRM2011.MSD2011.NewErrorEventHandler value6 = new global::MSCRM2011.MSD2011.NewErrorEventHandler(MSD_NewError);
                global::MSCRM2011.MSD2011 _MSD2 = _MSD;
                if (_MSD2 != null)
                {
                    _MSD2.SettingsChange -= value2;
                    _MSD2.ContactReturn -= value3;
                    _MSD2.ContactsReturn -= value4;
                    _MSD2.LoggedIn -= value5;
                    _MSD2.NewError -= value6;
                }

                _MSD = value;
                _MSD2 = _MSD;
                if (_MSD2 != null)
                {
                    _MSD2.SettingsChange += value2;
                    _MSD2.ContactReturn += value3;
                    _MSD2.ContactsReturn += value4;
                    _MSD2.LoggedIn += value5;
                    _MSD2.NewError += value6;
                }
            }
        }

        private clsWOPlugin WOP
        {
            get
            {
                return _WOP;
            }
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            set
            {
                // Same pattern as MSD: the nine handlers move from the old broker object to the new one.
                __clsWOPlugin_DisconnectedEventEventHandler value2 = new __clsWOPlugin_DisconnectedEventEventHandler(WOP_Disconnected);
                __clsWOPlugin_ContactFromWhosOnEventEventHandler value3 = new __clsWOPlugin_ContactFromWhosOnEventEventHandler(WOP_ContactFromWhosOn);
                __clsWOPlugin_UpdateContactClickedEventEventHandler value4 = new __clsWOPlugin_UpdateContactClickedEventEventHandler(WOP_UpdateContactClicked);
                __clsWOPlugin_RequestOpenRecordEventEventHandler value5 = new __clsWOPlugin_RequestOpenRecordEventEventHandler(WOP_RequestOpenRecord);
                __clsWOPlugin_SearchContactClickedEventEventHandler value6 = new __clsWOPlugin_SearchContactClickedEventEventHandler(WOP_SearchContactClicked);
                __clsWOPlugin_UpdatePluginSettingsEventEventHandler value7 = new __clsWOPlugin_UpdatePluginSettingsEventEventHandler(WOP_UpdatePluginSettings);
                __clsWOPlugin_ChatChangeEventEventHandler value8 = new __clsWOPlugin_ChatChangeEventEventHandler(WOP_ChatChange);
                __clsWOPlugin_CallbackChangeEventEventHandler value9 = new __clsWOPlugin_CallbackChangeEventEventHandler(WOP_CallbackChange);
                __clsWOPlugin_ShowConfigurationEventEventHandler value10 = new __clsWOPlugin_ShowConfigurationEventEventHandler(WOP_ShowConfiguration);
                clsWOPlugin _WOP2 = _WOP;
                if (_WOP2 != null)
                {
                    _WOP2.DisconnectedEvent -= value2;
                    _WOP2.ContactFromWhosOnEvent -= value3;
                    _WOP2.UpdateContactClickedEvent -= value4;
                    _WOP2.RequestOpenRecordEvent -= value5;
                    _WOP2.SearchContactClickedEvent -= value6;
                    _WOP2.UpdatePluginSettingsEvent -= value7;
                    _WOP2.ChatChangeEvent -= value8;
                    _WOP2.CallbackChangeEvent -= value9;
                    _WOP2.ShowConfigurationEvent -= value10;
                }

                _WOP = value;
                _WOP2 = _WOP;
                if (_WOP2 != null)
                {
                    _WOP2.DisconnectedEvent += value2;
                    _WOP2.ContactFromWhosOnEvent += value3;
                    _WOP2.UpdateContactClickedEvent += value4;
                    _WOP2.RequestOpenRecordEvent += value5;
                    _WOP2.SearchContactClickedEvent += value6;
                    _WOP2.UpdatePluginSettingsEvent += value7;
                    _WOP2.ChatChangeEvent += value8;
                    _WOP2.CallbackChangeEvent += value9;
                    _WOP2.ShowConfigurationEvent += value10;
                }
            }
        }

        /// <summary>
        /// MyName identifies this plug-in. It is compared with PluginName in broker callbacks and
        /// passed with every configuration, login and error call back to the broker.
        /// </summary>
        private clsPluginFactory WOFactory;
        private string MyName;
        /// <summary>
        /// URL template built in WOP_UpdatePluginSettings with {type} and {crmid} placeholders,
        /// filled in by WOP_RequestOpenRecord.
        /// </summary>
        public string MainURL;
        public string WebAccessURL;
        /// <summary>
        /// Both tables are keyed by "CRMType|CRMID". MSD_ContactReturn uses them to swallow
        /// contacts that belong to a pending chat or callback instead of forwarding them to the
        /// broker.
        /// </summary>
        private Hashtable ChatContacts;
        private Hashtable CallContacts;

        private void frmCRM2011_Load(object sender, EventArgs e)
        {
            MyName = "MSCRM2011";
            // MSD is created before WOP is assigned, because every broker handler below
            // dereferences MSD.Settings or MSD methods.
            MSD = new MSD2011();
            MSD.Parent = this;
            ChatContacts = new Hashtable();
            CallContacts = new Hashtable();
            // The broker object is this plug-in's connection to the chat client, which answers with
            // the plug-in's settings (UpdatePluginSettings).
            WOP = new clsWOPluginClass();
            FillForm();
            // Timer1 ticks after about 1 ms (Interval set in InitializeComponent), so the form is
            // hidden almost as soon as it first shows.
            Timer1.Start();
        }

        /// <summary>
        /// Copies MSD.Settings into the controls. The chat mode is chosen with incident taking
        /// priority over activity, and annotation is the fallback. txtActivityName is overwritten
        /// only in activity mode; otherwise it keeps its current text.
        /// </summary>
        private void FillForm()
        {
            chkNoContact.Checked = MSD.Settings.ContactAreaOff;
            if (MSD.Settings.ChatCreatesIncident)
            {
                radCase.Select();
            }
            else if (MSD.Settings.ChatCreatesActivity)
            {
                txtActivityName.Text = MSD.Settings.ChatActivityName;
                radActivity.Select();
            }
            else
            {
                radAnnotation.Select();
            }

            txtOrgUrl.Text = MSD.Settings.UrlOrganizationName;

        }

        /// <summary>
        /// Remembers callback sessions for non-case records so that the contact MSD later returns
        /// for the same type and id is not pushed back to the broker. The comparison lowercases
        /// CRMType, so "Case" and "CASE" are also skipped. Hashtable.Add throws ArgumentException
        /// if the same "type|id" key is already present.
        /// </summary>
        private void WOP_CallbackChange(ref tpVisitorContact VisitorContact, ref tpCallback CallbackSession)
        {
            if (VisitorContact.CRMType.ToLower() != "case")
            {
                CallContacts.Add(VisitorContact.CRMType + "|" + VisitorContact.CRMID, CallbackSession);
            }
        }

        public AppSettings GetSettings()
        {
            return MSD.Settings;
        }
        /// <summary>
        /// Replaces the settings object MSD uses. The controls are not refreshed until FillForm
        /// runs, for example on Cancel.
        /// </summary>
        public void SetSettings(AppSettings Settings)
        {
            MSD.Settings = Settings;
        }

        private void WOP_ChatChange(ref tpVisitorContact VisitorContact, ref tpChatSession ChatSession)
        {
            // Only the exact lowercase "case" is renamed to "incident" before the update; other
            // spellings pass through unchanged.
            if (VisitorContact.CRMType == "case")
                VisitorContact.CRMType = "incident";
            MSD.UpdateChatAsync(ChatSession, VisitorContact.CRMType, VisitorContact.CRMID);
        }

        private void WOP_ContactFromWhosOn(ref tpVisitorContact VisitorContact)
        {
            // Contact lookups are skipped until MSD reports Ready, and whenever the contact area
            // is switched off in settings.
            if (MSD.Ready & !MSD.Settings.ContactAreaOff)
            {
                MSD.GetContactAsync(VisitorContact);
            }
        }

        private void WOP_Disconnected()
        {
            // Assigning null through the property unhooks all nine broker handlers before the
            // connector is shut down and the application exits.
            WOP = null;
            if (MSD != null)
            {
                MSD.Shutdown();
            }
            Application.Exit();
        }

        private void WOP_RequestOpenRecord(ref tpVisitorContact VisitorContact)
        {
            // Only acts when there is a record id. CRMType must be non-null because it is
            // lowercased.
            if (VisitorContact.CRMID != null && VisitorContact.CRMID.Length > 0)
            {
                string EntityTypeCode;
                // Maps the entity name to the numeric code placed into {type}. For example,
                // "Account" lowercases to "account" and gives "1", while any unknown type gives
                // "0". "case" and "incident" share the same code.
                switch (VisitorContact.CRMType.ToLower())
                {
                    case "lead":
                        EntityTypeCode = "4";
                        break;
                    case "account":
                        EntityTypeCode = "1";
                        break;
                    case "contact":
                        EntityTypeCode = "2";
                        break;
                    case "case":
                        EntityTypeCode = "112";
                        break;
                    case "incident":
                        EntityTypeCode = "112";
                        break;
                    default:
                        EntityTypeCode = "0";
                        break;
                }

                Process.Start(MainURL.Replace("{type}", EntityTypeCode).Replace("{crmid}", VisitorContact.CRMID));
            }
        }

        /// <summary>
        /// Search results arrive later through MSD_ContactsReturn, which hands them to the broker's
        /// PluginSearchResult.
        /// </summary>
        private void WOP_SearchContactClicked(ref string ContactType, ref string SearchFor)
        {
            if (MSD.Ready)
            {
                // When a search mapping exists for this contact type, its column headers are sent
                // to the broker as a comma-joined "@SEARCHLISTCOLUMNS:" string before the search
                // starts, so the result columns are known in advance.
                if (MSD.Settings.GetSearchMappings().ContainsKey(ContactType))
                {
                    global::MSCRM2011.SearchMapping DisplayOptions = (SearchMapping)MSD.Settings.GetSearchMappings()[ContactType];
                    WOP.PluginConfigurationChange(ref MyName, "@SEARCHLISTCOLUMNS:" + Strings.Join(DisplayOptions.ColumnHeaders.ToArray(), ","));
                }

                MSD.SearchAsync(ContactType, SearchFor);
            }
        }

        private void WOP_UpdateContactClicked(ref tpVisitorContact VisitorContact)
        {
            if (MSD.Ready & !MSD.Settings.ContactAreaOff)
            {
                MSD.UpdateContactAsync(VisitorContact);
            }
        }

        /// <summary>
        /// Handles only settings addressed to MyName. The Org prefix is read from the settings held
        /// before this call, because LoadAppSettings runs afterwards.
        /// </summary>
        private void WOP_UpdatePluginSettings(ref string PluginName, ref string User, ref string Password, ref string URL, ref string Data)
        {
            string Org = "";
            if (Strings.Len(MSD.Settings.UrlOrganizationName) > 0)
            {
                Org = "/" + MSD.Settings.UrlOrganizationName;
            }
            if (PluginName == MyName)
            {
                try
                {
                    // Data is expected to hold at least three '|'-separated fields: the first two
                    // are passed to Login and the third is a settings blob. With fewer fields the
                    // index throws, the catch below discards the exception, and the remaining
                    // steps are skipped.
                    string[] DataLines = Data.Split('|');



                    // Org is either empty or starts with "/", so this trims a trailing slash only
                    // when no organization name is set. The slash is then added back below before
                    // the page path is appended.
                    if (URL.EndsWith("/") & !Org.StartsWith("/"))
                    {
                        URL = URL.Remove(URL.Length - 1);
                    }
                    if (Org.Length > 0)
                    {
                        MainURL = URL + Org;
                    }
                    else
                    {
                        MainURL = URL;
                    }
                    if (!MainURL.EndsWith("/"))
                    {
                        MainURL = MainURL + "/";
                    }
                    MainURL = MainURL + "main.aspx?etc={type}&id={{crmid}}&pagetype=entityrecord";


                    MSD.Login(User, Password, URL, DataLines[0], DataLines[1]);

                    if (DataLines[2].Length > 0)
                    {
                        MSD.TraceLog("frm.UpdatePluginSettings", "Settings Data: " + DataLines[2]);
                        MSD.Settings.LoadAppSettings(DataLines[2]);
                    }

                    // The broker always receives a "@SEARCHLISTTYPES:" message, with the
                    // comma-joined types or with an empty list, so it stays in step with the
                    // loaded settings.
                    if (MSD.Settings.SearchTypeList.Count > 0)
                    {
                        if ((WOP) != null)
                        {
                            WOP.PluginConfigurationChange(ref MyName, "@SEARCHLISTTYPES:" + Strings.Join(MSD.Settings.SearchTypeList.ToArray(), ","));
                        }
                    }
                    else
                    {
                        if ((WOP) != null)
                        {
                            WOP.PluginConfigurationChange(ref MyName, "@SEARCHLISTTYPES:");
                        }
                    }

                    if (MSD.Settings.ContactAreaOff && (WOP) != null)
                    {
                        WOP.PluginConfigurationChange(ref MyName, "@CRMNOCONTACTS");
                    }

                    // "@CRMCHATSAVE" is sent when either the incident or the activity mode is on,
                    // but not in the default annotation mode.
                    if ((MSD.Settings.ChatCreatesIncident | MSD.Settings.ChatCreatesActivity) && (WOP) != null)
                    {
                        WOP.PluginConfigurationChange(ref MyName, "@CRMCHATSAVE");
                    }
                }
                catch (Exception ex)
                {
                }
            }

        }

        /// <summary>
        /// Public entry point that logs a settings string through MSD and forwards it to the
        /// broker. Any exception is caught and discarded.
        /// </summary>
        public void SettingsChange(string Setting)
        {
            try
            {
                MSD.TraceLog("frm.SettingsChange", "Data: " + Setting);
                if ((WOP) != null)
                {
                    WOP.PluginConfigurationChange(ref MyName, ref Setting);
                }
            }
            catch (Exception ex)
            {

            }

        }

        private void MSD_SettingsChange(string Setting)
        {
            try
            {
                if ((WOP) != null)
                {
                    WOP.PluginConfigurationChange(ref MyName, ref Setting);
                }
            }
            catch (Exception ex)
            {

            }

        }

        /// <summary>
        /// A contact whose "type|id" key is pending in ChatContacts or CallContacts is consumed
        /// here and its key removed, so it is dropped once. Every other contact goes to the broker
        /// as a new contact from the plug-in.
        /// </summary>
        private void MSD_ContactReturn(tpVisitorContact NewContact)
        {
            string HashKey = NewContact.CRMType + "|" + NewContact.CRMID;
            if (ChatContacts.ContainsKey(HashKey))
            {
                ChatContacts.Remove(HashKey);
            }
            else if (CallContacts.ContainsKey(HashKey))
            {
                CallContacts.Remove(HashKey);
            }
            else
            {
                if ((WOP) != null)
                {
                    WOP.ContactFromPlugin(ref NewContact);
                }
            }
        }

        private void WOP_ShowConfiguration(ref string PluginName)
        {
            // The form is shown only when the request names this plug-in and arrives on a thread
            // other than the form's.
            if (PluginName == MyName && this.InvokeRequired)
            {
                ShowForm();
            }
        }

        private void ShowForm()
        {
            // Re-enters itself on the UI thread through Invoke, so the window properties below are
            // always set on the thread that owns the form.
            if (this.InvokeRequired)
            {
                this.Invoke(new ShowFormDelegate(ShowForm));
                return;
            }
            ShowInTaskbar = true;
            WindowState = FormWindowState.Normal;
            Opacity = 100;
            this.Show();
            this.BringToFront();
        }

        private void MSD_ContactsReturn(string SearchedText, string ContactType, tpVisitorContact[] NewContacts)
        {
            if ((WOP) != null)
            {
                // The typed array is passed as a plain Array because the broker's method takes it
                // by reference in that form.
                Array SearchResults = NewContacts;
                WOP.PluginSearchResult(ref SearchedText, ref ContactType, ref SearchResults);
            }
        }

        private void MSD_LoggedIn()
        {
            if ((WOP) != null)
            {
                WOP.NotifyPluginLoggedIn(ref MyName);
            }
        }

        private void MSD_NewError(PluginError ErrCode, string ErrText)
        {
            if ((WOP) != null)
            {
                WOP.NotifyPluginError(ref MyName, ref ErrCode, ref ErrText);
            }
        }

        /// <summary>
        /// Hides the form and stops the timer, so the hide runs once after start-up and not on
        /// every interval.
        /// </summary>
        private void Timer1_Tick(object sender, EventArgs e)
        {
            this.Hide();
            Timer1.Stop();
        }

        private void TextBox1_TextChanged(object sender, EventArgs e)
        {

        }

        private void CheckEntity()
        {

        }

        private void btnSave_Click(object sender, EventArgs e)
        {
            string VerificationMessage;
            string aname = txtActivityName.Text;

            // VerifyActivityEntity may rewrite aname. The returned name is written back to the
            // text box only when verification returns "OK". Any other result shows the error,
            // opens a help page and returns before any setting is changed.
            if (radActivity.Checked)
            {
                VerificationMessage = MSD.VerifyActivityEntity(ref aname);
                if (VerificationMessage != "OK")
                {
                    MessageBox.Show("Unable to verify activity.  Please ensure that the Dynamics activity type is installed.  Error: " + VerificationMessage);
                    Process.Start("https://www.vendor.example/forum/forum_posts.asp?TID=8711");
                    return;
                }
                else
                {
                    txtActivityName.Text = aname;
                }
            }

            // Warns only when the contact area goes from off to on, because that change needs a
            // client restart.
            if (MSD.Settings.ContactAreaOff & !chkNoContact.Checked)
            {
                MessageBox.Show("You must close and reopen the client in order for the contact area button to show correctly.");
            }
            MSD.Settings.ContactAreaOff = chkNoContact.Checked;
            MSD.Settings.ChatCreatesIncident = radCase.Checked;
            MSD.Settings.ChatCreatesActivity = radActivity.Checked;
            MSD.Settings.ChatActivityName = txtActivityName.Text;
            MSD.Settings.UrlOrganizationName = txtOrgUrl.Text;
            // The chain below leaves exactly one of the three chat modes set, and it clears
            // ChatActivityName unless activity mode is chosen.
            if (radActivity.Checked)
            {
                MSD.Settings.ChatCreatesIncident = false;
                MSD.Settings.ChatActivityName = txtActivityName.Text;
                MSD.Settings.ChatCreatesActivity = true;
            }
            else if (radCase.Checked)
            {
                MSD.Settings.ChatCreatesIncident = true;
                MSD.Settings.ChatActivityName = "";
                MSD.Settings.ChatCreatesActivity = false;
            }
            else
            {
                MSD.Settings.ChatActivityName = "";
                MSD.Settings.ChatCreatesActivity = false;
                MSD.Settings.ChatCreatesIncident = false;
            }

            if (MSD.Settings.ContactAreaOff)
            {
                WOP.PluginConfigurationChange(ref MyName, "@CRMNOCONTACTS");
            }
            // The form is hidden rather than closed, so it keeps running as the plug-in host and
            // can be shown again by ShowForm. Settings are saved last, after all fields are
            // assigned.
            this.Visible = false;
            ShowInTaskbar = false;
            Opacity = 0;
            MSD.Settings.SaveAppSettings();

        }

        private void btnSearch_Click(object sender, EventArgs e)
        {
            // Opens the search options form through the project's default form instance.
            MSCRM2011.My.MyProject.Forms.frmSearchOptions.Show();
        }

        private void chkNoContact_CheckedChanged(object sender, EventArgs e)
        {

        }

        private void Button1_Click(object sender, EventArgs e)
        {

        }

        private void chkCreateTicket_CheckedChanged(object sender, EventArgs e)
        {

        }

        private void radAnnotation_CheckedChanged(object sender, EventArgs e)
        {

        }

        private void txtActivityName_TextChanged(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Hides the form and reloads the controls from MSD.Settings, so unsaved edits are
        /// discarded before the next ShowForm.
        /// </summary>
        private void btnCancel_Click(object sender, EventArgs e)
        {
            this.Visible = false;
            ShowInTaskbar = false;
            Opacity = 0;
            FillForm();
        }


    }
}
