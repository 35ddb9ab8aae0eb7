/*
 * A modal dialog for choosing one key or certificate from seven tabs: system store, user store,
 * PFX file, PEM file, PPK file, public key or certificate, and SSH public key. The store and PFX
 * tabs fill their lists through m_certStore, which reports back through the ICertificateSink
 * callbacks into m_storeList and m_keyList; both lists are cleared before and after each use. Each
 * selection path records its choice in m_selectedKey, which callers read through GetSelectedEntry,
 * and ReloadEntry moves to the matching tab and restores an earlier choice. In private-selector
 * mode the two public-key tabs are removed and sink entries without a private key are dropped.
 */
using System;
using System.Windows.Forms;
using System.Collections;
using System.Resources;
using System.ComponentModel;
using System.Drawing;

namespace App.Encryption {
	/// <summary>
	/// Summary description for CertificateSelectorForm.
	/// </summary>
	internal class CertificateSelectorForm: System.Windows.Forms.Form, ICertificateSink {
		/// <summary>
		/// Parsing with the invariant culture keeps the month abbreviations in FormatDate's pattern
		/// independent of the user's locale.
		/// </summary>
		private static IFormatProvider s_invariantCulture = System.Globalization.CultureInfo.InvariantCulture;

		protected System.Windows.Forms.CheckBox ShowPasswordCheckBox;
		protected new System.Windows.Forms.Button CancelButton;
		protected System.Windows.Forms.Button OkButton;
		protected System.Windows.Forms.Button ClearButton;
		protected System.Windows.Forms.TabControl MainTabs;
		protected System.Windows.Forms.TabPage SystemStoreTab;
		protected System.Windows.Forms.TabPage UserStoreTab;
		protected System.Windows.Forms.TabPage PfxTab;
		protected System.Windows.Forms.TabPage PemTab;
		protected System.Windows.Forms.TabPage PpkTab;
		protected System.Windows.Forms.TabPage PublicKeyTab;
		protected System.Windows.Forms.TabPage SshPublicKeyTab;
		protected System.Windows.Forms.GroupBox SystemStoreGroup;
		protected System.Windows.Forms.GroupBox SystemCertificatesGroup;
		protected System.Windows.Forms.ComboBox SystemStoreCombo;
		protected System.Windows.Forms.ListView SystemCertificateList;
		protected System.Windows.Forms.ColumnHeader SystemIssuedToHeader;
		protected System.Windows.Forms.ColumnHeader SystemIssuedByHeader;
		protected System.Windows.Forms.ColumnHeader SystemExpirationHeader;
		protected System.Windows.Forms.GroupBox UserCertificatesGroup;
		protected System.Windows.Forms.ListView UserCertificateList;
		protected System.Windows.Forms.ColumnHeader UserIssuedToHeader;
		protected System.Windows.Forms.ColumnHeader UserIssuedByHeader;
		protected System.Windows.Forms.ColumnHeader UserExpirationHeader;
		protected System.Windows.Forms.GroupBox UserStoreGroup;
		protected System.Windows.Forms.ComboBox UserStoreCombo;
		protected System.Windows.Forms.GroupBox UserAccountGroup;
		protected System.Windows.Forms.GroupBox PfxCertificatesGroup;
		protected System.Windows.Forms.ListView PfxCertificateList;
		protected System.Windows.Forms.ColumnHeader PfxIssuedToHeader;
		protected System.Windows.Forms.ColumnHeader PfxIssuedByHeader;
		protected System.Windows.Forms.ColumnHeader PfxExpirationHeader;
		protected System.Windows.Forms.GroupBox PfxFileGroup;
		protected System.Windows.Forms.Button PfxOpenButton;
		protected System.Windows.Forms.GroupBox PemKeyGroup;
		protected System.Windows.Forms.TextBox PemKeyText;
		protected System.Windows.Forms.GroupBox PpkKeyGroup;
		protected System.Windows.Forms.TextBox PpkKeyText;
		protected System.Windows.Forms.TextBox PfxFilePathBox;
		protected System.Windows.Forms.GroupBox PublicKeyDataGroup;
		protected System.Windows.Forms.TextBox PublicKeyDataText;
		protected System.Windows.Forms.GroupBox PublicKeyGroup;
		protected System.Windows.Forms.Button PublicKeyOpenButton;
		protected System.Windows.Forms.Button PublicKeyBrowseButton;
		protected System.Windows.Forms.TextBox PublicKeyPathBox;
		protected System.Windows.Forms.OpenFileDialog PickFileDialog;
		protected System.Windows.Forms.Label CurrentUserLabel;
		protected System.Windows.Forms.Button ChangeUserButton;
		protected System.Windows.Forms.Label PfxPasswordLabel;
		protected System.Windows.Forms.TextBox PfxPasswordBox;
		protected System.Windows.Forms.Label PfxLocationLabel;
		protected System.Windows.Forms.GroupBox PemFileGroup;
		protected System.Windows.Forms.Label PemPasswordLabel;
		protected System.Windows.Forms.TextBox PemPasswordBox;
		protected System.Windows.Forms.Label PemLocationLabel;
		protected System.Windows.Forms.Button PemOpenButton;
		protected System.Windows.Forms.TextBox PemPathBox;
		protected System.Windows.Forms.Button PemBrowseButton;
		protected System.Windows.Forms.GroupBox PpkFileGroup;
		protected System.Windows.Forms.Label PpkPasswordLabel;
		protected System.Windows.Forms.TextBox PpkPasswordBox;
		protected System.Windows.Forms.Label PpkLocationLabel;
		protected System.Windows.Forms.Button PpkOpenButton;
		protected System.Windows.Forms.TextBox PpkPathBox;
		protected System.Windows.Forms.Button PpkBrowseButton;
		protected System.Windows.Forms.GroupBox SshKeyDataGroup;
		protected System.Windows.Forms.TextBox SshKeyDataText;
		protected System.Windows.Forms.GroupBox SshPublicKeyGroup;
		protected System.Windows.Forms.Button SshOpenButton;
		protected System.Windows.Forms.Button SshBrowseButton;
		protected System.Windows.Forms.TextBox SshPublicKeyPathBox;
		private System.Resources.ResourceManager resources;

		//////////////////////////////////////////////////////////////////////////
		// Action Code
		//////////////////////////////////////////////////////////////////////////
		private static string FormatDate(string d) {
				// The input must match the exact pattern, or ParseExact throws a FormatException
				// that escapes through PopulateCertificateList. The result is then shown as a
				// short date in the current culture.
				return DateTime.ParseExact(d, "dd-MMM-yyyy HH:mm:ss", s_invariantCulture).ToShortDateString();
		} //FormatDate

		/// <summary>
		/// The parameterless form opens the dialog in public-key mode, with all tabs kept.
		/// </summary>
		public CertificateSelectorForm(): this(false) {
		} //constructor

		/// <summary>
		/// Holds the current choice; null means nothing is selected.
		/// </summary>
		private CertificateEntry m_selectedKey = null;
		private CertificateStore m_certStore = null;
		private AccountManager m_accountManager = null;
		/// <summary>
		/// Filled by the ICertificateSink.b callback that reports certificates, and emptied before
		/// and after each PopulateCertificateList.
		/// </summary>
		private ArrayList m_keyList = new ArrayList();
		/// <summary>
		/// Filled by the ICertificateSink.b(String) callback while LoadStores runs, and emptied at
		/// both ends of that method.
		/// </summary>
		private ArrayList m_storeList = new ArrayList();
        private bool m_privateSelector = false;

        /// <summary>
        /// InitializeComponent must run first, because the steps that follow use the tabs and
        /// buttons it creates. The form is passed to CertificateStore twice, once for each of two
        /// parameters.
        /// </summary>
        public CertificateSelectorForm(bool privateSelector) {
			m_privateSelector = privateSelector;

			InitializeComponent();
			
			m_certStore = new CertificateStore(this, this);
			m_accountManager = new AccountManager();

            // Private mode also renames and retitles the form, and removes the two tabs that only
            // offer public data.
            if (m_privateSelector) {
				this.Name = "PrivateKeySelectorForm";
				this.Text = "Select a Private Key";
				MainTabs.TabPages.Remove(this.PublicKeyTab);
				MainTabs.TabPages.Remove(this.SshPublicKeyTab);
			} //if
			
			MainTabs.SelectedTab = this.UserStoreTab;
			// The direct call fills the user store combo for the tab chosen just above.
			tabControl_SelectedIndexChanged(null, null);		
		} //CertificateSelectorForm

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent() {
			this.CancelButton = new System.Windows.Forms.Button();
			this.OkButton = new System.Windows.Forms.Button();
			this.ClearButton = new System.Windows.Forms.Button();
			this.PickFileDialog = new System.Windows.Forms.OpenFileDialog();
			this.MainTabs = new System.Windows.Forms.TabControl();
			this.UserStoreTab = new System.Windows.Forms.TabPage();
			this.UserAccountGroup = new System.Windows.Forms.GroupBox();
			this.CurrentUserLabel = new System.Windows.Forms.Label();
			this.ChangeUserButton = new System.Windows.Forms.Button();
			this.UserCertificatesGroup = new System.Windows.Forms.GroupBox();
			this.UserCertificateList = new System.Windows.Forms.ListView();
			this.UserIssuedToHeader = new System.Windows.Forms.ColumnHeader();
			this.UserIssuedByHeader = new System.Windows.Forms.ColumnHeader();
			this.UserExpirationHeader = new System.Windows.Forms.ColumnHeader();
			this.UserStoreGroup = new System.Windows.Forms.GroupBox();
			this.UserStoreCombo = new System.Windows.Forms.ComboBox();
			this.SystemStoreTab = new System.Windows.Forms.TabPage();
			this.SystemCertificatesGroup = new System.Windows.Forms.GroupBox();
			this.SystemCertificateList = new System.Windows.Forms.ListView();
			this.SystemIssuedToHeader = new System.Windows.Forms.ColumnHeader();
			this.SystemIssuedByHeader = new System.Windows.Forms.ColumnHeader();
			this.SystemExpirationHeader = new System.Windows.Forms.ColumnHeader();
			this.SystemStoreGroup = new System.Windows.Forms.GroupBox();
			this.SystemStoreCombo = new System.Windows.Forms.ComboBox();
			this.PfxTab = new System.Windows.Forms.TabPage();
			this.PfxCertificatesGroup = new System.Windows.Forms.GroupBox();
			this.PfxCertificateList = new System.Windows.Forms.ListView();
			this.PfxIssuedToHeader = new System.Windows.Forms.ColumnHeader();
			this.PfxIssuedByHeader = new System.Windows.Forms.ColumnHeader();
			this.PfxExpirationHeader = new System.Windows.Forms.ColumnHeader();
			this.PfxFileGroup = new System.Windows.Forms.GroupBox();
			this.ShowPasswordCheckBox = new System.Windows.Forms.CheckBox();
			this.PfxPasswordLabel = new System.Windows.Forms.Label();
			this.PfxFilePathBox = new System.Windows.Forms.TextBox();
			this.PfxPasswordBox = new System.Windows.Forms.TextBox();
			this.PfxOpenButton = new System.Windows.Forms.Button();
			this.PfxLocationLabel = new System.Windows.Forms.Label();
			this.PemTab = new System.Windows.Forms.TabPage();
			this.PemFileGroup = new System.Windows.Forms.GroupBox();
			this.PemPasswordLabel = new System.Windows.Forms.Label();
			this.PemPasswordBox = new System.Windows.Forms.TextBox();
			this.PemLocationLabel = new System.Windows.Forms.Label();
			this.PemOpenButton = new System.Windows.Forms.Button();
			this.PemPathBox = new System.Windows.Forms.TextBox();
			this.PemBrowseButton = new System.Windows.Forms.Button();
			this.PemKeyGroup = new System.Windows.Forms.GroupBox();
			this.PemKeyText = new System.Windows.Forms.TextBox();
			this.PpkTab = new System.Windows.Forms.TabPage();
			this.PpkFileGroup = new System.Windows.Forms.GroupBox();
			this.PpkPasswordLabel = new System.Windows.Forms.Label();
			this.PpkPasswordBox = new System.Windows.Forms.TextBox();
			this.PpkLocationLabel = new System.Windows.Forms.Label();
			this.PpkOpenButton = new System.Windows.Forms.Button();
			this.PpkPathBox = new System.Windows.Forms.TextBox();
			this.PpkBrowseButton = new System.Windows.Forms.Button();
			this.PpkKeyGroup = new System.Windows.Forms.GroupBox();
			this.PpkKeyText = new System.Windows.Forms.TextBox();
			this.PublicKeyTab = new System.Windows.Forms.TabPage();
			this.PublicKeyDataGroup = new System.Windows.Forms.GroupBox();
			this.PublicKeyDataText = new System.Windows.Forms.TextBox();
			this.PublicKeyGroup = new System.Windows.Forms.GroupBox();
			this.PublicKeyOpenButton = new System.Windows.Forms.Button();
			this.PublicKeyPathBox = new System.Windows.Forms.TextBox();
			this.PublicKeyBrowseButton = new System.Windows.Forms.Button();
			this.SshPublicKeyTab = new System.Windows.Forms.TabPage();
			this.SshKeyDataGroup = new System.Windows.Forms.GroupBox();
			this.SshKeyDataText = new System.Windows.Forms.TextBox();
			this.SshPublicKeyGroup = new System.Windows.Forms.GroupBox();
			this.SshOpenButton = new System.Windows.Forms.Button();
			this.SshPublicKeyPathBox = new System.Windows.Forms.TextBox();
			this.SshBrowseButton = new System.Windows.Forms.Button();
			this.MainTabs.SuspendLayout();
			this.UserStoreTab.SuspendLayout();
			this.UserAccountGroup.SuspendLayout();
			this.UserCertificatesGroup.SuspendLayout();
			this.UserStoreGroup.SuspendLayout();
			this.SystemStoreTab.SuspendLayout();
			this.SystemCertificatesGroup.SuspendLayout();
			this.SystemStoreGroup.SuspendLayout();
			this.PfxTab.SuspendLayout();
			this.PfxCertificatesGroup.SuspendLayout();
			this.PfxFileGroup.SuspendLayout();
			this.PemTab.SuspendLayout();
			this.PemFileGroup.SuspendLayout();
			this.PemKeyGroup.SuspendLayout();
			this.PpkTab.SuspendLayout();
			this.PpkFileGroup.SuspendLayout();
			this.PpkKeyGroup.SuspendLayout();
			this.PublicKeyTab.SuspendLayout();
			this.PublicKeyDataGroup.SuspendLayout();
			this.PublicKeyGroup.SuspendLayout();
			this.SshPublicKeyTab.SuspendLayout();
			this.SshKeyDataGroup.SuspendLayout();
			this.SuspendLayout();
			// 
			// CancelButton
			// 
			this.CancelButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.CancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.CancelButton.Location = new System.Drawing.Point(525, 334);
			this.CancelButton.Name = "CancelButton";
			this.CancelButton.Size = new System.Drawing.Size(75, 23);
			this.CancelButton.TabIndex = 6;
			this.CancelButton.Text = "Cancel";
			// 
			// OkButton
			// 
			this.OkButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.OkButton.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.OkButton.Location = new System.Drawing.Point(444, 334);
			this.OkButton.Name = "OkButton";
			this.OkButton.Size = new System.Drawing.Size(75, 23);
			this.OkButton.TabIndex = 5;
			this.OkButton.Text = "OK";
			this.OkButton.Enabled = false;
			// 
			// ClearButton
			// 
			this.ClearButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.ClearButton.Location = new System.Drawing.Point(12, 334);
			this.ClearButton.Name = "ClearButton";
			this.ClearButton.Size = new System.Drawing.Size(75, 23);
			this.ClearButton.TabIndex = 6;
			this.ClearButton.Text = "Clear";
			this.ClearButton.Click += new System.EventHandler(this.ClearSelection);
			this.ClearButton.Enabled = false;
			// 
			// MainTabs
			// 
			this.MainTabs.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.MainTabs.Controls.Add(this.SystemStoreTab);
			this.MainTabs.Controls.Add(this.UserStoreTab);
			this.MainTabs.Controls.Add(this.PfxTab);
			this.MainTabs.Controls.Add(this.PemTab);
			this.MainTabs.Controls.Add(this.PpkTab);
			this.MainTabs.Controls.Add(this.PublicKeyTab);
			this.MainTabs.Controls.Add(this.SshPublicKeyTab);
			this.MainTabs.Location = new System.Drawing.Point(12, 12);
			this.MainTabs.Name = "MainTabs";
			this.MainTabs.SelectedIndex = 0;
			this.MainTabs.Size = new System.Drawing.Size(588, 316);
			this.MainTabs.TabIndex = 7;
			this.MainTabs.SelectedIndexChanged += new System.EventHandler(this.tabControl_SelectedIndexChanged);
			// 
			// SystemStoreTab
			// 
			this.SystemStoreTab.Controls.Add(this.SystemCertificatesGroup);
			this.SystemStoreTab.Controls.Add(this.SystemStoreGroup);
			this.SystemStoreTab.Location = new System.Drawing.Point(4, 22);
			this.SystemStoreTab.Name = "SystemStoreTab";
			this.SystemStoreTab.Size = new System.Drawing.Size(580, 290);
			this.SystemStoreTab.TabIndex = 0;
			this.SystemStoreTab.Text = "System Store";
			// 
			// SystemCertificatesGroup
			// 
			this.SystemCertificatesGroup.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.SystemCertificatesGroup.Controls.Add(this.SystemCertificateList);
			this.SystemCertificatesGroup.Location = new System.Drawing.Point(3, 55);
			this.SystemCertificatesGroup.Name = "SystemCertificatesGroup";
			this.SystemCertificatesGroup.Size = new System.Drawing.Size(574, 232);
			this.SystemCertificatesGroup.TabIndex = 1;
			this.SystemCertificatesGroup.TabStop = false;
			this.SystemCertificatesGroup.Text = "Certificates";
			// 
			// SystemCertificateList
			// 
			this.SystemCertificateList.AllowColumnReorder = true;
			this.SystemCertificateList.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.SystemCertificateList.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
																						  this.SystemIssuedToHeader,
																						  this.SystemIssuedByHeader,
																						  this.SystemExpirationHeader});
			this.SystemCertificateList.Location = new System.Drawing.Point(6, 19);
			this.SystemCertificateList.Name = "SystemCertificateList";
			this.SystemCertificateList.MultiSelect = false;
			this.SystemCertificateList.HideSelection = false;
			this.SystemCertificateList.FullRowSelect = true;
			this.SystemCertificateList.Size = new System.Drawing.Size(562, 207);
			this.SystemCertificateList.TabIndex = 0;
			this.SystemCertificateList.View = System.Windows.Forms.View.Details;
			this.SystemCertificateList.Click += new System.EventHandler(this.CertificateList_Click);
			this.SystemCertificateList.SelectedIndexChanged += new System.EventHandler(this.CertificateList_Click);
			// 
			// SystemIssuedToHeader
			// 
			this.SystemIssuedToHeader.Text = "Issued To";
			this.SystemIssuedToHeader.Width = 204;
			// 
			// SystemIssuedByHeader
			// 
			this.SystemIssuedByHeader.Text = "Issued By";
			this.SystemIssuedByHeader.Width = 204;
			// 
			// SystemExpirationHeader
			// 
			this.SystemExpirationHeader.Text = "Expiration Date";
			this.SystemExpirationHeader.Width = 150;
			// 
			// SystemStoreGroup
			// 
			this.SystemStoreGroup.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.SystemStoreGroup.Controls.Add(this.SystemStoreCombo);
			this.SystemStoreGroup.Location = new System.Drawing.Point(3, 3);
			this.SystemStoreGroup.Name = "SystemStoreGroup";
			this.SystemStoreGroup.Size = new System.Drawing.Size(574, 46);
			this.SystemStoreGroup.TabIndex = 0;
			this.SystemStoreGroup.TabStop = false;
			this.SystemStoreGroup.Text = "Store";
			// 
			// SystemStoreCombo
			// 
			this.SystemStoreCombo.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.SystemStoreCombo.Location = new System.Drawing.Point(6, 19);
			this.SystemStoreCombo.Name = "SystemStoreCombo";
			this.SystemStoreCombo.Size = new System.Drawing.Size(562, 21);
			this.SystemStoreCombo.TabIndex = 0;
			this.SystemStoreCombo.SelectedIndexChanged += new System.EventHandler(this.StoreCombo_SelectedIndexChanged);
			// 
			// UserStoreTab
			// 
			this.UserStoreTab.Controls.Add(this.UserAccountGroup);
			this.UserStoreTab.Controls.Add(this.UserCertificatesGroup);
			this.UserStoreTab.Controls.Add(this.UserStoreGroup);
			this.UserStoreTab.Location = new System.Drawing.Point(4, 22);
			this.UserStoreTab.Name = "UserStoreTab";
			this.UserStoreTab.Size = new System.Drawing.Size(580, 290);
			this.UserStoreTab.TabIndex = 1;
			this.UserStoreTab.Text = "User Store";
			// 
			// UserAccountGroup
			// 
			this.UserAccountGroup.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.UserAccountGroup.Controls.Add(this.CurrentUserLabel);
			this.UserAccountGroup.Controls.Add(this.ChangeUserButton);
			this.UserAccountGroup.Location = new System.Drawing.Point(329, 3);
			this.UserAccountGroup.Name = "UserAccountGroup";
			this.UserAccountGroup.Size = new System.Drawing.Size(248, 46);
			this.UserAccountGroup.TabIndex = 1;
			this.UserAccountGroup.TabStop = false;
			this.UserAccountGroup.Text = "User Account";
			// 
			// CurrentUserLabel
			// 
			this.CurrentUserLabel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.CurrentUserLabel.Location = new System.Drawing.Point(6, 22);
			this.CurrentUserLabel.Name = "CurrentUserLabel";
			this.CurrentUserLabel.Size = new System.Drawing.Size(155, 18);
			this.CurrentUserLabel.TabIndex = 0;
			this.CurrentUserLabel.Text = "Current User";
			// 
			// ChangeUserButton
			// 
			this.ChangeUserButton.Location = new System.Drawing.Point(167, 17);
			this.ChangeUserButton.Name = "ChangeUserButton";
			this.ChangeUserButton.Size = new System.Drawing.Size(75, 23);
			this.ChangeUserButton.TabIndex = 1;
            this.ChangeUserButton.Text = "Change...";
			this.ChangeUserButton.Click += new System.EventHandler(this.UserButton_Click);
			// 
			// UserCertificatesGroup
			// 
			this.UserCertificatesGroup.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.UserCertificatesGroup.Controls.Add(this.UserCertificateList);
			this.UserCertificatesGroup.Location = new System.Drawing.Point(3, 55);
			this.UserCertificatesGroup.Name = "UserCertificatesGroup";
			this.UserCertificatesGroup.Size = new System.Drawing.Size(574, 232);
			this.UserCertificatesGroup.TabIndex = 2;
			this.UserCertificatesGroup.TabStop = false;
			this.UserCertificatesGroup.Text = "Certificates";
			// 
			// UserCertificateList
			// 
			this.UserCertificateList.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.UserCertificateList.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
																						  this.UserIssuedToHeader,
																						  this.UserIssuedByHeader,
																						  this.UserExpirationHeader});
			this.UserCertificateList.Location = new System.Drawing.Point(6, 19);
			this.UserCertificateList.Name = "UserCertificateList";
			this.UserCertificateList.MultiSelect = false;
			this.UserCertificateList.HideSelection = false;
			this.UserCertificateList.FullRowSelect = true;
			this.UserCertificateList.Size = new System.Drawing.Size(562, 207);
			this.UserCertificateList.TabIndex = 0;
			this.UserCertificateList.View = System.Windows.Forms.View.Details;
			this.UserCertificateList.Click += new System.EventHandler(this.CertificateList_Click);
			this.UserCertificateList.SelectedIndexChanged += new System.EventHandler(this.CertificateList_Click);
			// 
			// UserIssuedToHeader
			// 
			this.UserIssuedToHeader.Text = "Issued To";
			this.UserIssuedToHeader.Width = 204;
			// 
			// UserIssuedByHeader
			// 
			this.UserIssuedByHeader.Text = "Issued By";
			this.UserIssuedByHeader.Width = 204;
			// 
			// UserExpirationHeader
			// 
			this.UserExpirationHeader.Text = "Expiration Date";
			this.UserExpirationHeader.Width = 150;
			// 
			// UserStoreGroup
			// 
			this.UserStoreGroup.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.UserStoreGroup.Controls.Add(this.UserStoreCombo);
			this.UserStoreGroup.Location = new System.Drawing.Point(3, 3);
			this.UserStoreGroup.Name = "UserStoreGroup";
			this.UserStoreGroup.Size = new System.Drawing.Size(320, 46);
			this.UserStoreGroup.TabIndex = 0;
			this.UserStoreGroup.TabStop = false;
			this.UserStoreGroup.Text = "Store";
			// 
			// UserStoreCombo
			// 
			this.UserStoreCombo.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.UserStoreCombo.Location = new System.Drawing.Point(6, 19);
			this.UserStoreCombo.Name = "UserStoreCombo";
			this.UserStoreCombo.Size = new System.Drawing.Size(308, 21);
			this.UserStoreCombo.TabIndex = 0;
			this.UserStoreCombo.SelectedIndexChanged += new System.EventHandler(this.UserCombo_SelectedIndexChanged);
			// 
			// PfxTab
			// 
			this.PfxTab.Controls.Add(this.PfxCertificatesGroup);
			this.PfxTab.Controls.Add(this.PfxFileGroup);
			this.PfxTab.Location = new System.Drawing.Point(4, 22);
			this.PfxTab.Name = "PfxTab";
			this.PfxTab.Size = new System.Drawing.Size(580, 290);
			this.PfxTab.TabIndex = 2;
			this.PfxTab.Text = "PFX File";
			// 
			// PfxCertificatesGroup
			// 
			this.PfxCertificatesGroup.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.PfxCertificatesGroup.Controls.Add(this.PfxCertificateList);
			this.PfxCertificatesGroup.Location = new System.Drawing.Point(3, 83);
			this.PfxCertificatesGroup.Name = "PfxCertificatesGroup";
			this.PfxCertificatesGroup.Size = new System.Drawing.Size(574, 204);
			this.PfxCertificatesGroup.TabIndex = 1;
			this.PfxCertificatesGroup.TabStop = false;
			this.PfxCertificatesGroup.Text = "Certificates";
			// 
			// PfxCertificateList
			// 
			this.PfxCertificateList.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.PfxCertificateList.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
																					   this.PfxIssuedToHeader,
																					   this.PfxIssuedByHeader,
																					   this.PfxExpirationHeader});
			this.PfxCertificateList.Location = new System.Drawing.Point(6, 19);
			this.PfxCertificateList.Name = "PfxCertificateList";
			this.PfxCertificateList.MultiSelect = false;
			this.PfxCertificateList.HideSelection = false;
			this.PfxCertificateList.FullRowSelect = true;
			this.PfxCertificateList.Size = new System.Drawing.Size(562, 179);
			this.PfxCertificateList.TabIndex = 0;
			this.PfxCertificateList.View = System.Windows.Forms.View.Details;
			this.PfxCertificateList.Click += new System.EventHandler(this.CertificateList_Click);
			this.PfxCertificateList.SelectedIndexChanged += new System.EventHandler(this.CertificateList_Click);
			// 
			// PfxIssuedToHeader
			// 
			this.PfxIssuedToHeader.Text = "Issued To";
			this.PfxIssuedToHeader.Width = 204;
			// 
			// PfxIssuedByHeader
			// 
			this.PfxIssuedByHeader.Text = "Issued By";
			this.PfxIssuedByHeader.Width = 204;
			// 
			// PfxExpirationHeader
			// 
			this.PfxExpirationHeader.Text = "Expiration Date";
			this.PfxExpirationHeader.Width = 150;
			// 
			// PfxFileGroup
			// 
			this.PfxFileGroup.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.PfxFileGroup.Controls.Add(this.ShowPasswordCheckBox);
			this.PfxFileGroup.Controls.Add(this.PfxPasswordLabel);
			this.PfxFileGroup.Controls.Add(this.PfxFilePathBox);
			this.PfxFileGroup.Controls.Add(this.PfxPasswordBox);
			this.PfxFileGroup.Controls.Add(this.PfxOpenButton);
			this.PfxFileGroup.Controls.Add(this.PfxLocationLabel);
			this.PfxFileGroup.Location = new System.Drawing.Point(3, 3);
			this.PfxFileGroup.Name = "PfxFileGroup";
			this.PfxFileGroup.Size = new System.Drawing.Size(574, 74);
			this.PfxFileGroup.TabIndex = 0;
			this.PfxFileGroup.TabStop = false;
			this.PfxFileGroup.Text = "PFX File";
			// 
			// ShowPasswordCheckBox
			// 
			this.ShowPasswordCheckBox.AutoSize = true;
			this.ShowPasswordCheckBox.Location = new System.Drawing.Point(466, 49);
			this.ShowPasswordCheckBox.Name = "ShowPasswordCheckBox";
			this.ShowPasswordCheckBox.Size = new System.Drawing.Size(102, 17);
			this.ShowPasswordCheckBox.TabIndex = 5;
			this.ShowPasswordCheckBox.Text = "Show Password";
			this.ShowPasswordCheckBox.UseVisualStyleBackColor = true;
			this.ShowPasswordCheckBox.CheckedChanged += new System.EventHandler(this.pfxPasswordCheckBox_CheckedChanged);
			// 
			// PfxPasswordLabel
			// 
			this.PfxPasswordLabel.Location = new System.Drawing.Point(6, 50);
			this.PfxPasswordLabel.Name = "PfxPasswordLabel";
			this.PfxPasswordLabel.Size = new System.Drawing.Size(120, 13);
			this.PfxPasswordLabel.TabIndex = 3;
			this.PfxPasswordLabel.Text = "Password (Optional):";
			// 
			// PfxFilePathBox
			// 
			this.PfxFilePathBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.PfxFilePathBox.Location = new System.Drawing.Point(132, 18);
			this.PfxFilePathBox.Name = "PfxFilePathBox";
			this.PfxFilePathBox.Size = new System.Drawing.Size(328, 20);
			this.PfxFilePathBox.TabIndex = 1;
			// 
			// PfxPasswordBox
			// 
			this.PfxPasswordBox.Location = new System.Drawing.Point(132, 47);
			this.PfxPasswordBox.Name = "PfxPasswordBox";
			this.PfxPasswordBox.Size = new System.Drawing.Size(328, 20);
			this.PfxPasswordBox.TabIndex = 4;
			this.PfxPasswordBox.UseSystemPasswordChar = true;
			// 
			// PfxOpenButton
			// 
			this.PfxOpenButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.PfxOpenButton.Location = new System.Drawing.Point(466, 16);
			this.PfxOpenButton.Name = "PfxOpenButton";
			this.PfxOpenButton.Size = new System.Drawing.Size(75, 23);
			this.PfxOpenButton.TabIndex = 2;
			this.PfxOpenButton.Text = "Open";
			this.PfxOpenButton.Click += new System.EventHandler(this.BrowseForFile_Click);
			// 
			// PfxLocationLabel
			// 
			this.PfxLocationLabel.Location = new System.Drawing.Point(6, 21);
			this.PfxLocationLabel.Name = "PfxLocationLabel";
			this.PfxLocationLabel.Size = new System.Drawing.Size(120, 13);
			this.PfxLocationLabel.TabIndex = 0;
			this.PfxLocationLabel.Text = "PFX File Location:";
			// 
			// PemTab
			// 
			this.PemTab.Controls.Add(this.PemFileGroup);
			this.PemTab.Controls.Add(this.PemKeyGroup);
			this.PemTab.Location = new System.Drawing.Point(4, 22);
			this.PemTab.Name = "PemTab";
			this.PemTab.Size = new System.Drawing.Size(580, 290);
			this.PemTab.TabIndex = 3;
			this.PemTab.Text = "PEM";
			// 
			// PemFileGroup
			// 
			this.PemFileGroup.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.PemFileGroup.Controls.Add(this.PemPasswordLabel);
			this.PemFileGroup.Controls.Add(this.PemPasswordBox);
			this.PemFileGroup.Controls.Add(this.PemLocationLabel);
			this.PemFileGroup.Controls.Add(this.PemOpenButton);
			this.PemFileGroup.Controls.Add(this.PemPathBox);
			this.PemFileGroup.Controls.Add(this.PemBrowseButton);
			this.PemFileGroup.Location = new System.Drawing.Point(3, 3);
			this.PemFileGroup.Name = "PemFileGroup";
			this.PemFileGroup.Size = new System.Drawing.Size(574, 74);
			this.PemFileGroup.TabIndex = 0;
			this.PemFileGroup.TabStop = false;
			this.PemFileGroup.Text = "PEM File";
			// 
			// PemPasswordLabel
			// 
			this.PemPasswordLabel.Location = new System.Drawing.Point(6, 50);
			this.PemPasswordLabel.Name = "PemPasswordLabel";
			this.PemPasswordLabel.Size = new System.Drawing.Size(120, 13);
			this.PemPasswordLabel.TabIndex = 3;
			this.PemPasswordLabel.Text = "Password (Optional):";
			// 
			// PemPasswordBox
			// 
			this.PemPasswordBox.Location = new System.Drawing.Point(132, 47);
			this.PemPasswordBox.Name = "PemPasswordBox";
			this.PemPasswordBox.Size = new System.Drawing.Size(200, 20);
			this.PemPasswordBox.TabIndex = 4;
			this.PemPasswordBox.UseSystemPasswordChar = true;
			// 
			// PemLocationLabel
			// 
			this.PemLocationLabel.Location = new System.Drawing.Point(6, 21);
			this.PemLocationLabel.Name = "PemLocationLabel";
			this.PemLocationLabel.Size = new System.Drawing.Size(120, 13);
			this.PemLocationLabel.TabIndex = 0;
			this.PemLocationLabel.Text = "PEM File Location:";
			// 
			// PemOpenButton
			// 
			this.PemOpenButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.PemOpenButton.Location = new System.Drawing.Point(493, 45);
			this.PemOpenButton.Name = "bPEMOpen";
			this.PemOpenButton.Size = new System.Drawing.Size(75, 23);
			this.PemOpenButton.TabIndex = 5;
			this.PemOpenButton.Text = "Open";
			this.PemOpenButton.Click += new System.EventHandler(this.OpenPem_Click);
			// 
			// PemPathBox
			// 
			this.PemPathBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.PemPathBox.Location = new System.Drawing.Point(132, 18);
			this.PemPathBox.Name = "PemPathBox";
			this.PemPathBox.Size = new System.Drawing.Size(355, 20);
			this.PemPathBox.TabIndex = 1;
			// 
			// PemBrowseButton
			// 
			this.PemBrowseButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.PemBrowseButton.Location = new System.Drawing.Point(493, 16);
			this.PemBrowseButton.Name = "bPEMBrowse";
			this.PemBrowseButton.Size = new System.Drawing.Size(75, 23);
			this.PemBrowseButton.TabIndex = 2;
			this.PemBrowseButton.Text = "Browse...";
			this.PemBrowseButton.Click += new System.EventHandler(this.BrowseForFile_Click);
			// 
			// PemKeyGroup
			// 
			this.PemKeyGroup.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.PemKeyGroup.Controls.Add(this.PemKeyText);
			this.PemKeyGroup.Location = new System.Drawing.Point(3, 83);
			this.PemKeyGroup.Name = "PemKeyGroup";
			this.PemKeyGroup.Size = new System.Drawing.Size(574, 204);
			this.PemKeyGroup.TabIndex = 1;
			this.PemKeyGroup.TabStop = false;
			this.PemKeyGroup.Text = "PEM-Encoded Key";
			// 
			// PemKeyText
			// 
			this.PemKeyText.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.PemKeyText.Font = new System.Drawing.Font("Courier New", 8.25F);
			this.PemKeyText.Location = new System.Drawing.Point(6, 19);
			this.PemKeyText.Multiline = true;
			this.PemKeyText.Name = "PemKeyText";
			this.PemKeyText.ScrollBars = System.Windows.Forms.ScrollBars.Both;
			this.PemKeyText.Size = new System.Drawing.Size(562, 179);
			this.PemKeyText.TabIndex = 0;
			// 
			// PpkTab
			// 
			this.PpkTab.Controls.Add(this.PpkFileGroup);
			this.PpkTab.Controls.Add(this.PpkKeyGroup);
			this.PpkTab.Location = new System.Drawing.Point(4, 22);
			this.PpkTab.Name = "PpkTab";
			this.PpkTab.Size = new System.Drawing.Size(580, 290);
			this.PpkTab.TabIndex = 3;
			this.PpkTab.Text = "PPK";
			// 
			// PpkFileGroup
			// 
			this.PpkFileGroup.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.PpkFileGroup.Controls.Add(this.PpkPasswordLabel);
			this.PpkFileGroup.Controls.Add(this.PpkPasswordBox);
			this.PpkFileGroup.Controls.Add(this.PpkLocationLabel);
			this.PpkFileGroup.Controls.Add(this.PpkOpenButton);
			this.PpkFileGroup.Controls.Add(this.PpkPathBox);
			this.PpkFileGroup.Controls.Add(this.PpkBrowseButton);
			this.PpkFileGroup.Location = new System.Drawing.Point(3, 3);
			this.PpkFileGroup.Name = "PpkFileGroup";
			this.PpkFileGroup.Size = new System.Drawing.Size(574, 74);
			this.PpkFileGroup.TabIndex = 0;
			this.PpkFileGroup.TabStop = false;
			this.PpkFileGroup.Text = "PPK File";
			// 
			// PpkPasswordLabel
			// 
			this.PpkPasswordLabel.Location = new System.Drawing.Point(6, 50);
			this.PpkPasswordLabel.Name = "PpkPasswordLabel";
			this.PpkPasswordLabel.Size = new System.Drawing.Size(120, 13);
			this.PpkPasswordLabel.TabIndex = 3;
			this.PpkPasswordLabel.Text = "Password (Optional):";
			// 
			// PpkPasswordBox
			// 
			this.PpkPasswordBox.Location = new System.Drawing.Point(132, 47);
			this.PpkPasswordBox.Name = "PpkPasswordBox";
			this.PpkPasswordBox.Size = new System.Drawing.Size(200, 20);
			this.PpkPasswordBox.TabIndex = 4;
			this.PpkPasswordBox.UseSystemPasswordChar = true;
			// 
			// PpkLocationLabel
			// 
			this.PpkLocationLabel.Location = new System.Drawing.Point(6, 21);
			this.PpkLocationLabel.Name = "PpkLocationLabel";
			this.PpkLocationLabel.Size = new System.Drawing.Size(120, 13);
			this.PpkLocationLabel.TabIndex = 0;
			this.PpkLocationLabel.Text = "PPK File Location:";
			// 
			// PpkOpenButton
			// 
			this.PpkOpenButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.PpkOpenButton.Location = new System.Drawing.Point(493, 45);
			this.PpkOpenButton.Name = "bPPKOpen";
			this.PpkOpenButton.Size = new System.Drawing.Size(75, 23);
			this.PpkOpenButton.TabIndex = 5;
			this.PpkOpenButton.Text = "Open";
			this.PpkOpenButton.Click += new System.EventHandler(this.OpenPem_Click);
			// 
			// PpkPathBox
			// 
			this.PpkPathBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.PpkPathBox.Location = new System.Drawing.Point(132, 18);
			this.PpkPathBox.Name = "PpkPathBox";
			this.PpkPathBox.Size = new System.Drawing.Size(355, 20);
			this.PpkPathBox.TabIndex = 1;
			// 
			// PpkBrowseButton
			// 
			this.PpkBrowseButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.PpkBrowseButton.Location = new System.Drawing.Point(493, 16);
			this.PpkBrowseButton.Name = "bPPKBrowse";
			this.PpkBrowseButton.Size = new System.Drawing.Size(75, 23);
			this.PpkBrowseButton.TabIndex = 2;
			this.PpkBrowseButton.Text = "Browse...";
			this.PpkBrowseButton.Click += new System.EventHandler(this.BrowseForFile_Click);
			// 
			// PpkKeyGroup
			// 
			this.PpkKeyGroup.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.PpkKeyGroup.Controls.Add(this.PpkKeyText);
			this.PpkKeyGroup.Location = new System.Drawing.Point(3, 83);
			this.PpkKeyGroup.Name = "PpkKeyGroup";
			this.PpkKeyGroup.Size = new System.Drawing.Size(574, 204);
			this.PpkKeyGroup.TabIndex = 1;
			this.PpkKeyGroup.TabStop = false;
			this.PpkKeyGroup.Text = "PEM-Encoded Key";
			// 
			// PpkKeyText
			// 
			this.PpkKeyText.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.PpkKeyText.Font = new System.Drawing.Font("Courier New", 8.25F);
			this.PpkKeyText.Location = new System.Drawing.Point(6, 19);
			this.PpkKeyText.Multiline = true;
			this.PpkKeyText.Name = "PpkKeyText";
			this.PpkKeyText.ScrollBars = System.Windows.Forms.ScrollBars.Both;
			this.PpkKeyText.Size = new System.Drawing.Size(562, 179);
			this.PpkKeyText.TabIndex = 0;
			// 
			// PublicKeyTab
			// 
			this.PublicKeyTab.Controls.Add(this.PublicKeyDataGroup);
			this.PublicKeyTab.Controls.Add(this.PublicKeyGroup);
			this.PublicKeyTab.Location = new System.Drawing.Point(4, 22);
			this.PublicKeyTab.Name = "PublicKeyTab";
			this.PublicKeyTab.Size = new System.Drawing.Size(580, 290);
			this.PublicKeyTab.TabIndex = 4;
            this.PublicKeyTab.Text = "Public Key / Certificate";
			// 
			// PublicKeyDataGroup
			// 
			this.PublicKeyDataGroup.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.PublicKeyDataGroup.Controls.Add(this.PublicKeyDataText);
			this.PublicKeyDataGroup.Location = new System.Drawing.Point(3, 55);
			this.PublicKeyDataGroup.Name = "PublicKeyDataGroup";
			this.PublicKeyDataGroup.Size = new System.Drawing.Size(574, 232);
			this.PublicKeyDataGroup.TabIndex = 1;
			this.PublicKeyDataGroup.TabStop = false;
			this.PublicKeyDataGroup.Text = "Public Key Data";
			// 
			// PublicKeyDataText
			// 
			this.PublicKeyDataText.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.PublicKeyDataText.Font = new System.Drawing.Font("Courier New", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.PublicKeyDataText.Location = new System.Drawing.Point(6, 19);
			this.PublicKeyDataText.Multiline = true;
			this.PublicKeyDataText.Name = "PublicKeyDataText";
			this.PublicKeyDataText.ScrollBars = System.Windows.Forms.ScrollBars.Both;
			this.PublicKeyDataText.Size = new System.Drawing.Size(562, 207);
			this.PublicKeyDataText.TabIndex = 0;
			this.PublicKeyDataText.ModifiedChanged += new System.EventHandler(this.OnRetKeyModifenChanged);
			// 
			// PublicKeyGroup
			// 
			this.PublicKeyGroup.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.PublicKeyGroup.Controls.Add(this.PublicKeyOpenButton);
			this.PublicKeyGroup.Controls.Add(this.PublicKeyPathBox);
			this.PublicKeyGroup.Controls.Add(this.PublicKeyBrowseButton);
			this.PublicKeyGroup.Location = new System.Drawing.Point(3, 3);
			this.PublicKeyGroup.Name = "PublicKeyGroup";
			this.PublicKeyGroup.Size = new System.Drawing.Size(574, 46);
			this.PublicKeyGroup.TabIndex = 0;
			this.PublicKeyGroup.TabStop = false;
			this.PublicKeyGroup.Text = "Public Key";
			// 
			// PublicKeyOpenButton
			// 
			this.PublicKeyOpenButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.PublicKeyOpenButton.Location = new System.Drawing.Point(493, 17);
			this.PublicKeyOpenButton.Name = "PublicKeyOpenButton";
			this.PublicKeyOpenButton.Size = new System.Drawing.Size(75, 23);
			this.PublicKeyOpenButton.TabIndex = 2;
			this.PublicKeyOpenButton.Text = "Open";
			this.PublicKeyOpenButton.Click += new System.EventHandler(this.OpenPem_Click);
			// 
			// PublicKeyPathBox
			// 
			this.PublicKeyPathBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.PublicKeyPathBox.Location = new System.Drawing.Point(6, 19);
			this.PublicKeyPathBox.Name = "PublicKeyPathBox";
			this.PublicKeyPathBox.Size = new System.Drawing.Size(400, 20);
			this.PublicKeyPathBox.TabIndex = 0;
			// 
			// PublicKeyBrowseButton
			// 
			this.PublicKeyBrowseButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.PublicKeyBrowseButton.Location = new System.Drawing.Point(412, 17);
			this.PublicKeyBrowseButton.Name = "PublicKeyBrowseButton";
			this.PublicKeyBrowseButton.Size = new System.Drawing.Size(75, 23);
			this.PublicKeyBrowseButton.TabIndex = 1;
			this.PublicKeyBrowseButton.Text = "Browse...";
			this.PublicKeyBrowseButton.Click += new System.EventHandler(this.BrowseForFile_Click);
			// 
			// SshPublicKeyTab
			// 
			this.SshPublicKeyTab.Controls.Add(this.SshPublicKeyGroup);
			this.SshPublicKeyTab.Controls.Add(this.SshKeyDataGroup);
			this.SshPublicKeyTab.Location = new System.Drawing.Point(4, 22);
			this.SshPublicKeyTab.Name = "SshPublicKeyTab";
			this.SshPublicKeyTab.Size = new System.Drawing.Size(580, 290);
			this.SshPublicKeyTab.TabIndex = 5;
			this.SshPublicKeyTab.Text = "SSH Public Key";
			// 
			// SshKeyDataGroup
			// 
			this.SshKeyDataGroup.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.SshKeyDataGroup.Controls.Add(this.SshKeyDataText);
			this.SshKeyDataGroup.Location = new System.Drawing.Point(3, 55);
			this.SshKeyDataGroup.Name = "SshKeyDataGroup";
			this.SshKeyDataGroup.Size = new System.Drawing.Size(574, 232);
			this.SshKeyDataGroup.TabIndex = 1;
			this.SshKeyDataGroup.TabStop = false;
			this.SshKeyDataGroup.Text = "SSH Public Key Data";
			// 
			// SshKeyDataText
			// 
			this.SshKeyDataText.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.SshKeyDataText.Font = new System.Drawing.Font("Courier New", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.SshKeyDataText.Location = new System.Drawing.Point(6, 19);
			this.SshKeyDataText.Multiline = true;
			this.SshKeyDataText.Name = "SshKeyDataText";
			this.SshKeyDataText.ScrollBars = System.Windows.Forms.ScrollBars.Both;
			this.SshKeyDataText.Size = new System.Drawing.Size(562, 207);
			this.SshKeyDataText.TabIndex = 0;
			this.SshKeyDataText.ModifiedChanged += new System.EventHandler(this.OnPK_ModifiedChanged);
			// 
			// SshPublicKeyGroup
			// 
			this.SshPublicKeyGroup.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.SshPublicKeyGroup.Controls.Add(this.SshOpenButton);
			this.SshPublicKeyGroup.Controls.Add(this.SshPublicKeyPathBox);
			this.SshPublicKeyGroup.Controls.Add(this.SshBrowseButton);
			this.SshPublicKeyGroup.Location = new System.Drawing.Point(3, 3);
			this.SshPublicKeyGroup.Name = "SshPublicKeyGroup";
			this.SshPublicKeyGroup.Size = new System.Drawing.Size(574, 46);
			this.SshPublicKeyGroup.TabIndex = 0;
			this.SshPublicKeyGroup.TabStop = false;
			this.SshPublicKeyGroup.Text = "SSH Public Key";
			// 
			// SshOpenButton
			// 
			this.SshOpenButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.SshOpenButton.Location = new System.Drawing.Point(493, 17);
			this.SshOpenButton.Name = "SshOpenButton";
			this.SshOpenButton.Size = new System.Drawing.Size(75, 23);
			this.SshOpenButton.TabIndex = 2;
			this.SshOpenButton.Text = "Open";
			this.SshOpenButton.Click += new System.EventHandler(this.OpenPem_Click);
			// 
			// SshPublicKeyPathBox
			// 
			this.SshPublicKeyPathBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.SshPublicKeyPathBox.Location = new System.Drawing.Point(6, 19);
			this.SshPublicKeyPathBox.Name = "SshPublicKeyPathBox";
			this.SshPublicKeyPathBox.Size = new System.Drawing.Size(400, 20);
			this.SshPublicKeyPathBox.TabIndex = 0;
			// 
			// SshBrowseButton
			// 
			this.SshBrowseButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.SshBrowseButton.Location = new System.Drawing.Point(412, 17);
			this.SshBrowseButton.Name = "SshBrowseButton";
			this.SshBrowseButton.Size = new System.Drawing.Size(75, 23);
			this.SshBrowseButton.TabIndex = 1;
			this.SshBrowseButton.Text = "Browse...";
			this.SshBrowseButton.Click += new System.EventHandler(this.BrowseForFile_Click);
			// 
			// CertificateSelectorForm
			// 
			this.AcceptButton = this.OkButton;
			base.CancelButton = this.CancelButton;
			this.ClientSize = new System.Drawing.Size(612, 369);
			this.Controls.Add(this.MainTabs);
			this.Controls.Add(this.OkButton);
			this.Controls.Add(this.ClearButton);
			this.Controls.Add(this.CancelButton);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.Name = "CertificateSelectorForm";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Select a Public Key or Certificate";
			this.MainTabs.ResumeLayout(false);
			this.UserStoreTab.ResumeLayout(false);
			this.UserAccountGroup.ResumeLayout(false);
			this.UserCertificatesGroup.ResumeLayout(false);
			this.UserStoreGroup.ResumeLayout(false);
			this.SystemStoreTab.ResumeLayout(false);
			this.SystemCertificatesGroup.ResumeLayout(false);
			this.SystemStoreGroup.ResumeLayout(false);
			this.PfxTab.ResumeLayout(false);
			this.PfxCertificatesGroup.ResumeLayout(false);
			this.PfxFileGroup.ResumeLayout(false);
			this.PfxFileGroup.PerformLayout();
			this.PemTab.ResumeLayout(false);
			this.PemFileGroup.ResumeLayout(false);
			this.PemFileGroup.PerformLayout();
			this.PemKeyGroup.ResumeLayout(false);
			this.PemKeyGroup.PerformLayout();
			this.PpkTab.ResumeLayout(false);
			this.PpkFileGroup.ResumeLayout(false);
			this.PpkFileGroup.PerformLayout();
			this.PpkKeyGroup.ResumeLayout(false);
			this.PpkKeyGroup.PerformLayout();
			this.PublicKeyTab.ResumeLayout(false);
			this.PublicKeyDataGroup.ResumeLayout(false);
			this.PublicKeyDataGroup.PerformLayout();
			this.PublicKeyGroup.ResumeLayout(false);
			this.PublicKeyGroup.PerformLayout();
			this.SshPublicKeyTab.ResumeLayout(false);
			this.SshKeyDataGroup.ResumeLayout(false);
			this.SshKeyDataGroup.PerformLayout();
			this.SshPublicKeyGroup.ResumeLayout(false);
			this.SshPublicKeyGroup.PerformLayout();
			this.ResumeLayout(false);

		} //InitializeComponent

		/// <summary>
		/// Clearing SelectedItems raises SelectedIndexChanged, but CertificateList_Click returns
		/// early when nothing is selected, so m_selectedKey is reset only by the next line.
		/// </summary>
		private void ClearSelection(object sender, EventArgs e) {
			SystemCertificateList.SelectedItems.Clear();
			UserCertificateList.SelectedItems.Clear();
			PfxCertificateList.SelectedItems.Clear();
			this.m_selectedKey = null;
			this.ClearButton.Enabled = false;
		} //ClearSelection

		/// <summary>
		/// OK is disabled on every tab change, and a new selection on the new tab enables it again.
		/// Only the two store tabs reload anything here: store type 1 for the system tab, and type
		/// 0 through LoadUserComputerInfo for the user tab.
		/// </summary>
		private void tabControl_SelectedIndexChanged(object sender, System.EventArgs e) {
			
			// In the designer, no store or account queries should run.
			if (this.DesignMode) return;
			
			this.OkButton.Enabled = false;

			if(this.MainTabs.SelectedTab == this.SystemStoreTab) {
				this.LoadStores(1, this.SystemStoreCombo);
			} else if(this.MainTabs.SelectedTab == this.UserStoreTab) {
				this.LoadUserComputerInfo();
			}
		} //tabControl_SelectedIndexChanged

		/// <summary>
		/// This overload takes no action; certificates are collected through the overload that has
		/// a hasPrivateKey flag.
		/// </summary>
		void ICertificateSink.b(byte[] keybits, string modulus, string exponent, string certbits, int privateKeySize, int publicKeySize) {
		} //ICertificateSink.b

		void ICertificateSink.b(byte[] keybits, string modulus, string exponent, string certbits, bool hasPrivateKey) {
			// Entries without a private key are skipped in private mode, so only keys that can be
			// used privately reach the list.
			if (this.m_privateSelector && !hasPrivateKey) return;
			// The entry combines values read back from m_certStore when the callback fires with
			// the reported modulus. The other arguments are not used.
			this.m_keyList.Add(new CertificateEntry(m_certStore.J(), m_certStore.I(), m_certStore.X(), modulus));
		} //ICertificateSink.b

		void ICertificateSink.b(String contextSource, int hContextSourceType, string certobjType, int certobjHandle) {
		} //ICertificateSink.b

		/// <summary>
		/// Errors reported through this callback are ignored, so a failing load shows only whatever
		/// entries arrived before the failure.
		/// </summary>
		void ICertificateSink.b(int certError, String certErrorString) {
		} //ICertificateSink.b

		/// <summary>
		/// Store names arrive one per call and are added in the order reported, which becomes the
		/// combo order in LoadStores.
		/// </summary>
		void ICertificateSink.b(String store) {
			this.m_storeList.Add(store);
		} //ICertificateSink.b

		//////////////////////////////////////////////////////////////////////////
		// Selection
		//////////////////////////////////////////////////////////////////////////

		protected CertificateEntry GetSelectedEntry() {
			// Returns null before any choice is made and after Clear.
			return this.m_selectedKey;
		} //GetSelectedEntry

		/// <summary>
		/// Works in two passes. The first switch picks the tab from the entry's R() code, and any
		/// code not listed leaves the current tab unchanged. The handler then reloads the store
		/// lists. The second switch restores the specific entry on that tab. Any exception is shown
		/// in a message box rather than passed to the caller.
		/// </summary>
		protected void ReloadEntry(CertificateEntry value) {
				try {
					if (value != null) {
                        switch (value.R()) {
							case 0:
								this.MainTabs.SelectedTab = this.UserStoreTab;
								break;
							case 1:
								this.MainTabs.SelectedTab = this.SystemStoreTab;
								break;
							case 2:
								this.MainTabs.SelectedTab = this.PfxTab;
								break;
							case 6:
								this.MainTabs.SelectedTab = this.PemTab;
								break;
							case 14:
								this.MainTabs.SelectedTab = this.PpkTab;
								break;
							case 8: case 9:
								this.MainTabs.SelectedTab = this.PublicKeyTab;
								break;
							case 10: case 13:
								this.MainTabs.SelectedTab = this.SshPublicKeyTab;
								break;
						} //switch
					} else {
						// With no entry to restore, the dialog opens on the system store tab.
						this.MainTabs.SelectedTab = this.SystemStoreTab;
					} //if
					
					// Setting SelectedTab to the tab that is already current raises no
					// SelectedIndexChanged event, so the handler is called directly to make sure
					// the store lists are reloaded.
					tabControl_SelectedIndexChanged(null, null);

					if (value != null) {						
                        switch (value.R()) {
							case 0:
								// The list already holds the first store's certificates, because
								// LoadStores selects combo index 0. The entry is then matched by
								// its MU value among those rows.
								SelectCertificate(this.UserCertificateList, value);						
								break;
							case 1:
								SelectCertificate(this.SystemCertificateList, value);						
								break;
							case 2:
								// The PFX list is not kept across loads, so the path and password
								// are restored and the file is read again before the entry is
								// reselected.
								this.PfxFilePathBox.Text = CertificateHelper.G(value.P());
								this.PfxPasswordBox.Text = value.g();
								this.LoadCertsFromFileName(2, this.PfxFilePathBox.Text, this.PfxPasswordBox.Text);
								PopulateCertificateList(this.PfxCertificateList);
								SelectCertificate(this.PfxCertificateList, value);
								break;
							case 6:
								SelectPEMFile(value);
								break;
							case 14:
								SelectPPKFile(value);
								break;
							case 8: case 9:
								SetSelectedPublicKeyOrCertificate(value);
								break;
							case 10: case 13:
								SetSelectedPK(value);
								break;
						} //switch
					} //if				
				} catch(Exception ex) {
					MessageBox.Show(this, ex.Message, "Error Reloading Certificate", MessageBoxButtons.OK, MessageBoxIcon.Error);
				} //try
		} //ReloadEntry

		private void LoadUserComputerInfo() {
			string userDomainName = Environment.UserDomainName;
			string userName = Environment.UserName;
			
			if(userDomainName.Length > 0) {
				this.CurrentUserLabel.Text = userDomainName + "\\" + userName;
			}
			else {
				this.CurrentUserLabel.Text = userName;
			}

			// Store type 0 fills the user store combo.
			LoadStores(0, this.UserStoreCombo);	
		} //LoadUserComputerInfo

		//////////////////////////////////////////////////////////////////////////
		// Stuff corresponding to certificate stores
		//////////////////////////////////////////////////////////////////////////

		private void LoadStores(int storeType, ComboBox cb) {
			// m_storeList is cleared first so that names left from an earlier call cannot leak
			// into this combo.
			m_storeList.Clear();
			cb.Items.Clear();
			
			// Get the list of store names.
			m_certStore.m(storeType);
			
			// Type 0 calls Q and type 1 calls k. Any other value calls neither, which leaves the
			// combo empty. The loop below reads m_storeList, so it expects the names to have
			// arrived through the b(String) callback during these calls.
			switch (storeType) {
                case 0:        m_certStore.Q(); break;
                case 1:      m_certStore.k(); break;
			}

			foreach(string store in this.m_storeList) {
				cb.Items.Add(store);
			}
			
			// And make the first one the default
			if(cb.Items.Count > 0) {
				// Items.Clear resets SelectedIndex to -1, so setting it to 0 always raises
				// SelectedIndexChanged. That event loads and lists the first store's certificates.
				cb.SelectedIndex = 0;
			}
			
			m_storeList.Clear();
		} //LoadStores

		/// <summary>
		/// The order of calls is m(type), then F(password), then X with the path converted by iw.
		/// Exceptions are not caught here; BrowseForFile_Click relies on that to detect a PFX file
		/// that needs a password.
		/// </summary>
		private void LoadCertsFromFileName(int type, string file, string password) {
			m_certStore.m(type);
			m_certStore.F(password);
			m_certStore.X(CertificateHelper.iw(file));
		} //LoadCertsFromFileName

		private void StoreCombo_SelectedIndexChanged(object sender, EventArgs e) {
			// System stores are opened as type 1 with an empty password, using the store name held
			// in the combo.
			LoadCertsFromFileName(1, (string)((ComboBox)sender).SelectedItem, "");
			PopulateCertificateList(this.SystemCertificateList);
		} //StoreCombo_SelectedIndexChanged

		#region PopulateCertificateList
		private void UserCombo_SelectedIndexChanged(object sender, EventArgs e) {
			// The same path as the system combo, but with type 0 for the user's stores.
			LoadCertsFromFileName(0, (string)((ComboBox)sender).SelectedItem, "");
			PopulateCertificateList(this.UserCertificateList);
		} //UserCombo_SelectedIndexChanged

		/// <summary>
		/// Rebuilds the ListView from whatever entries reach m_keyList while m_certStore.P() runs.
		/// Each row carries its CertificateEntry in Tag, which selection reads back later.
		/// </summary>
		private void PopulateCertificateList(ListView lv) {
			// Clear everything out.
			lv.Items.Clear();

			lv.Focus();
			
			// Every time, clear out the list.
			this.m_keyList.Clear();
			
			// Get the list of certificates.
			m_certStore.P();

			// And add em to the list.
			foreach(CertificateEntry key in this.m_keyList) {
				// Columns run Issued To (MU), Issued By (MI) and Expiration Date (MJ, formatted
				// through FormatDate).
				ListViewItem item = new ListViewItem();
				item.Text = key.MU();
				item.SubItems.Add(key.MI());
				item.SubItems.Add(FormatDate(key.MJ()));
				item.Tag = key;
				
				lv.Items.Add(item);
			}
			// The entries now live in the row tags, so the shared list is emptied for the next
			// load.
			this.m_keyList.Clear();

			if (lv.Items.Count > 0) {
				// The first row is selected automatically, so a filled list always starts with a
				// choice and with OK enabled.
				SelectCertificate(lv, (CertificateEntry)lv.Items[0].Tag);
			}

		} //PopulateCertificateList
		#endregion //PopulateCertificateList

		/// <summary>
		/// Both Click and SelectedIndexChanged are routed here. When nothing is selected the method
		/// returns early and keeps the previous m_selectedKey.
		/// </summary>
		private void CertificateList_Click(object sender, EventArgs e) {
			ListView lv = sender as ListView;
			if (lv == null || lv.SelectedItems.Count < 1) return;
			this.m_selectedKey = (CertificateEntry)lv.SelectedItems[0].Tag;
            // The chosen entry is passed to the store's y before OK and Clear are enabled.
            m_certStore.y(this.m_selectedKey);
            this.ClearButton.Enabled = this.OkButton.Enabled = true;
		} //CertificateList_Click


		/// <summary>
		/// Rows are compared with the given entry through CertificateHelper.M on their MU values.
		/// If several rows match, m_selectedKey ends as the last one. If none match, the list is
		/// left with no selection and m_selectedKey is unchanged.
		/// </summary>
		private void SelectCertificate(ListView lv, CertificateEntry xc) {
			lv.SelectedItems.Clear();
			lv.Focus();
			foreach (ListViewItem item in lv.Items) {
				CertificateEntry xc2 = (CertificateEntry)item.Tag;
				if (CertificateHelper.M(xc.MU(), xc2.MU())) {
					item.Selected = true;
					item.Focused = true;
					this.m_selectedKey = xc2;
					this.ClearButton.Enabled = this.OkButton.Enabled = true;
				} //if
			} //foreach
		} //SelectCertificate

		/// <summary>
		/// The action depends on which button sent the click. Only the PFX branch loads data right
		/// away; the other branches only fill a path box, and their Open buttons do the loading.
		/// </summary>
		private void BrowseForFile_Click(object sender, System.EventArgs e) {
            if (sender == PfxOpenButton) {
                if (BrowseForFile(PfxFilePathBox, "PFX Files (*.pfx;*.p12)|*.pfx;*.p12")) {
                    try { 
                        LoadCertsFromFileName(2, PfxFilePathBox.Text, PfxPasswordBox.Text);
                        PopulateCertificateList(PfxCertificateList);
                    } catch (Exception) {
                        // Any failure while loading the PFX file with the typed password opens the
                        // password prompt loop.
                        ExportPassword();
                    }
                }
            }  else if (sender == PublicKeyBrowseButton) {
                BrowseForFile(this.PublicKeyPathBox, "Certificate Files (*.cer;*.der)|*.cer;*.der");
            } else if (sender == this.SshBrowseButton) {
                BrowseForFile(this.SshPublicKeyPathBox, "SSH Public Key Files (*)|*");
			} else if (sender == this.PpkBrowseButton) {
				BrowseForFile(this.PpkPathBox, "PuTTY Private Key Files (*.ppk)|*.ppk");
			} else {
				// The final branch handles PemBrowseButton, and its filter depends on the selector
				// mode.
				if (m_privateSelector) {
					BrowseForFile(this.PemPathBox, "Private Key Files (*.pem;*.priv)|*.pem;*.priv");
				} else {
					BrowseForFile(this.PemPathBox, "Public Key Files (*.pem;*.pub)|*.pem;*.pub|Private Key Files (*.priv)|*.priv");
				}
			}
		} //BrowseForFile_Click

		/// <summary>
		/// Shows PasswordDialog repeatedly until the file loads with the entered password or the
		/// user cancels. After a failed load the dialog appears again.
		/// </summary>
		private void ExportPassword() {
			PasswordDialog f = new PasswordDialog();	
			bool stop = false;
			
			while (!stop) {
				try {
                    if (DialogResult.OK == f.ShowDialog(this)) {
                        LoadCertsFromFileName(2, PfxFilePathBox.Text, f.P());
                        PopulateCertificateList(PfxCertificateList);
                        stop = true;
					} else {
						// On cancel, stop stays false, so the password box keeps its old text.
						break;
					}
				} catch {
					stop = false;
				}
			} //while
			
            // After a successful load, the password that worked is copied into the box so that
            // later reloads use it.
            if (stop) this.PfxPasswordBox.Text = f.P();

			f.Dispose();
		} //ExportPassword

		private bool BrowseForFile(TextBox tb, string filter) {
			// "All Files" is always added as the last filter option.
			this.PickFileDialog.Filter = filter + "|All Files (*.*)|*.*";
			if (this.PickFileDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK) {
				// The box is filled only when the user confirms, and the return value tells the
				// caller whether that happened.
				tb.Text = this.PickFileDialog.FileName;
				return true;
			}
			return false;
		} //BrowseForFile
		
		///////////////////////////////////////////////////////////////////////////////
		// PFX/PEM/PPK/Cert related methods
		///////////////////////////////////////////////////////////////////////////////
		private void SelectPEMFile(CertificateEntry selected) {
			this.PemPathBox.Text = CertificateHelper.G(selected.P());
			this.PemPasswordBox.Text = selected.g();
			this.PemKeyText.Text = selected.MP();
			// If the value from G(selected.F()) is not empty, it is shown on a new line below the
			// key text.
			string cache = CertificateHelper.G(selected.F());
			if(cache.Length > 0)
				this.PemKeyText.Text += "\r\n" + cache;
			// The entry becomes the selection without any further check of the file.
			m_selectedKey = selected;
            ClearButton.Enabled = OkButton.Enabled = true;
		} //SelectPEMFile

		/// <summary>
		/// Mirrors SelectPEMFile on the PPK controls.
		/// </summary>
		private void SelectPPKFile(CertificateEntry selected) {
			this.PpkPathBox.Text = CertificateHelper.G(selected.P());
			this.PpkPasswordBox.Text = selected.g();
			this.PpkKeyText.Text = selected.MP();
			string cache = CertificateHelper.G(selected.F());
			if(cache.Length > 0)
				this.PpkKeyText.Text += "\r\n" + cache;
			m_selectedKey = selected;
            ClearButton.Enabled = OkButton.Enabled = true;
		} //SelectPPKFile
		
		/// <summary>
		/// ModifiedChanged fires whenever Modified flips, so only the change to true (a user edit)
		/// is handled. Empty text clears the selection; any other text is parsed into a new entry.
		/// </summary>
		private void OnRetKeyModifenChanged(object sender, EventArgs e) {
			if (this.PublicKeyDataText.Modified) {
				try {
					string str = this.PublicKeyDataText.Text;
					if (str.Length == 0) {
						SetSelectedPublicKeyOrCertificate(null);
					} else {
						SetSelectedPublicKeyOrCertificate(new CertificateEntry(CertificateHelper.iw(str)));
					}
				} catch (Exception ex) {
					// Resetting Modified on failure lets the next edit raise the event again.
					this.PublicKeyDataText.Modified = false;
					MessageBox.Show(this, ex.Message, "Error Parsing Public Key Data", MessageBoxButtons.OK, MessageBoxIcon.Error);
				} //try
			} //if
		} //OnRetKeyModifenChanged

		private void SetSelectedPublicKeyOrCertificate(CertificateEntry selection) {
			if (selection != null) {
				// For R() code 8 both the path and the data are shown; for any other entry the
				// path box is cleared and the data comes from P().
				if (selection.R() == 8) {
					this.PublicKeyPathBox.Text = CertificateHelper.G(selection.P());
					this.PublicKeyDataText.Text = CertificateHelper.G(selection.F());
				} else {
					this.PublicKeyPathBox.Text = "";
					this.PublicKeyDataText.Text = CertificateHelper.G(selection.P());
				} //if

                this.ClearButton.Enabled = this.OkButton.Enabled = true;
			} else {
				this.ClearButton.Enabled = this.OkButton.Enabled = false;
			} //if

			// Resetting Modified here lets the next user edit raise ModifiedChanged again.
			this.PublicKeyDataText.Modified = false;
			this.m_selectedKey = selection;			
		} //SetSelectedPublicKeyOrCertificate

		private void OnPK_ModifiedChanged(object sender, EventArgs e) {
			if (this.SshKeyDataText.Modified) {
				try {
					string str = this.SshKeyDataText.Text;
					if (str.Length == 0) {
						SetSelectedPK(null);
					} else {
						// Pasted SSH text becomes an entry with code 10, while file-based SSH keys
						// use code 13. ReloadEntry sends both codes to the SSH tab.
						SetSelectedPK(new CertificateEntry(10, CertificateHelper.iw(str), "", "*"));
					}
				} catch (Exception ex) {
					this.SshKeyDataText.Modified = false;
					MessageBox.Show(this, ex.Message, "Error Parsing SSH Public Key Data", MessageBoxButtons.OK, MessageBoxIcon.Error);
				} //try
			} //if
		} //OnPK_ModifiedChanged

		private void SetSelectedPK(CertificateEntry selection) {
			if (selection != null) {
				this.SshKeyDataText.Text = CertificateHelper.G(selection.F());
                this.ClearButton.Enabled = this.OkButton.Enabled = true;
			} else {
				this.ClearButton.Enabled = this.OkButton.Enabled = false;
			} //if

			this.SshKeyDataText.Modified = false;
			this.m_selectedKey = selection;			
		} //SetSelectedPK

		/// <summary>
		/// Each Open button builds a new entry with a fixed code: 6 for PEM, 14 for PPK, 13 for
		/// SSH, and the single-argument constructor for a public key. These match the codes
		/// ReloadEntry uses to pick a tab. Failures while building an entry are shown and leave the
		/// current selection as it was.
		/// </summary>
		private void OpenPem_Click(object sender, System.EventArgs e) {
			try {
				if (sender == this.PemOpenButton) {
					SelectPEMFile(new CertificateEntry(6, this.PemPathBox.Text, this.PemPasswordBox.Text, "*"));
				} else if (sender == this.PpkOpenButton) {
					SelectPPKFile(new CertificateEntry(14, this.PpkPathBox.Text, this.PpkPasswordBox.Text, "*"));
				} else if (sender == this.PublicKeyOpenButton) {
					SetSelectedPublicKeyOrCertificate(new CertificateEntry(this.PublicKeyPathBox.Text));
				} else if (sender == this.SshOpenButton) {
					SetSelectedPK(new CertificateEntry(13, this.SshPublicKeyPathBox.Text, "", "*"));
				} //if
			} catch (Exception ex) {
				MessageBox.Show(this, ex.Message, "Error Opening File", MessageBoxButtons.OK, MessageBoxIcon.Error);
			} //try
		} //OpenPem_Click
	
		/// <summary>
		/// On OK, the dialog's B() and u() values are passed to m_accountManager.g and the user
		/// stores are listed again. Any exception calls J() on the account manager before the error
		/// is shown.
		/// </summary>
		private void UserButton_Click(object sender, EventArgs e) {
			try {
				using (AccountChangeDialog cuf = new AccountChangeDialog()) {
					cuf.S(GetResourceManager());
					
					if(cuf.ShowDialog(this) == DialogResult.OK) {
						m_accountManager.g(cuf.B(), cuf.u());
						LoadUserComputerInfo();
					}
				}
			} catch (Exception ex) {				
				m_accountManager.J();
				MessageBox.Show(this, ex.Message, "Failed User Change", MessageBoxButtons.OK, MessageBoxIcon.Error);
			} //try
		} //UserButton_Click

		private void pfxPasswordCheckBox_CheckedChanged(object sender, EventArgs e) {
			if (sender == this.ShowPasswordCheckBox) {
				// When the box is checked, the PFX password is shown in plain text.
				this.PfxPasswordBox.UseSystemPasswordChar = !this.ShowPasswordCheckBox.Checked;
			} //if
		} //pfxPasswordCheckBox_CheckedChanged
		
        public System.Resources.ResourceManager GetResourceManager() {
            return resources;
        }
    }
}
