// Stand-in for the parts of the CoDIA device-application-module framework that the FDT parameter
// adapter builds on: the main port with its configuration, dynamic services and release-ports
// request, ports that serve the module's dataset directly, transactional datasets, and the data
// access the framework serves over a data-object tree. The framework comes with the FDT frame
// application and is not to be had here. The public methods under "entry points" are what the
// frame calls.
using System;
using System.Collections;
using System.Linq;
using CoDIA.BasicDataTypes;
using CoDIA.Extension.EDDDataTypes.List;
using CoDIA.Extension.EDDDataTypes.ListItem;
using CoDIA.Extension.Frameworks.DataObjects;
using CoDIA.Extension.Frameworks.DataObjects.Framework;
using CoDIA.Extension.Frameworks.DeviceApplicationModules.BaseModules;
using CoDIA.Extension.Frameworks.EDDDataObjects.DataObjects;
using CoDIA.Frameworks.BasicDataObjects;
using CoDIA.Frameworks.DeviceApplicationModules.DeviceApplicationModuleBuilder.Interfaces;
using CoDIA.Frameworks.DeviceApplicationModules.DeviceApplicationModuleBuilder.Interfaces.Attributes;
using CoDIA.Infrastructure.AsynchronousExecution;
using CoDIA.Infrastructure.AsynchronousExecution.Implementation;
using CoDIA.Infrastructure.Exceptions;
using CoDIA.Services.AbstractService;
using CoDIA.Services.Application.DataAccess;
using CoDIA.Services.Application.DataAccess.BaseSubscriptionService;
using CoDIA.Services.Application.DataAccess.DataAccessService;
using CoDIA.Services.Implementation;

namespace CoDIA.Frameworks.DeviceApplicationModules.DeviceApplicationModuleBuilder.Interfaces.Attributes
{
    /// <summary>
    /// A service the main port takes from a port of another module only while it needs it: the
    /// frame connects it on Sequence_GetDynamicServices.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public partial class DynamicRequiredServiceAttribute : Attribute
    {
        public DynamicRequiredServiceAttribute(string moduleType, string portType, string alias, Type service)
        {
            ModuleType = moduleType;
            PortType = portType;
            Alias = alias;
            Service = service;
        }

        public string ModuleType { get; private set; }

        public string PortType { get; private set; }

        public string Alias { get; private set; }

        public Type Service { get; private set; }
    }
}

namespace CoDIA.Frameworks.DeviceApplicationModules.BasicBaseModules
{
    public delegate void StateChangeRequestDelegate(int requestId);

    public abstract partial class PortBase
    {
        private bool _disposed;

        protected virtual void Dispose(bool disposing)
        {
        }

        /// <summary>
        /// Runs a sequence function on the given context, or on a new one when it is null.
        /// </summary>
        protected static void RunSequence(SequenceContext context, SequenceFunction function)
        {
            if (context == null)
                context = new SequenceContext();
            context.ContextInformation.SequenceFunction = function;
            CoRoutine.ExecuteSequence(context);
        }

        #region entry points

        public void Dispose()
        {
            if (_disposed)
                return;
            _disposed = true;
            Dispose(true);
        }

        #endregion
    }

    public abstract partial class StaticMainPortBase
    {
        /// <summary>
        /// The configuration of the module in the frame's project, set by the frame.
        /// </summary>
        public Hashtable ModuleConfig { get; set; }
    }

    public abstract partial class DynamicPortBase
    {
        protected Hashtable ModuleConfig
        {
            get { return MainPort.ModuleConfig; }
        }
    }

    /// <summary>
    /// The frame's side of a module's state changes.
    /// </summary>
    public partial class StatemachineContribution
    {
        /// <summary>
        /// The frame asks the module to release its ports; the module answers with
        /// ModuleReleasePortsResponse.
        /// </summary>
        public event StateChangeRequestDelegate ModuleReleasePortsRequest;

        /// <summary>
        /// Raised for the frame when the module has answered a release-ports request.
        /// </summary>
        public event Action<int, CoDIAException> ModuleReleasePortsAnswered;

        public void ModuleReleasePortsResponse(int requestId, CoDIAException result)
        {
            if (ModuleReleasePortsAnswered != null)
                ModuleReleasePortsAnswered(requestId, result);
        }

        #region entry points

        public void ReleasePorts(int requestId)
        {
            if (ModuleReleasePortsRequest != null)
                ModuleReleasePortsRequest(requestId);
            else
                ModuleReleasePortsResponse(requestId, CoDIAException.Success);
        }

        #endregion
    }

    /// <summary>
    /// Connects a dynamic required service: takes the attribute and the client the port gives for
    /// it, and returns the server.
    /// </summary>
    public delegate object DynamicServiceProvider(DynamicRequiredServiceAttribute service, IAbstractClient client);

    /// <summary>
    /// Main port of a module that takes the services of other modules only while it needs them.
    /// </summary>
    public abstract partial class MainPortBase : StaticMainPortBase
    {
        private readonly StatemachineContribution _statemachineContribution = new StatemachineContribution();

        /// <summary>
        /// The module's name in the frame's project, set by the frame.
        /// </summary>
        public string ModuleName { get; set; }

        /// <summary>
        /// The frame's application services (the timer among them), set by the frame.
        /// </summary>
        public object ApplicationServer { get; set; }

        /// <summary>
        /// Connects the dynamic required services, set by the frame.
        /// </summary>
        public DynamicServiceProvider DynamicServiceProvider { get; set; }

        /// <summary>
        /// True while the dynamic required services are connected.
        /// </summary>
        public bool DynamicServicesConnected { get; private set; }

        public StatemachineContribution StatemachineContribution
        {
            get { return _statemachineContribution; }
        }

        public string GetConfigAttribute(string name)
        {
            return ModuleConfig == null ? null : ModuleConfig[name] as string;
        }

        /// <summary>
        /// Connects the services of the [DynamicRequiredService] attributes, each with the client
        /// GetServiceClient gives for it; the result is the RequiredServices.
        /// </summary>
        protected void Sequence_GetDynamicServices(SequenceContext context)
        {
            RunSequence(context, delegate(SequenceContext c)
            {
                if (DynamicServiceProvider == null)
                {
                    c.SetSequenceResult(new CoDIAException("The frame connects no dynamic services."));
                    return;
                }
                RequiredServices services = new RequiredServices();
                foreach (DynamicRequiredServiceAttribute required in GetType().GetCustomAttributes(typeof(DynamicRequiredServiceAttribute), true))
                    services.Add(required.Alias, required.Service, DynamicServiceProvider(required, GetServiceClient(required.Alias, required.Service)));
                DynamicServicesConnected = true;
                c.SetSequenceResult(CoDIAException.Success, services);
            });
        }

        protected void Sequence_ReleaseDynamicServices(SequenceContext context)
        {
            RunSequence(context, delegate(SequenceContext c)
            {
                DynamicServicesConnected = false;
                c.SetSequenceResult(CoDIAException.Success);
            });
        }
    }

    /// <summary>
    /// A dataset whose data objects are written in transactions.
    /// </summary>
    public abstract partial class TransactionalDataObjectContainerDatasetBase
    {
        protected TransactionalDataObjectContainerDatasetBase(BasicDataObjectContainerBase dataObjectContainer)
        {
            dataObjectContainer.InitializeFull(null);
            DataObjectContainer = dataObjectContainer;
        }

        public BasicDataObjectContainerBase DataObjectContainer { get; private set; }
    }

    /// <summary>
    /// A port that serves the data objects of its module's dataset directly.
    /// </summary>
    public abstract partial class DirectDataAccessProviderPortBase : DynamicPortBase
    {
        protected DirectDataAccessProviderPortBase(bool startedWithModule) : base(startedWithModule)
        {
        }

        /// <summary>
        /// The dataset is served from the start, so activation has nothing to do but end.
        /// </summary>
        protected virtual void Sequence_ActivatePort(SequenceContext context)
        {
            RunSequence(context, delegate { });
        }

        protected virtual void Sequence_DeactivatePort(SequenceContext context)
        {
            RunSequence(context, delegate { });
        }

        public IDataAccessServer GetService(IDataAccessClient client)
        {
            return new DataObjectDataAccessServer(client, DataObjectDataAccessServer.DatasetContainer(MainPort.ModuleDataset));
        }

        public IBaseSubscriptionServer GetService(IBaseSubscriptionClient client)
        {
            return new NoSubscriptionServer(client);
        }

        #region entry points

        public void ActivatePort()
        {
            Sequence_ActivatePort(null);
        }

        public void DeactivatePort()
        {
            Sequence_DeactivatePort(null);
        }

        #endregion
    }

    /// <summary>
    /// Reads and writes the data objects of a data-object tree by their dotted paths. A menu or a
    /// container reads as the list of its entries; values are written to data objects that data
    /// access may write.
    /// </summary>
    public partial class DataObjectDataAccessServer : ServiceBase, IDataAccessServer
    {
        private readonly IDataAccessClient _client;
        private readonly DataObjectContainerBase _tree;

        public DataObjectDataAccessServer(IDataAccessClient client, DataObjectContainerBase tree)
        {
            _client = client;
            _tree = tree;
        }

        /// <summary>
        /// The data-object tree of a module's dataset.
        /// </summary>
        public static DataObjectContainerBase DatasetContainer(object moduleDataset)
        {
            TransactionalDataObjectContainerDatasetBase transactional = moduleDataset as TransactionalDataObjectContainerDatasetBase;
            DataObjectContainerDatasetBase dataset = moduleDataset as DataObjectContainerDatasetBase;
            return transactional != null ? transactional.DataObjectContainer : dataset != null ? dataset.DataObjectContainer : null;
        }

        /// <summary>
        /// The tree is the data itself, so every access mode reaches the same data.
        /// </summary>
        public void SetAccessModeRequest(int requestId, DataAccessMode accessMode)
        {
            _client.SetAccessModeResponse(requestId, CoDIAException.Success);
        }

        public void ReadDataObjectsRequest(int requestId, DataReference[] dataReferences)
        {
            CoDIAException result = CoDIAException.Success;
            ReadResponseData[] data = new ReadResponseData[dataReferences.Length];
            for (int i = 0; i < dataReferences.Length; i++)
            {
                string path = dataReferences[i].ToString();
                CoDIAValue value = Read(path);
                if (value == null)
                    result = new CannotReadDataObjectException(path);
                data[i] = new ReadResponseData(null, dataReferences[i].ClientReference, value);
            }
            _client.ReadDataObjectsResponse(requestId, result, data);
        }

        public void WriteDataObjectsRequest(int requestId, WriteRequestData[] writeRequestDatas)
        {
            CoDIAException result = CoDIAException.Success;
            foreach (WriteRequestData data in writeRequestDatas)
                if (!Write(data.DataObjectReference.ToString(), data.Value))
                    result = new CannotWriteDataObjectException(data.DataObjectReference.ToString());
            _client.WriteDataObjectsResponse(requestId, result, writeRequestDatas.Select(d => d.ClientReference).ToArray());
        }

        public void CommitRequest(int requestId)
        {
            _tree.TransactionFinished();
            _client.CommitResponse(requestId, CoDIAException.Success);
        }

        public void RollbackRequest(int requestId)
        {
            _client.RollbackResponse(requestId, new InvalidAccessModeException());
        }

        public void FreezeRequest(int requestId)
        {
            _client.FreezeResponse(requestId, new InvalidAccessModeException());
        }

        private CoDIAValue Read(string path)
        {
            DataObjectBase node = _tree.FindDataObject(path);
            ValueObject valueObject = node as ValueObject;
            ParameterBase parameter = node as ParameterBase;
            EDDMenuDataObject menu = node as EDDMenuDataObject;
            DataObjectContainerBase container = node as DataObjectContainerBase;
            if (valueObject != null)
                return valueObject.VariantValue;
            if (parameter != null)
                return parameter.RawValue is string ? new StringValue((string)parameter.RawValue)
                    : parameter.RawValue is IConvertible ? new NumberValue((IConvertible)parameter.RawValue)
                    : parameter.RawValue as CoDIAValue;
            if (menu != null)
                return new MenuValue(path.Contains(".") ? path.Substring(0, path.LastIndexOf('.')) : null, menu.GetItems());
            if (container != null)
                return new MenuValue(path, container.Children.OfType<ParameterBase>().Select(p => (MenuListItem)new ParameterMenuListItem(p.Name)).ToArray());
            return null;
        }

        private bool Write(string path, CoDIAValue value)
        {
            DataObjectBase node = _tree.FindDataObject(path);
            ValueObject valueObject = node as ValueObject;
            ParameterBase parameter = node as ParameterBase;
            if (valueObject != null)
            {
                if (!valueObject.Writable)
                    return false;
                valueObject.VariantValue = value;
                return true;
            }
            if (parameter == null || value == null)
                return false;
            StringValue text = value as StringValue;
            NumberValue number = value as NumberValue;
            if (parameter.RawValue is string && text != null)
                parameter.RawValue = text.Value;
            else if (parameter.RawValue is IConvertible && number != null)
                parameter.RawValue = Convert.ChangeType(number.Value, parameter.RawValue.GetType());
            else
                return false;
            return true;
        }
    }

    /// <summary>
    /// Subscription server of the frame's data access: subscriptions are not offered, and every
    /// request is answered with the error that says so.
    /// </summary>
    public partial class NoSubscriptionServer : ServiceBase, IBaseSubscriptionServer
    {
        private readonly IBaseSubscriptionClient _client;

        public NoSubscriptionServer(IBaseSubscriptionClient client)
        {
            _client = client;
        }

        public void PublishRequest(int requestId, int subscriptionId)
        {
            _client.PublishResponse(requestId, new UnknownSubscriptionException(new NotSupportedException()), subscriptionId, new SubscriptionData[0]);
        }

        public void SubscribeRequest(int requestId, DataReference[] dataReferences)
        {
            _client.SubscribeResponse(requestId, new InvalidDataReferenceException(new NotSupportedException()), new int[0], 0);
        }

        public void UnsubscribeRequest(int requestId, int subscriptionId)
        {
            _client.UnsubscribeResponse(requestId, new UnknownSubscriptionException(new NotSupportedException()));
        }
    }
}

namespace CoDIA.Extension.Frameworks.DeviceApplicationModules.BaseModules
{
    public abstract partial class DataAccessServerOfflinePortBase
    {
        /// <summary>
        /// Data access to the module's offline dataset.
        /// </summary>
        public IDataAccessServer GetService(IDataAccessClient client)
        {
            return new CoDIA.Frameworks.DeviceApplicationModules.BasicBaseModules.DataObjectDataAccessServer(client, CoDIA.Frameworks.DeviceApplicationModules.BasicBaseModules.DataObjectDataAccessServer.DatasetContainer(MainPort.ModuleDataset));
        }

        public IBaseSubscriptionServer GetService(IBaseSubscriptionClient client)
        {
            return new CoDIA.Frameworks.DeviceApplicationModules.BasicBaseModules.NoSubscriptionServer(client);
        }
    }
}
