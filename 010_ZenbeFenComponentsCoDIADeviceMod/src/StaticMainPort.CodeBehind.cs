/*
 * Implements the static main port of an EtherNet/IP device model. Initialize builds a protocol
 * mapping and gives it to both a gateway client and a CommunicationManagementController.
 * InternalGetServiceClient and InitializeServicesRequest both dereference that controller, so
 * Initialize has to run before either of them. InitializeServicesRequest collects the transaction
 * and DTM access servers, hands the transaction server to the controller, and then registers with
 * it through a resumable sequence. Sequence_DeactivateModule unregisters again. The device
 * identification sequence checks the connected device's CIP identity against a fixed vendor,
 * product name and minimum revision, and shows an error message when they do not match.
 */
using System;
using System.Collections;

using CoDIA.BasicDataTypes;

using CoDIA.Infrastructure;
using CoDIA.Infrastructure.Exceptions;
using CoDIA.Infrastructure.AsynchronousExecution;
using CoDIA.Infrastructure.AsynchronousExecution.Implementation;
using CoDIA.Infrastructure.Configuration;
using CoDIA.Infrastructure.DesignByContract;

using CoDIA.Services.AbstractService;
using CoDIA.Services.Application.Communication;
using CoDIA.Services.Application.UserInteraction.MessagingService;
using CoDIA.Services.Application.Communication.TransactionManagementService;
using CoDIA.Services.Application.Communication.CommunicationManagementService;
using CoDIA.Services.Application.DataAccess.BaseSubscriptionService;
using CoDIA.Services.Application.DataAccess.DataAccessService;
using CoDIA.Services.Extension.Fdt.Topology.DtmAccessService;
using CoDIA.Services.Implementation.Clients.Extension.Fdt.Topology.DtmAccessService;

using CoDIA.Services.Application.Logging.MessageLogger;

using CoDIA.Extension.Interfaces.Frameworks.DataObjects.Framework;
using CoDIA.Extension.Frameworks.DataObjects;
using CoDIA.Extension.Frameworks.DataObjects.Framework;
using CoDIA.Extension.Frameworks.EDDDataObjects.COMMUNICATION;
using CoDIA.Frameworks.DeviceApplicationModules.BasicBaseModules;
using CoDIA.Frameworks.DeviceApplicationModules.DeviceApplicationModuleBuilder.Interfaces;
using CoDIA.Frameworks.DeviceApplicationModules.DeviceApplicationModuleBuilder.Interfaces.Attributes;
using CoDIA.Extension.EDDDataTypes.Parser;

using CoDIA.Extension.Services.Implementation.UserInteraction.MessagingService;
using CoDIA.Extension.Services.Implementation.Application.Communication.TransactionManagementService.CIP;

using CoDIA.Frameworks.DeviceApplicationModules.BaseModules.ScanningAndLoading.CIP;

using ZenbeFen.Components.CoDIAbased.CommunicationManagement;
using ZenbeFen.Components.CoDIAbased.ProtocolMapping1734.Infrastructure;

using CoDIA.Extension.Frameworks.DeviceApplicationModules.BaseModules.ProtocolSpecific.CIP;
using CoDIA.Extension.Frameworks.DeviceApplicationModules.BaseModules.DeviceModelCommunicationManager;

namespace ZenbeFen.Components.CoDIA.DeviceModel 
{
    /// <summary>
    /// StaticMainPort
    /// </summary>
    [StaticMainPort]
    [RequiredService("t_FdtParameterAdapter","PORT_BUSPARAMETER","BusParameterData", typeof(IDataAccessServer))]
    [RequiredService("t_CommunicationManager","PORT_COMMUNICATIONQUEUEMANAGER","Communication", typeof(ITransactionManagementServer))]
	[RequiredService("t_DtmBusinessObject","PORT_MESSAGING","Messaging", typeof(IMessagingServer))]
    [RequiredService("t_FdtParameterAdapter","PORT_BUSPARAMETER","BusParameterData", typeof(IBaseSubscriptionServer))]
	[RequiredService("t_DtmBusinessObject","PORT_HOSTINFORMATION","HostData", typeof(IBaseSubscriptionServer))]    
	[RequiredService("unknown","unknown","DtmAccessService", typeof(IDtmAccessServer))]
    public class StaticMainPort : EthernetIPDeviceModelStaticMainPortBase  
    {
        #region member declaration

        /// <summary>
        /// Port alias used when handing out and fetching the DTM access service; it has to stay
        /// equal to the literal "DtmAccessService" in the RequiredService attribute above.
        /// </summary>
        public const string DtmAccessServicePortAlias = "DtmAccessService";

        /// <summary>
        /// Set only in Initialize, so it is null until then; the controller shares its protocol
        /// mapping with its gateway client.
        /// </summary>
        public CommunicationManagementController CommunicationController { get; private set; }

        /// <summary>
        /// Filled in InitializeServicesRequest; the as-cast leaves it null if the service is
        /// missing or has another type.
        /// </summary>
        public IDtmAccessServer DtmAccessServer { get; private set; }

        /// <summary>
        /// Kept so the register and unregister sequences can address the same transaction server
        /// that the controller received.
        /// </summary>
        private ITransactionManagementServer _transactionManagementServer;

        #endregion


        /// <summary>
        /// Passes the online dataset type to the base class; the OnlineDeviceModel property below
        /// casts the base model back to this type.
        /// </summary>
        public StaticMainPort()
            : base(typeof(OnlineDeviceModelDataset))
        {
        }

        #region override methods
        protected override void Initialize()
        {
            // Assigns this port as the base class's identification manager, whose handling is the
            // Sequence_DeviceIdentification override further down.
            base.DeviceIdentificationManager = this;

            // One mapping instance, fed by a data source wrapping this port, is shared by the
            // client and the controller so both use the same protocol translation.
            CoDIAbased.ProtocolMapping1734.ProtocolMapping protocolMapping = new CoDIAbased.ProtocolMapping1734.ProtocolMapping( new MainPortDataSource(this) );
            GatewayCommunicationClient client = new GatewayCommunicationClient(protocolMapping);
            CommunicationController = new CommunicationManagementController(client, protocolMapping);
        }

        /// <summary>
        /// Supplies clients for the two aliases handled here; every other alias and service type
        /// falls through to the base implementation.
        /// </summary>
        protected override IAbstractClient InternalGetServiceClient(string portAliasName, Type requestedService)
        {
            if (portAliasName == "Communication" && requestedService == typeof(ITransactionManagementServer))
            {
                // The controller, not this port, owns the transaction client, so peers connecting
                // on "Communication" are attached to the controller that later receives the parent
                // server.
                ITransactionManagementClient transactionManagementClient = this.CommunicationController.GetParentTransactionClient();
                return transactionManagementClient;
            }
            
            if (portAliasName == DtmAccessServicePortAlias && requestedService == typeof(IDtmAccessServer))
            {
                // A new DtmAccessClient is created on every call for this alias and type.
                DtmAccessClient client = new DtmAccessClient();
                return client;
            }
            
            return base.InternalGetServiceClient(portAliasName, requestedService);
        }

        /// <summary>
        /// The transaction server is passed to the controller before the registration sequence
        /// runs, because that sequence calls RegisterRequest on the same field.
        /// </summary>
        protected override void InitializeServicesRequest(RequiredServices requiredServices)
        {
            _transactionManagementServer = requiredServices.GetService("Communication", typeof(ITransactionManagementServer)) as ITransactionManagementServer;
            CommunicationController.SetParentTransactionServer(_transactionManagementServer);

            DtmAccessServer = requiredServices.GetService(DtmAccessServicePortAlias, typeof(IDtmAccessServer)) as IDtmAccessServer;

            InitializeServicesResponse();
            // The registration runs as a sequence, which waits for the transaction server's answer.
            RunSequence(Sequence_InitializeServicesRequest);
        }

        /// <summary>
        /// The sequence implementation for Sequence_InitializeServicesRequest
        /// </summary>
        [SynchronousExecutionAllowed]
        [SequenceImplementation]
        void Sequence_InitializeServicesRequest(SequenceContext context)
        {
            // Sequences are resumable state machines keyed by ExecutionPosition; a negative
            // position means the sequence was never started.
            if (context.ExecutionPosition < 0) throw new ExecutionNotStartedException();
            context.ExecutionState = SequenceContext.SequenceExecutionState.Unknown;
            switch (context.ExecutionPosition)
            {
            case 0:
                // Sends the registration, then yields; if WaitForResponse(1) reports a pending
                // answer the method returns and is re-entered at position 1, otherwise it
                // continues straight into case 1.
                _transactionManagementServer.RegisterRequest(context.RequestIdentifier);
                context.Yield();
                if (context.WaitForResponse(1))
                    return;
                context.BreakAfterYield = true;
                goto case 1;
            case 1:
                // Position 1 finishes without inspecting the execution result, unlike position 3
                // of the identification sequence.
                break;
            default:
                // Any other position means the sequence already ran to its end.
                throw new ExecutionFinishedException();
            }

            context.ExecutionState = SequenceContext.SequenceExecutionState.Finished;
            return;
        }

        /// <summary>
        /// The sequence implementation for Sequence_ActivateOnlineServices
        /// </summary>
        [SynchronousExecutionAllowed]
        [SequenceImplementation]
        protected override void Sequence_ActivateOnlineServices(SequenceContext context)
        {
            // Single-step sequence: position 0 breaks out and marks the sequence finished at once,
            // with no service calls.
            if (context.ExecutionPosition < 0) throw new ExecutionNotStartedException();
            context.ExecutionState = SequenceContext.SequenceExecutionState.Unknown;
            switch (context.ExecutionPosition)
            {
            case 0:
                break;
            default:
                throw new ExecutionFinishedException();
            }

            context.ExecutionState = SequenceContext.SequenceExecutionState.Finished;
        }

        /// <summary>
        /// The sequence implementation for Sequence_ActivateOfflineServices
        /// </summary>
        [SynchronousExecutionAllowed]
        [SequenceImplementation]
        protected override void Sequence_ActivateOfflineServices(SequenceContext context)
        {
            // Same immediate-finish pattern as the online activation sequence.
            if (context.ExecutionPosition < 0) throw new ExecutionNotStartedException();
            context.ExecutionState = SequenceContext.SequenceExecutionState.Unknown;
            switch (context.ExecutionPosition)
            {
            case 0:
                break;
            default:
                throw new ExecutionFinishedException();
            }

            context.ExecutionState = SequenceContext.SequenceExecutionState.Finished;
        }

        /// <summary>
        /// The sequence implementation for Sequence_DeactivateOfflineServices
        /// </summary>
        [SynchronousExecutionAllowed]
        [SequenceImplementation]
        protected override void Sequence_DeactivateOfflineServices(SequenceContext context)
        {
            // Same immediate-finish pattern; nothing is released here.
            if (context.ExecutionPosition < 0) throw new ExecutionNotStartedException();
            context.ExecutionState = SequenceContext.SequenceExecutionState.Unknown;
            switch (context.ExecutionPosition)
            {
            case 0:
                break;
            default:
                throw new ExecutionFinishedException();
            }

            context.ExecutionState = SequenceContext.SequenceExecutionState.Finished;
        }

        /// <summary>
        /// The sequence implementation for Sequence_ActivateModule
        /// </summary>
        [SynchronousExecutionAllowed]
        [SequenceImplementation]
        protected override void Sequence_ActivateModule(SequenceContext context)
        {
            // Same immediate-finish pattern; module activation needs no extra step on this port.
            if (context.ExecutionPosition < 0) throw new ExecutionNotStartedException();
            context.ExecutionState = SequenceContext.SequenceExecutionState.Unknown;
            switch (context.ExecutionPosition)
            {
            case 0:
                break;
            default:
                throw new ExecutionFinishedException();
            }

            context.ExecutionState = SequenceContext.SequenceExecutionState.Finished;
        }

        /// <summary>
        /// The sequence implementation for Sequence_DeactivateModule
        /// </summary>
        [SynchronousExecutionAllowed]
        [SequenceImplementation]
        protected override void Sequence_DeactivateModule(SequenceContext context)
        {
            if (context.ExecutionPosition < 0) throw new ExecutionNotStartedException();
            context.ExecutionState = SequenceContext.SequenceExecutionState.Unknown;
            switch (context.ExecutionPosition)
            {
            case 0:
                // Mirrors the registration in Sequence_InitializeServicesRequest using the stored
                // server; the same yield and resume at position 1 applies.
                _transactionManagementServer.UnregisterRequest(context.RequestIdentifier);
                context.Yield();
                if (context.WaitForResponse(1))
                    return;
                context.BreakAfterYield = true;
                goto case 1;
            case 1:
                break;
            default:
                throw new ExecutionFinishedException();
            }

            context.ExecutionState = SequenceContext.SequenceExecutionState.Finished;
            return;
        }
        #endregion

        #region convenience properties
        public OnlineDeviceModelDataset OnlineDeviceModel
        {
            get
            {
                // Casts the base model to this port's dataset type; a wrong or missing type yields
                // null, which the DbC assertion reports.
                OnlineDeviceModelDataset onlineDeviceModel = base.OnlineDeviceModel as OnlineDeviceModelDataset;
                DbC.Assert(this, (onlineDeviceModel != null), "OnlineDeviceModel not set");
                return onlineDeviceModel;
            }
        }

        public OfflineDeviceModelDataset Dataset
        {
            get
            {
                // Same cast-and-assert pattern for the offline dataset; the Tag property below
                // depends on it.
                OfflineDeviceModelDataset offlineDeviceModel = base.Dataset as OfflineDeviceModelDataset;
                DbC.Assert(this, (offlineDeviceModel != null), "OfflineDeviceModel Dataset not set");
                return offlineDeviceModel;
            }
        }
        #endregion

        #region misc helper methods
        /// <summary>
        /// Deliberately empty override: no communication settings are copied from the offline to
        /// the online model.
        /// </summary>
        public override void CopyCommunicationSettingsFromOfflineToOnlineDeviceModel()
        {
        }
        #endregion

        #region identification handling
        [SynchronousExecutionAllowed]
        [SequenceImplementation]
        protected override void Sequence_DeviceIdentification(SequenceContext context, ConnectionHandle handle, CIPDevice device)
        {
            if (context.ExecutionPosition < 0) throw new ExecutionNotStartedException();
            context.ExecutionState = SequenceContext.SequenceExecutionState.Unknown;

            // Starts as success and is replaced only on a failed check or a failed execution
            // result.
            CoDIAException ret = CoDIAException.Success;

            // Expected identity; the revision pair 1.1 is a minimum, not an exact match.
            ushort deviceVendorId = 0x3A;//58
            string deviceProductName = "1734sc-IE2CH";
            byte deviceMajorRevision = 1;
            byte deviceMinorRevision = 1;

            // Both flags stay false when device or its identity is null, which selects the
            // "identity not available" message.
            bool deviceIdentityAvailable = false;
            bool deviceIdentityIsOk = false;

            // The identity is evaluated on every call, before the switch, so it is recomputed each
            // time the sequence resumes.
            if (device != null && device.CIPDeviceIdentity != null)
            {
                deviceIdentityAvailable = true;

                // compare Ident
                if (device.CIPDeviceIdentity.vendorID == deviceVendorId &&
                    device.CIPDeviceIdentity.productName.Trim() == deviceProductName)
                {// Vendor Name and Product Name must be equal
                    // The product name is trimmed but compared case-sensitively. Examples:
                    // revision 2.0 passes because major 2 > 1; 1.3 passes because major is equal
                    // and 3 >= 1; 1.0 fails because minor 0 < 1.
                    if (device.CIPDeviceIdentity.majorRevision > deviceMajorRevision ||
                        (device.CIPDeviceIdentity.majorRevision == deviceMajorRevision
                            && device.CIPDeviceIdentity.minorRevision >= deviceMinorRevision))
                    {// Read Revision must be equal or above the required version (we accept higher revision)
                        deviceIdentityIsOk = true;
                    }
                }
            }

            switch (context.ExecutionPosition)
            {
            case 0:
                // Three paths leave position 0: the mismatch message resumes at 1, the
                // missing-identity message at 2, and success at 3.
                if (deviceIdentityIsOk == false)
                {
                    if (deviceIdentityAvailable == true)
                    {
                        // Shows the actual vendor, name and revision next to the expected ones,
                        // then waits for the message response at position 1.
                        MessagingServer.ShowErrorMessageRequest(context.RequestIdentifier,
                            new LocalizedStringValue("DeviceModelResources", "ident_check_title", "f7efc631-21a9-4cb5-aceb-a29ce2e30b5b", "Device ident check failed", "title of the error message box"),
                            new LocalizedStringValue("DeviceModelResources", "ident_check_failed_manufacturer_CIP", "129F3BDE-6D0C-767A-4CAE-9E77615D548F", "The connected device does not match to the current DTM.\nVendor = {0} (expected: {1})\nProduct Name = {2} (expected: {3})\nRevision = {4}.{5} (min. expected: {6}.{7})", "Identification failed", 
                                device.CIPDeviceIdentity.vendorID, deviceVendorId, 
                                device.CIPDeviceIdentity.productName, deviceProductName, 
                                device.CIPDeviceIdentity.majorRevision, device.CIPDeviceIdentity.minorRevision, 
                                deviceMajorRevision, deviceMinorRevision
                                ));

                        context.Yield();
                        if (context.WaitForResponse(1))
                            return;
                        context.BreakAfterYield = true;
                        goto case 1;
                    }
                    else
                    {
                        // No identity values can be formatted here, so a fixed text is shown and
                        // the wait resumes at position 2.
                        MessagingServer.ShowErrorMessageRequest(context.RequestIdentifier,
                            new LocalizedStringValue("DeviceModelResources", "ident_check_title", "f7efc631-21a9-4cb5-aceb-a29ce2e30b5b", "Device ident check failed", "title of the error message box"),
                            new LocalizedStringValue("DeviceModelResources", "ident_check_failed2_manufacturer_CIP", "F30CD26A-51E2-51C5-0B68-E29FAF691E50", "The connected device does not match to the current DTM. Device identity is not available.", "Identification failed"));

                        context.Yield();
                        if (context.WaitForResponse(2))
                            return;
                        context.BreakAfterYield = true;
                        goto case 2;
                    }
                }
                else
                {
                    // On success no request is sent; the sequence only yields and resumes at
                    // position 3 to evaluate the execution result.
                    context.Yield();
                    if (context.WaitForResponse(3))
                        return;
                    context.BreakAfterYield = true;
                    goto case 3;
                }
            case 1:
            case 2:
                // Both message paths end in failure whatever the user answered in the dialog.
                ret = new DeviceIdentificationFailedException();
                break;
            case 3:
                // A correct identity still fails if the execution result is unsuccessful; its
                // response code is carried into the exception.
                if (context.ExecutionResult.IsSuccessful() == false)
                    ret = new DeviceIdentificationFailedException(context.ExecutionResult.Result.ResponseCode);
                break;
            default:
                throw new ExecutionFinishedException();
            }

            // Completes with the chosen result and an empty output array.
            context.SetSequenceResult(ret, new object[] { });
            context.ExecutionState = SequenceContext.SequenceExecutionState.Finished;
        }
        #endregion





        /// <summary>
        /// Determines whether online device model and used tab information have been changed
        /// </summary>
        /// <returns>true if device data has changed, otherwise false</returns>
        [SynchronousExecutionAllowed]
        [SequenceImplementation]
        protected override void Sequence_IsDeviceDataChanged(SequenceContext context)
        {
            if (context.ExecutionPosition < 0) throw new ExecutionNotStartedException();
            context.ExecutionState = SequenceContext.SequenceExecutionState.Unknown;
            switch (context.ExecutionPosition)
            {
            case 0:
                break;
            default:
                throw new ExecutionFinishedException();
            }

            // Always reports false, meaning no device data change, as the single output value.
            context.SetSequenceResult(CoDIAException.Success, new object[] { false });
            context.ExecutionState = SequenceContext.SequenceExecutionState.Finished;
        }

        #region convenience Element Accessors


        public override StringDataObject Tag
        {
            get
            {
                // Looks up "Parameters.DeviceTag" in the offline dataset tree; the chained
                // as-casts return null if the node is absent or not a StringDataObject.
                ParameterBase businessObjectParameterTreenode = Dataset.ToplevelTreenode.FindDataObject("Parameters.DeviceTag") as ParameterBase;
                return businessObjectParameterTreenode as StringDataObject;
            }
        }
        #endregion

#region manual source code - don't touch these regions

        protected override void SetParameterAdapterMirrorHash(System.Collections.Hashtable h)
        {
            // Base entries are added first so the following assignment can overwrite any base
            // mapping with the same key.
            base.SetParameterAdapterMirrorHash(h);
            // Mirrors the bus parameter "BusParameters.Tag" onto the device tag node read by the
            // Tag property.
            h["BusParameters.Tag"] = "Parameters.DeviceTag";
        }

#endregion 

    }
}
