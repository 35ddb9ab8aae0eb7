/*
 * A Windows Forms dialog that connects to an Exchange Web Services endpoint with the supplied
 * credentials, shows the mail folders under the message root of the user's mailbox or of
 * OtherMailbox as a tree, and returns the chosen folders in SelectedFoldersXML. Callers set the
 * public fields before showing the form. The Load handler calls Connect, which builds the Service
 * and runs FillTree; FillTree hands each folder to AddFolder, which recurses through subfolders
 * and calls AddNode to build nodes keyed by folder id. When OK is clicked, the tree is walked and
 * each chosen node is written out by AddSelected as a Folder/Id/Name fragment.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Net;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using Independentsoft.Exchange;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;
namespace ThinkAutomationExchange
{
	[DesignerGenerated()]
	public class frmThinkAutomationExchange : Form
	{

		/// <summary>
		/// Each control field is reached through a property whose setter re-attaches the Click or
		/// AfterCheck handler, so the assignments in InitializeComponent wire up the events.
		/// </summary>
		[AccessedThroughProperty("btnOK")]
		private Button _btnOK;
		[AccessedThroughProperty("btnCancel")]
		private Button _btnCancel;
		[AccessedThroughProperty("TreeFolders")]
		private TreeView _TreeFolders;
		[AccessedThroughProperty("ImageList1")]
		private ImageList _ImageList1;

		/// <summary>
		/// Created in Connect and used by FillTree and AddFolder for every FindFolder request.
		/// </summary>
		private Independentsoft.Exchange.Service Service;
		private bool Connected;
		private bool WhileFilling;
		/// <summary>
		/// Set by the Cancel button and checked between folders while filling; the DoEvents calls
		/// in AddNode let that click be processed mid-fill.
		/// </summary>
		private bool Cancelled;
		/// <summary>
		/// Holds the description of the last exception swallowed by AddFolder or AddNode, which
		/// skip that folder and carry on.
		/// </summary>
		private string LastError;
		public string EWSUrl;
		public string UserName;
		public string Password;
		/// <summary>
		/// On input it is either a string of &lt;Id&gt;...&lt;/Id&gt; fragments or a bare folder
		/// id, used to pre-check nodes; on OK it is rebuilt from the tree.
		/// </summary>
		public string SelectedFoldersXML;
		/// <summary>
		/// When true the tree has no checkboxes and only the highlighted node is returned.
		/// </summary>
		public bool SingleSelect;
		/// <summary>
		/// When non-empty, folders are read from this mailbox and its name labels the root node.
		/// </summary>
		public string OtherMailbox;
		private static Hashtable folderTable = new Hashtable();

		public frmThinkAutomationExchange()
		{
			// The string fields start empty so the Length checks in Load, FillTree and AddNode
			// work even when the caller leaves them unset.
			this.Load += new System.EventHandler(this.frmEmail2DBExchange_Load);
			EWSUrl = "";
			UserName = "";
			Password = "";
			SelectedFoldersXML = "";
			SingleSelect = false;
			OtherMailbox = "";
			LastError = "";
			InitializeComponent();
		}



		//Form overrides dispose to clean up the component list.
		[DebuggerNonUserCode()]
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

		//Required by the Windows Form Designer
		private System.ComponentModel.IContainer components;

		//NOTE: The following procedure is required by the Windows Form Designer
		//It can be modified using the Windows Form Designer.  
		//Do not modify it using the code editor.
		[DebuggerStepThrough()]
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			ComponentResourceManager resources = new ComponentResourceManager(typeof(frmThinkAutomationExchange));
			this.btnOK = new Button();
			this.btnCancel = new Button();
			TreeFolders = new TreeView();
			ImageList1 = new ImageList(this.components);
			this.SuspendLayout();
			//
			//btnOK
			//
			this.btnOK.DialogResult = DialogResult.OK;
			this.btnOK.Enabled = false;
			this.btnOK.Location = new System.Drawing.Point(110, 301);
			this.btnOK.Name = "btnOK";
			this.btnOK.Size = new System.Drawing.Size(89, 25);
			this.btnOK.TabIndex = 9;
			this.btnOK.Text = "OK";
			this.btnOK.UseVisualStyleBackColor = true;
			//
			//btnCancel
			//
			this.btnCancel.DialogResult = DialogResult.Cancel;
			this.btnCancel.Location = new System.Drawing.Point(202, 301);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.Size = new System.Drawing.Size(89, 25);
			this.btnCancel.TabIndex = 10;
			this.btnCancel.Text = "Cancel";
			this.btnCancel.UseVisualStyleBackColor = true;
			//
			//TreeFolders
			//
			this.TreeFolders.CheckBoxes = true;
			this.TreeFolders.Enabled = false;
			this.TreeFolders.Location = new System.Drawing.Point(12, 12);
			this.TreeFolders.Name = "TreeFolders";
			this.TreeFolders.Size = new System.Drawing.Size(279, 283);
			this.TreeFolders.TabIndex = 8;
			//
			//ImageList1
			//
			this.ImageList1.ImageStream = ((ImageListStreamer)(resources.GetObject("ImageList1.ImageStream")));
			this.ImageList1.TransparentColor = Color.Transparent;
			this.ImageList1.Images.SetKeyName(0, "InboxSubFolder.ico");
			this.ImageList1.Images.SetKeyName(1, "Inbox.ico");
			//
			//frmEmail2DBExchange
			//
			this.AcceptButton = this.btnOK;
			this.AutoScaleDimensions = new System.Drawing.SizeF(6.0f, 13.0f);
			this.AutoScaleMode = AutoScaleMode.Font;
			this.CancelButton = this.btnCancel;
			this.ClientSize = new System.Drawing.Size(302, 332);
			this.Controls.Add(this.btnOK);
			this.Controls.Add(this.btnCancel);
			this.Controls.Add(this.TreeFolders);
			this.Font = new System.Drawing.Font("Tahoma", 8.25f, FontStyle.Regular, GraphicsUnit.Point, System.Convert.ToByte(0));
			this.FormBorderStyle = FormBorderStyle.FixedDialog;
			this.Icon = ((Icon)(resources.GetObject("$this.Icon")));
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "frmEmail2DBExchange";
			this.StartPosition = FormStartPosition.CenterParent;
			this.Text = "Select Exchange Folder";
			this.ResumeLayout(false);

		}

		internal virtual Button btnOK
		{
			get
			{
				return _btnOK;
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				// Delegates compare by target and method, so removing this new instance unhooks
				// the handler attached to the previous button.
				EventHandler value2 = new EventHandler(btnOK_Click);
				if (_btnOK != null)
				{
					_btnOK.Click -= value2;
				}
				_btnOK = value;
				if (_btnOK != null)
				{
					_btnOK.Click += value2;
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
				EventHandler value2 = new EventHandler(btnCancel_Click);
				if (_btnCancel != null)
				{
					_btnCancel.Click -= value2;
				}
				_btnCancel = value;
				if (_btnCancel != null)
				{
					_btnCancel.Click += value2;
				}
			}
		}

		internal virtual TreeView TreeFolders
		{
			get
			{
				return _TreeFolders;
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				TreeViewEventHandler value2 = new TreeViewEventHandler(treeview_AfterCheck);
				if (_TreeFolders != null)
				{
					_TreeFolders.AfterCheck -= value2;
				}
				_TreeFolders = value;
				if (_TreeFolders != null)
				{
					_TreeFolders.AfterCheck += value2;
				}
			}
		}

		internal virtual ImageList ImageList1
		{
			get
			{
				return _ImageList1;
			}
			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				_ImageList1 = value;
			}
		}

		private bool Connect()
		{
			bool Connect = default;

			try
			{
				string Domain = "";

				if(UserName.Contains("\\")){
                    string[] mStr = Strings.Split(UserName, "\\", 2, CompareMethod.Binary);
                    Domain = mStr[0];
                    UserName = mStr[1];
				}
				
				// Without a backslash the domain stays empty.
				System.Net.NetworkCredential Cred = new System.Net.NetworkCredential(UserName, Password, Domain);

				Service = new Independentsoft.Exchange.Service(EWSUrl, Cred);
				Service.CookieContainer = new System.Net.CookieContainer();

				Connect = true;
				TreeFolders.Enabled = false;
				btnOK.Enabled = false;
				// Shows the form and pumps messages so the dialog is visible while the folders
				// load; the tree and OK stay disabled until filling ends.
				Show();
				Application.DoEvents();
				WhileFilling = true;
				FillTree();
				WhileFilling = false;
				TreeFolders.Enabled = true;
				btnOK.Enabled = true;
			}
			catch (Exception ex)
			{
				ProjectData.SetProjectError(ex);
				// Reports any failure raised here by message box and returns false with the tree
				// and OK disabled.
				Interaction.MsgBox("Error Connecting To " + EWSUrl + "\r\n\r\n" + Information.Err().Description, MsgBoxStyle.OkOnly, "ThinkAutomation");
				Connect = false;
				btnOK.Enabled = false;
				TreeFolders.Enabled = false;
				ProjectData.ClearProjectError();
			}

			return Connect;
		}

		private void FillTree()
		{
			Independentsoft.Exchange.FindFolderResponse colFolders = default;

			TreeFolders.ImageList = ImageList1;
			// Single selection uses the highlighted node instead of checkboxes.
			TreeFolders.CheckBoxes = !SingleSelect;

			try
			{
				if (OtherMailbox.Length > 0)
				{
					Independentsoft.Exchange.Mailbox Mailbox = new Independentsoft.Exchange.Mailbox(OtherMailbox);
					Independentsoft.Exchange.StandardFolderId FolderId = new Independentsoft.Exchange.StandardFolderId(Independentsoft.Exchange.StandardFolder.MsgFolderRoot, Mailbox);

					colFolders = Service.FindFolder(FolderId);
				}
				else
				{

					colFolders = Service.FindFolder(Independentsoft.Exchange.StandardFolder.MsgFolderRoot);

				}
				// Each returned folder goes to AddFolder, which recurses into its children, so the
				// whole tree is built here.
				foreach (Independentsoft.Exchange.Folder currentMailFolder in colFolders.Folders)
				{
					AddFolder(currentMailFolder);
					if (Cancelled)
					{
						break;
					}
				}
				if (TreeFolders.Nodes.Count > 0)
				{
					// Expands the first root node so its folders are visible.
					TreeFolders.Nodes[0].Expand();
				}
			}
			catch (Independentsoft.Exchange.ServiceRequestException ex)
			{
				ProjectData.SetProjectError(ex);
				Interaction.MsgBox(ex.Message, MsgBoxStyle.OkOnly, null);
				TreeFolders.Enabled = false;
				btnOK.Enabled = false;
				// On service or network errors the dialog result becomes Cancel, which closes a
				// modally shown dialog.
				DialogResult = DialogResult.Cancel;
				ProjectData.ClearProjectError();
			}
			catch (WebException ex)
			{
				ProjectData.SetProjectError(ex);
                Interaction.MsgBox(ex.Message, MsgBoxStyle.OkOnly, null);
				TreeFolders.Enabled = false;
				btnOK.Enabled = false;
				DialogResult = DialogResult.Cancel;
				ProjectData.ClearProjectError();
				
			}
		}

		private void AddFolder(Independentsoft.Exchange.Folder MailFolder)
		{
			try
			{
				Independentsoft.Exchange.FindFolderResponse colFolders = default;
				bool flag = false;

				// Only mail folders are kept: a class containing "ipf.note" in any case, such as
				// "IPF.Note", or no class at all; "IPF.Appointment" is skipped together with its
				// subfolders.
				if (MailFolder.FolderClass != null)
				{
					if (Strings.InStr(MailFolder.FolderClass.ToString().ToLower(), "ipf.note") > 0)
					{
						flag = true;
					}
				}
				else
				{
					flag = true;
				}

				if (!flag)
				{
					return;
				}

				AddNode(MailFolder.FolderId.Id, MailFolder.ParentId.Id, MailFolder.DisplayName);

				// Subfolders are requested only when the folder reports children, which saves one
				// request per leaf folder.
				if (MailFolder.ChildFolderCount > 0)
				{
					colFolders = Service.FindFolder(MailFolder.FolderId);
					foreach (Independentsoft.Exchange.Folder currentMailFolder1 in colFolders.Folders)
					{
						if (Cancelled)
						{
							break;
						}
						AddFolder(currentMailFolder1);
					}
				}
			}
			catch (Exception ex)
			{
				ProjectData.SetProjectError(ex);
				LastError = Information.Err().Description;
				ProjectData.ClearProjectError();
			}

		}

		private void AddNode(string ID, string ParentID, string FolderName)
		{
			try
			{

				TreeNode[] nodeTemp;
				TreeNode mParentNode, mNode;
				TreeNode mInboxNode = null;
				// Nodes are keyed by folder id, so the parent is found by searching the whole tree
				// for ParentID.
				nodeTemp = TreeFolders.Nodes.Find(ParentID, true);

				// A parent that is not yet in the tree is taken as the message root: one root node
				// keyed by its id is created and labelled with the mailbox or user name, and later
				// top-level folders find it.
				if (nodeTemp.GetUpperBound(0) == -1)
				{
					mParentNode = TreeFolders.Nodes.Add(ParentID, (OtherMailbox.Length == 0 ? UserName : OtherMailbox));
					mParentNode.ImageIndex = 2;
				}
				else
				{
					mParentNode = nodeTemp[0];
					// A parent that gains a child switches to image 1.
					mParentNode.ImageIndex = 1;
				}

				mNode = mParentNode.Nodes.Add(ID, FolderName);

				// A folder is pre-selected when the XML contains "<Id>ID</Id>" or when the whole
				// string equals the id.
				if (Strings.InStr(SelectedFoldersXML, "<Id>" + ID + "</Id>") > 0 | SelectedFoldersXML + "" == ID + "")
				{
					if (SingleSelect == false)
					{
						mNode.Checked = true;
					}
					else
					{
						TreeFolders.SelectedNode = mNode;
					}
					// In multi-select mode the first matched node also becomes the highlighted
					// node.
					if (TreeFolders.SelectedNode == null)
					{
						TreeFolders.SelectedNode = mNode;
					}
				}

				// Any folder whose name starts with "inbox", such as "Inbox - Archive", becomes
				// the fallback selection, used only if nothing is selected yet.
				if ((Strings.Mid(mNode.Text.ToLower(), 1, 5) + "" == "inbox"))
				{
					mInboxNode = mNode;
				}

				if (TreeFolders.SelectedNode == null & (mInboxNode != null))
				{
					TreeFolders.SelectedNode = mInboxNode;
				}

				// Repainting and pumping messages after each node keeps the dialog responsive and
				// lets Cancel stop the fill.
				TreeFolders.Refresh();
				this.Refresh();
				Application.DoEvents();

			}
			catch (Exception ex)
			{
				ProjectData.SetProjectError(ex);
				LastError = Information.Err().Description;
				ProjectData.ClearProjectError();
			}

		}

		private void btnOK_Click(object sender, System.EventArgs e)
		{
			IEnumerator Nodes;

			try
			{

				SelectedFoldersXML = "";

				// In multi-select mode every root node and all its descendants are visited in tree
				// order, and each checked one is appended.
				if (SingleSelect == false)
				{
					try
					{

						Nodes = TreeFolders.Nodes.GetEnumerator();
                        while (Nodes.MoveNext())
                        {
                            TreeNode objNode = (TreeNode) Nodes.Current;
                            if (objNode.Checked == true)
                            {
                                AddSelected(objNode);
                            }
                            GetChildNodes(ref objNode);
                        }

                        if (Nodes is IDisposable)
                        {
                            (Nodes as IDisposable).Dispose();
                        }
                    }
					finally
					{
					}
				}
				else
				{

					if (TreeFolders.SelectedNode != null)
					{
						AddSelected(TreeFolders.SelectedNode);
					}
				}

				this.DialogResult = DialogResult.OK;

			}
			catch (Exception ex)
			{
				ProjectData.SetProjectError(ex);
				ProjectData.ClearProjectError();
			}

		}

		/// <summary>
		/// Depth-first pre-order, so parents are written before their children.
		/// </summary>
		private void GetChildNodes(ref TreeNode currNode)
		{
			IEnumerator Nodes;

			{
				Nodes = currNode.Nodes.GetEnumerator();
                while (Nodes.MoveNext())
                {
                    TreeNode objNode = (TreeNode) Nodes.Current;
                    if (objNode.Checked)
                    {
                        AddSelected(objNode);
                    }
                    GetChildNodes(ref objNode);
                }

                if (Nodes is IDisposable)
                {
                    (Nodes as IDisposable).Dispose();
                }
            }
		}


		private void AddSelected(TreeNode Node)
		{
			// FullPath joins labels with the tree's path separator, for example
			// "user\Inbox\Projects"; the root label is dropped, leaving "Inbox\Projects".
			string FolderPath = Node.FullPath;
			int Pos = Strings.InStr(FolderPath, @"\");

			if (Pos > 0)
			{
				FolderPath = Strings.Mid(FolderPath, Pos + 1).Trim();
			}
			// A trailing " (...)" is cut off: for "Inbox (12)" InStrRev finds " (" at 6, Mid(1,6)
			// gives "Inbox ", and Trim leaves "Inbox".
			if (Strings.Mid(FolderPath, checked(FolderPath.Length))+"" == ")"+"")
			{
				int TempPos = Strings.InStrRev(FolderPath, " (");
				if (TempPos > 0)
				{
					FolderPath = Strings.Mid(FolderPath, 1, TempPos).Trim();
				}
			}
			SelectedFoldersXML = SelectedFoldersXML + "<Folder><Id>" + Node.Name + "</Id><Name>" + FolderPath + "</Name></Folder>";
		}

		private void btnCancel_Click(object sender, System.EventArgs e)
		{
			// Also stops a fill that is still running.
			Cancelled = true;
			DialogResult = DialogResult.Cancel;
		}

		private void frmEmail2DBExchange_Load(object sender, System.EventArgs e)
		{
			// Without both a URL and a user name no connection is made, and the tree and OK button
			// stay disabled.
			if (EWSUrl.Length > 0 & UserName.Length > 0)
			{
				Connect();
			}
		}

		/// <summary>
		/// Copies the node's checked state to all its descendants, recursively.
		/// </summary>
		private void CheckChildNode(TreeNode currNode)
		{
			IEnumerator Nodes;

			bool myVal = currNode.Checked;
			checked
			{
				Nodes = currNode.Nodes.GetEnumerator();
                while (Nodes.MoveNext())
                {
                    TreeNode objNode = (TreeNode) Nodes.Current;

                    objNode.Checked = myVal;
                    CheckChildNode(objNode);
                }
                if (Nodes is IDisposable)
                {
                    (Nodes as IDisposable).Dispose();
                }
            }

		}

		/// <summary>
		/// Checks the parent only when all of its children are checked, then repeats the test one
		/// level up at a time.
		/// </summary>
		private void CheckParentNode(TreeNode currNode)
		{
			IEnumerator Nodes;

			TreeNode pNode = currNode.Parent;
			if (pNode != null)
			{
				pNode.Checked = true;
				try
				{
					Nodes = pNode.Nodes.GetEnumerator();
                    while (Nodes.MoveNext())
                    {
                        if (((TreeNode) Nodes.Current).Checked == false)
                        {
                            pNode.Checked = false;
                            break;
                        }
                    }

                    if (Nodes is IDisposable)
                    {
                        (Nodes as IDisposable).Dispose();
                    }
				}
				finally
				{
				}
				CheckParentNode(pNode);
			}

		}

		private void treeview_AfterCheck(object sender, TreeViewEventArgs e)
		{
			// Detached while children are changed so that each child's Checked change does not
			// raise AfterCheck and repeat the recursion.
			TreeFolders.AfterCheck -= treeview_AfterCheck;
			CheckChildNode(e.Node);
			TreeFolders.AfterCheck += treeview_AfterCheck;
		}

	}

}
