// The DTM of the 1734sc-IE2CH HART gateway joined to the host: the frame-side services it needs
// (its parent communication to the stand-in gateway) and the commands that run its jobs.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using CoDIA.Extension.Frameworks.DataObjects.Framework;
using CoDIA.Extension.Frameworks.DataObjects.ProtocolSpecific.CIP;
using CoDIA.Extension.Frameworks.DeviceApplicationModules.BaseModules;
using CoDIA.Extension.Frameworks.DeviceApplicationModules.BaseModules.ProtocolSpecific.CIP;
using CoDIA.Extension.Frameworks.EDDDataObjects.DataObjects;
using CoDIA.Extension.EDDDataTypes.ListItem;
using CoDIA.Extension.Services.Implementation.Application.Communication.CommunicationManagementService.CIP;
using CoDIA.Extension.Services.Implementation.Application.Communication.TransactionManagementService.CIP;
using CoDIA.Extension.Services.Implementation.Application.Communication.TransactionManagementService.CIP.Transaction;
using CoDIA.Extension.DataTypes;
using CoDIA.Infrastructure.Exceptions;
using CoDIA.Services.Application.Communication;
using CoDIA.Services.Application.Communication.CommunicationManagementService;
using CoDIA.Services.Application.Communication.ScanningService;
using CoDIA.Services.Application.Communication.TransactionManagementService;
using CoDIA.Services.Application.UserInteraction.FunctionExecutionService;
using CoDIA.Services.Extension.Fdt.Topology;
using CoDIA.Services.Extension.Fdt.Topology.TopologyEventsService;
using CoDIA.Services.Implementation.ServiceData.Application.Communication.CommunicationManagementService.HART;
using CoDIA.Services.Implementation.ServiceData.Application.Communication.ScanningService.HART;
using CoDIA.Services.Implementation.ServiceData.Application.Communication.TransactionManagementService.HART;

namespace DtmHost
{
    public class GatewayDtmModule : IHostModule
    {
        public void Register(FrameHost host)
        {
            host.RegisterCommand("identify", "identify [--gateway=FILE]: device identification of the gateway", args => Run(host, args, s => s.IdentifyDevice().IsSuccess()));
            host.RegisterCommand("communicate", "communicate [CHANNEL [COMMAND]] [--gateway=FILE]: a child DTM's connection on a channel (default Ch0, HART command 0)",
                args => Run(host, args, s => s.Communicate(Argument(args, 0, "Ch0"), byte.Parse(Argument(args, 1, "0"))).Last("ExecuteTransactionsResponse").Result.IsSuccess()));
            host.RegisterCommand("scan", "scan [--gateway=FILE]: scans the gateway's channels for HART devices", args => Run(host, args, s => s.Scan().Count > 0));
            host.RegisterCommand("topology", "topology [hart|BUSCATEGORY]... [--gateway=FILE]: adds child DTMs of those bus categories (default HART, another bus, then four HART), then removes them",
                args => Run(host, args, s => s.Topology(args.Where(a => !a.StartsWith("--")).DefaultIfEmpty("hart other hart hart hart hart").SelectMany(a => a.Split(' ')).ToArray()).Count > 0));
            host.RegisterCommand("function", "function [NAME [PARAMETERS]] [--gateway=FILE]: runs a DTM function (default StartHelpviewer)",
                args => Run(host, args, s => s.InvokeFunction(Argument(args, 0, "StartHelpviewer"), Argument(args, 1, null)).Replies.Any(r => r.Name == "FunctionFinishedNotification" && r.Result.IsSuccess())));
            host.RegisterCommand("model", "model [--gateway=FILE]: the device model: datasets, menus, slot number, descriptor", args => Run(host, args, s => s.ReadDeviceModel().All(i => i.Resolved || i.Kind == "parameter")));
        }

        private static string Argument(string[] args, int index, string otherwise)
        {
            string[] words = args.Where(a => !a.StartsWith("--")).ToArray();
            return index < words.Length ? words[index] : otherwise;
        }

        private static int Run(FrameHost host, string[] args, Func<GatewayDtmSession, bool> job)
        {
            string file = args.Where(a => a.StartsWith("--gateway=")).Select(a => a.Substring(10)).FirstOrDefault()
                ?? Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "gateway.txt");
            using (GatewayDtmSession session = new GatewayDtmSession(host, GatewayDevice.Load(file)))
                return job(session) ? 0 : 1;
        }
    }

    /// <summary>
    /// A menu entry of the device model and whether it names a data object that is there.
    /// </summary>
    public class MenuEntry
    {
        public string Dataset;
        public string Menu;
        public string Kind;
        public string Name;
        public bool Resolved;
    }

    /// <summary>
    /// The gateway DTM loaded in the frame with the stand-in gateway as its device: the frame
    /// builds the module, gives it the gateway's CIP path and activates it; each method is a job.
    /// </summary>
    public class GatewayDtmSession : IDisposable
    {
        public const string ModuleAssembly = "ZenbeFen.Components.CoDIA.DeviceModel";
        public const string HartBusCategory = "036D1498-387B-11D4-86E1-00E0987270B9";

        private readonly FrameHost _host;
        private readonly GatewayDevice _gateway;

        public GatewayDtmSession(FrameHost host, GatewayDevice gateway)
        {
            _host = host;
            _gateway = gateway;
            host.RegisterService("t_CommunicationManager", typeof(ITransactionManagementServer), client => new ParentCommunication(gateway, (ITransactionManagementClient)client));
            Module = host.LoadModule(ModuleAssembly);
            MainPort = (CIPDeviceModelStaticMainPortBase)Module.MainPort;
            MainPort.Dataset.CIPAddress.CIPPath.Value = new CIPPath(new CIPNodeID(new ExtendedIdentifier(gateway.Slot)));
            MainPort.ActivateModule();
            MainPort.ActivateOfflineServices();
            foreach (DataAccessServerOfflinePortBase port in Module.Ports.OfType<DataAccessServerOfflinePortBase>())
                port.ActivateOfflinePort();
            MainPort.ActivateOnlineServices();
        }

        public HostedModule Module { get; private set; }

        public CIPDeviceModelStaticMainPortBase MainPort { get; private set; }

        /// <summary>
        /// Job 1: the frame reads the CIP identity of the device at the gateway's path and asks
        /// the DTM whether it is its device; the DTM shows its error message otherwise.
        /// </summary>
        public CoDIAException IdentifyDevice()
        {
            _host.Output.WriteLine("device identification of the gateway at node " + _gateway.Slot + ":");
            HostClient frame = new HostClient(_host);
            ParentCommunication parent = new ParentCommunication(_gateway, frame);
            parent.OpenConnectionRequest(_host.NextRequestId(), 0, "identification", new CIPOpenRequestParameters(MainPort.Dataset.CIPAddress.CIPPath.Value, CommunicationType.USE_CIP_EXCHANGE));
            ConnectionHandle handle = (ConnectionHandle)frame.Last("OpenConnectionResponse").Values[0];
            parent.ExecuteTransactionsRequest(_host.NextRequestId(), handle, null, new TransactionRequestBase[]
            {
                new DataExchangeRequest(null, null, GatewayDevice.GetAttributesAll, new CIPObjectAddress(new CIPObjectId(GatewayDevice.IdentityClass, 1)), new CommunicationData(new byte[0]))
            });
            byte[] identity = ((DataExchangeResponse)((TransactionResponseBase[])frame.Last("ExecuteTransactionsResponse").Values[1])[0]).CommunicationData.byteArray;
            parent.CloseConnectionRequest(_host.NextRequestId(), handle, new CIPCloseRequestParameters());
            CIPDeviceIdentity device = new CIPDeviceIdentity
            {
                vendorID = BitConverter.ToUInt16(identity, 0),
                majorRevision = identity[6],
                minorRevision = identity[7],
                productName = System.Text.Encoding.ASCII.GetString(identity, 15, identity[14]),
            };
            CoDIAException result = MainPort.DeviceIdentificationManager.IdentifyDevice(handle, new CIPDevice(device));
            _host.Output.WriteLine("identification: " + (result.IsSuccess() ? "accepted" : result.Message));
            return result;
        }

        /// <summary>
        /// Job 2: a child DTM connects to a device on a channel through the gateway DTM and runs
        /// a HART command, with registration, protection and a lock around it; a second
        /// connection is aborted, the first closed.
        /// </summary>
        public HostClient Communicate(string channel, byte command)
        {
            _host.Output.WriteLine("child DTM on " + channel + ", HART command " + command + ":");
            HostClient child = new HostClient(_host);
            ITransactionManagementServer server = Module.GetService<ITransactionManagementServer>(child);
            server.RegisterRequest(_host.NextRequestId());
            server.OpenConnectionRequest(_host.NextRequestId(), 1, "child", new HartOpenRequestParameters(null, 0, channel));
            ConnectionHandle handle = (ConnectionHandle)child.Last("OpenConnectionResponse").Values[0];
            server.ProtectConnectionRequest(_host.NextRequestId(), handle);
            server.LockConnectionRequest(_host.NextRequestId(), handle);
            string lockReference = (string)child.Last("LockConnectionResponse").Values[1];
            server.ExecuteTransactionsRequest(_host.NextRequestId(), handle, lockReference, new TransactionRequestBase[] { new HartTransactionRequest(command, new byte[0]) });
            server.UnlockConnectionRequest(_host.NextRequestId(), handle, lockReference);
            server.UnprotectConnectionRequest(_host.NextRequestId(), handle);
            server.OpenConnectionRequest(_host.NextRequestId(), 2, "second", new HartOpenRequestParameters(null, 0, channel));
            server.AbortConnectionRequest(_host.NextRequestId(), (ConnectionHandle)child.Last("OpenConnectionResponse").Values[0], new AbortRequestParameters());
            server.CloseConnectionRequest(_host.NextRequestId(), handle, new HartCloseRequestParameters());
            server.UnregisterRequest(_host.NextRequestId());
            _host.Output.WriteLine("gateway busy and running answers: " + _gateway.BusyAnswers);
            return child;
        }

        /// <summary>
        /// Job 3: scans each channel of the gateway and reports the HART devices found.
        /// </summary>
        public List<HartFoundDeviceInformation> Scan()
        {
            List<HartFoundDeviceInformation> found = new List<HartFoundDeviceInformation>();
            HostClient frame = new HostClient(_host);
            IScanningServer scanner = Module.GetService<IScanningServer>(frame);
            for (int channel = 0; channel < _gateway.Channels; channel++)
            {
                _host.Output.WriteLine("scan of Ch" + channel + ":");
                scanner.StartScanRequest(_host.NextRequestId(), new HartScanParameters { ChannelIdentifier = "Ch" + channel });
                HartFoundDevicesInformation devices = frame.Last("ScanFinishedNotification").Values[0] as HartFoundDevicesInformation;
                if (devices != null)
                    found.AddRange(devices.Devices);
            }
            return found;
        }

        /// <summary>
        /// Job 4: the frame adds child DTMs below the gateway, each after the gateway DTM
        /// validated it, and then removes them. Returns the validation results.
        /// </summary>
        public List<CoDIAException> Topology(string[] busCategories)
        {
            HostClient frame = new HostClient(_host);
            ITopologyEventsServer topology = Module.GetService<ITopologyEventsServer>(frame);
            List<CoDIAException> validations = new List<CoDIAException>();
            List<DtmReference> added = new List<DtmReference>();
            DtmChannel channel = new DtmChannel();
            foreach (string busCategory in busCategories)
            {
                DtmReference child = new DtmReference("child " + (validations.Count + 1));
                _host.DtmParameters[child.Id] = string.Format("<FDT><BusCategory busCategory=\"{0}\"/></FDT>", busCategory == "hart" ? HartBusCategory : busCategory);
                _host.Output.WriteLine(child.Id + " (" + busCategory + "):");
                topology.ValidateAddChildDtmRequest(_host.NextRequestId(), null, channel, child);
                validations.Add(frame.Last("ValidateAddChildDtmResponse").Result);
                if (!validations.Last().IsSuccess())
                    continue;
                topology.AddChildDtmRequest(_host.NextRequestId(), null, channel, child);
                added.Add(child);
            }
            foreach (DtmReference child in added)
            {
                _host.Output.WriteLine("remove " + child.Id + ":");
                topology.ValidateRemoveChildDtmRequest(_host.NextRequestId(), null, channel, child);
                topology.RemoveChildDtmRequest(_host.NextRequestId(), null, channel, child);
            }
            return validations;
        }

        /// <summary>
        /// Job 5: the frame runs a function of the DTM, with parameters when given.
        /// </summary>
        public HostClient InvokeFunction(string name, string parameters)
        {
            _host.Output.WriteLine("function " + name + (parameters == null ? "" : " " + parameters) + ":");
            HostClient frame = new HostClient(_host);
            IFunctionExecutionServer functions = Module.GetService<IFunctionExecutionServer>(frame);
            if (parameters == null)
                functions.InvokeFunctionRequest(_host.NextRequestId(), new FunctionIdentifier(name));
            else
                functions.InvokeFunctionRequest(_host.NextRequestId(), new FunctionIdentifier(name), new FunctionParameters(parameters));
            return frame;
        }

        /// <summary>
        /// Job 6: what the frame reads of the device model: the menus of every dataset with the
        /// data objects their entries name, the slot number taken from the CIP path, the tag and
        /// the descriptor strings.
        /// </summary>
        public List<MenuEntry> ReadDeviceModel()
        {
            List<MenuEntry> entries = new List<MenuEntry>();
            Type[] types = MainPort.GetType().Assembly.GetTypes();
            foreach (Type datasetType in types.Where(t => typeof(CIPDeviceModelContainerBase).IsAssignableFrom(t) && !types.Any(d => d.BaseType == t)))
            {
                DataObjectContainerBase dataset = (DataObjectContainerBase)Activator.CreateInstance(datasetType);
                _host.Output.WriteLine("dataset " + datasetType.Name + ":");
                foreach (EDDMenuDataObject menu in dataset.Children.OfType<EDDMenuDataObject>())
                {
                    _host.Output.WriteLine("  menu " + menu.Name);
                    foreach (MenuListItem item in menu.GetItems().Where(i => i.Name != null))
                    {
                        MenuEntry entry = new MenuEntry { Dataset = datasetType.Name, Menu = menu.Name, Kind = item.GetType().Name.Replace("MenuListItem", "").ToLowerInvariant(), Name = item.Name, Resolved = menu.Resolve(item) != null };
                        entries.Add(entry);
                        _host.Output.WriteLine("    " + entry.Kind + " " + entry.Name + (entry.Resolved ? "" : " (not in the model)"));
                    }
                }
            }
            _host.Output.WriteLine("slot number: " + SlotNumber);
            _host.Output.WriteLine("tag: " + MainPort.Tag.Value.Trim());
            foreach (KeyValuePair<string, string> descriptor in Descriptor)
                _host.Output.WriteLine(descriptor.Key + ": " + descriptor.Value);
            return entries;
        }

        public int SlotNumber
        {
            get { return ((EDDI32DataObject)MainPort.Dataset.FindDataObject("Parameters.SlotNumber")).Value; }
        }

        /// <summary>
        /// The descriptor strings of the module: ScanningInfo and the *AsString classes.
        /// </summary>
        public Dictionary<string, string> Descriptor
        {
            get
            {
                return MainPort.GetType().Assembly.GetTypes()
                    .Where(t => t.IsPublic && t.Namespace == null && (t.Name == "ScanningInfo" || t.Name.EndsWith("AsString")))
                    .ToDictionary(t => t.Name, t => Activator.CreateInstance(t).ToString());
            }
        }

        public void Dispose()
        {
            _host.Output.WriteLine("device data changed: " + MainPort.IsDeviceDataChanged());
            foreach (DataAccessServerOfflinePortBase port in Module.Ports.OfType<DataAccessServerOfflinePortBase>())
                port.DeactivateOfflinePort();
            MainPort.DeactivateOfflineServices();
            MainPort.DeactivateModule();
        }
    }
}
