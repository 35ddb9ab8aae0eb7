using CoDIA.Frameworks.DeviceApplicationModules.BasicBaseModules;
using CoDIA.Frameworks.DeviceApplicationModules.DeviceApplicationModuleBuilder.Interfaces;
using CoDIA.Frameworks.DeviceApplicationModules.DeviceApplicationModuleBuilder.Interfaces.Attributes;
using CoDIA.Infrastructure.DesignByContract;
using CoDIA.Services.Extension.Fdt.Topology.DtmAccessService;
using CoDIA.Services.Extension.Fdt.Topology.TopologyEventsService;
using ZenbeFen.Components.CoDIAbased.TopologyHandling;

namespace ZenbeFen.Components.CoDIA.DeviceModel
{
    /// <summary>
    ///A PortBuilder usually provides a single "PortModule".
    /// 
    /// In this PortModule, you can implement any protocol specific program logic.
    /// In addition to these you can implement any device specific program logic that is not covered by the protocol go here.
    /// </summary>
    [PortDefinition("unknown", "TopologyEventsPort")]
    [ProvidedService(typeof(ITopologyEventsServer), typeof(ITopologyEventsClient))]
    public class TopologyEventsPort : DynamicPortBase
    {
        /// <summary>
        /// Bus protocol identifier handed to the topology handler; child DTMs are matched against
        /// this value.
        /// </summary>
        private const string BusProtocolId = "036D1498-387B-11D4-86E1-00E0987270B9";
        /// <summary>
        /// At most four child DTMs may be attached below this device.
        /// </summary>
        private const int LimitChildDtmCount = 4;

        /// <summary>
        /// Resolves to null when MainPort is not a StaticMainPort, which makes GetService fail at
        /// the assertion below.
        /// </summary>
        private StaticMainPort StaticMainPort => MainPort as StaticMainPort;

        public TopologyEventsPort() :base(false)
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
            // Nothing is requested from other ports, so initialisation is completed right away.
            InitializeServicesResponse();
        }

        public ITopologyEventsServer GetService(ITopologyEventsClient serviceClient)
        {
            var dtmAccessServer = StaticMainPort.DtmAccessServer;
            // The topology handler cannot reach child DTMs without the DTM access server, so a
            // missing one is reported here rather than inside the builder.
            DbC.Assert(this, dtmAccessServer != null, "DtmAccessServer cannot be null");

            // create TopologyEvent Handler
            var topologyEventsHandlerBuilder = new TopologyHandlerBuilder();

            // Every builder setting must be supplied before Build; the client passed in receives
            // the topology events.
            ITopologyHandler topologyHandler = topologyEventsHandlerBuilder
                .WithBusProtocolId(BusProtocolId)
                .WithDtmAccessServer(dtmAccessServer)
                .WithLimitChildDtmCount(LimitChildDtmCount)
                .WithClient(serviceClient)
                .Build();

            ITopologyEventsServer topologyEventServer = topologyHandler.GetServer();
            return topologyEventServer;
        }
    }
}
