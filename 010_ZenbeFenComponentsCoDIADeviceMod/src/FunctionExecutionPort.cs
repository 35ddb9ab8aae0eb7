using CoDIA.Frameworks.DeviceApplicationModules.BasicBaseModules;
using CoDIA.Frameworks.DeviceApplicationModules.DeviceApplicationModuleBuilder.Interfaces;
using CoDIA.Frameworks.DeviceApplicationModules.DeviceApplicationModuleBuilder.Interfaces.Attributes;
using CoDIA.Services.Application.UserInteraction.FunctionExecutionService;
using ZenbeFen.Components.CoDIAbased.FunctionHandling;

namespace ZenbeFen.Components.CoDIA.DeviceModel
{
    /// <summary>
    ///A PortBuilder usually provides a single "PortModule".
    /// 
    /// In this PortModule, you can implement any protocol specific program logic.
    /// In addition to these you can implement any device specific program logic that is not covered by the protocol go here.
    /// </summary>
    [PortDefinition("unknown","FunctionExecutionPort")]
    [ProvidedService(typeof(IFunctionExecutionServer), typeof(IFunctionExecutionClient))]
    public class FunctionExecutionPort : DynamicPortBase
    {
        /// <summary>
        /// Alias under which this port is registered, matching the name in the PortDefinition
        /// attribute.
        /// </summary>
        public const string FunctionExecutionPortAlias = "FunctionExecutionPort";

        /// <summary>
        /// Passing false to the base constructor marks this port differently from
        /// ExtendedCommunicationPort, which passes true.
        /// </summary>
        public FunctionExecutionPort() :base(false)
        {
        }

        /// <summary>
        /// Use this method to provide additional services on a port.
        /// </summary>
        protected override void Initialize()
        {
        }

		 /// <summary>
        /// Use this method to request service functions from other ports.
        /// </summary>
        /// <param name="requiredServices">Use any of the services here.</param>
        protected override void InitializeServicesRequest(RequiredServices requiredServices)
        {
            // No services are requested, so the response is signalled at once; without this call
            // the port would not finish initialising.
            InitializeServicesResponse();
        }

        /// <summary>
        /// Each call builds a new FunctionHandler, so every client gets its own server and no
        /// handler state is shared between clients.
        /// </summary>
        public IFunctionExecutionServer GetService(IFunctionExecutionClient serviceClient)
        {
            var functionHandler = new FunctionHandler();
            var functionExecutionServer = functionHandler.GetServer(serviceClient);
            return functionExecutionServer;
        }

    }
}
