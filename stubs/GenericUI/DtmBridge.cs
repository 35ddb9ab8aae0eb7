// Stand-in for the DTM bridge of the maker's GenericUI framework: what a DTM user interface
// reaches of its DTM, here the control port of the CoDIA control module that the frame's module
// builder hands in. It keeps only what the user-interface module calls.
using System;
using System.Resources;
using System.Xml;
using ZenbeFen.Frameworks.GenericUI.Configuration;
using ZenbeFen.Frameworks.GenericUI.Presentation.CoDIA;

namespace ZenbeFen.Frameworks.GenericUI.DtmBridge
{
    public interface IDtmBridge
    {
        GuiConfiguration GuiConfiguration { get; }
    }
}

namespace ZenbeFen.Frameworks.GenericUI.DtmBridge.CoDIA
{
    public class CodiaDtmBridge : IDtmBridge
    {
        private readonly CodiaDtmUserInterfaceBase _userInterface;

        public CodiaDtmBridge(CodiaDtmUserInterfaceBase userInterface)
        {
            _userInterface = userInterface;
            GuiConfiguration = new GuiConfiguration(ControlPort.GetConfigAttribute);
        }

        public GuiConfiguration GuiConfiguration { get; private set; }

        public CodiaLayer.CodiaControlPort ControlPort
        {
            get { return _userInterface.ControlPort; }
        }

        public bool IsDisposed
        {
            get { return _userInterface.IsDisposed; }
        }

        /// <summary>
        /// The framework's texts for the controls; the stand-in's controls have none.
        /// </summary>
        public ResourceManager ResourceManager
        {
            get { return null; }
        }
    }

    public static class CodiaLayer
    {
        /// <summary>
        /// The port of a control module: its config, as the module description gives it.
        /// </summary>
        public class CodiaControlPort : IDisposable
        {
            public CodiaControlPort(XmlElement moduleConfig)
            {
                ModuleConfig = moduleConfig;
            }

            public XmlElement ModuleConfig { get; private set; }

            public bool IsDisposed { get; private set; }

            /// <summary>
            /// The value of an attribute of the module config; empty where it has none.
            /// </summary>
            public string GetConfigAttribute(string name)
            {
                return ModuleConfig.GetAttribute(name);
            }

            public void Dispose()
            {
                IsDisposed = true;
            }
        }
    }
}
