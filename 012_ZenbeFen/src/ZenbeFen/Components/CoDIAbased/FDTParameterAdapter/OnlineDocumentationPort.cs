using System;
using CoDIA.Frameworks.DeviceApplicationModules.DeviceApplicationModuleBuilder.Interfaces.Attributes;
using CoDIA.Frameworks.DeviceApplicationModules.DeviceApplicationModuleBuilder.Interfaces;
using CoDIA.Frameworks.DeviceApplicationModules.BasicBaseModules;
using CoDIA.Services.Application.DataAccess.DataAccessService;
using CoDIA.Services.Application.UserInteraction.FunctionExecutionService;
using CoDIA.Services.Implementation.Clients.Application.DataAccess.DataAccessService;
using CoDIA.Services.Application.DataAccess.BaseSubscriptionService;
using CoDIA.Services.Implementation.Clients.Application.DataAccess.BaseSubscriptionService;

namespace ZenbeFen.Components.CoDIAbased.FDTParameterAdapter
{

	#region ------------------ Port ---------------------

	public abstract class FDTDocumentationPort : DynamicPortBase, IFDTParameterAdapterPort
	{
		protected IDataAccessServer		_DataAccess;
		protected IBaseSubscriptionServer	_BaseSubscription;
		#region ---------------- Construction, Initialization, Disposal -----------------
		/// <summary>
		/// Constructor
		/// </summary>
		public FDTDocumentationPort() : base(false)
		{
			// Created in the constructor so clients can be registered before any disposal.
			_disposeObjects = new System.Collections.ArrayList();
		}
		public IDataAccessServer DataAccess{
			get{
				return _DataAccess;
			}
		}
		public IBaseSubscriptionServer BaseSubscription{
			get{
				return _BaseSubscription;
			}
		}
		
		/// <summary>
		/// This method can be implemented in derived classes to perform class specific initializazion code.
		/// </summary>
		protected override void Initialize (){
		}
		
		/// <summary>
		/// Overwrites the base methods of the device port's GUIPortHelper. Non-required port's service clients must be instantiated within this method. Every instance of a particular client class can only be used in one single context, e.g. one instance of an "UserInteractionServiceClient" can only be used for one visualization client only. After instantiation such clients are registered within a list, which will be disposed automatically during device port disposal. Recommended is to use a factory if not only one single instance of a client class may exist. Such factories can be created/disposed by using the base methods "StoreComponentFactory" and "UnStoreComponentFactory".
		/// </summary>
		/// <param name="portAliasName"></param>
		/// <param name="requestedService"></param>
		/// <returns></returns>
		public override CoDIA.Services.AbstractService.IAbstractClient GetServiceClient(String portAliasName, Type requestedService)
		{
			CoDIA.Services.AbstractService.IAbstractClient serviceClient = null;
			// The two checks are independent; an unknown service type yields null.
			if (requestedService == typeof(IDataAccessServer))
			{
				serviceClient = new DataAccessClient();
				// Each client is tracked so Dispose can release it together with the port.
				AddObjectForDisposing(serviceClient as IDisposable);
			}
			if (requestedService == typeof(IBaseSubscriptionServer))
			{
				serviceClient = new BaseSubscriptionClient();
				AddObjectForDisposing(serviceClient as IDisposable);
			}
			return serviceClient;
		}
		
		/// <summary>
		/// Overwrites the base methods of GUIPortHelper. Instantiated client object instances, which are using the connection relevant data from this port, have to be disposed here. To do that, the objects will have been taken into a list which is evaluated now!
		/// </summary>
		/// <param name="disposing"></param>
		protected override void Dispose(bool disposing)
		{
			// Base disposal runs first, then the tracked clients are disposed.
			base.Dispose(disposing);
			if (_disposeObjects != null)
			{
				foreach (IDisposable obj in _disposeObjects)
				{
					obj.Dispose();
				}
				// Cleared so a second Dispose does not dispose the clients again.
				_disposeObjects = null;
			}
		}
		/// <summary>
		/// Sometimes additional service clients are required from different methods. In the case that they need the configuration parameters from this port too, they have to be instantiated in the "GetServiceClient" method above. To have them cleared during this port disposal, use this method for registration.
		/// </summary>
		/// <param name="obj"></param>
		protected void AddObjectForDisposing(IDisposable obj)
		{
			// Null is ignored, so a failed "as IDisposable" cast registers nothing.
			if (obj != null)
			{
				// Calling this after Dispose throws, because the list has been set to null.
				_disposeObjects.Add(obj);
			}
		}
		private System.Collections.ArrayList _disposeObjects;
		#endregion


		public string Unit_Inch8{
			get{
				// Returns null when the key is missing or its value is not a string.
				return ModuleConfig["UnitForDisplay_ft_in_8"] as string;
			}
		}
		public string Unit_Inch16{
			get{
				return ModuleConfig["UnitForDisplay_ft_in_16"] as string;
			}
		}
	}

	#endregion

	#region ------------------ Port ---------------------

	[ProvidedService(typeof(CoDIA.Services.Application.UserInteraction.FunctionExecutionService.IFunctionExecutionServer), typeof(IFunctionExecutionClient))]
	[RequiredServiceAttribute("t_DeviceModel","PORT_DIRECTONLINEDATA", "OnlineDocumentationPort", typeof(IDataAccessServer))]
	[RequiredServiceAttribute("t_DeviceModel","PORT_DIRECTONLINEDATA", "OnlineDocumentationPort", typeof(IBaseSubscriptionServer))]
	[PortDefinitionAttribute("PORT_ONLINEDOCUMENTATION", "OnlineDocumentationPort")]
	public class OnlineDocumentationPort : FDTDocumentationPort
	{
		protected override void InitializeServicesRequest(RequiredServices requiredServices)
		{
			// Both services are fetched under the alias named in the RequiredService attributes; a
			// missing or mismatched service leaves the field null.
			_DataAccess = (requiredServices.GetService("OnlineDocumentationPort", typeof(IDataAccessServer)) as IDataAccessServer);
			_BaseSubscription = (requiredServices.GetService("OnlineDocumentationPort", typeof(IBaseSubscriptionServer)) as IBaseSubscriptionServer);
			// The response is signalled only after both fields have been assigned.
			InitializeServicesResponse ();
		}
		public IFunctionExecutionServer GetService(IFunctionExecutionClient client){
			// A new execution object is made for every client and disposed with the port.
			FDTDocumentationExecution rValue = new FDTDocumentationExecution(client,this);
			AddObjectForDisposing(rValue);
			return rValue;
		}
	}

	#endregion
}
