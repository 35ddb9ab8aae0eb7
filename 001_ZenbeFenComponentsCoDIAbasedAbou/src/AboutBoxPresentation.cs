/*
 * A WinForms user control that shows an about box as read-only, indented XML text. It joins an
 * interaction manager through Initialize, which must run before SendMessage. It acts only on one
 * kind of incoming message: an initialize-data-control message that hands over the DTM bridge.
 * From the bridge's control port it configures the content panel and its localization. It then
 * loads the info file named by the "InfoFile" config attribute, rebuilds its device-type
 * information, projects and packages through the InfoFileReader classes, and shows the joined
 * result in a text box docked inside the content panel.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Text;
using System.Windows.Forms;
using System.Xml;
using System.Xml.Linq;

using CoDIA.Infrastructure.DesignByContract;

using ZenbeFen.Frameworks.GenericUI.Core;
using ZenbeFen.Frameworks.GenericUI.Presentation;
using ZenbeFen.Frameworks.GenericUI.Presentation.Components;
using ZenbeFen.Frameworks.GenericUI.Presentation.Controls;
using ZenbeFen.Frameworks.GenericUI.Presentation.Messages;
using ZenbeFen.Frameworks.GenericUI.DtmBridge.CoDIA;

using ZenbeFen.Components.CoDIAbased.AboutBoxDialog.InfoFileReader;

namespace ZenbeFen.Components.CoDIAbased.AboutBoxDialog
{
    /// <summary>
    /// Acts both as the control hosted in the GUI and as a client of the interaction manager,
    /// sending and receiving messages through it.
    /// </summary>
    public class AboutBoxPresentation : System.Windows.Forms.UserControl, IGuiControl, IGuiComponent, IDisposedProperty, IGuiInteractionClient
	{
		#region private instance member fields (MUST)
		
		/// <summary>
		/// Set by Initialize and null until then; SendMessage requires it.
		/// </summary>
		private IGuiInteractionManager _InteractionManager;

		#endregion

		#region private instance member fields (should)

		/// <summary>
		/// Null until an initialize-data-control message arrives; read back through the DtmBridge
		/// property by InitializePresentation.
		/// </summary>
		private CodiaDtmBridge _DtmBridge;

		/// <summary>
		/// Created in InitializeComponent and docked to fill the control; it later receives the
		/// module config, the localization and the info text box.
		/// </summary>
		private MainContentPanel  _MainContentPanel;
   
		#endregion

		#region private instance member fields (internal)

    	private System.ComponentModel.Container components = null;

		#endregion

		#region constructors

		public AboutBoxPresentation( )
		{
			InitializeComponent( );

			// Explicitly initialize nullable member fields (must).
			_InteractionManager = null;

			// Explicitly initialize nullable member fields (should).
			_DtmBridge = null;
		}

		#endregion

		#region IDisposable interface

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (components != null) components.Dispose( );
			}

			base.Dispose (disposing);
		}

		#endregion

		#region windows designer inserted code

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent ()
		{
            _MainContentPanel = new MainContentPanel();
            this.SuspendLayout();
            // 
            // _MainContentPanel
            // 
            this._MainContentPanel.Name = "MainContentPanel";
            this._MainContentPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.Controls.Add(this._MainContentPanel);
            // 
            // AboutBoxPresentation
            // 
            this.Name = "AboutBoxPresentation";
            this.Size = new System.Drawing.Size(512, 208);
            this.ResumeLayout(false);
		}

		#endregion

		#region public instance methods

		/// <summary>
		/// Forwards the message to the manager; the contract checks fail if message is null or if
		/// Initialize has not yet run.
		/// </summary>
		public void SendMessage(IGuiMessage message)
		{
			DbC.RequireParameterNotNull(this, message);
			DbC.RequireMemberNotNull (this, _InteractionManager);

			_InteractionManager.SendMessage(message);
            return;
		}

		public void ReceiveMessage(IGuiMessage message)
		{
			// Skips null messages and messages this control sent itself that come back through the
			// manager; of the rest, only initialize-data-control messages are handled, and others
			// are dropped.
			if (message != null && message.Source != this)
			{
				if (message is IGuiInitializeDataControlMessage) OnGuiInitializeDataControlMessage(message as IGuiInitializeDataControlMessage);
			}

            return;
		}

		#endregion

		#region IGuiComponent interface

		/// <summary>
		/// Stores the manager and registers this control as a client so that it receives messages;
		/// this must happen before any SendMessage.
		/// </summary>
		public void Initialize(IGuiInteractionManager manager)
		{
			DbC.RequireParameterNotNull(this, manager);

			_InteractionManager = manager;
			_InteractionManager.RegisterClient(this);

			return;
		}

		#endregion

		#region Gui properties

		public CodiaDtmBridge DtmBridge
		{
			get	{ return _DtmBridge; } 
		}

		#endregion

		#region private instance methods

		private void OnGuiInitializeDataControlMessage(IGuiInitializeDataControlMessage msg)
		{
			DbC.RequireParameterNotNull(this, msg);

			_DtmBridge = msg.DtmBridge as CodiaDtmBridge;
			// Returns without building anything if the bridge, or on the next check its control
			// port, is already disposed.
			if (_DtmBridge.IsDisposed) return;

            CodiaLayer.CodiaControlPort port = _DtmBridge.ControlPort;
			if (port.IsDisposed) return;

			// The panel gets the config before localization, and both come before
			// InitializePresentation, which reads the InfoFile attribute through the same port.
			_MainContentPanel.SetModuleConfig(port.ModuleConfig, port.GetConfigAttribute);
 
            _MainContentPanel.InitializeLocalization(_DtmBridge.ResourceManager);
			InitializePresentation( );

			return;
		}

		private void InitializePresentation()
		{
			// Requires the bridge stored by OnGuiInitializeDataControlMessage, so this runs only
			// after that message.
			DbC.RequireMemberNotNull(this, DtmBridge);

			// The about-box info file that the module config names, beside this assembly unless the path is rooted.
			XmlDocument infoDoc = new XmlDocument( );
			infoDoc.Load(Path.Combine(Path.GetDirectoryName(GetType( ).Assembly.Location), DtmBridge.ControlPort.GetConfigAttribute("InfoFile")));
			XmlNamespaceManager nsMgr = new XmlNamespaceManager(infoDoc.NameTable);
			// Binds the prefix aboutBoxInfo to whatever namespace the root element uses, so the
			// XPath queries here and in the reader classes match whatever namespace URI the file
			// declares.
			nsMgr.AddNamespace("aboutBoxInfo", infoDoc.DocumentElement.NamespaceURI);

			StringBuilder sbXml = new StringBuilder( );
			// Only the first DeviceTypeInformation child is read; all DeviceTypeProject and
			// Package children follow in document order, each rendered at indent level 1.
			sbXml.Append(new DeviceTypeInformation(infoDoc.DocumentElement.SelectSingleNode("child::aboutBoxInfo:DeviceTypeInformation", nsMgr), nsMgr).ToXmlString(1));
			foreach (XmlNode dtProjNode in infoDoc.DocumentElement.SelectNodes("child::aboutBoxInfo:DeviceTypeProject", nsMgr)) sbXml.Append(new DeviceTypeProject(dtProjNode, nsMgr).ToXmlString(1));
			foreach (XmlNode packageNode in infoDoc.DocumentElement.SelectNodes("child::aboutBoxInfo:Package", nsMgr)) sbXml.Append(new Package(packageNode, nsMgr).ToXmlString(1));

			TextBox infoTextBox = new TextBox( );
			infoTextBox.Name = "AboutBoxInfo";
			infoTextBox.Multiline = true;
			infoTextBox.ReadOnly = true;
			infoTextBox.ScrollBars = ScrollBars.Both;
			infoTextBox.Dock = DockStyle.Fill;
			// Wrapping the fragments in one root lets XElement.Parse check that they are well
			// formed and throw if not; parsing drops the whitespace between elements and ToString
			// re-indents with line breaks, so the indentation strings from ToXmlString do not
			// survive.
			infoTextBox.Text = XElement.Parse("<AboutBoxInfo>" + sbXml + "</AboutBoxInfo>").ToString( );
			_MainContentPanel.Controls.Add(infoTextBox);

			return;
		}

		#endregion

		#region IGuiControl interface implementation

		/// <summary>
		/// The IGuiControl and IDisposedProperty members map directly onto the UserControl's own
		/// properties and events.
		/// </summary>
		string IGuiControl.Name
		{
			get	{ return this.Name; }
			set	{ this.Name = value; }
		}

		bool IGuiControl.Enabled
		{
			get	{ return this.Enabled; }
			set { this.Enabled = value; }
		}

		bool IGuiControl.Visible
		{
			get	{ return this.Visible; }
			set { this.Visible = value; }
		}

		event EventHandler IGuiControl.Click
		{
			add		{ this.Click += value; }
			remove	{ this.Click -= value; }
		}

		event EventHandler IGuiControl.EnabledChanged
		{
			add		{ this.EnabledChanged += value; }
			remove	{ this.EnabledChanged -= value; }
		}

		event EventHandler IGuiControl.VisibleChanged
		{
			add		{ this.VisibleChanged += value; }
			remove	{ this.VisibleChanged -= value; }
		}
		
        bool IDisposedProperty.IsDisposed
		{
			get		{ return this.IsDisposed; }
		}
		#endregion
    }
}
