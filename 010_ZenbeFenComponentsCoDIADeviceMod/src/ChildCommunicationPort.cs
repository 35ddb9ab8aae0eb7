/*
 * Exposes scanning and transaction-management services to child components by handing each request
 * straight to the communication controller of the owning main port. The port keeps no state of its
 * own: both GetService overloads reach the controller through the StaticMainPort property, so a
 * main port of type StaticMainPort must be attached before any service is requested.
 * Initialization has no work to do and reports its services response at once.
 */
namespace ZenbeFen.Components.CoDIA.DeviceModel {
	using global::CoDIA.Services.Application.Communication.ScanningService;

	using global::CoDIA.Frameworks.DeviceApplicationModules.BasicBaseModules;
	using global::CoDIA.Frameworks.DeviceApplicationModules.BasicCommLib;
	using global::CoDIA.Frameworks.DeviceApplicationModules.DeviceApplicationModuleBuilder.Interfaces;
	using global::CoDIA.Frameworks.DeviceApplicationModules.DeviceApplicationModuleBuilder.Interfaces.Attributes;
	using global::CoDIA.Services;
	using global::CoDIA.Services.Application.Communication.TransactionManagementService;
	
	[ProvidedService(typeof(IScanningServer), typeof(IScanningClient))]
	[PortDefinition("PORT_EXTENDEDCOMMUNICATION", "ChildCommunicationPort")]
	[ProvidedService(typeof(ITransactionManagementServer), typeof(ITransactionManagementClient))]
	public class ChildCommunicationPort : DynamicPortBase {
		
		/// <summary>
		/// Uses an "as" cast, so this is null when the main port is of another type, and the
		/// GetService calls would then throw a NullReferenceException.
		/// </summary>
		StaticMainPort StaticMainPort {
			get {
				return this.MainPort as StaticMainPort;
			}
		}
		
		public ChildCommunicationPort() : base(false) {
		}
		
		protected override void Initialize() {
		}
		
		/// <summary>
		/// Completes the service handshake immediately without requesting any services from the
		/// framework.
		/// </summary>
		protected override void InitializeServicesRequest(RequiredServices requiredServices) {
			base.InitializeServicesResponse();
		}

		/// <summary>
		/// Each client gets the server that the controller returns for that client, so the
		/// controller decides whether servers are shared.
		/// </summary>
		public ITransactionManagementServer GetService(ITransactionManagementClient serviceClient) {
			ITransactionManagementServer server = this.StaticMainPort.CommunicationController.GetChildTransactionServer(serviceClient);
			return server;
		}

		public IScanningServer GetService(IScanningClient serviceClient) {
			// Service for scanning
			return this.StaticMainPort.CommunicationController.GetChildScanningServer(serviceClient);
		}
	}
}
