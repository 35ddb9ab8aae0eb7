/*
 * Rejection returned by the generic validator; it derives from CannotAddDtmException and is marked
 * Serializable.
 */
using System;
using CoDIA.Services.Extension.Fdt.Topology.TopologyEventsService;

namespace ZenbeFen.Components.CoDIAbased.TopologyHandling
{
    [Serializable]
    public class ValidateAddChildDtmException : CannotAddDtmException
    {
        public ValidateAddChildDtmException(string message) : base(message)
        {
        }
    }
}
