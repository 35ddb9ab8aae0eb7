/*
 * Fluent builder that wires the generic validator, the handler and one child manager shared by
 * both. Because they share that manager, the count the validator reads reflects the add and remove
 * requests handled by the server. With methods either set validator options or pass the access
 * server and client through to the handler, and each returns the builder so calls can be chained.
 * Build returns the same handler object on every call, so later With calls still change a handler
 * already built.
 */
using CoDIA.Services.Extension.Fdt.Topology.DtmAccessService;
using CoDIA.Services.Extension.Fdt.Topology.TopologyEventsService;

namespace ZenbeFen.Components.CoDIAbased.TopologyHandling
{
    public class TopologyHandlerBuilder
    {
        private readonly GenericTopologyHandler _handler;
        private readonly GenericTopologyValidator _topologyValidator;

        public TopologyHandlerBuilder()
        {
            _topologyValidator = new GenericTopologyValidator();
            _handler = new GenericTopologyHandler(_topologyValidator);
            var dtmChildManager = new DtmChildManager();
            // Both receive the same instance; separate managers would leave the validator counting
            // none of the server's children.
            _topologyValidator.SetDtmChildManager(dtmChildManager);
            _handler.SetDtmChildManager(dtmChildManager);
        }

        public ITopologyHandler Build()
        {
            return _handler;
        }

        public TopologyHandlerBuilder WithLimitChildDtmCount(int limitChildrenCount)
        {
            // An invalid limit fails the validator's setter assertion.
            _topologyValidator.LimitChildrenCount = limitChildrenCount;
            return this;
        }

        public TopologyHandlerBuilder WithBusProtocolId(string busProtocolId)
        {
            _topologyValidator.BusProtocolId = busProtocolId;
            return this;
        }

        public TopologyHandlerBuilder WithDtmAccessServer(IDtmAccessServer dtmAccessServer)
        {
            _handler.SetDtmAccessServer(dtmAccessServer);
            return this;
        }

        public TopologyHandlerBuilder WithClient(ITopologyEventsClient client)
        {
            _handler.SetClient(client);
            return this;
        }
    }
}
