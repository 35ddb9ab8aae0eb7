/*
 * A Windows Forms test harness for the DotNetCom mail library: it reads SMTP settings and a
 * message from text boxes and passes them to EMSmtp to send, preview, split a recipient list, or
 * store addresses in an Access database. It also hands the same host and credentials to BounceMngr
 * to read bounced messages. Settings are saved to and loaded from an XML file through MailXML and
 * XmlSerializer. The path is strLoadedCfgPath once a file has been picked in the load dialog, and
 * the XmlEmailCfgPath app setting until then. The lbErr text box is the shared output for every
 * handler, which usually clears it first and then writes a green success or red error line.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using System.IO;
using System.Windows.Forms;
using System.Configuration;

using System.Xml.XPath;
using DotNetCom;

namespace TestMail
{
    public class TestEMSmtp : System.Windows.Forms.Form
    {
        private System.Windows.Forms.Button btSend;
        private System.Windows.Forms.TextBox tbHost;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.TextBox tbPort;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.TextBox tbUserLogin;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.TextBox tbPassword;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.TextBox tbFrom;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.TextBox tbFromName;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.TextBox tbTo;
        private System.Windows.Forms.Label label7;
        private System.Windows.Forms.TextBox tbCC;
        private System.Windows.Forms.Label label8;
        private System.Windows.Forms.TextBox tbSujet;
        private System.Windows.Forms.Label label9;
        private System.Windows.Forms.TextBox tbBody;
        private System.Windows.Forms.Label label10;
        private System.Windows.Forms.Button btSave;       
        private System.Windows.Forms.Button btReload;
        /// <summary>
        /// Multiline status box shared by all handlers. The color is set per result, and handlers
        /// that do not set it keep whatever color the previous handler left.
        /// </summary>
        private System.Windows.Forms.TextBox lbErr;
        private System.Windows.Forms.Button btPreview;
        private System.Windows.Forms.Button btVersion;
        private System.Windows.Forms.Button btPreviewWL;
        private System.Windows.Forms.Button btSelectDB;
        private System.Windows.Forms.Button btSaveInDB;
        private System.Windows.Forms.TextBox tbAttach01;
        private System.Windows.Forms.TextBox tbAttach02;
        private System.Windows.Forms.Button bt_multiByOne;
        private System.Windows.Forms.ComboBox comboTransferEncoding;
        private System.Windows.Forms.ComboBox comboNamingEncoding;
        private System.Windows.Forms.Button btLoadMail;
        private System.Windows.Forms.TextBox tbGabarit;
        private System.Windows.Forms.CheckBox chkSendFile;
        private System.Windows.Forms.Button bt_TestBounces;
        private System.Windows.Forms.TextBox tbBounceKey;
        private System.Windows.Forms.Label label11;
        private System.Windows.Forms.Label label12;
        private System.Windows.Forms.Label label13;
        private System.Windows.Forms.NumericUpDown tbSkipBounce;
        private System.Windows.Forms.NumericUpDown tbMaxBounce;
        private System.Windows.Forms.Label lbBounceCount;
        private Button btLoadCfgXml;
        private CheckBox cbDeleteBounceMsg;
        private System.Windows.Forms.CheckBox cbUseSSL;
        /// <summary>
        /// The fixed seed makes the sequence of ids the same on every run of the form. Only
        /// btSend_Click draws from it, once per click.
        /// </summary>
        private Random mailIdRandom = new Random(1523);

        /// <summary>
        /// Config file chosen through the load dialog; when null the AppSettings path is used.
        /// </summary>
        private string strLoadedCfgPath = null;

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        public TestEMSmtp()
        {
            InitializeComponent();

            //Lecture du Path fichier d'email
            string strEmailPath = System.Configuration.ConfigurationManager.AppSettings["XmlEmailCfgPath"];
            // strLoadedCfgPath is still null during construction, so DeSerializeCollection reads
            // the same configured path that was checked here.
            if (File.Exists(strEmailPath))
            {
                this.DeSerializeCollection();
            }
            // This runs after the XML load, so a readable, non-empty template file replaces any
            // Body restored from the config. An empty file leaves the body as it was.
            if(!string.IsNullOrEmpty(this.tbGabarit.Text)&&chkSendFile.Checked&&File.Exists(this.tbGabarit.Text))
            {
                string strContent =File.ReadAllText(this.tbGabarit.Text);
                if(!string.IsNullOrEmpty(strContent))
                {
                    tbBody.Text = strContent;
                }
            }
        }

        //Envoi Email
        private void btSend_Click(object sender, System.EventArgs e)
        {
            lbErr.Text = "";
            // Refresh repaints the cleared status box before the blocking SMTP call starts.
            this.Refresh();
            EMSmtp objEmail = new EMSmtp();
            // OLEDB connection string for the ACE provider. It points EMSmtp at an Access database
            // file with a fixed path.
            string strCncEmails = string.Format("Provider=Microsoft.Ace.OLEDB.12.0;Data Source={0};Persist Security Info=False", "e:\\brol\\email.mdb");
            objEmail.CncEmailsAdress = strCncEmails;


            //Affectation des donnée de Config serveur
            objEmail.Host = this.tbHost.Text;
            objEmail.From = this.tbFrom.Text;
            objEmail.FromName = this.tbFromName.Text;
            objEmail.UserLogin = tbUserLogin.Text;
            objEmail.Password = tbPassword.Text;
            int iPort = 0;
            // All sending depends on the port parsing as an integer. For example, "587" gives 587,
            // while "smtp" only produces the Invalid Port message.
            if (int.TryParse(tbPort.Text, out iPort))
            {
                objEmail.Port = iPort;


                //Envoi du message
                string[] aryAttachment=null;
                string strAttach="";
                objEmail.StrAttachments = tbAttach01.Text;
                objEmail.DebugEmailDirectory = "";
                objEmail.SaveMailOnFile = true;
                objEmail.TimeOut = 30000;
                objEmail.TransferEncoding = comboTransferEncoding.SelectedIndex;
                objEmail.StrNameEncoding = comboNamingEncoding.SelectedItem.ToString();



                //Ajout des attribut personalisé X-Mailer,X-Priority,...
                int iRnd = mailIdRandom.Next();   
                string strRnd = iRnd.ToString();
                // Keeps the last four digits of the random number. For example, 123456789 gives
                // "6789". A value with fewer than four digits would make Substring throw
                // ArgumentOutOfRangeException.
                strRnd = strRnd.Substring(strRnd.Length - 4, 4);

                // The four digits become part of the custom header value, which the bounce test
                // can later search for by header name (tbBounceKey defaults to X-custom-header).
                objEmail.AddCustomHeader("X-custom-header", string.Format("mailid={0}=30/09/2019 16:34:15", strRnd));
                objEmail.AddCustomHeader("InReplyTo", "mailer@mailer.example");



                // SendMail reports success by returning the string "OK". On any other result, the
                // text left in strAttach by reference is shown as the error.
                if (objEmail.SendMail(tbTo.Text, tbFrom.Text,
                tbCC.Text, tbSujet.Text,
                tbBody.Text, ref aryAttachment, ",", ref strAttach, tbFromName.Text) == "OK")
                {
                    lbErr.ForeColor = System.Drawing.Color.Green;
                    lbErr.Text = "Send OK";
                }
                else
                {
                    lbErr.ForeColor = System.Drawing.Color.Red;
                    lbErr.Text = strAttach;
                }


            }
            else
            {
                lbErr.ForeColor = System.Drawing.Color.Red;
                lbErr.Text = string.Format("Invalid Port : {0}", tbPort.Text);
            }


        }

        //Sauvegarde objet
        private void SerializeCollection()
        {
            //Lecture du Path fichier d'email
            string strEmailPath = strLoadedCfgPath ?? System.Configuration.ConfigurationManager.AppSettings["XmlEmailCfgPath"];
            // The writer is opened outside the try block. An open failure, such as a null path or
            // a missing directory, therefore propagates to btSave_Click's catch. Opening the
            // writer also replaces any existing file content.
            TextWriter t_writer = new StreamWriter(strEmailPath);

            try
            {
                MailXML dataXML = new MailXML();

                dataXML.Host = this.tbHost.Text;
                int iPort = 0;
                if (int.TryParse(tbPort.Text, out iPort))
                {
                    dataXML.Port = iPort;
                }
                else
                {
                    // A non-numeric port is saved as 25, so a later reload shows 25 instead of the
                    // text that was typed.
                    dataXML.Port = 25;
                }
                dataXML.UserLogin = tbUserLogin.Text;
                dataXML.Password = tbPassword.Text;
                dataXML.Sujet = tbSujet.Text;
                dataXML.Body = tbBody.Text;
                dataXML.From = tbFrom.Text;
                dataXML.FromName = tbFromName.Text;
                dataXML.To = tbTo.Text;
                dataXML.CC = tbCC.Text;
                dataXML.UseSSL = cbUseSSL.Checked;

                XmlSerializer srlzr = new XmlSerializer(typeof(MailXML));
                srlzr.Serialize(t_writer, dataXML);

                // Close is called here and again in the catch block, so the file handle is
                // released whether or not Serialize throws. If a failure happens mid-write, the
                // already-truncated file is left incomplete.
                t_writer.Close();
            }
            catch (Exception e)
            {
                //En cas d'erreur de sauvegarde
                try
                {
                    t_writer.Close();
                }
                catch (Exception)
                {
                }

                // Serialization errors are shown here rather than rethrown, so btSave_Click's own
                // catch only sees errors from opening the file.
                lbErr.ForeColor = System.Drawing.Color.Red;
                lbErr.Text = String.Format("Deserialisation XML Err : {0}", e.Message);
            }
        }

        //Lecture Objet
        private void DeSerializeCollection()
        {

            //Lecture du Path fichier d'email
            string strEmailPath = strLoadedCfgPath ?? System.Configuration.ConfigurationManager.AppSettings["XmlEmailCfgPath"];

            // The stream is opened before the try block, so a missing or locked file throws to the
            // caller instead of reaching the catch below.
            System.IO.FileStream t_Reader = new System.IO.FileStream(strEmailPath, System.IO.FileMode.Open, System.IO.FileAccess.Read);
            try
            {
                MailXML dataXML = new MailXML();
                XmlSerializer srlzr = new XmlSerializer(typeof(MailXML));
                // Malformed XML throws here, before any control is assigned, so on failure the
                // form keeps its previous values.
                dataXML = (MailXML)srlzr.Deserialize(t_Reader);
                t_Reader.Close();

                this.tbHost.Text = dataXML.Host;
                // Port is stored as an integer and converted back to text for the text box.
                this.tbPort.Text = dataXML.Port.ToString();
                this.tbUserLogin.Text = dataXML.UserLogin;
                this.tbPassword.Text = dataXML.Password;

                this.tbSujet.Text = dataXML.Sujet;
                this.tbBody.Text = dataXML.Body;
                this.tbFrom.Text = dataXML.From;
                this.tbFromName.Text = dataXML.FromName;
                this.tbTo.Text = dataXML.To;
                this.tbCC.Text = dataXML.CC;
                cbUseSSL.Checked = dataXML.UseSSL;
            }
            catch (Exception e)
            {
                //En cas d'erreur de lecture
                try
                {
                    t_Reader.Close();
                }
                catch (Exception)
                {
                }

                lbErr.ForeColor = System.Drawing.Color.Red;
                lbErr.Text = String.Format("Deserialisation XML Err : {0}", e.Message);
            }
        }

        //Sauvegarde Config
        private void btSave_Click(object sender, System.EventArgs e)
        {
            lbErr.Text = "";
            this.Refresh();
            try
            {
                // Errors that escape SerializeCollection (only those from opening the writer) are
                // reported here with the Serialisation label.
                SerializeCollection();
            }
            catch (Exception ex)
            {
                lbErr.ForeColor = System.Drawing.Color.Red;
                lbErr.Text = String.Format("Serialisation XML Err : {0}", ex.Message);
            }
        }

        //Reload Config
        private void btReload_Click(object sender, System.EventArgs e)
        {
            lbErr.Text = "";
            this.Refresh();
            // The existence check is made on DataTest.xml relative to the working directory, while
            // DeSerializeCollection reads strLoadedCfgPath or the configured path.
            if (File.Exists("DataTest.xml"))
            {
                this.DeSerializeCollection();
            }
            else
            {
                lbErr.ForeColor = System.Drawing.Color.Red;
                lbErr.Text = String.Format("Deserialisation XML Err : {0}", "File Not Found");
            }
        }

        //Envoi Preview
        private void btPreview_Click(object sender, System.EventArgs e)
        {
            lbErr.Text="";
            this.Refresh();
            // Unlike the send handlers, no database connection string is given to this EMSmtp
            // instance.
            DotNetCom.EMSmtp objEmail = new DotNetCom.EMSmtp();

            //Affectation des donnée de Config serveur
            objEmail.Host = this.tbHost.Text;
            objEmail.From = this.tbFrom.Text;
            objEmail.FromName = this.tbFromName.Text;
            objEmail.UserLogin = tbUserLogin.Text;
            objEmail.Password = tbPassword.Text;
            int iPort=0;
            if (int.TryParse(tbPort.Text, out iPort))
            {
                objEmail.Port = iPort;
            
                //Envoi du message
                string[] aryAttachment=null;
                string strAttach="";

                string strDest = this.tbTo.Text;
                string strSender = this.tbFrom.Text;
                string strSenderName = this.tbFromName.Text;
                string strCC = this.tbCC.Text;
                string strSubject = this.tbSujet.Text;
                string strBody = this.tbBody.Text;

                // ShowPreview receives every field by reference. Its edited values are copied back
                // into the text boxes only when it returns "OK". Otherwise strAttach carries the
                // error text.
                if (objEmail.ShowPreview(ref strDest, ref strSender, ref strCC,
                            ref strSubject, ref strBody, ref strAttach, ref strSenderName) == "OK")
                {
                    tbTo.Text = strDest;
                    tbFrom.Text = strSender;
                    tbFromName.Text = strSenderName;
                    tbCC.Text = strCC;
                    tbSujet.Text = strSubject;
                    tbBody.Text = strBody;

                    lbErr.ForeColor = System.Drawing.Color.Green;
                    // Success is reported with the same "Send OK" text used by the send button.
                    lbErr.Text = "Send OK";
                }
                else
                {
                    lbErr.ForeColor = System.Drawing.Color.Red;
                    lbErr.Text = strAttach;
                }            
            }
            else
            {
                lbErr.ForeColor = System.Drawing.Color.Red;
                lbErr.Text = string.Format("Invalid Port : {0}", tbPort.Text);

            }
        }

        //Test version DNComEMSmtp
        private void btVersion_Click(object sender, System.EventArgs e)
        {
            DotNetCom.DLLInfo objDLL = new DotNetCom.DLLInfo();
            // Placeholder {7} is listed first, so CodeBase appears at the top of the output,
            // followed by the other values in argument order. The result replaces the message
            // body.
            tbBody.Text = string.Format("CodeBase : {7}\r\nFullName : {0}\r\nName : {1}\r\nVersion : {2}\r\nMajorVersion : {3}\r\nMinorVersion : {4}\r\nBuild : {5}\r\nMinorRevision : {6}",
                                    objDLL.GetFullName(), objDLL.GetName(), objDLL.GetVersion(), objDLL.GetMajorVersion(), objDLL.GetMinorVersion(),
                                    objDLL.GetBuild(), objDLL.GetMinorRevision(), objDLL.GetCodeBase());


        }

        //Envoi Preview Liste d'envoi
        private void btPreviewWL_Click(object sender, System.EventArgs e)
        {
            lbErr.Text = "";
            this.Refresh();
            DotNetCom.EMSmtp objEmail = new DotNetCom.EMSmtp();
            string strCncEmails = string.Format("Provider=Microsoft.Ace.OLEDB.12.0;Data Source={0};Persist Security Info=False", "e:\\brol\\email.mdb");
            objEmail.CncEmailsAdress = strCncEmails;
            //Affectation des donnée de Config serveur
            objEmail.Host = this.tbHost.Text;
            objEmail.From = this.tbFrom.Text;
            objEmail.FromName = this.tbFromName.Text;
            objEmail.UserLogin = tbUserLogin.Text;
            objEmail.Password = tbPassword.Text;

            //Envoi du message
            string[] aryAttachment=null;
            string strAttachAll="";

            List<string> colAttach=new List<string>();
            // Joins the non-empty attachment paths with ';'. For example, "a.pdf" and "b.pdf" give
            // "a.pdf;b.pdf". If only the second box is filled, the result is ";b.pdf".
            if(!string.IsNullOrEmpty(tbAttach01.Text) || !string.IsNullOrEmpty(tbAttach02.Text))
            {
                if(!string.IsNullOrEmpty(tbAttach01.Text))
                {
                    strAttachAll=tbAttach01.Text;
                    colAttach.Add(tbAttach01.Text);
                }
                if(!string.IsNullOrEmpty(tbAttach02.Text))
                {
                    colAttach.Add(tbAttach02.Text);
                    strAttachAll=strAttachAll + ";"+tbAttach02.Text;
                }
                aryAttachment=colAttach.ToArray();
            }
            // Only this joined string reaches EMSmtp; the array built above is not passed to
            // ShowPreview2.
            objEmail.StrAttachments=strAttachAll;
            string strAttach="";

            int iPort=0;
            if (int.TryParse(tbPort.Text, out iPort))
            {
                objEmail.Port = iPort;
            
                //Envoi du message
                string strDest = this.tbTo.Text;
                string strSender = this.tbFrom.Text;
                string strSenderName = this.tbFromName.Text;
                string strCC = this.tbCC.Text;
                string strSubject = this.tbSujet.Text;
                string strBody = this.tbBody.Text;
                // The recipient list literal and an empty reference query are passed to
                // ShowPreview2 unchanged.
                string strListEmails = "jdoe@sample.example|jdoe;rsmith@sample.example";
                string strListRefQuery = "";

                if (objEmail.ShowPreview2(ref strDest, ref strSender, ref strCC,
                            ref strSubject, ref strBody, ref strAttach, ref strSenderName, strListEmails, strListRefQuery) == "OK")
                {
                    tbTo.Text = strDest;
                    tbFrom.Text = strSender;
                    tbFromName.Text = strSenderName;
                    tbCC.Text = strCC;
                    tbSujet.Text = strSubject;
                    tbBody.Text = strBody;

                    lbErr.ForeColor = System.Drawing.Color.Green;
                    lbErr.Text = "Send OK";
                }
                else
                {
                    lbErr.ForeColor = System.Drawing.Color.Red;
                    lbErr.Text = strAttach;
                }            
            }
            else
            {
                lbErr.ForeColor = System.Drawing.Color.Red;
                lbErr.Text = string.Format("Invalid Port : {0}", tbPort.Text);

            }
			
			// After either branch, any text left in strAttach is also shown in a message box. When
			// the port is invalid, strAttach is still empty, so no box appears.
			if(!string.IsNullOrEmpty(strAttach))
			{
				MessageBox.Show(strAttach);
			}
        }

        //Tests Db
        #region Tests
        private void btSelectDB_Click(object sender, System.EventArgs e)
        {
            // SelectEmail fills strMessages by reference and returns true on success. That result
            // is then passed straight to SaveEmailInDB, whose return value is not checked here.
            DotNetCom.EMSmtp objEmail = new DotNetCom.EMSmtp();
            string strMessages = "jane.roe@mail.example;";
            string strListEmails = @"jdoe@sample.example|jdoe;rsmith@sample.example";
            string strErr = "";

            // Each database test handler names its own Access file in its connection string.
            string strCncEmails = @"Provider=Microsoft.Ace.OLEDB.12.0;Data Source=Z:\develop\DotNet\Studio\DLL\Test_DotNetCom\Test_DotNetCom\bin\Debug\email.mdb;Persist Security Info=False";
            objEmail.CncEmailsAdress = strCncEmails;

            if (objEmail.SelectEmail(strListEmails, ref strMessages, ref strErr))
            {
                MessageBox.Show(strMessages);
                objEmail.SaveEmailInDB(strMessages, ref strErr);
            }
            else
            {
                MessageBox.Show(strErr);
            }
        }

        /// <summary>
        /// Calls SaveEmailInDB directly with the literal address string and shows "Save OK", or the
        /// error text returned by reference.
        /// </summary>
        private void btSaveInDB_Click(object sender, System.EventArgs e)
        {
            DotNetCom.EMSmtp objEmail = new DotNetCom.EMSmtp();
            string strMessages = "jane.roe@mail.example;";
            string strListEmails = @"jdoe@sample.example|jdoe;rsmith@sample.example";
            string strErr = "";

            string strCncEmails = @"Provider=Microsoft.Ace.OLEDB.12.0;Data Source=Z:\develop\DotNet\Studio\DLL\Test_DotNetCom\Test_DotNetCom\bin\Debug\emails.mdb;Persist Security Info=False";
            objEmail.CncEmailsAdress = strCncEmails;

            if (objEmail.SaveEmailInDB(strMessages, ref strErr))
            {
                MessageBox.Show("Save OK");
            }
            else
            {
                MessageBox.Show(strErr);
            }
        }


        /// <summary>
        /// Empty handler that the designer code subscribes to TextChanged. Deleting it also
        /// requires removing that subscription in InitializeComponent.
        /// </summary>
        private void tbUserLogin_TextChanged(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Empty handler that the designer code subscribes to TextChanged. Deleting it also
        /// requires removing that subscription in InitializeComponent.
        /// </summary>
        private void tbPort_TextChanged(object sender, EventArgs e)
        {

        }

        private void bt_multiByOne_Click(object sender, EventArgs e)
        {
            lbErr.Text = "";
            this.Refresh();
            DotNetCom.EMSmtp objEmail = new DotNetCom.EMSmtp();
            string strCncEmails = string.Format("Provider=Microsoft.Ace.OLEDB.12.0;Data Source={0};Persist Security Info=False", "e:\\brol\\email.mdb");
            objEmail.CncEmailsAdress = strCncEmails;
            //Affectation des donnée de Config serveur
            objEmail.Host = this.tbHost.Text;
            objEmail.From = this.tbFrom.Text;
            objEmail.FromName = this.tbFromName.Text;
            objEmail.UserLogin = tbUserLogin.Text;
            objEmail.Password = tbPassword.Text;

            int iPort = 0;

            //Envoi du message
            string[] aryAttachment = null;
            List<string> colAttach = new List<string>();
            if (!string.IsNullOrEmpty(tbAttach01.Text) || !string.IsNullOrEmpty(tbAttach02.Text))
            {
                if (!string.IsNullOrEmpty(tbAttach01.Text)) colAttach.Add(tbAttach01.Text);
                if (!string.IsNullOrEmpty(tbAttach02.Text)) colAttach.Add(tbAttach02.Text);
                aryAttachment = colAttach.ToArray();
            }

            // The HTML file is read without a try block, so a missing file throws out of the
            // handler. ConvertToEmbeddedImg rewrites the body by reference, and it runs before the
            // port check, so it runs even when the port is invalid.
            string strBodyWithEmbeddedImg = File.ReadAllText(@"E:\brol\client\PromoMail.html");
            bool boolImgProcess= objEmail.ConvertToEmbeddedImg(ref strBodyWithEmbeddedImg);
           
            if (int.TryParse(tbPort.Text, out iPort))
            {
                objEmail.Port = iPort;
                string strAttach = "";
                // The attachment array is set once and reused for every recipient. It is null when
                // both attachment boxes are empty.
                objEmail.ListAttachments=aryAttachment;
                char[] separator={';'};
                // Splits the To field on ';' and drops empty entries. For example, "a@x;;b@x;"
                // yields two recipients and two separate sends.
                List<string> colDestEmails = this.tbTo.Text.Split(separator, StringSplitOptions.RemoveEmptyEntries).ToList();
                foreach(string strDestEmail in colDestEmails)
                {
                    objEmail.NotificationEmail="notify@mail.example";
                    // This overload takes no attachment array. strAttach is shared by reference
                    // across iterations, and one status line is appended per recipient without
                    // clearing or changing the color.
                    if (objEmail.SendMail(strDestEmail, tbFrom.Text,
                                        tbCC.Text, tbSujet.Text,
                                        strBodyWithEmbeddedImg,
                                        ref strAttach, tbFromName.Text) == "OK")
                    {
                        this.lbErr.Text=lbErr.Text + string.Format("{0} Send OK{1}",strDestEmail,Environment.NewLine);
                    }
                    else
                    {
                        this.lbErr.Text=lbErr.Text + string.Format("{0} Send BAD{1}",strDestEmail,Environment.NewLine);
                    }
                }
            }
            else
            {
                lbErr.ForeColor = System.Drawing.Color.Red;
                lbErr.Text = string.Format("Invalid Port : {0}", tbPort.Text);
            }

        }

        /// <summary>
        /// Empty handler wired in the designer. The selected index is only read when a message is
        /// sent.
        /// </summary>
        private void comboTransferEncoding_SelectedIndexChanged(object sender, EventArgs e)
        {
        }

        #endregion


        private void btLoadMail_Click(object sender, EventArgs e)
        {
            // Uses the same three conditions as the constructor. If the checkbox is unchecked, the
            // path is empty, or the file is missing, nothing happens and no message is shown.
            if(!string.IsNullOrEmpty(this.tbGabarit.Text)&&chkSendFile.Checked&&File.Exists(this.tbGabarit.Text))
            {
                string strContent =File.ReadAllText(this.tbGabarit.Text);
                if(!string.IsNullOrEmpty(strContent))
                {
                    tbBody.Text = strContent;
                }
            }
        }

        private void bt_TestBounces_Click(object sender, EventArgs e)
        {
            this.lbErr.Text = "";
            // BounceMngr reuses the SMTP form fields (host, login, password, SSL, port) as its
            // mailbox connection settings.
            BounceMngr objBounce = new BounceMngr();
            objBounce.Config.Host = tbHost.Text;
            objBounce.Config.UserName = tbUserLogin.Text;
            objBounce.Config.Password = tbPassword.Text;
            objBounce.Config.UseSSL = cbUseSSL.Checked;
            // A non-numeric port stops the test with a message, as the send buttons do.
            int iPort = 0;
            if (!int.TryParse(tbPort.Text, out iPort))
            {
                lbErr.ForeColor = System.Drawing.Color.Red;
                lbErr.Text = string.Format("Invalid Port : {0}", tbPort.Text);
                return;
            }
            objBounce.Config.Port = iPort;
            // The database that receives bounce records comes from the CncToBounce app setting,
            // not from a literal path.
            string strCncEmailsToBounce = ConfigurationManager.AppSettings["CncToBounce"];
            objBounce.BounceBufferCnc = strCncEmailsToBounce;

            int iSkipMail = 0;
            int iMaxMail = 0;

            // The NumericUpDown text is parsed. If parsing fails, the skip or max value stays 0.
            int.TryParse(tbSkipBounce.Text, out iSkipMail /*Email Position for Bounce Recup*/);
            int.TryParse(tbMaxBounce.Text, out iMaxMail);

            int iMessageCount = objBounce.CountAll();
            // CountAll signals failure by returning -1, in which case ErrMessage holds the reason
            // and the test stops.
            if (iMessageCount == -1)
            {
                MessageBox.Show(objBounce.ErrMessage);
                return;
            }
            bool boolDeleteMail = cbDeleteBounceMsg.Checked;
            bool boolRetour = objBounce.Recup(tbBounceKey.Text, iSkipMail, iMaxMail,boolDeleteMail);
            if (boolRetour)
            {
                // Shows how many bounce records were found out of the total number of messages
                // counted.
                this.lbBounceCount.Text = String.Format("Bounces Record Count : {0} / {1} Messages.", objBounce.Bounces.RecordCount, iMessageCount);
                while (!objBounce.Bounces.EOF)
                {
                    // An empty key or "*" lists each bounce by subject. Any other key lists it by
                    // the matched custom header value.
                    if (string.IsNullOrEmpty(tbBounceKey.Text) || tbBounceKey.Text == "*")
                    {
                        this.lbErr.Text += String.Format("{0} => MessageID : {2}{1}", objBounce.Bounces.Subject, Environment.NewLine, objBounce.Bounces.MessageID);
                    }
                    else
                    {
                        this.lbErr.Text += String.Format("{0} => MessageID : {2}{1}", objBounce.Bounces.CustomHeader, Environment.NewLine, objBounce.Bounces.MessageID);
                    }
                    // Advancing the cursor is what lets the loop reach EOF and end.
                    objBounce.Bounces.MoveNext();
                }
            }
            else
            {
                // Reported without changing the color, so the box keeps its previous ForeColor.
                lbErr.Text = objBounce.ErrMessage;
            }

        }

        private void btLoadCfgXml_Click(object sender, EventArgs e)
        {
            string strEmailPath = System.Configuration.ConfigurationManager.AppSettings["XmlEmailCfgPath"];
            string strInitialDir ="";
            if ( File.Exists(strEmailPath))
            {
                FileInfo fi = new FileInfo(strEmailPath);
                // The dialog opens in the folder of the configured file when that file exists.
                // Otherwise the initial directory is empty.
                strInitialDir = fi.Directory.ToString();
            }
            OpenFileDialog loadFileDialog = new OpenFileDialog();
            loadFileDialog.RestoreDirectory = true;
            loadFileDialog.InitialDirectory =strInitialDir;

            // The configured path is preselected as the file name.
            loadFileDialog.FileName = strEmailPath;
            loadFileDialog.DefaultExt = "xml";
            loadFileDialog.Filter = "txt files (*.xml)|*.xml|All files (*.*)|*.*";

            if (loadFileDialog.ShowDialog() == DialogResult.OK)
            {
                // Once set, strLoadedCfgPath also redirects later Save Config and Reload calls to
                // the chosen file.
                if (File.Exists(loadFileDialog.FileName))
                {
                    // DeSerializeCollection reads the path from strLoadedCfgPath when set, so it must
                    // be set before the call for the chosen file to be read.
                    strLoadedCfgPath = loadFileDialog.FileName;
                    //Lecture du Path fichier d'email
                    this.DeSerializeCollection();
                }
            }
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            // components only holds designer-created components. The controls themselves are
            // disposed by the base Form.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support.
        /// </summary>
        private void InitializeComponent()
        {
            this.btSend = new System.Windows.Forms.Button();
            this.tbHost = new System.Windows.Forms.TextBox();
            this.label1 = new System.Windows.Forms.Label();
            this.tbPort = new System.Windows.Forms.TextBox();
            this.label2 = new System.Windows.Forms.Label();
            this.tbUserLogin = new System.Windows.Forms.TextBox();
            this.label3 = new System.Windows.Forms.Label();
            this.tbPassword = new System.Windows.Forms.TextBox();
            this.label4 = new System.Windows.Forms.Label();
            this.tbFrom = new System.Windows.Forms.TextBox();
            this.label5 = new System.Windows.Forms.Label();
            this.tbFromName = new System.Windows.Forms.TextBox();
            this.label6 = new System.Windows.Forms.Label();
            this.tbTo = new System.Windows.Forms.TextBox();
            this.label7 = new System.Windows.Forms.Label();
            this.tbCC = new System.Windows.Forms.TextBox();
            this.label8 = new System.Windows.Forms.Label();
            this.tbSujet = new System.Windows.Forms.TextBox();
            this.label9 = new System.Windows.Forms.Label();
            this.tbBody = new System.Windows.Forms.TextBox();
            this.label10 = new System.Windows.Forms.Label();
            this.btSave = new System.Windows.Forms.Button();
            this.btReload = new System.Windows.Forms.Button();
            this.lbErr = new System.Windows.Forms.TextBox();
            this.btPreview = new System.Windows.Forms.Button();
            this.btVersion = new System.Windows.Forms.Button();
            this.btPreviewWL = new System.Windows.Forms.Button();
            this.btSelectDB = new System.Windows.Forms.Button();
            this.btSaveInDB = new System.Windows.Forms.Button();
            this.tbAttach01 = new System.Windows.Forms.TextBox();
            this.tbAttach02 = new System.Windows.Forms.TextBox();
            this.bt_multiByOne = new System.Windows.Forms.Button();
            this.comboTransferEncoding = new System.Windows.Forms.ComboBox();
            this.comboNamingEncoding = new System.Windows.Forms.ComboBox();
            this.btLoadMail = new System.Windows.Forms.Button();
            this.tbGabarit = new System.Windows.Forms.TextBox();
            this.chkSendFile = new System.Windows.Forms.CheckBox();
            this.bt_TestBounces = new System.Windows.Forms.Button();
            this.tbBounceKey = new System.Windows.Forms.TextBox();
            this.label11 = new System.Windows.Forms.Label();
            this.label12 = new System.Windows.Forms.Label();
            this.label13 = new System.Windows.Forms.Label();
            this.tbSkipBounce = new System.Windows.Forms.NumericUpDown();
            this.tbMaxBounce = new System.Windows.Forms.NumericUpDown();
            this.lbBounceCount = new System.Windows.Forms.Label();
            this.btLoadCfgXml = new System.Windows.Forms.Button();
            this.cbDeleteBounceMsg = new System.Windows.Forms.CheckBox();
            this.cbUseSSL = new System.Windows.Forms.CheckBox();
            ((System.ComponentModel.ISupportInitialize)(this.tbSkipBounce)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.tbMaxBounce)).BeginInit();
            this.SuspendLayout();
            // 
            // btSend
            // 
            this.btSend.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btSend.Location = new System.Drawing.Point(463, 648);
            this.btSend.Name = "btSend";
            this.btSend.Size = new System.Drawing.Size(75, 23);
            this.btSend.TabIndex = 0;
            this.btSend.Text = "Send";
            this.btSend.UseVisualStyleBackColor = true;
            this.btSend.Click += new System.EventHandler(this.btSend_Click);
            // 
            // tbHost
            // 
            this.tbHost.Location = new System.Drawing.Point(77, 12);
            this.tbHost.Name = "tbHost";
            this.tbHost.Size = new System.Drawing.Size(158, 20);
            this.tbHost.TabIndex = 1;
            this.tbHost.Text = "smtp.mailhost.example";
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(8, 15);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(32, 13);
            this.label1.TabIndex = 2;
            this.label1.Text = "Host:";
            this.label1.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // tbPort
            // 
            this.tbPort.Location = new System.Drawing.Point(311, 12);
            this.tbPort.Name = "tbPort";
            this.tbPort.Size = new System.Drawing.Size(48, 20);
            this.tbPort.TabIndex = 1;
            this.tbPort.Text = "587";
            this.tbPort.TextChanged += new System.EventHandler(this.tbPort_TextChanged);
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(241, 15);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(29, 13);
            this.label2.TabIndex = 2;
            this.label2.Text = "Port:";
            this.label2.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // tbUserLogin
            // 
            this.tbUserLogin.Location = new System.Drawing.Point(77, 39);
            this.tbUserLogin.Name = "tbUserLogin";
            this.tbUserLogin.Size = new System.Drawing.Size(133, 20);
            this.tbUserLogin.TabIndex = 1;
            this.tbUserLogin.Text = "promo@mailhost.example";
            this.tbUserLogin.TextChanged += new System.EventHandler(this.tbUserLogin_TextChanged);
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(8, 42);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(60, 13);
            this.label3.TabIndex = 2;
            this.label3.Text = "UserName:";
            this.label3.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // tbPassword
            // 
            this.tbPassword.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.tbPassword.Location = new System.Drawing.Point(311, 39);
            this.tbPassword.Name = "tbPassword";
            this.tbPassword.Size = new System.Drawing.Size(227, 20);
            this.tbPassword.TabIndex = 1;
            this.tbPassword.Text = "YOUR_PASSWORD";
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(241, 42);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(56, 13);
            this.label4.TabIndex = 2;
            this.label4.Text = "Password:";
            this.label4.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // tbFrom
            // 
            this.tbFrom.Location = new System.Drawing.Point(77, 65);
            this.tbFrom.Name = "tbFrom";
            this.tbFrom.Size = new System.Drawing.Size(158, 20);
            this.tbFrom.TabIndex = 1;
            this.tbFrom.Text = "testclient@mailhost.example";
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Location = new System.Drawing.Point(8, 68);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(33, 13);
            this.label5.TabIndex = 2;
            this.label5.Text = "From:";
            this.label5.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // tbFromName
            // 
            this.tbFromName.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.tbFromName.Location = new System.Drawing.Point(311, 65);
            this.tbFromName.Name = "tbFromName";
            this.tbFromName.Size = new System.Drawing.Size(227, 20);
            this.tbFromName.TabIndex = 1;
            this.tbFromName.Text = "Test Email";
            // 
            // label6
            // 
            this.label6.AutoSize = true;
            this.label6.Location = new System.Drawing.Point(241, 68);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(64, 13);
            this.label6.TabIndex = 2;
            this.label6.Text = "From Name:";
            this.label6.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // tbTo
            // 
            this.tbTo.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.tbTo.Location = new System.Drawing.Point(62, 91);
            this.tbTo.Name = "tbTo";
            this.tbTo.Size = new System.Drawing.Size(476, 20);
            this.tbTo.TabIndex = 1;
            this.tbTo.Text = "jdoe@sample.example";
            // 
            // label7
            // 
            this.label7.AutoSize = true;
            this.label7.Location = new System.Drawing.Point(8, 94);
            this.label7.Name = "label7";
            this.label7.Size = new System.Drawing.Size(23, 13);
            this.label7.TabIndex = 2;
            this.label7.Text = "To:";
            this.label7.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // tbCC
            // 
            this.tbCC.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.tbCC.Location = new System.Drawing.Point(62, 117);
            this.tbCC.Name = "tbCC";
            this.tbCC.Size = new System.Drawing.Size(476, 20);
            this.tbCC.TabIndex = 1;
            // 
            // label8
            // 
            this.label8.AutoSize = true;
            this.label8.Location = new System.Drawing.Point(8, 120);
            this.label8.Name = "label8";
            this.label8.Size = new System.Drawing.Size(24, 13);
            this.label8.TabIndex = 2;
            this.label8.Text = "CC:";
            this.label8.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // tbSujet
            // 
            this.tbSujet.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.tbSujet.Location = new System.Drawing.Point(62, 143);
            this.tbSujet.Name = "tbSujet";
            this.tbSujet.Size = new System.Drawing.Size(476, 20);
            this.tbSujet.TabIndex = 1;
            this.tbSujet.Text = "Test Sujet";
            // 
            // label9
            // 
            this.label9.AutoSize = true;
            this.label9.Location = new System.Drawing.Point(8, 146);
            this.label9.Name = "label9";
            this.label9.Size = new System.Drawing.Size(34, 13);
            this.label9.TabIndex = 2;
            this.label9.Text = "Sujet:";
            this.label9.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // tbBody
            // 
            this.tbBody.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.tbBody.Location = new System.Drawing.Point(62, 169);
            this.tbBody.Multiline = true;
            this.tbBody.Name = "tbBody";
            this.tbBody.Size = new System.Drawing.Size(476, 67);
            this.tbBody.TabIndex = 1;
            this.tbBody.Text = "<HTML><BODY contentEditable='true'></BODY></HTML>";
            // 
            // label10
            // 
            this.label10.AutoSize = true;
            this.label10.Location = new System.Drawing.Point(8, 172);
            this.label10.Name = "label10";
            this.label10.Size = new System.Drawing.Size(34, 13);
            this.label10.TabIndex = 2;
            this.label10.Text = "Body:";
            this.label10.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // btSave
            // 
            this.btSave.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btSave.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btSave.Location = new System.Drawing.Point(382, 648);
            this.btSave.Name = "btSave";
            this.btSave.Size = new System.Drawing.Size(75, 23);
            this.btSave.TabIndex = 4;
            this.btSave.Text = "Save Config";
            this.btSave.UseVisualStyleBackColor = true;
            this.btSave.Click += new System.EventHandler(this.btSave_Click);
            // 
            // btReload
            // 
            this.btReload.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btReload.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btReload.Location = new System.Drawing.Point(301, 648);
            this.btReload.Name = "btReload";
            this.btReload.Size = new System.Drawing.Size(75, 23);
            this.btReload.TabIndex = 4;
            this.btReload.Text = "Reload Config";
            this.btReload.UseVisualStyleBackColor = true;
            this.btReload.Click += new System.EventHandler(this.btReload_Click);
            // 
            // lbErr
            // 
            this.lbErr.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.lbErr.BackColor = System.Drawing.SystemColors.Info;
            this.lbErr.ForeColor = System.Drawing.SystemColors.HotTrack;
            this.lbErr.Location = new System.Drawing.Point(8, 414);
            this.lbErr.Multiline = true;
            this.lbErr.Name = "lbErr";
            this.lbErr.ScrollBars = System.Windows.Forms.ScrollBars.Both;
            this.lbErr.Size = new System.Drawing.Size(527, 199);
            this.lbErr.TabIndex = 5;
            // 
            // btPreview
            // 
            this.btPreview.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btPreview.Location = new System.Drawing.Point(217, 648);
            this.btPreview.Name = "btPreview";
            this.btPreview.Size = new System.Drawing.Size(75, 23);
            this.btPreview.TabIndex = 6;
            this.btPreview.Text = "Preview";
            this.btPreview.UseVisualStyleBackColor = true;
            this.btPreview.Click += new System.EventHandler(this.btPreview_Click);
            // 
            // btVersion
            // 
            this.btVersion.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btVersion.Location = new System.Drawing.Point(136, 648);
            this.btVersion.Name = "btVersion";
            this.btVersion.Size = new System.Drawing.Size(75, 23);
            this.btVersion.TabIndex = 7;
            this.btVersion.Text = "Version";
            this.btVersion.UseVisualStyleBackColor = true;
            this.btVersion.Click += new System.EventHandler(this.btVersion_Click);
            // 
            // btPreviewWL
            // 
            this.btPreviewWL.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btPreviewWL.Location = new System.Drawing.Point(217, 619);
            this.btPreviewWL.Name = "btPreviewWL";
            this.btPreviewWL.Size = new System.Drawing.Size(114, 23);
            this.btPreviewWL.TabIndex = 6;
            this.btPreviewWL.Text = "Preview With List";
            this.btPreviewWL.UseVisualStyleBackColor = true;
            this.btPreviewWL.Click += new System.EventHandler(this.btPreviewWL_Click);
            // 
            // btSelectDB
            // 
            this.btSelectDB.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btSelectDB.Location = new System.Drawing.Point(337, 619);
            this.btSelectDB.Name = "btSelectDB";
            this.btSelectDB.Size = new System.Drawing.Size(96, 23);
            this.btSelectDB.TabIndex = 8;
            this.btSelectDB.Text = "Select from Db";
            this.btSelectDB.UseVisualStyleBackColor = true;
            this.btSelectDB.Click += new System.EventHandler(this.btSelectDB_Click);
            // 
            // btSaveInDB
            // 
            this.btSaveInDB.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btSaveInDB.Location = new System.Drawing.Point(439, 619);
            this.btSaveInDB.Name = "btSaveInDB";
            this.btSaveInDB.Size = new System.Drawing.Size(96, 23);
            this.btSaveInDB.TabIndex = 8;
            this.btSaveInDB.Text = "SaveInDB";
            this.btSaveInDB.UseVisualStyleBackColor = true;
            this.btSaveInDB.Click += new System.EventHandler(this.btSaveInDB_Click);
            // 
            // tbAttach01
            // 
            this.tbAttach01.Location = new System.Drawing.Point(8, 350);
            this.tbAttach01.Name = "tbAttach01";
            this.tbAttach01.Size = new System.Drawing.Size(403, 20);
            this.tbAttach01.TabIndex = 9;
            // 
            // tbAttach02
            // 
            this.tbAttach02.Location = new System.Drawing.Point(8, 376);
            this.tbAttach02.Name = "tbAttach02";
            this.tbAttach02.Size = new System.Drawing.Size(403, 20);
            this.tbAttach02.TabIndex = 9;
            // 
            // bt_multiByOne
            // 
            this.bt_multiByOne.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.bt_multiByOne.Location = new System.Drawing.Point(67, 619);
            this.bt_multiByOne.Name = "bt_multiByOne";
            this.bt_multiByOne.Size = new System.Drawing.Size(144, 23);
            this.bt_multiByOne.TabIndex = 10;
            this.bt_multiByOne.Text = "Send Multi By One";
            this.bt_multiByOne.UseVisualStyleBackColor = true;
            this.bt_multiByOne.Click += new System.EventHandler(this.bt_multiByOne_Click);
            // 
            // comboTransferEncoding
            // 
            this.comboTransferEncoding.FormattingEnabled = true;
            this.comboTransferEncoding.Items.AddRange(new object[] {
            "Base64",
            "EightBit",
            "QuotedPrintable",
            "SevenBit",
            "Unknown"});
            this.comboTransferEncoding.Location = new System.Drawing.Point(418, 350);
            this.comboTransferEncoding.Name = "comboTransferEncoding";
            this.comboTransferEncoding.Size = new System.Drawing.Size(121, 21);
            this.comboTransferEncoding.TabIndex = 11;
            this.comboTransferEncoding.Text = "Base64";
            this.comboTransferEncoding.SelectedIndexChanged += new System.EventHandler(this.comboTransferEncoding_SelectedIndexChanged);
            // 
            // comboNamingEncoding
            // 
            this.comboNamingEncoding.FormattingEnabled = true;
            this.comboNamingEncoding.Items.AddRange(new object[] {
            "ASCII",
            "UNICODE",
            "UTF8",
            "UTF7",
            "UTF32"});
            this.comboNamingEncoding.Location = new System.Drawing.Point(417, 375);
            this.comboNamingEncoding.Name = "comboNamingEncoding";
            this.comboNamingEncoding.Size = new System.Drawing.Size(121, 21);
            this.comboNamingEncoding.TabIndex = 11;
            this.comboNamingEncoding.Text = "UTF8";
            // 
            // btLoadMail
            // 
            this.btLoadMail.Location = new System.Drawing.Point(12, 288);
            this.btLoadMail.Name = "btLoadMail";
            this.btLoadMail.Size = new System.Drawing.Size(43, 31);
            this.btLoadMail.TabIndex = 12;
            this.btLoadMail.Text = "Load";
            this.btLoadMail.UseVisualStyleBackColor = true;
            this.btLoadMail.Click += new System.EventHandler(this.btLoadMail_Click);
            // 
            // tbGabarit
            // 
            this.tbGabarit.Location = new System.Drawing.Point(62, 288);
            this.tbGabarit.Name = "tbGabarit";
            this.tbGabarit.Size = new System.Drawing.Size(465, 20);
            this.tbGabarit.TabIndex = 13;
            this.tbGabarit.Text = "E:\\brol\\template\\mail.html";
            // 
            // chkSendFile
            // 
            this.chkSendFile.AutoSize = true;
            this.chkSendFile.Checked = true;
            this.chkSendFile.CheckState = System.Windows.Forms.CheckState.Checked;
            this.chkSendFile.Location = new System.Drawing.Point(12, 327);
            this.chkSendFile.Name = "chkSendFile";
            this.chkSendFile.Size = new System.Drawing.Size(70, 17);
            this.chkSendFile.TabIndex = 14;
            this.chkSendFile.Text = "Send File";
            this.chkSendFile.UseVisualStyleBackColor = true;
            // 
            // bt_TestBounces
            // 
            this.bt_TestBounces.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.bt_TestBounces.Location = new System.Drawing.Point(446, 257);
            this.bt_TestBounces.Name = "bt_TestBounces";
            this.bt_TestBounces.Size = new System.Drawing.Size(81, 23);
            this.bt_TestBounces.TabIndex = 15;
            this.bt_TestBounces.Text = "Test Bounces";
            this.bt_TestBounces.UseVisualStyleBackColor = true;
            this.bt_TestBounces.Click += new System.EventHandler(this.bt_TestBounces_Click);
            // 
            // tbBounceKey
            // 
            this.tbBounceKey.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.tbBounceKey.Location = new System.Drawing.Point(259, 260);
            this.tbBounceKey.Name = "tbBounceKey";
            this.tbBounceKey.Size = new System.Drawing.Size(100, 20);
            this.tbBounceKey.TabIndex = 16;
            this.tbBounceKey.Text = "X-custom-header";
            // 
            // label11
            // 
            this.label11.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.label11.AutoSize = true;
            this.label11.Location = new System.Drawing.Point(184, 263);
            this.label11.Name = "label11";
            this.label11.Size = new System.Drawing.Size(71, 13);
            this.label11.TabIndex = 17;
            this.label11.Text = "Bounce Key :";
            // 
            // label12
            // 
            this.label12.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.label12.AutoSize = true;
            this.label12.Location = new System.Drawing.Point(106, 263);
            this.label12.Name = "label12";
            this.label12.Size = new System.Drawing.Size(33, 13);
            this.label12.TabIndex = 19;
            this.label12.Text = "Max :";
            // 
            // label13
            // 
            this.label13.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.label13.AutoSize = true;
            this.label13.Location = new System.Drawing.Point(18, 263);
            this.label13.Name = "label13";
            this.label13.Size = new System.Drawing.Size(34, 13);
            this.label13.TabIndex = 21;
            this.label13.Text = "Skip :";
            // 
            // tbSkipBounce
            // 
            this.tbSkipBounce.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.tbSkipBounce.Location = new System.Drawing.Point(58, 261);
            this.tbSkipBounce.Maximum = new decimal(new int[] {
            9999,
            0,
            0,
            0});
            this.tbSkipBounce.Name = "tbSkipBounce";
            this.tbSkipBounce.Size = new System.Drawing.Size(42, 20);
            this.tbSkipBounce.TabIndex = 22;
            this.tbSkipBounce.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            // 
            // tbMaxBounce
            // 
            this.tbMaxBounce.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.tbMaxBounce.Location = new System.Drawing.Point(136, 260);
            this.tbMaxBounce.Maximum = new decimal(new int[] {
            9999,
            0,
            0,
            0});
            this.tbMaxBounce.Name = "tbMaxBounce";
            this.tbMaxBounce.Size = new System.Drawing.Size(42, 20);
            this.tbMaxBounce.TabIndex = 22;
            this.tbMaxBounce.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            // 
            // lbBounceCount
            // 
            this.lbBounceCount.AutoSize = true;
            this.lbBounceCount.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lbBounceCount.Location = new System.Drawing.Point(59, 239);
            this.lbBounceCount.Name = "lbBounceCount";
            this.lbBounceCount.Size = new System.Drawing.Size(0, 13);
            this.lbBounceCount.TabIndex = 23;
            // 
            // btLoadCfgXml
            // 
            this.btLoadCfgXml.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btLoadCfgXml.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btLoadCfgXml.Location = new System.Drawing.Point(487, 9);
            this.btLoadCfgXml.Name = "btLoadCfgXml";
            this.btLoadCfgXml.Size = new System.Drawing.Size(48, 23);
            this.btLoadCfgXml.TabIndex = 24;
            this.btLoadCfgXml.Text = ". . .";
            this.btLoadCfgXml.UseVisualStyleBackColor = true;
            this.btLoadCfgXml.Click += new System.EventHandler(this.btLoadCfgXml_Click);
            // 
            // cbDeleteBounceMsg
            // 
            this.cbDeleteBounceMsg.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.cbDeleteBounceMsg.AutoSize = true;
            this.cbDeleteBounceMsg.Location = new System.Drawing.Point(365, 261);
            this.cbDeleteBounceMsg.Name = "cbDeleteBounceMsg";
            this.cbDeleteBounceMsg.Size = new System.Drawing.Size(80, 17);
            this.cbDeleteBounceMsg.TabIndex = 25;
            this.cbDeleteBounceMsg.Text = "checkBox1";
            this.cbDeleteBounceMsg.UseVisualStyleBackColor = true;
            // 
            // cbUseSSL
            // 
            this.cbUseSSL.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.cbUseSSL.AutoSize = true;
            this.cbUseSSL.Location = new System.Drawing.Point(394, 14);
            this.cbUseSSL.Name = "cbUseSSL";
            this.cbUseSSL.Size = new System.Drawing.Size(68, 17);
            this.cbUseSSL.TabIndex = 26;
            this.cbUseSSL.Text = "Use SSL";
            this.cbUseSSL.UseVisualStyleBackColor = true;
            // 
            // TestEMSmtp
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(550, 683);
            this.Controls.Add(this.cbUseSSL);
            this.Controls.Add(this.cbDeleteBounceMsg);
            this.Controls.Add(this.btLoadCfgXml);
            this.Controls.Add(this.lbBounceCount);
            this.Controls.Add(this.tbMaxBounce);
            this.Controls.Add(this.tbSkipBounce);
            this.Controls.Add(this.label13);
            this.Controls.Add(this.label12);
            this.Controls.Add(this.label11);
            this.Controls.Add(this.tbBounceKey);
            this.Controls.Add(this.bt_TestBounces);
            this.Controls.Add(this.chkSendFile);
            this.Controls.Add(this.tbGabarit);
            this.Controls.Add(this.btLoadMail);
            this.Controls.Add(this.comboNamingEncoding);
            this.Controls.Add(this.comboTransferEncoding);
            this.Controls.Add(this.bt_multiByOne);
            this.Controls.Add(this.tbAttach02);
            this.Controls.Add(this.tbAttach01);
            this.Controls.Add(this.btSaveInDB);
            this.Controls.Add(this.btSelectDB);
            this.Controls.Add(this.btVersion);
            this.Controls.Add(this.btPreviewWL);
            this.Controls.Add(this.btPreview);
            this.Controls.Add(this.lbErr);
            this.Controls.Add(this.btReload);
            this.Controls.Add(this.btSave);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.label6);
            this.Controls.Add(this.label10);
            this.Controls.Add(this.label9);
            this.Controls.Add(this.label8);
            this.Controls.Add(this.label7);
            this.Controls.Add(this.label5);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.tbPort);
            this.Controls.Add(this.tbPassword);
            this.Controls.Add(this.tbUserLogin);
            this.Controls.Add(this.tbFromName);
            this.Controls.Add(this.tbBody);
            this.Controls.Add(this.tbSujet);
            this.Controls.Add(this.tbCC);
            this.Controls.Add(this.tbTo);
            this.Controls.Add(this.tbFrom);
            this.Controls.Add(this.tbHost);
            this.Controls.Add(this.btSend);
            this.Name = "TestEMSmtp";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Test Email Smtp";
            ((System.ComponentModel.ISupportInitialize)(this.tbSkipBounce)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.tbMaxBounce)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion


    }
}
