/*
 * Contract for approving a child document: return Success to accept, or an exception to reject.
 */
using CoDIA.Infrastructure.Exceptions;

namespace ZenbeFen.Components.CoDIAbased.TopologyHandling
{
    public interface ITopologyValidator
    {
        CoDIAException ValidateAddChildDocument(string dtmParametersDocument);
    }
}
