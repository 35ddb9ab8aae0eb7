/*
 * Decides whether a new child DTM may be added by checking two things in order: the current child
 * count against a limit, then, if a bus protocol id is set, whether the child's parameter document
 * names it. It returns Success or a ValidateAddChildDtmException carrying the reason. The child
 * manager must be set before any validation.
 */
using System;
using CoDIA.Infrastructure.DesignByContract;
using CoDIA.Infrastructure.Exceptions;
using CoDIA.Services.Extension.Fdt.Topology;

namespace ZenbeFen.Components.CoDIAbased.TopologyHandling
{
    internal class GenericTopologyValidator : ITopologyValidator
    {
        /// <summary>
        /// Marker value meaning no limit; every other allowed limit is positive.
        /// </summary>
        public const int UnlimitedChildrenCount = -1;

        private DtmChildManager _dtmChildManager;
        private int _limitChildrenCount;
        public string BusProtocolId { get; set; }

        public int LimitChildrenCount
        {
            get { return _limitChildrenCount; }
            set
            {
                // Zero and negative values other than -1 fail the assertion.
                DbC.Assert(this, value > 0 || value == UnlimitedChildrenCount, "Invalid LimitChildDtmCount value");
                _limitChildrenCount = value;
            }
        }

        public GenericTopologyValidator()
        {
            LimitChildrenCount = UnlimitedChildrenCount;
        }

        public CoDIAException ValidateAddChildDocument(string dtmParametersDocument)
        {
            // With a limit of 3 and 3 current children, 3 >= 3 rejects with "Exceeded children
            // count: 3"; with the limit at -1 the count check is skipped.
            if (_dtmChildManager.ChildrenCount >= LimitChildrenCount && LimitChildrenCount != UnlimitedChildrenCount)
                return new ValidateAddChildDtmException("Exceeded children count: " + LimitChildrenCount);
            // A null id means any bus category is accepted.
            if (BusProtocolId == null)
                return CoDIAException.Success;
            // This is a plain case-insensitive substring search for busCategory="id", with double
            // quotes and no spaces around the equals sign, not an XML parse.
            return dtmParametersDocument.IndexOf(string.Format("busCategory=\"{0}\"", BusProtocolId),
                                                 StringComparison.InvariantCultureIgnoreCase) >= 0
                       ? CoDIAException.Success
                       : new ValidateAddChildDtmException("Invalid channel BusProtocolId");
        }

        public void SetDtmChildManager(DtmChildManager dtmChildManager)
        {
            _dtmChildManager = dtmChildManager;
        }
    }
}
