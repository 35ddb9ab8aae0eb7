/*
 * Initialize reads the DtmKind and BusAddress settings, builds the protocol-specific object that
 * fits them, hangs its dataset container under the module's data-object tree and hooks the
 * framework's release-ports request. InitializeServicesRequest passes control to the
 * dynamic-service sequence defined in the other part of this class, which answers the framework
 * when done. GetServiceClient hands out the clients for data access, base subscription and any
 * other service, and registers each disposable one in a list. Dispose then disposes that list
 * once.
 */
using System;
using CoDIA.Infrastructure.AsynchronousExecution;
using CoDIA.Infrastructure.DesignByContract;
using CoDIA.Infrastructure.Exceptions;
using CoDIA.Infrastructure.Logging;
using CoDIA.Services.AbstractService;
using CoDIA.Services.Application.DataAccess.BaseSubscriptionService;
using CoDIA.Services.Application.DataAccess.DataAccessService;
using CoDIA.Services.Implementation.Clients.Application.DataAccess.BaseSubscriptionService;
using CoDIA.Services.Implementation.Clients.Application.DataAccess.DataAccessService;
using CoDIA.Frameworks.DeviceApplicationModules.BasicBaseModules;
using CoDIA.Frameworks.DeviceApplicationModules.DeviceApplicationModuleBuilder.Interfaces;
using CoDIA.Frameworks.DeviceApplicationModules.DeviceApplicationModuleBuilder.Interfaces.Attributes;
using ZenbeFen.Components.CoDIAbased.FDTParameterAdapter.ProvidedService.ProtocolSpecific;
using ZenbeFen.Components.CoDIAbased.FDTParameterAdapter.ProvidedService.ProtocolSpecific.CommunicationDtm;
using ZenbeFen.Components.CoDIAbased.FDTParameterAdapter.ProvidedService.ProtocolSpecific.FFH1;
using CoDIA.Extension.Frameworks.DataObjects.ProtocolSpecific.CIP.EDSFile;

namespace ZenbeFen.Components.CoDIAbased.FDTParameterAdapter
{
	[DynamicRequiredService("t_DeviceModel", "PORT_OFFLINENOLOCK", "DataAccessPort", typeof(IDataAccessServer))]
	[DynamicRequiredService("t_DeviceModel", "PORT_OFFLINENOLOCK", "DataAccessPort", typeof(IBaseSubscriptionServer))]
	[StaticMainPort()]
	public partial class FDTParameterAdapter : MainPortBase, IFDTParameterAdapterPort
	{
		
		internal const string ConfigBus = "BusAddress";
		internal const string DtmKind = "DtmKind";
		internal const string DtmKind_DeviceDtm = "DeviceDtm";
		internal const string DtmKind_CommDtm = "CommunicationDtm";

		internal ProvidedService.ProtocolSpecific.IProtocolSpecifics _ProtocolSpecific = null;

		public FDTParameterAdapter()
			{
			}

	
		protected override void Initialize()
			{
			// 
			// Make Config
			// 
			if (ModuleConfig[@"DataAccess"] != null)
				{
				Log.Emergency(this, "ignore obsolete configuration Attribute 'DataAccess' := " + ModuleConfig[@"DataAccess"]);
				}
			// The local DtmKind hides the constant of the same name, so the constant is reached
			// through the class name here and in the error text below.
			string DtmKind = GetConfigAttribute(FDTParameterAdapter.DtmKind);
			string BusAddress = GetConfigAttribute(ConfigBus);
			// A communication DTM accepts only HART; every other known bus name is reported as
			// unsupported through DbC.Fail.
			if (DtmKind == DtmKind_CommDtm)
				{
				switch (BusAddress)
					{
					case "HART":
						_ProtocolSpecific = new HARTCommunicationDtm();
						break;
					case "PB":
					case "Profibus":
					case "CDI":
					case "FF":
					case "FoundationFieldbus":
					case "AMI":
					case "ModbusTCP":
					case "ModbusSerial":
					case "FLEX":
						DbC.Fail(this, String.Format("{0} communication DTMs are not supported", BusAddress));
						break;
					default:
						DbC.Fail(this, "unknown value for ModuleConfig " + ConfigBus + " := " + BusAddress + "\nknown values are 'Profibus', 'PB', 'HART', 'FoundationFieldbus', 'FF', 'CDI', 'AMI', 'ModbusTCP', 'ModbusSerial', 'FLEX'");
						break;
					}
				}
			else if (DtmKind == DtmKind_DeviceDtm)
				{
				// A null BusAddress skips the switch and goes to the "unset" failure; obsolete
				// values are logged and redirected with goto case, e.g. SlaveAddress.slaveAddress
				// is built as HART.
				if (BusAddress != null) switch (BusAddress)
						{
						case @"MasterSlaveBus.busAddress":
							Log.Error(this, "interprete obsolete configuration value 'BusAddress := MasterSlaveBus.busAddress' as 'Profibus'");
							goto case @"PB";
						case "PB":
						case "Profibus":
							_ProtocolSpecific = new Profibus();
							break;
						case @"SlaveAddress.slaveAddress":
							Log.Error(this, "interprete obsolete configuration value 'BusAddress := SlaveAddress.slaveAddress' as 'HART'");
							goto case "HART";
						case "HART":
							_ProtocolSpecific = new HART();
							break;
						case "CDI":
							_ProtocolSpecific = new CDI();
							break;
						case "FF":
						case "FoundationFieldbus":
							_ProtocolSpecific = new FoundationFieldbus();
							break;
						case "AMI":
							_ProtocolSpecific = new AMI();
							break;
						case "ModbusTCP":
							_ProtocolSpecific = new Modbus(Modbus.eModbusType.TCP);
							break;
						case "ModbusSerial":
							_ProtocolSpecific = new Modbus(Modbus.eModbusType.Serial);
							break;
						case "CIP":
							// CIP needs an EDSFile entry besides BusAddress; that file name is
							// read into an EDSFileReader, and the CIP specifics are built from it.
							DbC.Require(this, this.ModuleConfig.ContainsKey("EDSFile"), "FDTParameterAdapter configuration is incomplete, please define \"EDSFile\"");
							string edsFileName = GetConfigAttribute("EDSFile");
							EDSFileReader edsFile = new EDSFileReader(edsFileName);
							_ProtocolSpecific = new ProvidedService.ProtocolSpecific.CIP(edsFile);
							break;
						case "FLEX":
							_ProtocolSpecific = new ProvidedService.ProtocolSpecific.FLEX();
							break;
						default:
							DbC.Fail(this, "unknown value for ModuleConfig " + ConfigBus + " := " + BusAddress + "\nknown values are 'Profibus', 'PB', 'HART', 'FoundationFieldbus', 'FF', 'CDI', 'AMI', 'ModbusTCP', 'ModbusSerial', 'CIP', 'FLEX'");
							break;
						}
				else
					{
					DbC.Fail(this, "unset ModuleConfig: " + ConfigBus + "\nknown values are 'Profibus', 'PB', 'HART', 'FoundationFieldbus', 'FF', 'CDI', 'AMI', 'ModbusTCP', 'ModbusSerial', 'CIP', 'FLEX'");
					}
				}
			else
				{
				DbC.Fail(this, "unknown value for ModuleConfig " + FDTParameterAdapter.DtmKind + " := " + DtmKind + "\nknown values are '" + DtmKind_CommDtm + "', '" + DtmKind_DeviceDtm + "'.");
				}
			// Each accepted branch above assigns _ProtocolSpecific; its dataset container is then
			// hung under the top-level node of the module's FDTParameterStore, with Decorating
			// switched on only while the node is added.
			CoDIA.Frameworks.BasicDataObjects.BasicDataObjectContainerBase builtContainer = _ProtocolSpecific.GetDatasetContainer();
			CoDIA.Frameworks.BasicDataObjects.Framework.IBasicDataObjectToplevelTreenode topLevel = (this.ModuleDataset as FDTParameterStore).DataObjectContainer.ToplevelTreenode;
			topLevel.Decorating = true;
			topLevel.AddSubnode(builtContainer.Treenode);
			topLevel.Decorating = false;
			// Framework release-ports requests go to ReleaseDynamicServicesRequest, which records
			// the request id and releases the dynamic services without the delay.
			StatemachineContribution.ModuleReleasePortsRequest += new StateChangeRequestDelegate(ReleaseDynamicServicesRequest);
			}

		protected override void InitializeServicesRequest(RequiredServices requiredServices)
			{
			// A null context makes the sequence create its own; the sequence sends
			// InitializeServicesResponse itself, after first opening the services when
			// Configuration is "always".
			Sequence_InitializeDynamicServices(null);
			}

		/// <summary>
		/// Each data-access request gets a new DataAccessClient, while base-subscription requests
		/// all share the single _BaseSubscriptionClient, which is added to the dispose list again
		/// on every call. Other services are looked up under the fixed alias "DataAccessPort",
		/// whatever portAliasName holds.
		/// </summary>
		public override IAbstractClient GetServiceClient(string portAliasName, Type requestedService)
			{
			IAbstractClient retVal = null;
			if (requestedService == typeof(CoDIA.Services.Application.DataAccess.DataAccessService.IDataAccessServer))
				{
				retVal = new CoDIA.Services.Implementation.Clients.Application.DataAccess.DataAccessService.DataAccessClient();
				AddObjectForDisposing(retVal as IDisposable);
				}
			else if (requestedService == typeof(CoDIA.Services.Application.DataAccess.BaseSubscriptionService.IBaseSubscriptionServer))
				{
				retVal = _BaseSubscriptionClient;
				AddObjectForDisposing(retVal as IDisposable);
				}
			else
				{
				retVal = base.GetServiceClient("DataAccessPort", requestedService);
				AddObjectForDisposing(retVal as IDisposable);
				}
			return retVal;
			}

		// The container of disposable objects, that will be disposed during FDT FinclosePort
		System.Collections.ArrayList _disposeObjects = new System.Collections.ArrayList();

		// \brief Override the Dispose() method, to do a cleanup
		protected override void Dispose(bool disposing) // In case that user did not call an FDT FinclosePort
			{
			// Base disposal runs first, then each registered object; the list is set to null
			// afterwards so a repeated Dispose call skips the loop.
			base.Dispose(disposing);
			if (_disposeObjects != null)
				{
				foreach (IDisposable obj in _disposeObjects)
					{
					obj.Dispose();
					}
				_disposeObjects = null;
				}
			}

		// \brief Add the object, that has to be disposed during the FDT FinclosePort
		// \param obj - the object, that will be disposed automatically
		protected void AddObjectForDisposing(IDisposable obj)
		{
			// Values that are null, or that were not IDisposable and so became null in the
			// callers' as-casts, are not stored.
			if( null != obj )
			{
				_disposeObjects.Add(obj);
			}
		}

		/// <summary>
		/// Returns null when the configured value is not a string.
		/// </summary>
		public string Unit_Inch8
			{
			get
				{
				return ModuleConfig["UnitForDisplay_ft_in_8"] as string;
				}
			}

		public string Unit_Inch16
			{
			get
				{
				return ModuleConfig["UnitForDisplay_ft_in_16"] as string;
				}
			}
		}
}
