// Stand-in for the presentation of the maker's GenericUI framework: the base of a CoDIA DTM user
// interface, its layout builder, the content panel and the messages to the controls of a layout.
// It keeps only what the user-interface module calls. The user interface shows an identification
// area and, below it, the controls of the layout that its builder serves.
using System;
using System.IO;
using System.Resources;
using System.Windows.Forms;
using System.Xml;
using ZenbeFen.Frameworks.GenericUI.Core;
using ZenbeFen.Frameworks.GenericUI.DtmBridge;
using ZenbeFen.Frameworks.GenericUI.DtmBridge.CoDIA;
using ZenbeFen.Frameworks.GenericUI.Logic;
using ZenbeFen.Frameworks.GenericUI.Logic.Messages;
using ZenbeFen.Frameworks.GenericUI.Presentation.Messages;

namespace ZenbeFen.Frameworks.GenericUI.Presentation
{
    public interface IDtmUserInterfaceBuilder
    {
        /// <summary>
        /// The layout of the given name, or null where the builder has none.
        /// </summary>
        string GetUserInterfaceLayout(string layoutName);
    }

    /// <summary>
    /// Serves layouts by name. A layout is an XML document whose Control elements name, by their
    /// Type attribute, the controls the user interface shows. The stand-in has no standard
    /// layouts of its own.
    /// </summary>
    public class DtmUserInterfaceBuilder : IDtmUserInterfaceBuilder
    {
        protected virtual string GetUserInterfaceLayout(string layoutName)
        {
            return null;
        }

        /// <summary>
        /// A text resource embedded in the anchor's assembly, in the anchor's namespace.
        /// </summary>
        protected string GetEmbeddedResourceString(Type anchor, string resourceName)
        {
            using (Stream stream = anchor.Assembly.GetManifestResourceStream(anchor, resourceName))
            using (StreamReader reader = new StreamReader(stream))
                return reader.ReadToEnd();
        }

        string IDtmUserInterfaceBuilder.GetUserInterfaceLayout(string layoutName)
        {
            return GetUserInterfaceLayout(layoutName);
        }
    }
}

namespace ZenbeFen.Frameworks.GenericUI.Presentation.Controls
{
    public interface IGuiControl
    {
        string Name { get; set; }

        bool Enabled { get; set; }

        bool Visible { get; set; }

        event EventHandler Click;

        event EventHandler EnabledChanged;

        event EventHandler VisibleChanged;
    }
}

namespace ZenbeFen.Frameworks.GenericUI.Presentation.Components
{
    /// <summary>
    /// The content panel of a layout control. The framework's panel lays out content of its own
    /// from the module config and localizes it; the stand-in's panel has none and only holds
    /// what the control puts in it.
    /// </summary>
    public class MainContentPanel : Panel
    {
        public void SetModuleConfig(XmlElement moduleConfig, Func<string, string> getConfigAttribute)
        {
        }

        public void InitializeLocalization(ResourceManager resourceManager)
        {
        }
    }
}

namespace ZenbeFen.Frameworks.GenericUI.Presentation.Messages
{
    /// <summary>
    /// Sent to the controls of the layout once the user interface has its DTM bridge.
    /// </summary>
    public interface IGuiInitializeDataControlMessage : IGuiMessage
    {
        IDtmBridge DtmBridge { get; }
    }

    public class GuiInitializeDataControlMessage : GuiMessage, IGuiInitializeDataControlMessage
    {
        public GuiInitializeDataControlMessage(IDtmBridge dtmBridge)
        {
            DtmBridge = dtmBridge;
        }

        public IDtmBridge DtmBridge { get; private set; }
    }
}

namespace ZenbeFen.Frameworks.GenericUI.Presentation.CoDIA
{
    /// <summary>
    /// Base of the user-interface control of a CoDIA DTM.
    /// </summary>
    public abstract class CodiaDtmUserInterfaceBase : UserControl
    {
        private readonly GuiInteractionManager _interactionManager = new GuiInteractionManager();
        private IDtmBridge _dtmBridge;

        protected CodiaDtmUserInterfaceBase()
        {
            IdentificationArea identificationArea = new IdentificationArea();
            Controls.Add(identificationArea);
            _interactionManager.RegisterClient(identificationArea);
        }

        public event EventHandler UserInterfaceInitialized;

        public CodiaLayer.CodiaControlPort ControlPort { get; private set; }

        protected abstract IDtmBridge CreateDtmBridge();

        public virtual IDtmUserInterfaceBuilder CreateDtmUserInterfaceBuilder()
        {
            return new DtmUserInterfaceBuilder();
        }

        public IDtmBridge GetDtmBridge()
        {
            return _dtmBridge;
        }

        public void SendMessage(IGuiMessage message)
        {
            _interactionManager.SendMessage(message);
        }

        /// <summary>
        /// Entry point of the frame's module builder: builds the layout that the module config
        /// names, hands the DTM bridge to its controls and raises UserInterfaceInitialized.
        /// </summary>
        public void InitializeUserInterface(CodiaLayer.CodiaControlPort controlPort)
        {
            ControlPort = controlPort;
            _dtmBridge = CreateDtmBridge();
            string layoutName = controlPort.GetConfigAttribute("Layout");
            string layout = CreateDtmUserInterfaceBuilder().GetUserInterfaceLayout(layoutName);
            if (layout == null)
                throw new InvalidOperationException("No user-interface layout \"" + layoutName + "\".");
            XmlDocument document = new XmlDocument();
            document.LoadXml(layout);
            foreach (XmlElement element in document.DocumentElement.SelectNodes("Control"))
            {
                Control control = (Control)Activator.CreateInstance(Type.GetType(element.GetAttribute("Type"), true));
                control.Dock = DockStyle.Fill;
                Controls.Add(control);
                control.BringToFront();
                IGuiComponent component = control as IGuiComponent;
                if (component != null)
                    component.Initialize(_interactionManager);
            }
            SendMessage(new GuiInitializeDataControlMessage(_dtmBridge) { Source = this });
            if (UserInterfaceInitialized != null)
                UserInterfaceInitialized(this, EventArgs.Empty);
        }

        /// <summary>
        /// The head of the user interface: shows the identification menu it is sent.
        /// </summary>
        private class IdentificationArea : Label, IGuiInteractionClient
        {
            public IdentificationArea()
            {
                Name = "IdentificationArea";
                Dock = DockStyle.Top;
            }

            public void ReceiveMessage(IGuiMessage message)
            {
                GuiDtmIdentificationAreaUpdateContentMessage update = message as GuiDtmIdentificationAreaUpdateContentMessage;
                if (update != null)
                    Text = update.DtmIdentificationAreaMenu + " (" + update.RootMenuAccess + ")";
            }
        }
    }
}
