/*
 * Declares a port that offers the function-execution service to clients and needs
 * base-subscription and data-access services from the device model's offline data port. The class
 * attributes declare these services and link the port name to the service lookup key. When the
 * framework asks for services, InitializeServicesRequest fetches both services under that key into
 * fields inherited from FDTDocumentationPort, then reports completion. GetService then gives each
 * client its own FDTDocumentationExecution, which gets the port itself and is registered for
 * disposal.
 */
namespace ZenbeFen.Components.CoDIAbased.FDTParameterAdapter
{
    /// <summary>
    /// The provided server/client pair must match the types in GetService, and the key
    /// "OfflineDocumentationPort" in the required-service attributes must match the key used in
    /// InitializeServicesRequest.
    /// </summary>
    [CoDIA.Frameworks.DeviceApplicationModules.DeviceApplicationModuleBuilder.Interfaces.Attributes.ProvidedServiceAttribute(typeof(CoDIA.Services.Application.UserInteraction.FunctionExecutionService.IFunctionExecutionServer),
        typeof(CoDIA.Services.Application.UserInteraction.FunctionExecutionService.IFunctionExecutionClient))]
    [CoDIA.Frameworks.DeviceApplicationModules.DeviceApplicationModuleBuilder.Interfaces.Attributes.PortDefinitionAttribute("PORT_OFFLINEDOCUMENTATION", "OfflineDocumentationPort")]
    [CoDIA.Frameworks.DeviceApplicationModules.DeviceApplicationModuleBuilder.Interfaces.Attributes.RequiredServiceAttribute("t_DeviceModel", "PORT_DIRECTOFFLINEDATA", "OfflineDocumentationPort",
        typeof(CoDIA.Services.Application.DataAccess.BaseSubscriptionService.IBaseSubscriptionServer))]
    [CoDIA.Frameworks.DeviceApplicationModules.DeviceApplicationModuleBuilder.Interfaces.Attributes.RequiredServiceAttribute("t_DeviceModel", "PORT_DIRECTOFFLINEDATA", "OfflineDocumentationPort",
        typeof(CoDIA.Services.Application.DataAccess.DataAccessService.IDataAccessServer))]
    public class OfflineDocumentationPort : FDTDocumentationPort
    {
        protected override void InitializeServicesRequest(CoDIA.Frameworks.DeviceApplicationModules.DeviceApplicationModuleBuilder.Interfaces.RequiredServices requiredServices)
        {
            // The "as" cast yields null when the lookup returns nothing or an object of another
            // type, so the field can end up null without an exception here.
            _DataAccess = requiredServices.GetService("OfflineDocumentationPort", typeof(CoDIA.Services.Application.DataAccess.DataAccessService.IDataAccessServer)) as CoDIA.Services.Application.DataAccess.DataAccessService.IDataAccessServer;
            _BaseSubscription = requiredServices.GetService("OfflineDocumentationPort", typeof(CoDIA.Services.Application.DataAccess.BaseSubscriptionService.IBaseSubscriptionServer)) as CoDIA.Services.Application.DataAccess.BaseSubscriptionService.IBaseSubscriptionServer;

            // Called only after both fields are assigned, so completion is reported with the
            // services already in place.
            InitializeServicesResponse();
        }

        public CoDIA.Services.Application.UserInteraction.FunctionExecutionService.IFunctionExecutionServer GetService(CoDIA.Services.Application.UserInteraction.FunctionExecutionService.IFunctionExecutionClient client)
        {
            // Each call builds a new execution object bound to this port, so several clients never
            // share one.
            FDTDocumentationExecution impl = new FDTDocumentationExecution(client, this);
            // Every object created here is registered, so repeated calls add one registration
            // each.
            AddObjectForDisposing(impl);
            return impl;
        }
    }
}
