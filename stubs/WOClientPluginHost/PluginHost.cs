// Stand-in for the chat client, the host program of the CRM plug-in: it starts the plug-in program
// as the chat client does and drives it through the plug-in's broker object (clsWOPluginClass),
// which raises the plug-in's events and records the plug-in's calls.
using System;
using System.Linq;
using System.Threading;
using WOClientPlugin;

namespace WOClientPluginHost
{
    public sealed class PluginHost
    {
        public const string PluginName = "MSCRM2011";

        public clsWOPluginClass Broker;
        private Thread PluginProgram;

        /// <summary>Runs the plug-in program on its own thread and waits for its broker object.</summary>
        public static PluginHost Start()
        {
            PluginHost H = new PluginHost();
            int Known;
            lock (clsWOPluginClass.Instances)
                Known = clsWOPluginClass.Instances.Count;
            H.PluginProgram = new Thread(() => typeof(MSCRM2011.frmCRM2011).Assembly.EntryPoint.Invoke(null, null));
            H.PluginProgram.SetApartmentState(ApartmentState.STA);
            H.PluginProgram.IsBackground = true;
            H.PluginProgram.Start();
            DateTime Until = DateTime.Now.AddSeconds(60);
            // The plug-in handles nine of the broker's events; it is ready once all are attached.
            while (H.Broker == null || H.Broker.SinkCount < 9)
            {
                if (DateTime.Now > Until || !H.PluginProgram.IsAlive)
                    throw new TimeoutException("The plug-in did not connect to the broker.");
                Thread.Sleep(10);
                lock (clsWOPluginClass.Instances)
                    if (clsWOPluginClass.Instances.Count > Known)
                        H.Broker = clsWOPluginClass.Instances[clsWOPluginClass.Instances.Count - 1];
            }
            // Once started, the plug-in hides its window until the chat client asks for it.
            while (System.Windows.Forms.Application.OpenForms.Cast<System.Windows.Forms.Form>().Any(F => F.Visible))
            {
                if (DateTime.Now > Until)
                    throw new TimeoutException("The plug-in did not finish starting.");
                Thread.Sleep(10);
            }
            return H;
        }

        /// <summary>True once the plug-in program has ended.</summary>
        public bool WaitForExit(TimeSpan Timeout)
        {
            return PluginProgram.Join(Timeout);
        }

        /// <summary>
        /// WOClientPluginHost crm-url user password "organization|domain|settings": starts the plug-in,
        /// hands it its settings, shows its configuration screen, and disconnects it on Enter.
        /// </summary>
        private static void Main(string[] args)
        {
            PluginHost H = Start();
            H.Broker.UpdatePluginSettings(PluginName, args[1], args[2], args[0], args[3]);
            H.Broker.ShowConfiguration(PluginName);
            Console.WriteLine("Press Enter to disconnect the plug-in.");
            Console.ReadLine();
            H.Broker.Disconnected();
            H.WaitForExit(TimeSpan.FromSeconds(30));
            lock (H.Broker.Calls)
                foreach (object[] C in H.Broker.Calls)
                    Console.WriteLine(string.Join(" ", C));
        }
    }
}
