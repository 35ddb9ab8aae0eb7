using System;
using System.Collections;

using CoDIA.Frameworks.DeviceApplicationModules.DeviceApplicationModuleBuilder;
using CoDIA.Frameworks.DeviceApplicationModules.DeviceApplicationModuleBuilder.Interfaces;
using CoDIA.Frameworks.DeviceApplicationModules.BasicBaseModules;
using CoDIA.Frameworks.DeviceApplicationModules.DeviceApplicationModuleBuilder.Interfaces.Attributes;

using CoDIA.Infrastructure;
using CoDIA.Services.AbstractService;

using CoDIA.Services.Application.DataAccess.BaseSubscriptionService;
using CoDIA.Services.Application.DataAccess.DataAccessService;
using CoDIA.Services.Application.DataAccess.DataSynchronizationService;
using CoDIA.Services.Application.DataAccess.DataAccessService.Proxy;

using CoDIA.Services.Extension.Fdt.Application.DataAccess.FdtChannelParameterService;
using CoDIA.Services.Implementation.Clients.Application.DataAccess.DataAccessService;
using CoDIA.Services.Implementation.Clients.Application.DataAccess.DataSynchronizationService;

namespace ZenbeFen.Components.CoDIAbased.FDTParameterAdapter
{

	/// <summary>
	/// Port for implementation of the FDT 1.2 FDTParameter Extension
	/// </summary>
	[PortDefinition("PORT_FDTPARAMETER", "FDTParameterPort")]
	[RequiredService("t_DtmBusinessObject", "PORT_DATASYNCHRONIZATION", "FDTParameterPort", typeof(IDataSynchronizationServer))]
	// Provided  IAbstractServices

	[ProvidedService(typeof(IBaseSubscriptionServer), typeof(IBaseSubscriptionClient))]
	[ProvidedService(typeof(IDataAccessServer), typeof(IDataAccessClient))]
	[ProvidedService(typeof(IFdtChannelParameterServer), typeof(IFdtChannelParameterClient))]
	public class FDTParameterPort : DynamicPortBase, IDataSynchronizationProvider
	{
		/// <summary>
		/// Gets the main port.
		/// </summary>
		/// <value>The main port.</value>
		public FDTParameterAdapter Main
		{
			// Returns null when MainPort is not an FDTParameterAdapter, so callers must not assume
			// a value.
			get { return MainPort as FDTParameterAdapter; }
		}

		/// <summary>
		/// Provided service <see cref="IDataSynchronizationServer"/>
		/// Gets sync service.
		/// </summary>
		/// <value>The hosting container sync service.</value>
		public IDataSynchronizationServer Synchronization
		{
			get { return _Synchronization; }
		}

		/// <summary>
		/// Handle service attachment from port.
		/// </summary>
		protected IDataSynchronizationServer _Synchronization = null;

		/// <summary>
		/// Collection of disposible objects
		/// </summary>
		private ArrayList _disposeObjects = new ArrayList();

		/// <summary>
		/// default ctor
		/// </summary>
		public FDTParameterPort()
			: base(false)
		{
		}

		/// <summary>
		/// Release used resources
		/// </summary>
		/// <param name="disposing"></param>
		protected override void Dispose(bool disposing)
		{
			// The base port is released first, then every object collected by
			// AddObjectForDisposing. Clearing the list afterwards makes a second Dispose call skip
			// the loop.
			base.Dispose(disposing);
			if (_disposeObjects != null)
			{
				foreach (IDisposable toDispose in _disposeObjects)
				{
					toDispose.Dispose();
				}
				_disposeObjects = null;
			}
		}

		/// <summary>
		/// Initializes this instance.
		/// </summary>
		protected override void Initialize()
		{
		}

		/// <summary>
		/// (Super class call.)
		/// </summary>
		/// <param name="requiredServices">The required services.</param>
		protected override void InitializeServicesRequest(RequiredServices requiredServices)
		{
			// The alias and type must match the RequiredService attribute on this class. If the
			// service is not an IDataSynchronizationServer, the field stays null.
			// InitializeServicesResponse is only signalled once the field has been assigned.
			_Synchronization = requiredServices.GetService("FDTParameterPort", typeof(IDataSynchronizationServer)) as IDataSynchronizationServer;
			InitializeServicesResponse();
		}

		/// <summary>
		/// Gets self-implemented DataAccess server.
		/// </summary>
		/// <param name="client">Reference to the client that requested the service.</param>
		/// <returns>The server <see cref="IAbstractServer"/> of this service, that the client will be connected to.</returns>
		public IDataAccessServer GetService(IDataAccessClient client)
		{
			// Each client gets a fresh pair. Our own data access server is wrapped in a
			// synchronization proxy, and only the proxy is handed to the client.
			IDataAccessServer proxySelf = new FDTParameterDataAccess(new DataAccessClient(), this);

			IDataAccessServer service = new DataAccessSynchronizationProxy(client, proxySelf, this);

			// Both objects are kept until the port is disposed. One that is not IDisposable
			// becomes null here and is skipped.
			AddObjectForDisposing(proxySelf as IDisposable);
			AddObjectForDisposing(service as IDisposable);

			return service;
		}


		/// <summary>
		/// Collects objects that have to be disposed on port disposing.
		/// </summary>
		/// <param name="obj"></param>
		protected void AddObjectForDisposing(IDisposable obj)
		{
			// Null comes from callers passing "x as IDisposable" for types without IDisposable, so
			// only disposable objects reach the list.
			if (obj != null)
			{
				_disposeObjects.Add(obj);
			}
		}

		/// <summary>
		/// Gets self-implemented BaseSubscription server.
		/// </summary>
		/// <param name="client">Reference to the client that requested the service.</param>
		/// <returns>The server <see cref="IAbstractServer"/> of this service, that the client will be connected to.</returns>
		public IBaseSubscriptionServer GetService(IBaseSubscriptionClient client)
		{
			// A new server is created for every client. The adapter is null if MainPort has
			// another type.
			IBaseSubscriptionServer proxySelf = new FDTParameterBaseSubscription(client, this.MainPort as FDTParameterAdapter);

			AddObjectForDisposing(proxySelf as IDisposable);

			return proxySelf;
		}


		/// <summary>
		/// Gets self-implemented FdtChannelParameter server.
		/// </summary>
		/// <param name="client">Reference to the client that requested the service.</param>
		/// <returns>The server <see cref="IAbstractServer"/> of this service, that the client will be connected to.</returns>
		public IFdtChannelParameterServer GetService(IFdtChannelParameterClient client)
		{
			// A new server is created for every client. It gets the adapter (possibly null) and
			// this port.
			IFdtChannelParameterServer proxySelf = new FDTChannelParameterServer(client, this.MainPort as FDTParameterAdapter, this);


			AddObjectForDisposing(proxySelf as IDisposable);

			return proxySelf;
		}
		

		/// <summary>
		/// Service ClientAccess
		/// Called to gain access to an external service through the specified port.
		/// If the default implementation, this is already done in the base class.
		/// </summary>
		/// <param name="portAliasName">The port alias name.</param>
		/// <param name="requestedService">The requested service.</param>
		/// <returns></returns>
		public override IAbstractClient GetServiceClient(string portAliasName, Type requestedService)
		{
			IAbstractClient service = null;

			// Only the synchronization service is served from here. Every other requested type
			// gets null instead of the base class behaviour.
			if (requestedService == typeof(IDataSynchronizationServer))
			{
				service = new DataSynchronizationClient();
				AddObjectForDisposing(service as IDisposable);
			}
			return service;
		}

	} // Port
} // Namespace
