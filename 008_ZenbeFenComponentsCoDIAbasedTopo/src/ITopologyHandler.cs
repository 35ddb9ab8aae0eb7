/*
 * Interface the surrounding program uses to obtain the topology events server.
 */
using CoDIA.Services.Extension.Fdt.Topology.DtmAccessService;
using CoDIA.Services.Extension.Fdt.Topology.TopologyEventsService;

namespace ZenbeFen.Components.CoDIAbased.TopologyHandling
{
    public interface ITopologyHandler
    {
        ITopologyEventsServer GetServer();
    }
}
