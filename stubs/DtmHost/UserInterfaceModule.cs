// The DTM's user interface joined to the host: the frame's module builder creates the control of
// the user-interface module (the class marked [Control]), puts it in a window, initialises it
// with the control port that carries the module config, and prints what it shows.
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using System.Xml;
using CoDIA.Frameworks.DeviceApplicationModules.DeviceApplicationModuleBuilder.Interfaces.Attributes;
using ZenbeFen.Frameworks.GenericUI.DtmBridge.CoDIA;
using ZenbeFen.Frameworks.GenericUI.Presentation.CoDIA;

namespace DtmHost
{
    public class UserInterfaceModule : IHostModule
    {
        public const string ModuleAssembly = "ZenbeFen.Components.CoDIAbased.AboutBoxDialog";

        public void Register(FrameHost host)
        {
            host.RegisterCommand("userinterface", "userinterface [LAYOUT] [--info=FILE]: opens the DTM's user interface with the layout (default CustomModule) and the about-box info file (default AboutBoxInfo.xml) and prints what it shows",
                args => Open(host.Output, args.FirstOrDefault(a => !a.StartsWith("--")) ?? "CustomModule",
                    args.Where(a => a.StartsWith("--info=")).Select(a => Path.GetFullPath(a.Substring(7))).FirstOrDefault() ?? "AboutBoxInfo.xml"));
        }

        private static int Open(TextWriter output, string layout, string infoFile)
        {
            // The module config of the user-interface module, as the DTM's module description gives
            // it; an info file without a path lies beside the DTM.
            XmlElement config = new XmlDocument().CreateElement("ModuleConfig");
            config.SetAttribute("Layout", layout);
            config.SetAttribute("InfoFile", infoFile);
            config.SetAttribute("DtmIdentificationAreaMenu", "OfflineIdentificationAreaMenu");
            config.SetAttribute("RootMenuAccess", "OFFLINE");
            Type control = Assembly.Load(ModuleAssembly).GetTypes().Single(t => t.IsDefined(typeof(ControlAttribute), false));
            using (CodiaLayer.CodiaControlPort port = new CodiaLayer.CodiaControlPort(config))
            using (Form window = new Form())
            {
                CodiaDtmUserInterfaceBase userInterface = (CodiaDtmUserInterfaceBase)Activator.CreateInstance(control);
                userInterface.Dock = DockStyle.Fill;
                window.Text = control.FullName;
                window.Controls.Add(userInterface);
                window.Show();
                userInterface.InitializeUserInterface(port);
                Application.DoEvents();
                Print(output, userInterface);
            }
            return 0;
        }

        private static void Print(TextWriter output, Control control)
        {
            foreach (Control child in control.Controls)
            {
                if (child.Visible && child.Text.Length > 0)
                    output.WriteLine(child.Name + ": " + child.Text);
                Print(output, child);
            }
        }
    }
}
