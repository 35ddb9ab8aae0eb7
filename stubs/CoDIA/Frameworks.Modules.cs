// Stand-in for the device-application-module framework of CoDIA (module builder attributes, port
// bases, the CIP device-model main port), which comes with the FDT frame application and is not
// to be had here. The public methods under "entry points" are what the frame calls.
using System;
using System.Collections;
using System.Collections.Generic;
using CoDIA.Extension.Frameworks.DataObjects;
using CoDIA.Extension.Frameworks.DataObjects.Framework;
using CoDIA.Extension.Frameworks.DeviceApplicationModules.BaseModules;
using CoDIA.Extension.Frameworks.DataObjects.ProtocolSpecific.CIP;
using CoDIA.Extension.Services.Implementation.Application.Communication.TransactionManagementService.CIP;
using CoDIA.Extension.Services.Implementation.UserInteraction.MessagingService;
using CoDIA.Frameworks.DeviceApplicationModules.BasicBaseModules;
using CoDIA.Frameworks.DeviceApplicationModules.DeviceApplicationModuleBuilder.Interfaces;
using CoDIA.Infrastructure.AsynchronousExecution;
using CoDIA.Infrastructure.AsynchronousExecution.Implementation;
using CoDIA.Infrastructure.Exceptions;
using CoDIA.Services.AbstractService;
using CoDIA.Services.Application.Communication;
using CoDIA.Services.Application.UserInteraction.MessagingService;

namespace CoDIA.Frameworks.DeviceApplicationModules.DeviceApplicationModuleBuilder.Interfaces.Attributes
{
    /// <summary>
    /// Marks the port the frame creates first; the dynamic ports reach it as their MainPort.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public partial class StaticMainPortAttribute : Attribute
    {
    }

    /// <summary>
    /// Marks the dataset class of a module.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public partial class DatasetAttribute : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Class)]
    public partial class PortDefinitionAttribute : Attribute
    {
        public PortDefinitionAttribute(string portType, string portName)
        {
        }
    }

    /// <summary>
    /// A service the port needs from a port of another module, known to the port by its alias.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public partial class RequiredServiceAttribute : Attribute
    {
        public RequiredServiceAttribute(string moduleType, string portType, string alias, Type service)
        {
            ModuleType = moduleType;
            Alias = alias;
            Service = service;
        }

        public string ModuleType { get; private set; }

        public string Alias { get; private set; }

        public Type Service { get; private set; }
    }

    /// <summary>
    /// A service the port serves: a public GetService method takes the client interface and
    /// returns the server interface.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public partial class ProvidedServiceAttribute : Attribute
    {
        public ProvidedServiceAttribute(Type server, Type client)
        {
            Server = server;
            Client = client;
        }

        public Type Server { get; private set; }

        public Type Client { get; private set; }
    }
}

namespace CoDIA.Frameworks.DeviceApplicationModules.DeviceApplicationModuleBuilder.Interfaces
{
    /// <summary>
    /// The servers the module builder found for the services a port requires, by alias and
    /// interface.
    /// </summary>
    public partial class RequiredServices
    {
        private readonly Dictionary<string, object> _services = new Dictionary<string, object>();

        public void Add(string alias, Type service, object server)
        {
            _services[alias + "|" + service.FullName] = server;
        }

        public object GetService(string alias, Type service)
        {
            object server;
            _services.TryGetValue(alias + "|" + service.FullName, out server);
            return server;
        }
    }
}

namespace CoDIA.Frameworks.DeviceApplicationModules.BasicBaseModules
{
    /// <summary>
    /// A port of a device application module.
    /// </summary>
    public abstract partial class PortBase
    {
        protected RequiredServices RequiredServices { get; private set; }

        public bool ServicesInitialized { get; private set; }

        protected virtual void Initialize()
        {
        }

        protected virtual void InitializeServicesRequest(RequiredServices requiredServices)
        {
            InitializeServicesResponse();
        }

        protected void InitializeServicesResponse()
        {
            ServicesInitialized = true;
        }

        protected virtual IAbstractClient InternalGetServiceClient(string portAliasName, Type requestedService)
        {
            return null;
        }

        /// <summary>
        /// Runs a sequence of the port to its end or to its first wait.
        /// </summary>
        protected static SequenceContext RunSequence(SequenceFunction function)
        {
            SequenceContext context = new SequenceContext();
            context.ContextInformation.SequenceFunction = function;
            CoRoutine.ExecuteSequence(context);
            return context;
        }

        #region entry points

        public void InitializePort()
        {
            Initialize();
        }

        public virtual IAbstractClient GetServiceClient(string portAliasName, Type requestedService)
        {
            return InternalGetServiceClient(portAliasName, requestedService);
        }

        public void InitializeServices(RequiredServices requiredServices)
        {
            RequiredServices = requiredServices;
            InitializeServicesRequest(requiredServices);
        }

        #endregion
    }

    public abstract partial class StaticMainPortBase : PortBase
    {
        /// <summary>
        /// The instance of the module's dataset class, set by the frame.
        /// </summary>
        public object ModuleDataset { get; set; }
    }

    public abstract partial class DynamicPortBase : PortBase
    {
        protected DynamicPortBase(bool startedWithModule)
        {
        }

        /// <summary>
        /// The module's static main port, set by the frame.
        /// </summary>
        public StaticMainPortBase MainPort { get; set; }
    }
}

namespace CoDIA.Extension.Frameworks.DeviceApplicationModules.BaseModules
{
    /// <summary>
    /// The dataset of a module: the data-object tree under its root container.
    /// </summary>
    public abstract partial class DataObjectContainerDatasetBase
    {
        protected DataObjectContainerDatasetBase(DataObjectContainerBase dataObjectContainer, int datasetIndex)
        {
            DataObjectContainer = dataObjectContainer;
            dataObjectContainer.BindDependencies();
        }

        public DataObjectContainerBase DataObjectContainer { get; private set; }
    }

    /// <summary>
    /// A port that serves the offline dataset; the frame activates it when the DTM works offline.
    /// </summary>
    public abstract partial class DataAccessServerOfflinePortBase : DynamicPortBase
    {
        protected DataAccessServerOfflinePortBase(bool startedWithModule) : base(startedWithModule)
        {
        }

        protected abstract void Sequence_ActivateOfflinePort(SequenceContext context);

        protected abstract void Sequence_DeactivateOfflinePort(SequenceContext context);

        public void ActivateOfflinePort()
        {
            Sequence_ActivateOfflinePort(null);
        }

        public void DeactivateOfflinePort()
        {
            Sequence_DeactivateOfflinePort(null);
        }
    }
}

namespace CoDIA.Extension.Frameworks.DeviceApplicationModules.BaseModules.ProtocolSpecific.CIP
{
    /// <summary>
    /// Checks that the device on a connection is the one the DTM is made for.
    /// </summary>
    public partial interface IDeviceIdentificationManager
    {
        CoDIAException IdentifyDevice(ConnectionHandle handle, CIPDevice device);
    }

    /// <summary>
    /// Main port of a CIP device model: holds the offline and online device models, identifies
    /// the device and runs the module's sequences.
    /// </summary>
    public abstract partial class CIPDeviceModelStaticMainPortBase : StaticMainPortBase, IDeviceIdentificationManager
    {
        public const string MessagingPortAlias = "Messaging";

        private readonly DataObjectContainerBase _onlineDeviceModel;

        protected CIPDeviceModelStaticMainPortBase(Type onlineDeviceModelType)
        {
            _onlineDeviceModel = (DataObjectContainerBase)Activator.CreateInstance(onlineDeviceModelType);
            _onlineDeviceModel.BindDependencies();
        }

        public IDeviceIdentificationManager DeviceIdentificationManager { get; protected set; }

        public IMessagingServer MessagingServer
        {
            get { return RequiredServices == null ? null : RequiredServices.GetService(MessagingPortAlias, typeof(IMessagingServer)) as IMessagingServer; }
        }

        public DataObjectContainerBase OnlineDeviceModel
        {
            get { return _onlineDeviceModel; }
        }

        public CIPOfflineMasterBase Dataset
        {
            get
            {
                DataObjectContainerDatasetBase dataset = ModuleDataset as DataObjectContainerDatasetBase;
                return dataset == null ? null : dataset.DataObjectContainer as CIPOfflineMasterBase;
            }
        }

        public virtual StringDataObject Tag
        {
            get { return null; }
        }

        public virtual void CopyCommunicationSettingsFromOfflineToOnlineDeviceModel()
        {
        }

        protected virtual void SetParameterAdapterMirrorHash(Hashtable mirrorHash)
        {
        }

        protected override IAbstractClient InternalGetServiceClient(string portAliasName, Type requestedService)
        {
            return requestedService == typeof(IMessagingServer) ? new MessagingClient() : null;
        }

        protected abstract void Sequence_ActivateModule(SequenceContext context);

        protected abstract void Sequence_DeactivateModule(SequenceContext context);

        protected abstract void Sequence_ActivateOfflineServices(SequenceContext context);

        protected abstract void Sequence_DeactivateOfflineServices(SequenceContext context);

        protected abstract void Sequence_ActivateOnlineServices(SequenceContext context);

        protected abstract void Sequence_IsDeviceDataChanged(SequenceContext context);

        protected abstract void Sequence_DeviceIdentification(SequenceContext context, ConnectionHandle handle, CIPDevice device);

        #region entry points

        public void ActivateModule()
        {
            RunSequence(Sequence_ActivateModule);
        }

        public void DeactivateModule()
        {
            RunSequence(Sequence_DeactivateModule);
        }

        public void ActivateOfflineServices()
        {
            RunSequence(Sequence_ActivateOfflineServices);
        }

        public void DeactivateOfflineServices()
        {
            RunSequence(Sequence_DeactivateOfflineServices);
        }

        public void ActivateOnlineServices()
        {
            CopyCommunicationSettingsFromOfflineToOnlineDeviceModel();
            RunSequence(Sequence_ActivateOnlineServices);
        }

        public bool IsDeviceDataChanged()
        {
            SequenceResponse result = RunSequence(Sequence_IsDeviceDataChanged).SequenceResult;
            return (bool)result.ResponseParameters[0];
        }

        /// <summary>
        /// Runs the identification sequence. A sequence that still waits after its first pass has
        /// yielded without a request of its own, and the frame resumes it.
        /// </summary>
        CoDIAException IDeviceIdentificationManager.IdentifyDevice(ConnectionHandle handle, CIPDevice device)
        {
            SequenceContext context = RunSequence(delegate(SequenceContext c) { Sequence_DeviceIdentification(c, handle, device); });
            if (!context.IsDisposed())
                CoRoutine.ContinueSequence(context.RequestIdentifier);
            return context.SequenceResult.ResponseCode;
        }

        #endregion
    }

    public abstract partial class EthernetIPDeviceModelStaticMainPortBase : CIPDeviceModelStaticMainPortBase
    {
        protected EthernetIPDeviceModelStaticMainPortBase(Type onlineDeviceModelType) : base(onlineDeviceModelType)
        {
        }
    }
}

namespace CoDIA.Frameworks.DeviceApplicationModules.BaseModules.ScanningAndLoading.CIP
{
    [Serializable]
    public partial class DeviceIdentificationFailedException : CoDIAException
    {
        public DeviceIdentificationFailedException() : base("Device identification failed.")
        {
        }

        public DeviceIdentificationFailedException(CoDIAException responseCode)
            : base("Device identification failed: " + responseCode.Message)
        {
        }
    }
}
