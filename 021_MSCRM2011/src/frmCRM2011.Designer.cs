using System;
using System.ComponentModel;
using System.Drawing;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
namespace MSCRM2011
{
    public partial class frmCRM2011
    {
        private IContainer components;

        [AccessedThroughProperty("Timer1")]
        private System.Windows.Forms.Timer _Timer1;
        [AccessedThroughProperty("btnSearch")]
        private Button _btnSearch;
        [AccessedThroughProperty("btnSave")]
        private Button _btnSave;
        [AccessedThroughProperty("chkNoContact")]
        private CheckBox _chkNoContact;
        [AccessedThroughProperty("ListBox1")]
        private ListBox _ListBox1;
        [AccessedThroughProperty("Button1")]
        private Button _Button1;
        [AccessedThroughProperty("Button2")]
        private Button _Button2;
        [AccessedThroughProperty("Label1")]
        private Label _Label1;
        [AccessedThroughProperty("groupChat")]
        private GroupBox _groupChat;
        [AccessedThroughProperty("txtActivityName")]
        private TextBox _txtActivityName;
        [AccessedThroughProperty("radActivity")]
        private RadioButton _radActivity;
        [AccessedThroughProperty("radCase")]
        private RadioButton _radCase;
        [AccessedThroughProperty("radAnnotation")]
        private RadioButton _radAnnotation;
        [AccessedThroughProperty("btnCancel")]
        private Button _btnCancel;
        [AccessedThroughProperty("txtOrgUrl")]
        private TextBox _txtOrgUrl;
        [AccessedThroughProperty("Label2")]
        private Label _Label2;

        [System.Diagnostics.DebuggerNonUserCode]
        protected override void Dispose(bool disposing)
        {
            try
            {
                if (disposing && components != null)
                {
                    components.Dispose();
                }
            }
            finally
            {
                base.Dispose(disposing);
            }
        }

        [System.Diagnostics.DebuggerStepThrough]
        private void InitializeComponent()
        {
            components = new Container();
            ComponentResourceManager resources = new ComponentResourceManager(typeof(frmCRM2011));
            Timer1 = new System.Windows.Forms.Timer(components);
            btnSearch = new Button();
            btnSave = new Button();
            chkNoContact = new CheckBox();
            ListBox1 = new ListBox();
            Button1 = new Button();
            Button2 = new Button();
            Label1 = new Label();
            groupChat = new GroupBox();
            txtActivityName = new TextBox();
            radActivity = new RadioButton();
            radCase = new RadioButton();
            radAnnotation = new RadioButton();
            btnCancel = new Button();
            txtOrgUrl = new TextBox();
            Label2 = new Label();
            groupChat.SuspendLayout();
            this.SuspendLayout();
            //
            // Timer1
            //
            Timer1.Interval = 1;
            //
            // btnSearch
            //
            btnSearch.Location = new Point(16, 15);
            btnSearch.Margin = new Padding(4, 4, 4, 4);
            btnSearch.Name = "btnSearch";
            btnSearch.Size = new Size(307, 32);
            btnSearch.TabIndex = 0;
            btnSearch.Text = "Configure Search Options";
            btnSearch.UseVisualStyleBackColor = true;
            //
            // btnSave
            //
            btnSave.Location = new Point(16, 329);
            btnSave.Margin = new Padding(4, 4, 4, 4);
            btnSave.Name = "btnSave";
            btnSave.Size = new Size(148, 31);
            btnSave.TabIndex = 2;
            btnSave.Text = "OK";
            btnSave.UseVisualStyleBackColor = true;
            //
            // chkNoContact
            //
            chkNoContact.AutoSize = true;
            chkNoContact.Location = new Point(16, 300);
            chkNoContact.Margin = new Padding(4, 4, 4, 4);
            chkNoContact.Name = "chkNoContact";
            chkNoContact.Size = new Size(165, 21);
            chkNoContact.TabIndex = 1;
            chkNoContact.Text = "Disable Contact Form";
            chkNoContact.UseVisualStyleBackColor = true;
            //
            // ListBox1
            //
            ListBox1.FormattingEnabled = true;
            ListBox1.ItemHeight = 16;
            ListBox1.Items.AddRange(new object[] { "Account", "Contact", "Lead" });
            ListBox1.Location = new Point(16, 70);
            ListBox1.Margin = new Padding(4, 4, 4, 4);
            ListBox1.Name = "ListBox1";
            ListBox1.Size = new Size(305, 36);
            ListBox1.TabIndex = 3;
            ListBox1.Visible = false;
            //
            // Button1
            //
            Button1.Location = new Point(20, 70);
            Button1.Margin = new Padding(4, 4, 4, 4);
            Button1.Name = "Button1";
            Button1.Size = new Size(307, 32);
            Button1.TabIndex = 4;
            Button1.Text = "Edit Chat Mapping";
            Button1.UseVisualStyleBackColor = true;
            Button1.Visible = false;
            //
            // Button2
            //
            Button2.Location = new Point(16, 69);
            Button2.Margin = new Padding(4, 4, 4, 4);
            Button2.Name = "Button2";
            Button2.Size = new Size(307, 32);
            Button2.TabIndex = 5;
            Button2.Text = "Edit";
            Button2.UseVisualStyleBackColor = true;
            Button2.Visible = false;
            //
            // Label1
            //
            Label1.AutoSize = true;
            Label1.Location = new Point(16, 50);
            Label1.Margin = new Padding(4, 0, 4, 0);
            Label1.Name = "Label1";
            Label1.Size = new Size(112, 17);
            Label1.TabIndex = 6;
            Label1.Text = "Entity Mappings:";
            Label1.Visible = false;
            //
            // groupChat
            //
            groupChat.Controls.Add(txtActivityName);
            groupChat.Controls.Add(radActivity);
            groupChat.Controls.Add(radCase);
            groupChat.Controls.Add(radAnnotation);
            groupChat.Location = new Point(16, 160);
            groupChat.Margin = new Padding(4, 4, 4, 4);
            groupChat.Name = "groupChat";
            groupChat.Padding = new Padding(4, 4, 4, 4);
            groupChat.Size = new Size(307, 133);
            groupChat.TabIndex = 11;
            groupChat.TabStop = false;
            groupChat.Text = "Chat Creates:";
            //
            // txtActivityName
            //
            txtActivityName.Location = new Point(117, 78);
            txtActivityName.Margin = new Padding(4, 4, 4, 4);
            txtActivityName.Name = "txtActivityName";
            txtActivityName.Size = new Size(157, 22);
            txtActivityName.TabIndex = 14;
            txtActivityName.Text = "psl_webchat";
            //
            // radActivity
            //
            radActivity.AutoSize = true;
            radActivity.Location = new Point(20, 80);
            radActivity.Margin = new Padding(4, 4, 4, 4);
            radActivity.Name = "radActivity";
            radActivity.Size = new Size(97, 26);
            radActivity.TabIndex = 13;
            radActivity.TabStop = true;
            radActivity.Text = "Activity";
            radActivity.UseVisualStyleBackColor = true;
            //
            // radCase
            //
            radCase.AutoSize = true;
            radCase.Location = new Point(20, 52);
            radCase.Margin = new Padding(4, 4, 4, 4);
            radCase.Name = "radCase";
            radCase.Size = new Size(316, 26);
            radCase.TabIndex = 12;
            radCase.TabStop = true;
            radCase.Text = "Case (only for Account / Contact)";
            radCase.UseVisualStyleBackColor = false;
            //
            // radAnnotation
            //
            radAnnotation.AutoSize = true;
            radAnnotation.Location = new Point(20, 23);
            radAnnotation.Margin = new Padding(4, 4, 4, 4);
            radAnnotation.Name = "radAnnotation";
            radAnnotation.Size = new Size(165, 26);
            radAnnotation.TabIndex = 11;
            radAnnotation.TabStop = true;
            radAnnotation.Text = "Note on record";
            radAnnotation.UseVisualStyleBackColor = true;
            //
            // btnCancel
            //
            btnCancel.DialogResult = DialogResult.Cancel;
            btnCancel.Location = new Point(175, 329);
            btnCancel.Margin = new Padding(4, 4, 4, 4);
            btnCancel.Name = "btnCancel";
            btnCancel.Size = new Size(148, 31);
            btnCancel.TabIndex = 12;
            btnCancel.Text = "Cancel";
            btnCancel.UseVisualStyleBackColor = true;
            //
            // txtOrgUrl
            //
            txtOrgUrl.Location = new Point(161, 128);
            txtOrgUrl.Margin = new Padding(4, 4, 4, 4);
            txtOrgUrl.MaxLength = 250;
            txtOrgUrl.Name = "txtOrgUrl";
            txtOrgUrl.Size = new Size(160, 22);
            txtOrgUrl.TabIndex = 15;
            //
            // Label2
            //
            Label2.AutoSize = true;
            Label2.Location = new Point(16, 132);
            Label2.Margin = new Padding(4, 0, 4, 0);
            Label2.Name = "Label2";
            Label2.Size = new Size(140, 17);
            Label2.TabIndex = 16;
            Label2.Text = "Organization For Url:";
            //
            // frmCRM2011
            //
            AcceptButton = btnSave;
            this.AutoScaleDimensions = new SizeF(8f, 16f);
            this.AutoScaleMode = AutoScaleMode.Font;
            CancelButton = btnCancel;
            ClientSize = new Size(339, 374);
            ControlBox = false;
            this.Controls.Add(Label2);
            this.Controls.Add(txtOrgUrl);
            this.Controls.Add(btnCancel);
            this.Controls.Add(groupChat);
            this.Controls.Add(Label1);
            this.Controls.Add(Button2);
            this.Controls.Add(Button1);
            this.Controls.Add(ListBox1);
            this.Controls.Add(chkNoContact);
            this.Controls.Add(btnSave);
            this.Controls.Add(btnSearch);
            Icon = (Icon)resources.GetObject("$this.Icon");
            Margin = new Padding(4, 4, 4, 4);
            MaximizeBox = false;
            MinimizeBox = false;
            this.Name = "frmCRM2011";
            StartPosition = FormStartPosition.CenterScreen;
            this.Text = "CRM 2011 Config";
            groupChat.ResumeLayout(false);
            groupChat.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        internal virtual System.Windows.Forms.Timer Timer1
        {
            get
            {
                return _Timer1;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                EventHandler handler = new EventHandler(Timer1_Tick);
                System.Windows.Forms.Timer oldTimer = _Timer1;
                if (oldTimer != null)
                {
                    oldTimer.Tick -= handler;
                }
                _Timer1 = value;
                oldTimer = _Timer1;
                if (oldTimer != null)
                {
                    oldTimer.Tick += handler;
                }
            }
        }

        internal virtual Button btnSearch
        {
            get
            {
                return _btnSearch;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                EventHandler handler = new EventHandler(btnSearch_Click);
                Button button = _btnSearch;
                if (button != null)
                {
                    button.Click -= handler;
                }
                _btnSearch = value;
                button = _btnSearch;
                if (button != null)
                {
                    button.Click += handler;
                }
            }
        }

        internal virtual Button btnSave
        {
            get
            {
                return _btnSave;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                EventHandler handler = new EventHandler(btnSave_Click);
                Button button = _btnSave;
                if (button != null)
                {
                    button.Click -= handler;
                }
                _btnSave = value;
                button = _btnSave;
                if (button != null)
                {
                    button.Click += handler;
                }
            }
        }

        internal virtual CheckBox chkNoContact
        {
            get
            {
                return _chkNoContact;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                EventHandler handler = new EventHandler(chkNoContact_CheckedChanged);
                CheckBox checkBox = _chkNoContact;
                if (checkBox != null)
                {
                    checkBox.CheckedChanged -= handler;
                }
                _chkNoContact = value;
                checkBox = _chkNoContact;
                if (checkBox != null)
                {
                    checkBox.CheckedChanged += handler;
                }
            }
        }

        internal virtual ListBox ListBox1
        {
            get
            {
                return _ListBox1;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                _ListBox1 = value;
            }
        }

        internal virtual Button Button1
        {
            get
            {
                return _Button1;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                EventHandler handler = new EventHandler(Button1_Click);
                Button button = _Button1;
                if (button != null)
                {
                    button.Click -= handler;
                }
                _Button1 = value;
                button = _Button1;
                if (button != null)
                {
                    button.Click += handler;
                }
            }
        }

        internal virtual Button Button2
        {
            get
            {
                return _Button2;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                _Button2 = value;
            }
        }

        internal virtual Label Label1
        {
            get
            {
                return _Label1;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                _Label1 = value;
            }
        }

        internal virtual GroupBox groupChat
        {
            get
            {
                return _groupChat;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                _groupChat = value;
            }
        }

        internal virtual TextBox txtActivityName
        {
            get
            {
                return _txtActivityName;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                EventHandler handler = new EventHandler(txtActivityName_TextChanged);
                TextBox textBox = _txtActivityName;
                if (textBox != null)
                {
                    textBox.TextChanged -= handler;
                }
                _txtActivityName = value;
                textBox = _txtActivityName;
                if (textBox != null)
                {
                    textBox.TextChanged += handler;
                }
            }
        }

        internal virtual RadioButton radActivity
        {
            get
            {
                return _radActivity;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                _radActivity = value;
            }
        }

        internal virtual RadioButton radCase
        {
            get
            {
                return _radCase;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                _radCase = value;
            }
        }

        internal virtual RadioButton radAnnotation
        {
            get
            {
                return _radAnnotation;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                EventHandler handler = new EventHandler(radAnnotation_CheckedChanged);
                RadioButton radioButton = _radAnnotation;
                if (radioButton != null)
                {
                    radioButton.CheckedChanged -= handler;
                }
                _radAnnotation = value;
                radioButton = _radAnnotation;
                if (radioButton != null)
                {
                    radioButton.CheckedChanged += handler;
                }
            }
        }

        internal virtual Button btnCancel
        {
            get
            {
                return _btnCancel;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                EventHandler handler = new EventHandler(btnCancel_Click);
                Button button = _btnCancel;
                if (button != null)
                {
                    button.Click -= handler;
                }
                _btnCancel = value;
                button = _btnCancel;
                if (button != null)
                {
                    button.Click += handler;
                }
            }
        }

        internal virtual TextBox txtOrgUrl
        {
            get
            {
                return _txtOrgUrl;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                _txtOrgUrl = value;
            }
        }

        internal virtual Label Label2
        {
            get
            {
                return _Label2;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                _Label2 = value;
            }
        }
    }
}
