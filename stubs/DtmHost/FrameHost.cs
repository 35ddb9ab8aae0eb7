// Stand-in for the FDT frame application that hosts CoDIA-based DTMs. It loads a DTM module and
// builds it as the frame's module builder does: creates the [StaticMainPort] class and its
// [Dataset], then every [PortDefinition] port, hands each the servers of the services it requires,
// and connects clients to the services the ports provide. Host modules (one file each, see
// IHostModule) add the services and commands of their DTM.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using CoDIA.Frameworks.DeviceApplicationModules.BasicBaseModules;
using CoDIA.Frameworks.DeviceApplicationModules.DeviceApplicationModuleBuilder.Interfaces;
using CoDIA.Frameworks.DeviceApplicationModules.DeviceApplicationModuleBuilder.Interfaces.Attributes;
using CoDIA.Services.AbstractService;
using CoDIA.Services.Application.UserInteraction.MessagingService;
using CoDIA.Services.Extension.Fdt.Topology.DtmAccessService;

namespace DtmHost
{
    /// <summary>
    /// A DTM joined to the host, in a file of its own: it registers the services it needs from
    /// the frame and the commands that run its jobs.
    /// </summary>
    public interface IHostModule
    {
        void Register(FrameHost host);
    }

    public partial class FrameHost
    {
        private readonly Dictionary<string, Func<IAbstractClient, object>> _serviceProviders = new Dictionary<string, Func<IAbstractClient, object>>();
        private readonly SortedDictionary<string, KeyValuePair<string, Func<string[], int>>> _commands = new SortedDictionary<string, KeyValuePair<string, Func<string[], int>>>();
        private int _lastRequestId = 1000000;

        public FrameHost(TextWriter output)
        {
            Output = output;
            Messages = new List<string>();
            DtmParameters = new Dictionary<string, string>();
            RegisterService("t_DtmBusinessObject", typeof(IMessagingServer), client => new MessagingServer(this, (IMessagingClient)client));
            RegisterService("unknown", typeof(IDtmAccessServer), client => new DtmAccessServer(this, (IDtmAccessClient)client));
        }

        public TextWriter Output { get; private set; }

        /// <summary>
        /// The message boxes the DTMs showed, as title and text.
        /// </summary>
        public List<string> Messages { get; private set; }

        /// <summary>
        /// The DTMs installed in the frame, by reference id, with their FDT parameters document.
        /// </summary>
        public Dictionary<string, string> DtmParameters { get; private set; }

        /// <summary>
        /// Request ids of the frame side; they stay apart from those of the sequence runtime.
        /// </summary>
        public int NextRequestId()
        {
            return ++_lastRequestId;
        }

        /// <summary>
        /// Serves a service that ports of a DTM require from a module of the given type; the
        /// provider gets the port's client and returns the server.
        /// </summary>
        public void RegisterService(string moduleType, Type service, Func<IAbstractClient, object> provider)
        {
            _serviceProviders[moduleType + "|" + service.FullName] = provider;
        }

        public void RegisterCommand(string name, string usage, Func<string[], int> run)
        {
            _commands[name] = new KeyValuePair<string, Func<string[], int>>(usage, run);
        }

        public HostedModule LoadModule(string assemblyName)
        {
            Type[] types = Assembly.Load(assemblyName).GetTypes();
            HostedModule module = new HostedModule();
            module.MainPort = (StaticMainPortBase)Activator.CreateInstance(types.Single(t => t.IsDefined(typeof(StaticMainPortAttribute), false)));
            module.MainPort.InitializePort();
            Type dataset = types.SingleOrDefault(t => t.IsDefined(typeof(DatasetAttribute), false));
            if (dataset != null)
                module.MainPort.ModuleDataset = Activator.CreateInstance(dataset);
            InitializeServices(module.MainPort);
            foreach (Type portType in types.Where(t => t.IsDefined(typeof(PortDefinitionAttribute), false)))
            {
                DynamicPortBase port = (DynamicPortBase)Activator.CreateInstance(portType);
                port.MainPort = module.MainPort;
                port.InitializePort();
                InitializeServices(port);
                module.Ports.Add(port);
            }
            return module;
        }

        private void InitializeServices(PortBase port)
        {
            RequiredServices services = new RequiredServices();
            foreach (RequiredServiceAttribute required in port.GetType().GetCustomAttributes(typeof(RequiredServiceAttribute), true))
            {
                Func<IAbstractClient, object> provider;
                if (_serviceProviders.TryGetValue(required.ModuleType + "|" + required.Service.FullName, out provider))
                    services.Add(required.Alias, required.Service, provider(port.GetServiceClient(required.Alias, required.Service)));
            }
            port.InitializeServices(services);
            if (!port.ServicesInitialized)
                throw new InvalidOperationException(port.GetType().Name + " did not answer its service initialization.");
        }

        public int Run(string[] args)
        {
            KeyValuePair<string, Func<string[], int>> command;
            if (args.Length == 0 || !_commands.TryGetValue(args[0], out command))
            {
                Output.WriteLine("usage: DtmHost <command>, where <command> is one of");
                foreach (KeyValuePair<string, KeyValuePair<string, Func<string[], int>>> entry in _commands)
                    Output.WriteLine("  " + entry.Value.Key);
                return args.Length == 0 ? 0 : 1;
            }
            try
            {
                return command.Value(args.Skip(1).ToArray());
            }
            catch (Exception e)
            {
                while (e is TargetInvocationException)
                    e = e.InnerException;
                Output.WriteLine("error: " + e.GetType().Name + ": " + e.Message);
                return 1;
            }
        }
    }

    /// <summary>
    /// A loaded DTM module: its main port and its dynamic ports.
    /// </summary>
    public class HostedModule
    {
        public HostedModule()
        {
            Ports = new List<DynamicPortBase>();
        }

        public StaticMainPortBase MainPort { get; set; }

        public List<DynamicPortBase> Ports { get; private set; }

        /// <summary>
        /// Connects a client to the port that serves TServer, through the port's GetService
        /// method for the client interface that its [ProvidedService] names.
        /// </summary>
        public TServer GetService<TServer>(IAbstractClient client)
        {
            foreach (DynamicPortBase port in Ports)
                foreach (ProvidedServiceAttribute provided in port.GetType().GetCustomAttributes(typeof(ProvidedServiceAttribute), true))
                {
                    MethodInfo getService = port.GetType().GetMethod("GetService", new[] { provided.Client });
                    if (provided.Server == typeof(TServer) && getService != null)
                        return (TServer)getService.Invoke(port, new object[] { client });
                }
            throw new InvalidOperationException("No port serves " + typeof(TServer).Name + ".");
        }
    }
}
