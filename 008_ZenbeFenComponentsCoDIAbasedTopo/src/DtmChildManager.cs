/*
 * Tracks the set of current child DTMs, using ChildDtmInfo value equality, so the validator can
 * read how many children exist.
 */
using System.Collections.Generic;
using CoDIA.Infrastructure.DesignByContract;

namespace ZenbeFen.Components.CoDIAbased.TopologyHandling
{
    internal class DtmChildManager
    {
        private readonly HashSet<ChildDtmInfo> _childDtms = new HashSet<ChildDtmInfo>();

        public int ChildrenCount
        {
            get { return _childDtms.Count; }
        }

        public void AddChildDtm(ChildDtmInfo childDtmInfo)
        {
            // Add returns false for a pair already present, so a duplicate add fails the
            // assertion.
            var ret = _childDtms.Add(childDtmInfo);
            DbC.Assert(this, ret, "Child DTM was not added");
        }

        public void RemoveChildDtm(ChildDtmInfo childDtmInfo)
        {
            // Removing a pair that is not present is silently ignored.
            _childDtms.Remove(childDtmInfo);
        }
    }
}
