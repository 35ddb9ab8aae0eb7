/*
 * Validator that accepts every document, whatever it contains; the events server starts with it
 * until another is set.
 */
using CoDIA.Infrastructure.Exceptions;

namespace ZenbeFen.Components.CoDIAbased.TopologyHandling
{
    internal class EmptyTopologyValidator : ITopologyValidator
    {
        #region Implementation of ITopologyValidator

        public CoDIAException ValidateAddChildDocument(string dtmParametersDocument)
        {
            return CoDIAException.Success;
        }

        #endregion
    }
}
