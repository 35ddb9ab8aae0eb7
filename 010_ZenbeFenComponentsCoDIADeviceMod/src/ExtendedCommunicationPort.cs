using CoDIA.Frameworks.DeviceApplicationModules.BasicBaseModules;
using CoDIA.Frameworks.DeviceApplicationModules.DeviceApplicationModuleBuilder.Interfaces;
using CoDIA.Frameworks.DeviceApplicationModules.DeviceApplicationModuleBuilder.Interfaces.Attributes;
using CoDIA.Services.Application.Communication.TransactionManagementService;
using CoDIA.Services.Application.DataAccess.DataSynchronizationService;

namespace ZenbeFen.Components.CoDIA.DeviceModel
{
    /// <summary>
    ///A PortBuilder usually provides a single "PortModule".
    /// 
    /// In this PortModule, you can implement any protocol specific program logic.
    /// In addition to these you can implement any device specific program logic that is not covered by the protocol go here.
    /// </summary>
    [PortDefinition("PORT_EXTENDEDCOMMUNICATION", "ExtendedCommunicationPort")]
    [RequiredService("t_CommunicationManager", "PORT_COMMUNICATIONQUEUEMANAGER", "ExtendedCommunication", typeof(ITransactionManagementServer))]
    [RequiredService("t_DtmBusinessObject", "PORT_DATASYNCHRONIZATION", "DataSync", typeof (IDataSynchronizationServer))]
    [ProvidedService(typeof(ITransactionManagementServer), typeof(ITransactionManagementClient))]
    public class ExtendedCommunicationPort : DynamicPortBase
    {
        /// <summary>
        /// Passes true, unlike the other dynamic ports here, which pass false.
        /// </summary>
        public ExtendedCommunicationPort() :base(true)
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
            // The two required services are declared by attribute rather than requested here, so
            // the response can be given at once.
            InitializeServicesResponse();
        }
    }
}
