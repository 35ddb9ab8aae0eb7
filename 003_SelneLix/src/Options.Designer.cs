namespace SelneLix {
    partial class Options {
        private System.Windows.Forms.Label label_Version;
        private System.Windows.Forms.CheckBox checkBox_remindToEncryptEmailsForStoredRecipients;
        private System.Windows.Forms.GroupBox groupBoxReminderSettings;
        private System.Windows.Forms.CheckBox checkBox_autoEncryptEmailsForStoredRecipients;
        private System.Windows.Forms.CheckBox checkBox_remindToEncryptEmailsForAllRecipients;
        private System.Windows.Forms.Button button_OK;
        private System.Windows.Forms.Button button_Cancel;
        private System.Windows.Forms.CheckBox checkBox_dontAskForPasswortForStoredRecipients;
        private System.Windows.Forms.GroupBox groupBox2;
        private System.Windows.Forms.GroupBox groupBox3;
        private System.Windows.Forms.GroupBox groupBoxPasswordOnlinePortal;
        private System.Windows.Forms.CheckBox checkBox_EnableOnlinePortal;
        private System.Windows.Forms.GroupBox groupBox5;
        private System.Windows.Forms.LinkLabel linkLabel_OpenTemplatefolder;
        private System.Windows.Forms.TextBox textBox_Subject;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.GroupBox groupBoxOnlineportalReceive;
        private System.Windows.Forms.Button button_verifyMailAddress;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.TextBox textBox_EMailToVerify;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.CheckBox checkBoxConfirmEncrpytedMailChanged;
        private System.Windows.Forms.CheckBox checkBoxEmbedMSGFileInPDF;
        private System.Windows.Forms.CheckBox checkBoxSaveSentMailUnencrypted;
        private System.Windows.Forms.GroupBox groupBox7;
        private System.Windows.Forms.CheckBox checkBoxCompatibilityMode;
        private System.Windows.Forms.Button btnUpdate;
        private System.Windows.Forms.CheckBox checkBoxEnableInPlacePDFEncryption;
        private System.Windows.Forms.CheckBox checkBoxKeepSubjectUnencrypted;
        private System.Windows.Forms.TextBox textBox_toggleDisableOptionsPassword;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Button button_toggleDisableOptions;
        private System.Windows.Forms.GroupBox groupBox1;

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing) {
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Required method for Designer support.
        /// </summary>
        private void InitializeComponent() {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Options));
            this.label_Version = new System.Windows.Forms.Label();
            this.checkBox_remindToEncryptEmailsForStoredRecipients = new System.Windows.Forms.CheckBox();
            this.groupBoxReminderSettings = new System.Windows.Forms.GroupBox();
            this.checkBox_remindToEncryptEmailsForAllRecipients = new System.Windows.Forms.CheckBox();
            this.checkBox_autoEncryptEmailsForStoredRecipients = new System.Windows.Forms.CheckBox();
            this.button_OK = new System.Windows.Forms.Button();
            this.button_Cancel = new System.Windows.Forms.Button();
            this.checkBox_dontAskForPasswortForStoredRecipients = new System.Windows.Forms.CheckBox();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.checkBoxConfirmEncrpytedMailChanged = new System.Windows.Forms.CheckBox();
            this.groupBox3 = new System.Windows.Forms.GroupBox();
            this.btnUpdate = new System.Windows.Forms.Button();
            this.groupBoxPasswordOnlinePortal = new System.Windows.Forms.GroupBox();
            this.checkBox_EnableOnlinePortal = new System.Windows.Forms.CheckBox();
            this.groupBox5 = new System.Windows.Forms.GroupBox();
            this.checkBoxKeepSubjectUnencrypted = new System.Windows.Forms.CheckBox();
            this.checkBoxEnableInPlacePDFEncryption = new System.Windows.Forms.CheckBox();
            this.checkBoxSaveSentMailUnencrypted = new System.Windows.Forms.CheckBox();
            this.checkBoxEmbedMSGFileInPDF = new System.Windows.Forms.CheckBox();
            this.textBox_Subject = new System.Windows.Forms.TextBox();
            this.label3 = new System.Windows.Forms.Label();
            this.linkLabel_OpenTemplatefolder = new System.Windows.Forms.LinkLabel();
            this.groupBoxOnlineportalReceive = new System.Windows.Forms.GroupBox();
            this.button_verifyMailAddress = new System.Windows.Forms.Button();
            this.label5 = new System.Windows.Forms.Label();
            this.textBox_EMailToVerify = new System.Windows.Forms.TextBox();
            this.label4 = new System.Windows.Forms.Label();
            this.groupBox7 = new System.Windows.Forms.GroupBox();
            this.checkBoxCompatibilityMode = new System.Windows.Forms.CheckBox();
            this.textBox_toggleDisableOptionsPassword = new System.Windows.Forms.TextBox();
            this.label1 = new System.Windows.Forms.Label();
            this.button_toggleDisableOptions = new System.Windows.Forms.Button();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.groupBoxReminderSettings.SuspendLayout();
            this.groupBox2.SuspendLayout();
            this.groupBox3.SuspendLayout();
            this.groupBoxPasswordOnlinePortal.SuspendLayout();
            this.groupBox5.SuspendLayout();
            this.groupBoxOnlineportalReceive.SuspendLayout();
            this.groupBox7.SuspendLayout();
            this.groupBox1.SuspendLayout();
            this.SuspendLayout();
            // 
            // label_Version
            // 
            this.label_Version.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.label_Version.AutoSize = true;
            this.label_Version.Location = new System.Drawing.Point(15, 466);
            this.label_Version.Name = "label_Version";
            this.label_Version.Size = new System.Drawing.Size(42, 13);
            this.label_Version.TabIndex = 9;
            this.label_Version.Text = "Version";
            // 
            // checkBox_remindToEncryptEmailsForStoredRecipients
            // 
            this.checkBox_remindToEncryptEmailsForStoredRecipients.AutoSize = true;
            this.checkBox_remindToEncryptEmailsForStoredRecipients.Location = new System.Drawing.Point(22, 29);
            this.checkBox_remindToEncryptEmailsForStoredRecipients.Name = "checkBox_remindToEncryptEmailsForStoredRecipients";
            this.checkBox_remindToEncryptEmailsForStoredRecipients.Size = new System.Drawing.Size(300, 17);
            this.checkBox_remindToEncryptEmailsForStoredRecipients.TabIndex = 10;
            this.checkBox_remindToEncryptEmailsForStoredRecipients.Text = "Bei gespeicherten Empfängern ans Verschlüsseln erinnern";
            this.checkBox_remindToEncryptEmailsForStoredRecipients.UseVisualStyleBackColor = true;
            // 
            // groupBoxReminderSettings
            // 
            this.groupBoxReminderSettings.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.groupBoxReminderSettings.Controls.Add(this.checkBox_remindToEncryptEmailsForAllRecipients);
            this.groupBoxReminderSettings.Controls.Add(this.checkBox_autoEncryptEmailsForStoredRecipients);
            this.groupBoxReminderSettings.Controls.Add(this.checkBox_remindToEncryptEmailsForStoredRecipients);
            this.groupBoxReminderSettings.Location = new System.Drawing.Point(15, 12);
            this.groupBoxReminderSettings.Name = "groupBoxReminderSettings";
            this.groupBoxReminderSettings.Size = new System.Drawing.Size(394, 104);
            this.groupBoxReminderSettings.TabIndex = 11;
            this.groupBoxReminderSettings.TabStop = false;
            this.groupBoxReminderSettings.Text = "Ans Verschlüsseln erinnern";
            // 
            // checkBox_remindToEncryptEmailsForAllRecipients
            // 
            this.checkBox_remindToEncryptEmailsForAllRecipients.AutoSize = true;
            this.checkBox_remindToEncryptEmailsForAllRecipients.Location = new System.Drawing.Point(22, 75);
            this.checkBox_remindToEncryptEmailsForAllRecipients.Name = "checkBox_remindToEncryptEmailsForAllRecipients";
            this.checkBox_remindToEncryptEmailsForAllRecipients.Size = new System.Drawing.Size(183, 17);
            this.checkBox_remindToEncryptEmailsForAllRecipients.TabIndex = 12;
            this.checkBox_remindToEncryptEmailsForAllRecipients.Text = "Immer ans Verschlüsseln erinnern";
            this.checkBox_remindToEncryptEmailsForAllRecipients.UseVisualStyleBackColor = true;
            // 
            // checkBox_autoEncryptEmailsForStoredRecipients
            // 
            this.checkBox_autoEncryptEmailsForStoredRecipients.AutoSize = true;
            this.checkBox_autoEncryptEmailsForStoredRecipients.Location = new System.Drawing.Point(22, 52);
            this.checkBox_autoEncryptEmailsForStoredRecipients.Name = "checkBox_autoEncryptEmailsForStoredRecipients";
            this.checkBox_autoEncryptEmailsForStoredRecipients.Size = new System.Drawing.Size(298, 17);
            this.checkBox_autoEncryptEmailsForStoredRecipients.TabIndex = 11;
            this.checkBox_autoEncryptEmailsForStoredRecipients.Text = "Bei gespeicherten Empfängern automatisch verschlüsseln";
            this.checkBox_autoEncryptEmailsForStoredRecipients.UseVisualStyleBackColor = true;
            // 
            // button_OK
            // 
            this.button_OK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.button_OK.Location = new System.Drawing.Point(617, 453);
            this.button_OK.Name = "button_OK";
            this.button_OK.Size = new System.Drawing.Size(75, 23);
            this.button_OK.TabIndex = 12;
            this.button_OK.Text = "OK";
            this.button_OK.UseVisualStyleBackColor = true;
            this.button_OK.Click += new System.EventHandler(this.button_OK_Click);
            // 
            // button_Cancel
            // 
            this.button_Cancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.button_Cancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.button_Cancel.Location = new System.Drawing.Point(698, 453);
            this.button_Cancel.Name = "button_Cancel";
            this.button_Cancel.Size = new System.Drawing.Size(75, 23);
            this.button_Cancel.TabIndex = 13;
            this.button_Cancel.Text = "Abbrechen";
            this.button_Cancel.UseVisualStyleBackColor = true;
            this.button_Cancel.Click += new System.EventHandler(this.button_Cancel_Click);
            // 
            // checkBox_dontAskForPasswortForStoredRecipients
            // 
            this.checkBox_dontAskForPasswortForStoredRecipients.AutoSize = true;
            this.checkBox_dontAskForPasswortForStoredRecipients.Location = new System.Drawing.Point(18, 19);
            this.checkBox_dontAskForPasswortForStoredRecipients.Name = "checkBox_dontAskForPasswortForStoredRecipients";
            this.checkBox_dontAskForPasswortForStoredRecipients.Size = new System.Drawing.Size(280, 17);
            this.checkBox_dontAskForPasswortForStoredRecipients.TabIndex = 14;
            this.checkBox_dontAskForPasswortForStoredRecipients.Text = "Gespeicherte Passwörter ohne Nachfrage verwenden";
            this.checkBox_dontAskForPasswortForStoredRecipients.UseVisualStyleBackColor = true;
            // 
            // groupBox2
            // 
            this.groupBox2.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.groupBox2.Controls.Add(this.checkBoxConfirmEncrpytedMailChanged);
            this.groupBox2.Controls.Add(this.checkBox_dontAskForPasswortForStoredRecipients);
            this.groupBox2.Location = new System.Drawing.Point(15, 122);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.Size = new System.Drawing.Size(394, 73);
            this.groupBox2.TabIndex = 15;
            this.groupBox2.TabStop = false;
            this.groupBox2.Text = "Sicherheit";
            // 
            // checkBoxConfirmEncrpytedMailChanged
            // 
            this.checkBoxConfirmEncrpytedMailChanged.AutoSize = true;
            this.checkBoxConfirmEncrpytedMailChanged.Location = new System.Drawing.Point(18, 41);
            this.checkBoxConfirmEncrpytedMailChanged.Name = "checkBoxConfirmEncrpytedMailChanged";
            this.checkBoxConfirmEncrpytedMailChanged.Size = new System.Drawing.Size(271, 30);
            this.checkBoxConfirmEncrpytedMailChanged.TabIndex = 15;
            this.checkBoxConfirmEncrpytedMailChanged.Text = "Beim Senden nachfragen, wenn eine verschlüsselte\r\nE-Mail geändert wurde";
            this.checkBoxConfirmEncrpytedMailChanged.UseVisualStyleBackColor = true;
            // 
            // groupBox3
            // 
            this.groupBox3.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.groupBox3.Controls.Add(this.btnUpdate);
            this.groupBox3.Location = new System.Drawing.Point(416, 122);
            this.groupBox3.Name = "groupBox3";
            this.groupBox3.Size = new System.Drawing.Size(353, 56);
            this.groupBox3.TabIndex = 17;
            this.groupBox3.TabStop = false;
            this.groupBox3.Text = "Updates";
            // 
            // btnUpdate
            // 
            this.btnUpdate.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnUpdate.Location = new System.Drawing.Point(8, 19);
            this.btnUpdate.Name = "btnUpdate";
            this.btnUpdate.Size = new System.Drawing.Size(279, 23);
            this.btnUpdate.TabIndex = 24;
            this.btnUpdate.Text = "Nach Updates suchen";
            this.btnUpdate.UseVisualStyleBackColor = true;
            this.btnUpdate.Click += new System.EventHandler(this.btnUpdate_Click);
            // 
            // groupBoxPasswordOnlinePortal
            // 
            this.groupBoxPasswordOnlinePortal.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.groupBoxPasswordOnlinePortal.Controls.Add(this.checkBox_EnableOnlinePortal);
            this.groupBoxPasswordOnlinePortal.Location = new System.Drawing.Point(416, 352);
            this.groupBoxPasswordOnlinePortal.Name = "groupBoxPasswordOnlinePortal";
            this.groupBoxPasswordOnlinePortal.Size = new System.Drawing.Size(353, 48);
            this.groupBoxPasswordOnlinePortal.TabIndex = 18;
            this.groupBoxPasswordOnlinePortal.TabStop = false;
            this.groupBoxPasswordOnlinePortal.Text = "Online Portal";
            // 
            // checkBox_EnableOnlinePortal
            // 
            this.checkBox_EnableOnlinePortal.AutoSize = true;
            this.checkBox_EnableOnlinePortal.Location = new System.Drawing.Point(7, 24);
            this.checkBox_EnableOnlinePortal.Name = "checkBox_EnableOnlinePortal";
            this.checkBox_EnableOnlinePortal.Size = new System.Drawing.Size(278, 17);
            this.checkBox_EnableOnlinePortal.TabIndex = 19;
            this.checkBox_EnableOnlinePortal.Text = "Passwörter an Empfänger im Onlineportal bereitstellen";
            this.checkBox_EnableOnlinePortal.UseVisualStyleBackColor = true;
            // 
            // groupBox5
            // 
            this.groupBox5.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.groupBox5.Controls.Add(this.checkBoxKeepSubjectUnencrypted);
            this.groupBox5.Controls.Add(this.checkBoxEnableInPlacePDFEncryption);
            this.groupBox5.Controls.Add(this.checkBoxSaveSentMailUnencrypted);
            this.groupBox5.Controls.Add(this.checkBoxEmbedMSGFileInPDF);
            this.groupBox5.Controls.Add(this.textBox_Subject);
            this.groupBox5.Controls.Add(this.label3);
            this.groupBox5.Controls.Add(this.linkLabel_OpenTemplatefolder);
            this.groupBox5.Location = new System.Drawing.Point(15, 202);
            this.groupBox5.Margin = new System.Windows.Forms.Padding(2);
            this.groupBox5.Name = "groupBox5";
            this.groupBox5.Padding = new System.Windows.Forms.Padding(2);
            this.groupBox5.Size = new System.Drawing.Size(394, 182);
            this.groupBox5.TabIndex = 19;
            this.groupBox5.TabStop = false;
            this.groupBox5.Text = "E-Mail";
            // 
            // checkBoxKeepSubjectUnencrypted
            // 
            this.checkBoxKeepSubjectUnencrypted.AutoSize = true;
            this.checkBoxKeepSubjectUnencrypted.Location = new System.Drawing.Point(10, 67);
            this.checkBoxKeepSubjectUnencrypted.Name = "checkBoxKeepSubjectUnencrypted";
            this.checkBoxKeepSubjectUnencrypted.Size = new System.Drawing.Size(131, 17);
            this.checkBoxKeepSubjectUnencrypted.TabIndex = 26;
            this.checkBoxKeepSubjectUnencrypted.Text = "Betreff nicht abändern";
            this.checkBoxKeepSubjectUnencrypted.UseVisualStyleBackColor = true;
            // 
            // checkBoxEnableInPlacePDFEncryption
            // 
            this.checkBoxEnableInPlacePDFEncryption.AutoSize = true;
            this.checkBoxEnableInPlacePDFEncryption.Location = new System.Drawing.Point(10, 136);
            this.checkBoxEnableInPlacePDFEncryption.Name = "checkBoxEnableInPlacePDFEncryption";
            this.checkBoxEnableInPlacePDFEncryption.Size = new System.Drawing.Size(361, 30);
            this.checkBoxEnableInPlacePDFEncryption.TabIndex = 25;
            this.checkBoxEnableInPlacePDFEncryption.Text = "PDF Anhänge mit Nachfrage direkt verschlüsseln, wenn keine anderen\r\nAnhänge vorhanden sind";
            this.checkBoxEnableInPlacePDFEncryption.UseVisualStyleBackColor = true;
            // 
            // checkBoxSaveSentMailUnencrypted
            // 
            this.checkBoxSaveSentMailUnencrypted.AutoSize = true;
            this.checkBoxSaveSentMailUnencrypted.Location = new System.Drawing.Point(10, 113);
            this.checkBoxSaveSentMailUnencrypted.Name = "checkBoxSaveSentMailUnencrypted";
            this.checkBoxSaveSentMailUnencrypted.Size = new System.Drawing.Size(345, 17);
            this.checkBoxSaveSentMailUnencrypted.TabIndex = 24;
            this.checkBoxSaveSentMailUnencrypted.Text = "Original E-Mail unverschlüsselt unter gesendete Elemente speichern";
            this.checkBoxSaveSentMailUnencrypted.UseVisualStyleBackColor = true;
            // 
            // checkBoxEmbedMSGFileInPDF
            // 
            this.checkBoxEmbedMSGFileInPDF.AutoSize = true;
            this.checkBoxEmbedMSGFileInPDF.Location = new System.Drawing.Point(10, 90);
            this.checkBoxEmbedMSGFileInPDF.Name = "checkBoxEmbedMSGFileInPDF";
            this.checkBoxEmbedMSGFileInPDF.Size = new System.Drawing.Size(262, 17);
            this.checkBoxEmbedMSGFileInPDF.TabIndex = 23;
            this.checkBoxEmbedMSGFileInPDF.Text = "Original E-Mail als MSG Datei in PDF mit einbetten";
            this.checkBoxEmbedMSGFileInPDF.UseVisualStyleBackColor = true;
            // 
            // textBox_Subject
            // 
            this.textBox_Subject.Location = new System.Drawing.Point(49, 42);
            this.textBox_Subject.Margin = new System.Windows.Forms.Padding(2);
            this.textBox_Subject.Name = "textBox_Subject";
            this.textBox_Subject.Size = new System.Drawing.Size(300, 20);
            this.textBox_Subject.TabIndex = 22;
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(5, 44);
            this.label3.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(41, 13);
            this.label3.TabIndex = 21;
            this.label3.Text = "Betreff:";
            // 
            // linkLabel_OpenTemplatefolder
            // 
            this.linkLabel_OpenTemplatefolder.AutoSize = true;
            this.linkLabel_OpenTemplatefolder.Location = new System.Drawing.Point(7, 21);
            this.linkLabel_OpenTemplatefolder.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.linkLabel_OpenTemplatefolder.Name = "linkLabel_OpenTemplatefolder";
            this.linkLabel_OpenTemplatefolder.Size = new System.Drawing.Size(124, 13);
            this.linkLabel_OpenTemplatefolder.TabIndex = 20;
            this.linkLabel_OpenTemplatefolder.TabStop = true;
            this.linkLabel_OpenTemplatefolder.Text = "Vorlagenordner öffnen ...";
            // 
            // groupBoxOnlineportalReceive
            // 
            this.groupBoxOnlineportalReceive.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.groupBoxOnlineportalReceive.Controls.Add(this.button_verifyMailAddress);
            this.groupBoxOnlineportalReceive.Controls.Add(this.label5);
            this.groupBoxOnlineportalReceive.Controls.Add(this.textBox_EMailToVerify);
            this.groupBoxOnlineportalReceive.Controls.Add(this.label4);
            this.groupBoxOnlineportalReceive.Location = new System.Drawing.Point(416, 183);
            this.groupBoxOnlineportalReceive.Margin = new System.Windows.Forms.Padding(2);
            this.groupBoxOnlineportalReceive.Name = "groupBoxOnlineportalReceive";
            this.groupBoxOnlineportalReceive.Padding = new System.Windows.Forms.Padding(2);
            this.groupBoxOnlineportalReceive.Size = new System.Drawing.Size(353, 164);
            this.groupBoxOnlineportalReceive.TabIndex = 20;
            this.groupBoxOnlineportalReceive.TabStop = false;
            this.groupBoxOnlineportalReceive.Text = "Verschlüsselten Empfang über Portal aktivieren";
            // 
            // button_verifyMailAddress
            // 
            this.button_verifyMailAddress.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.button_verifyMailAddress.Location = new System.Drawing.Point(8, 128);
            this.button_verifyMailAddress.Name = "button_verifyMailAddress";
            this.button_verifyMailAddress.Size = new System.Drawing.Size(205, 23);
            this.button_verifyMailAddress.TabIndex = 23;
            this.button_verifyMailAddress.Text = "Bestätigung anfordern";
            this.button_verifyMailAddress.UseVisualStyleBackColor = true;
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Location = new System.Drawing.Point(5, 81);
            this.label5.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(80, 13);
            this.label5.TabIndex = 22;
            this.label5.Text = "E-Mail Adresse:";
            // 
            // textBox_EMailToVerify
            // 
            this.textBox_EMailToVerify.Location = new System.Drawing.Point(8, 102);
            this.textBox_EMailToVerify.Margin = new System.Windows.Forms.Padding(2);
            this.textBox_EMailToVerify.Name = "textBox_EMailToVerify";
            this.textBox_EMailToVerify.Size = new System.Drawing.Size(206, 20);
            this.textBox_EMailToVerify.TabIndex = 21;
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(5, 29);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(270, 39);
            this.label4.TabIndex = 18;
            this.label4.Text = "Personen ohne RenviVel können Ihnen\r\nüber das Onlineportal verschlüsselte E-Mails senden.\r\nDazu müssen Sie nur Ihre E-Mail Adresse(n) überprüfen.";
            // 
            // groupBox7
            // 
            this.groupBox7.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.groupBox7.Controls.Add(this.checkBoxCompatibilityMode);
            this.groupBox7.Location = new System.Drawing.Point(416, 12);
            this.groupBox7.Name = "groupBox7";
            this.groupBox7.Size = new System.Drawing.Size(353, 104);
            this.groupBox7.TabIndex = 21;
            this.groupBox7.TabStop = false;
            this.groupBox7.Text = "Kompatibilitätsmodus";
            // 
            // checkBoxCompatibilityMode
            // 
            this.checkBoxCompatibilityMode.AutoSize = true;
            this.checkBoxCompatibilityMode.Location = new System.Drawing.Point(7, 24);
            this.checkBoxCompatibilityMode.Name = "checkBoxCompatibilityMode";
            this.checkBoxCompatibilityMode.Size = new System.Drawing.Size(260, 56);
            this.checkBoxCompatibilityMode.TabIndex = 19;
            this.checkBoxCompatibilityMode.Text = "Kompatibilitätsmodus aktivieren\r\n(Nötig bei Exchange 2010)\r\n\r\nE-Mail Fenster nach Ändern der Option schließen!";
            this.checkBoxCompatibilityMode.UseVisualStyleBackColor = true;
            // 
            // textBox_toggleDisableOptionsPassword
            // 
            this.textBox_toggleDisableOptionsPassword.Location = new System.Drawing.Point(72, 22);
            this.textBox_toggleDisableOptionsPassword.Name = "textBox_toggleDisableOptionsPassword";
            this.textBox_toggleDisableOptionsPassword.PasswordChar = '*';
            this.textBox_toggleDisableOptionsPassword.Size = new System.Drawing.Size(222, 20);
            this.textBox_toggleDisableOptionsPassword.TabIndex = 22;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(6, 26);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(50, 13);
            this.label1.TabIndex = 23;
            this.label1.Text = "Passwort";
            // 
            // button_toggleDisableOptions
            // 
            this.button_toggleDisableOptions.Location = new System.Drawing.Point(300, 20);
            this.button_toggleDisableOptions.Name = "button_toggleDisableOptions";
            this.button_toggleDisableOptions.Size = new System.Drawing.Size(74, 23);
            this.button_toggleDisableOptions.TabIndex = 24;
            this.button_toggleDisableOptions.Text = "Sperren";
            this.button_toggleDisableOptions.UseVisualStyleBackColor = true;
            this.button_toggleDisableOptions.Click += new System.EventHandler(this.button_toggleDisableOptions_Click);
            // 
            // groupBox1
            // 
            this.groupBox1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.groupBox1.Controls.Add(this.label1);
            this.groupBox1.Controls.Add(this.button_toggleDisableOptions);
            this.groupBox1.Controls.Add(this.textBox_toggleDisableOptionsPassword);
            this.groupBox1.Location = new System.Drawing.Point(15, 389);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(394, 54);
            this.groupBox1.TabIndex = 25;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Einstellungen sperren / freischalten";
            // 
            // Options
            // 
            this.AcceptButton = this.button_OK;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.button_Cancel;
            this.ClientSize = new System.Drawing.Size(781, 484);
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.groupBox7);
            this.Controls.Add(this.groupBoxOnlineportalReceive);
            this.Controls.Add(this.groupBox5);
            this.Controls.Add(this.groupBoxPasswordOnlinePortal);
            this.Controls.Add(this.groupBox3);
            this.Controls.Add(this.groupBox2);
            this.Controls.Add(this.button_Cancel);
            this.Controls.Add(this.button_OK);
            this.Controls.Add(this.groupBoxReminderSettings);
            this.Controls.Add(this.label_Version);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "Options";
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Show;
            this.Text = "RenviVel - Einstellungen";
            this.Load += new System.EventHandler(this.Options_Load);
            this.KeyUp += new System.Windows.Forms.KeyEventHandler(this.Options_KeyUp);
            this.groupBoxReminderSettings.ResumeLayout(false);
            this.groupBoxReminderSettings.PerformLayout();
            this.groupBox2.ResumeLayout(false);
            this.groupBox2.PerformLayout();
            this.groupBox3.ResumeLayout(false);
            this.groupBoxPasswordOnlinePortal.ResumeLayout(false);
            this.groupBoxPasswordOnlinePortal.PerformLayout();
            this.groupBox5.ResumeLayout(false);
            this.groupBox5.PerformLayout();
            this.groupBoxOnlineportalReceive.ResumeLayout(false);
            this.groupBoxOnlineportalReceive.PerformLayout();
            this.groupBox7.ResumeLayout(false);
            this.groupBox7.PerformLayout();
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
