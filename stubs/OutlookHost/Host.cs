// Stand-in for Outlook as the host of the add-in. It loads the add-in as the Office runtime does
// (the class marked StartupObject, created with the factory and a service provider that hands out
// the Application), calls Initialize, CreateRibbonExtensibilityObject and FinishInitialization,
// loads the ribbon XML the add-in returns and calls its onLoad, and raises Application.Startup.
// Then it does what its command line asks: it opens a draft mail, calls ribbon callbacks by the
// names the ribbon XML gives, and sends the draft through ItemSend into Sent Items.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using Microsoft.Office.Core;
using Microsoft.Office.Tools.Outlook;
using Microsoft.VisualStudio.Tools.Applications.Runtime;
using Outlook = Microsoft.Office.Interop.Outlook;

namespace OutlookHost
{
    public class Host
    {
        /// <summary>The attributes of the ribbon XML that name callbacks.</summary>
        private static readonly string[] CallbackAttributes = { "onLoad", "onAction", "getPressed", "getVisible", "getImage" };

        public readonly Outlook.Application Application;
        private IEntryPoint addIn;
        private IRibbonExtensibility ribbon;
        private XDocument ribbonXml;
        private readonly RibbonUI ribbonUI = new RibbonUI();

        public Host(string outlookVersion, string userAddress)
        {
            Application = new Outlook.Application(outlookVersion, userAddress);
        }

        /// <summary>
        /// Loads and starts the add-in; false when it fails to start, as Outlook then leaves it out.
        /// settle runs once the add-in has started, before Outlook's own start ends.
        /// </summary>
        public bool Load(string addInPath, Action settle)
        {
            Type type = Assembly.LoadFrom(addInPath).GetTypes()
                .First(t => typeof(OutlookAddInBase).IsAssignableFrom(t) && t.IsDefined(typeof(StartupObjectAttribute), false));
            addIn = (IEntryPoint)Activator.CreateInstance(type, new Factory(), new Services(Application));
            try
            {
                addIn.Initialize();
                ribbon = addIn.CreateRibbonExtensibilityObject();
                addIn.FinishInitialization();
                settle();
            }
            catch (Exception ex)
            {
                Console.WriteLine("add-in failed to start: " + (ex is TargetInvocationException ? ex.InnerException : ex).Message);
                addIn = null;
                return false;
            }
            if (ribbon != null)
            {
                ribbonXml = XDocument.Parse(ribbon.GetCustomUI("Microsoft.Outlook.Explorer"));
                string onLoad = (string)ribbonXml.Root.Attribute("onLoad");
                if (onLoad != null)
                    ribbon.GetType().GetMethod(onLoad).Invoke(ribbon, new object[] { ribbonUI });
            }
            Application.Start();
            return true;
        }

        /// <summary>
        /// Calls a callback that the ribbon XML names, for the control that names it; pressed is
        /// the new state of a toggle button. A failing callback is reported, as Office reports
        /// add-in errors, and gives null.
        /// </summary>
        public object InvokeRibbon(string callback, bool pressed)
        {
            XElement control = ribbonXml?.Descendants()
                .FirstOrDefault(e => CallbackAttributes.Any(a => (string)e.Attribute(a) == callback));
            if (control == null)
                throw new ArgumentException("The ribbon XML names no callback " + callback + ".");
            MethodInfo method = ribbon.GetType().GetMethod(callback);
            List<object> args = new List<object> { new RibbonControl((string)control.Attribute("id")) };
            if (method.GetParameters().Length == 2)
                args.Add(pressed);
            try
            {
                return method.Invoke(ribbon, args.ToArray());
            }
            catch (TargetInvocationException ex)
            {
                Console.WriteLine("ribbon " + callback + " failed: " + ex.InnerException);
                return null;
            }
        }

        public void Shutdown()
        {
            addIn?.OnShutdown();
        }

        private class Services : IServiceProvider
        {
            private readonly Outlook.Application application;

            public Services(Outlook.Application application) { this.application = application; }

            public object GetService(Type serviceType)
            {
                return serviceType.IsInstanceOfType(application) ? application : null;
            }
        }

        private class RibbonControl : IRibbonControl
        {
            public RibbonControl(string id) { Id = id; }

            public string Id { get; }
        }

        /// <summary>The ribbon as shown; Invalidate marks it to be asked for its state again.</summary>
        private class RibbonUI : IRibbonUI
        {
            public bool Invalid;

            public void Invalidate() { Invalid = true; }
        }
    }
}
