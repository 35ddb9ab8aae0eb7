/*
 * Owns one events server and passes configuration to it: the validator at construction, then the
 * child manager, access server and client through setters. Callers of the interface only get the
 * server itself.
 */
using CoDIA.Services.Extension.Fdt.Topology;
using CoDIA.Services.Extension.Fdt.Topology.DtmAccessService;
using CoDIA.Services.Extension.Fdt.Topology.TopologyEventsService;

namespace ZenbeFen.Components.CoDIAbased.TopologyHandling
{
    internal class GenericTopologyHandler : ITopologyHandler
    {
        private readonly GenericTopologyEventsServer _server;

        public GenericTopologyHandler(ITopologyValidator topologyValidator)
        {
            _server = new GenericTopologyEventsServer();
            // Replaces the server's default accept-all validator, so a null argument fails the
            // assertion there.
            _server.SetTopologyValidator(topologyValidator);
        }

        public ITopologyEventsServer GetServer()
        {
            return _server;
        }

        public void SetDtmChildManager(DtmChildManager dtmChildManager)
        {
            _server.SetDtmChildManager(dtmChildManager);
        }

        public void SetDtmAccessServer(IDtmAccessServer dtmAccessServer)
        {
            _server.SetDtmAccessServer(dtmAccessServer);
        }

        public void SetClient(ITopologyEventsClient client)
        {
            _server.SetTopologyEventsClient(client);
        }
    }
}
