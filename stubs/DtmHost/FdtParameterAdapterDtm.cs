// The FDT parameter adapter module of the DTM joined to the host: the frame builds the module from
// its configuration keys, connects its ports to the device model (010) and to the frame's own
// services (data synchronization, timer), and the commands run its jobs through the ports. The
// frame knows the module only through the framework, as it knows every module.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Xml;
using CoDIA.BasicDataTypes;
using CoDIA.Extension.Frameworks.DeviceApplicationModules.BaseModules;
using CoDIA.Frameworks.DeviceApplicationModules.BasicBaseModules;
using CoDIA.Frameworks.DeviceApplicationModules.DeviceApplicationModuleBuilder.Interfaces;
using CoDIA.Frameworks.DeviceApplicationModules.DeviceApplicationModuleBuilder.Interfaces.Attributes;
using CoDIA.Infrastructure.AsynchronousExecution;
using CoDIA.Infrastructure.Exceptions;
using CoDIA.Services.AbstractService;
using CoDIA.Services.Application.DataAccess;
using CoDIA.Services.Application.DataAccess.BaseSubscriptionService;
using CoDIA.Services.Application.DataAccess.DataAccessService;
using CoDIA.Services.Application.DataAccess.DataSynchronizationService;
using CoDIA.Services.Application.UserInteraction.FunctionExecutionService;
using CoDIA.Services.Extension.Fdt.Application.DataAccess.FdtChannelParameterService;
using CoDIA.Services.Extension.Fdt.Topology;
using CoDIA.Services.Implementation;
using CoDIA.Services.Infrastructure.Base.TimerService;

namespace DtmHost
{
    /// <summary>
    /// The session loads the module assembly by name and creates its one main-port type, its
    /// dataset type and every port-definition type, keying each port by the first argument of its
    /// port-definition attribute. A required service comes from the frame's data synchronization
    /// for t_DtmBusinessObject, and otherwise from the gateway's device model, with data access
    /// wrapped to show writes. Without a gateway, as in fdt-init, those services are left out, and
    /// a port that does not report its services initialized throws. Jobs read FdtClient's last
    /// answer right after each request, so they depend on answers arriving before the request
    /// returns.
    /// </summary>
    public class FdtParameterAdapterDtm : IHostModule
    {
        public static readonly string[] BusAddresses =
        {
            "PB", "Profibus", "MasterSlaveBus.busAddress", "HART", "SlaveAddress.slaveAddress", "CDI", "FF", "FoundationFieldbus",
            "AMI", "ModbusTCP", "ModbusSerial", "CIP", "FLEX", "Interbus"
        };

        public void Register(FrameHost host)
        {
            host.RegisterCommand("fdt-init", "fdt-init [DTMKIND [BUSADDRESS]] [--eds=FILE]: initialises the FDT parameter adapter for each bus protocol (default DeviceDtm and every name) and names the bus information it gives",
                args => Initialize(host, Argument(args, 0, FdtParameterAdapterSession.DeviceDtm), Argument(args, 1, null), Option(args, "eds")));
            host.RegisterCommand("fdt-parameter", "fdt-parameter [BUSADDRESS] [--eds=FILE]: the FDT parameters of the DTM (default HART): tag, bus information, exported variables, process channels, subscription, channel parameters",
                args => Run(host, Argument(args, 0, "HART"), Option(args, "eds"), "always", s => s.FdtParameters()));
            host.RegisterCommand("fdt-busparameter", "fdt-busparameter [BUSADDRESS] [--eds=FILE]: the bus parameter dataset of the DTM, read and written directly",
                args => Run(host, Argument(args, 0, "HART"), Option(args, "eds"), "always", s => s.BusParameters()));
            host.RegisterCommand("fdt-documentation", "fdt-documentation [MENU]: the online and the offline documentation of a menu of the device model (default Parameters)",
                args => Run(host, "HART", null, "always", s => s.Documentation(Argument(args, 0, "Parameters"))));
            host.RegisterCommand("fdt-services", "fdt-services: the device model's services opened when the bus parameter port opens and released 15 seconds after it closes, then on a release-ports request",
                args => Run(host, "HART", null, "onDemand", s => s.DynamicServices()));
        }

        private static string Argument(string[] args, int index, string otherwise)
        {
            string[] words = args.Where(a => !a.StartsWith("--")).ToArray();
            return index < words.Length ? words[index] : otherwise;
        }

        private static string Option(string[] args, string name)
        {
            return args.Where(a => a.StartsWith("--" + name + "=")).Select(a => a.Substring(name.Length + 3)).FirstOrDefault();
        }

        /// <summary>
        /// Fails when the one bus address asked for is refused; the whole list shows refusals too.
        /// </summary>
        private static int Initialize(FrameHost host, string dtmKind, string busAddress, string edsFile)
        {
            string result = null;
            foreach (string bus in busAddress == null ? BusAddresses : new[] { busAddress })
            {
                result = FdtParameterAdapterSession.InitializeFor(host, dtmKind, bus, edsFile);
                host.Output.WriteLine(dtmKind + " " + bus + ": " + result.Replace("\n", "\n  "));
            }
            return busAddress != null && result.StartsWith("error") ? 1 : 0;
        }

        private static int Run(FrameHost host, string busAddress, string edsFile, string dataConnection, Func<FdtParameterAdapterSession, bool> job)
        {
            Hashtable config = FdtParameterAdapterSession.Configuration(FdtParameterAdapterSession.DeviceDtm, busAddress, edsFile, dataConnection);
            using (FdtParameterAdapterSession session = new FdtParameterAdapterSession(host, config, new GatewayDevice()))
                return job(session) ? 0 : 1;
        }
    }

    /// <summary>
    /// The FDT parameter adapter module built by the frame: its main port with the configuration,
    /// the dataset and the frame's services, its dynamic ports, and the device model it takes its
    /// data from. Each job method runs through the ports as the frame or another DTM would.
    /// </summary>
    public class FdtParameterAdapterSession : IDisposable
    {
        public const string ModuleAssembly = "ZenbeFen.Components.CoDIAbased.FDTParameterAdapter";
        public const string DeviceDtm = "DeviceDtm";
        public const string PortFdtParameter = "PORT_FDTPARAMETER";
        public const string PortBusParameter = "PORT_BUSPARAMETER";

        private readonly FrameHost _host;
        private readonly Dictionary<string, DynamicPortBase> _ports = new Dictionary<string, DynamicPortBase>();

        /// <summary>
        /// Builds the module; with a gateway, the device model of the gateway DTM is loaded beside
        /// it and serves the module's data.
        /// </summary>
        public FdtParameterAdapterSession(FrameHost host, Hashtable config, GatewayDevice gateway)
        {
            _host = host;
            Timer = new FrameTimer();
            DataSynchronization = new FrameDataSynchronization();
            Type[] types = Assembly.Load(ModuleAssembly).GetTypes();
            MainPort = (MainPortBase)Activator.CreateInstance(types.Single(t => t.IsDefined(typeof(StaticMainPortAttribute), false)));
            MainPort.ModuleName = "FDTParameterAdapter";
            MainPort.ModuleConfig = config;
            MainPort.ApplicationServer = Timer;
            MainPort.DynamicServiceProvider = (required, client) => DeviceModelService(required.PortType, required.Service, client);
            MainPort.ModuleDataset = Activator.CreateInstance(types.Single(t => t.IsDefined(typeof(DatasetAttribute), false)));
            MainPort.StatemachineContribution.ModuleReleasePortsAnswered += (id, result) => Output("release ports #" + id + ": " + Describe(result));
            MainPort.InitializePort();
            DataObjectDataAccessServer.DatasetContainer(MainPort.ModuleDataset).TransactionCompleted += delegate { Output("FDT parameter dataset: transaction finished"); };
            foreach (Type portType in types.Where(t => t.IsDefined(typeof(PortDefinitionAttribute), false)))
            {
                DynamicPortBase port = (DynamicPortBase)Activator.CreateInstance(portType);
                port.MainPort = MainPort;
                port.InitializePort();
                _ports[PortTypeOf(portType)] = port;
            }
            host.RegisterService("t_FdtParameterAdapter", typeof(IDataAccessServer), client => Connect<IDataAccessServer>(PortBusParameter, client));
            host.RegisterService("t_FdtParameterAdapter", typeof(IBaseSubscriptionServer), client => Connect<IBaseSubscriptionServer>(PortBusParameter, client));
            host.RegisterService("t_DtmBusinessObject", typeof(IDataSynchronizationServer), client => DataSynchronization.Connect((IDataSynchronizationClient)client));
            if (gateway != null)
                DeviceModel = new GatewayDtmSession(host, gateway);
            InitializeServices(MainPort);
            foreach (DynamicPortBase port in _ports.Values)
                InitializeServices(port);
        }

        public MainPortBase MainPort { get; private set; }

        public GatewayDtmSession DeviceModel { get; private set; }

        public FrameTimer Timer { get; private set; }

        public FrameDataSynchronization DataSynchronization { get; private set; }

        public DynamicPortBase Port(string portType)
        {
            return _ports[portType];
        }

        public static Hashtable Configuration(string dtmKind, string busAddress, string edsFile, string dataConnection)
        {
            Hashtable config = new Hashtable();
            config["DtmKind"] = dtmKind;
            if (busAddress != null)
                config["BusAddress"] = busAddress;
            if (edsFile != null)
                config["EDSFile"] = edsFile;
            config["DataConnection"] = dataConnection;
            config["ExportedVariables"] = "Parameters";
            config["UnitForDisplay_ft_in_8"] = "ft-in-8";
            config["UnitForDisplay_ft_in_16"] = "ft-in-16";
            return config;
        }

        /// <summary>
        /// Initialises the module for a bus protocol without a device model: the root element of
        /// its bus information, or the error.
        /// </summary>
        public static string InitializeFor(FrameHost host, string dtmKind, string busAddress, string edsFile)
        {
            try
            {
                using (FdtParameterAdapterSession session = new FdtParameterAdapterSession(host, Configuration(dtmKind, busAddress, edsFile, "never"), null))
                {
                    XmlDocument bus = new XmlDocument();
                    bus.LoadXml(session.ReadFdtParameter("FDTBusInformation"));
                    XmlNode information = bus.DocumentElement.LocalName == "BusInformation" ? bus.DocumentElement.FirstChild : bus.DocumentElement;
                    return information.LocalName == "UserDefinedBus" ? string.Join(" ", information.ChildNodes.OfType<XmlElement>().Select(e => e.LocalName).ToArray()) : information.LocalName;
                }
            }
            catch (TargetInvocationException e)
            {
                return "error: " + e.InnerException.Message;
            }
            catch (Exception e)
            {
                return "error: " + e.Message;
            }
        }

        /// <summary>
        /// Connects a client to the service that a port of this module provides.
        /// </summary>
        public TServer Connect<TServer>(string portType, IAbstractClient client)
        {
            return (TServer)Connect(Port(portType), typeof(TServer), client);
        }

        private static object Connect(PortBase port, Type server, IAbstractClient client)
        {
            ProvidedServiceAttribute provided = port.GetType().GetCustomAttributes(typeof(ProvidedServiceAttribute), true).Cast<ProvidedServiceAttribute>().Single(p => p.Server == server);
            return port.GetType().GetMethod("GetService", new[] { provided.Client }).Invoke(port, new object[] { client });
        }

        /// <summary>
        /// The arguments of each attribute of that type on a class: module type, port type, alias
        /// and service of a required service, port type and name of a port definition.
        /// </summary>
        private static IEnumerable<object[]> Arguments(Type type, Type attribute)
        {
            return type.GetCustomAttributesData().Where(a => a.Constructor.DeclaringType == attribute).Select(a => a.ConstructorArguments.Select(c => c.Value).ToArray());
        }

        private static string PortTypeOf(Type port)
        {
            return Arguments(port, typeof(PortDefinitionAttribute)).Select(a => (string)a[0]).FirstOrDefault();
        }

        private void InitializeServices(PortBase port)
        {
            RequiredServices services = new RequiredServices();
            foreach (object[] required in Arguments(port.GetType(), typeof(RequiredServiceAttribute)))
            {
                string alias = (string)required[2];
                Type service = (Type)required[3];
                IAbstractClient client = port.GetServiceClient(alias, service);
                object server = (string)required[0] == "t_DtmBusinessObject" ? DataSynchronization.Connect((IDataSynchronizationClient)client)
                    : DeviceModelService((string)required[1], service, client);
                if (server != null)
                    services.Add(alias, service, server);
            }
            port.InitializeServices(services);
            if (!port.ServicesInitialized)
                throw new InvalidOperationException(port.GetType().Name + " did not answer its service initialization.");
        }

        /// <summary>
        /// The data of the device model that a port asks for. The offline port without lock is
        /// 010's OfflinePortNoLock; the direct offline data are the same offline dataset, and the
        /// direct online data the online device model of 010's main port. Every write to the
        /// device model is shown.
        /// </summary>
        private object DeviceModelService(string portType, Type service, IAbstractClient client)
        {
            if (DeviceModel == null)
                return null;
            if (portType == "PORT_DIRECTONLINEDATA")
                return service == typeof(IDataAccessServer)
                    ? new DeviceModelWrites(new DataObjectDataAccessServer((IDataAccessClient)client, DeviceModel.MainPort.OnlineDeviceModel), _host, "online")
                    : (object)new NoSubscriptionServer((IBaseSubscriptionClient)client);
            DataAccessServerOfflinePortBase offline = DeviceModel.Module.Ports.OfType<DataAccessServerOfflinePortBase>().Single(p => PortTypeOf(p.GetType()) == "PORT_OFFLINENOLOCK");
            object server = Connect(offline, service, client);
            return server is IDataAccessServer ? new DeviceModelWrites((IDataAccessServer)server, _host, "offline") : server;
        }

        private void Output(string line)
        {
            _host.Output.WriteLine(line);
        }

        private static string Describe(CoDIAException result)
        {
            return result == null ? "-" : result.IsSuccess() ? "success" : result.GetType().Name + " (" + result.Message + ")";
        }

        /// <summary>
        /// Reads one FDT parameter through the FDT parameter port: its text, or an exception with
        /// the error.
        /// </summary>
        public string ReadFdtParameter(string name)
        {
            FdtClient client = new FdtClient();
            Connect<IDataAccessServer>(PortFdtParameter, client).ReadDataObjectsRequest(_host.NextRequestId(), new[] { new DataReference(new DataObjectReferenceValue(name), 0) });
            if (!client.Result.IsSuccess())
                throw client.Result;
            CoDIAValue value = client.Read[0].Value;
            StringArrayValue list = value as StringArrayValue;
            return list != null ? string.Join(" ", list.Value) : value.ToXmlString();
        }

        public CoDIAException WriteFdtParameter(string name, string value)
        {
            FdtClient client = new FdtClient();
            Connect<IDataAccessServer>(PortFdtParameter, client).WriteDataObjectsRequest(_host.NextRequestId(), new[] { new WriteRequestData(new DataObjectReferenceValue(name), 0, new StringValue(value)) });
            return client.Result;
        }

        /// <summary>
        /// Job 2: the FDT parameters as the frame reads and writes them.
        /// </summary>
        public bool FdtParameters()
        {
            Output("write FDTTag: " + Describe(WriteFdtParameter("FDTTag", "TIC-4711")));
            Output("FDTTag: " + ReadFdtParameter("FDTTag"));
            string bus = ReadFdtParameter("FDTBusInformation");
            Output("FDTBusInformation:\n" + bus);
            Output("write FDTBusInformation: " + Describe(WriteFdtParameter("FDTBusInformation", bus)));
            string documentation = ReadFdtParameter("FDTExportedVariables");
            Output("FDTExportedVariables:\n" + documentation);
            XmlDocument changed = new XmlDocument();
            changed.LoadXml(documentation);
            XmlElement tag = (XmlElement)changed.SelectSingleNode("//Value[@*[local-name()='nodeId']='Parameters.DeviceTag']/Variant/StringData");
            if (tag != null)
                tag.SetAttribute("string", "FDT-TAG");
            Output("write FDTExportedVariables with a new device tag: " + Describe(WriteFdtParameter("FDTExportedVariables", changed.OuterXml)));
            Output("ProcessChannelIdentifiers: " + ReadFdtParameter("ProcessChannelIdentifiers"));
            FdtClient client = new FdtClient();
            Connect<IBaseSubscriptionServer>(PortFdtParameter, client).SubscribeRequest(_host.NextRequestId(), new[] { new DataReference(new DataObjectReferenceValue("FDTTag"), 0) });
            Output("subscribe FDTTag: " + Describe(client.Result));
            string channel = ReadFdtParameter("ProcessChannelIdentifiers").Split(' ').FirstOrDefault(c => c.Length > 0) ?? "Ch0";
            IFdtChannelParameterServer channels = Connect<IFdtChannelParameterServer>(PortFdtParameter, client);
            channels.GetChannelParameterRequest(_host.NextRequestId(), new DtmChannel { Identifier = channel }, new GetRequestParameter());
            Output("channel parameters of " + channel + ": " + Describe(client.Result) + (client.Channel == null ? "" : "\n" + client.Channel.Xml));
            channels.SetChannelParameterRequest(_host.NextRequestId(), new DtmChannel { Identifier = channel }, new SetRequestParameter(client.Channel == null ? "" : client.Channel.Xml));
            Output("set channel parameters of " + channel + ": " + Describe(client.Result));
            return true;
        }

        /// <summary>
        /// Job 3: the bus parameter dataset read and written through the bus parameter port.
        /// </summary>
        public bool BusParameters()
        {
            FdtClient client = new FdtClient();
            IDataAccessServer server = Connect<IDataAccessServer>(PortBusParameter, client);
            server.ReadDataObjectsRequest(_host.NextRequestId(), new[] { new DataReference(new DataObjectReferenceValue("BusParameters"), 0) });
            string[] names = client.Read[0].Value.ToXmlString().Split(' ');
            server.WriteDataObjectsRequest(_host.NextRequestId(), new[] { new WriteRequestData(new DataObjectReferenceValue("BusParameters.Tag"), 0, new StringValue("BUS-TAG")) });
            Output("write BusParameters.Tag: " + Describe(client.Result));
            server.ReadDataObjectsRequest(_host.NextRequestId(), new[] { "FDTTag" }.Concat(names.Select(n => "BusParameters." + n)).Select((n, i) => new DataReference(new DataObjectReferenceValue(n), i)).ToArray());
            foreach (ReadResponseData data in client.Read)
                Output((data.ClientReference == 0 ? "FDTTag" : "BusParameters." + names[data.ClientReference - 1]) + ": " + (data.Value == null ? "-" : data.Value.ToXmlString()));
            return client.Result.IsSuccess();
        }

        /// <summary>
        /// Job 4: the documentation of a menu through the online and the offline documentation
        /// port.
        /// </summary>
        public bool Documentation(string menu)
        {
            bool documented = true;
            foreach (string port in new[] { "PORT_ONLINEDOCUMENTATION", "PORT_OFFLINEDOCUMENTATION" })
            {
                FdtClient client = new FdtClient();
                Connect<IFunctionExecutionServer>(port, client).InvokeFunctionRequest(_host.NextRequestId(), new FunctionIdentifier(menu));
                Output(port + ": " + Describe(client.Result) + "\n" + client.Document);
                documented &= client.Result.IsSuccess();
            }
            return documented;
        }

        /// <summary>
        /// Job 5: the device model's services are open once the bus parameter port is; after the
        /// port closes they stay 15 seconds, then the timer releases them. Opened again, a
        /// release-ports request releases them at once.
        /// </summary>
        public bool DynamicServices()
        {
            DirectDataAccessProviderPortBase busParameters = (DirectDataAccessProviderPortBase)Port(PortBusParameter);
            Output("bus parameter port opened, device model services: " + MainPort.DynamicServicesConnected);
            busParameters.ActivatePort();
            busParameters.DeactivatePort();
            Timer.Advance(TimeSpan.FromSeconds(14));
            Output("port closed 14 s ago, device model services: " + MainPort.DynamicServicesConnected);
            Timer.Advance(TimeSpan.FromSeconds(1));
            Output("port closed 15 s ago, device model services: " + MainPort.DynamicServicesConnected);
            bool released = !MainPort.DynamicServicesConnected;
            busParameters.InitializeServices(new RequiredServices());
            Output("bus parameter port opened again, device model services: " + MainPort.DynamicServicesConnected);
            MainPort.StatemachineContribution.ReleasePorts(_host.NextRequestId());
            Output("after the release-ports request, device model services: " + MainPort.DynamicServicesConnected);
            return released && !MainPort.DynamicServicesConnected;
        }

        public void Dispose()
        {
            foreach (DynamicPortBase port in _ports.Values)
                port.Dispose();
            MainPort.Dispose();
            if (DeviceModel != null)
                DeviceModel.Dispose();
        }
    }

    /// <summary>
    /// The frame's timer on a clock that runs only when Advance moves it: each delay that has
    /// passed continues its sequence.
    /// </summary>
    public class FrameTimer : ITimerServer
    {
        private readonly List<KeyValuePair<TimeSpan, int>> _delays = new List<KeyValuePair<TimeSpan, int>>();

        public TimeSpan Now { get; private set; }

        public void DelayRequest(int requestId, string name, TimeSpan delay)
        {
            _delays.Add(new KeyValuePair<TimeSpan, int>(Now + delay, requestId));
        }

        public void Advance(TimeSpan time)
        {
            TimeSpan until = Now + time;
            KeyValuePair<TimeSpan, int> due;
            while ((due = _delays.Where(d => d.Key <= until).OrderBy(d => d.Key).FirstOrDefault()).Value != 0)
            {
                _delays.Remove(due);
                Now = due.Key;
                CoRoutine.ContinueSequence(due.Value);
            }
            Now = until;
        }
    }

    /// <summary>
    /// The frame's data synchronization: one lock on the DTM's dataset at a time.
    /// </summary>
    public class FrameDataSynchronization
    {
        public bool Locked { get; private set; }

        public int Locks { get; private set; }

        public IDataSynchronizationServer Connect(IDataSynchronizationClient client)
        {
            return new Server(this, client);
        }

        private class Server : ServiceBase, IDataSynchronizationServer
        {
            private readonly FrameDataSynchronization _frame;
            private readonly IDataSynchronizationClient _client;

            public Server(FrameDataSynchronization frame, IDataSynchronizationClient client)
            {
                _frame = frame;
                _client = client;
            }

            public void LockDatasetRequest(int requestId)
            {
                if (_frame.Locked)
                {
                    _client.LockDatasetResponse(requestId, new CoDIAException("The dataset is locked."));
                    return;
                }
                _frame.Locked = true;
                _frame.Locks++;
                _client.LockDatasetResponse(requestId, CoDIAException.Success);
            }

            public void UnlockDatasetRequest(int requestId)
            {
                _frame.Locked = false;
                _client.UnlockDatasetResponse(requestId, CoDIAException.Success);
            }
        }
    }

    /// <summary>
    /// Data access to the device model that shows each write on the host's output.
    /// </summary>
    public class DeviceModelWrites : ServiceBase, IDataAccessServer
    {
        private readonly IDataAccessServer _server;
        private readonly FrameHost _host;
        private readonly string _model;

        public DeviceModelWrites(IDataAccessServer server, FrameHost host, string model)
        {
            _server = server;
            _host = host;
            _model = model;
        }

        public void SetAccessModeRequest(int requestId, DataAccessMode accessMode) { _server.SetAccessModeRequest(requestId, accessMode); }
        public void ReadDataObjectsRequest(int requestId, DataReference[] dataReferences) { _server.ReadDataObjectsRequest(requestId, dataReferences); }
        public void CommitRequest(int requestId) { _server.CommitRequest(requestId); }
        public void RollbackRequest(int requestId) { _server.RollbackRequest(requestId); }
        public void FreezeRequest(int requestId) { _server.FreezeRequest(requestId); }

        public void WriteDataObjectsRequest(int requestId, WriteRequestData[] writeRequestDatas)
        {
            foreach (WriteRequestData data in writeRequestDatas)
                _host.Output.WriteLine("  " + _model + " device model write: " + data.DataObjectReference + " = " + data.Value.ToXmlString());
            _server.WriteDataObjectsRequest(requestId, writeRequestDatas);
        }
    }

    /// <summary>
    /// The frame's client of the FDT parameter adapter's services: it keeps the last answer.
    /// </summary>
    public class FdtClient : IDataAccessClient, IBaseSubscriptionClient, IFdtChannelParameterClient, IFunctionExecutionClient
    {
        public CoDIAException Result { get; private set; }

        public ReadResponseData[] Read { get; private set; }

        public GetResponseParameter Channel { get; private set; }

        public string Document { get; private set; }

        public void SetAccessModeResponse(int requestId, CoDIAException result) { Result = result; }
        public void ReadDataObjectsResponse(int requestId, CoDIAException result, ReadResponseData[] data) { Result = result; Read = data; }
        public void WriteDataObjectsResponse(int requestId, CoDIAException result, int[] clientReferences) { Result = result; }
        public void CommitResponse(int requestId, CoDIAException result) { Result = result; }
        public void RollbackResponse(int requestId, CoDIAException result) { Result = result; }
        public void FreezeResponse(int requestId, CoDIAException result) { Result = result; }
        public void PublishResponse(int requestId, CoDIAException result, int subscriptionId, SubscriptionData[] data) { Result = result; }
        public void SubscribeResponse(int requestId, CoDIAException result, int[] clientReferences, int subscriptionId) { Result = result; }
        public void UnsubscribeResponse(int requestId, CoDIAException result) { Result = result; }
        public void GetChannelParameterResponse(int requestId, CoDIAException result, GetResponseParameter parameter) { Result = result; Channel = parameter; }
        public void SetChannelParameterResponse(int requestId, CoDIAException result) { Result = result; }
        public void InvokeFunctionResponse(int requestId, CoDIAException result, FunctionInstanceHandle functionHandle) { Result = result; }
        public void ProgressNotification(FunctionInstanceHandle functionHandle, LocalizedStringValue text, int percent) { }
        public void FunctionFinishedNotification(CoDIAException result, FunctionInstanceHandle functionHandle, FunctionResult functionResult) { Result = result; Document = functionResult == null ? null : functionResult.ToString(); }
        public void CancelResponse(int requestId, CoDIAException result, FunctionInstanceHandle functionHandle) { Result = result; }
    }
}
