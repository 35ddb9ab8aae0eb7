/*
 * Holds one child DTM as a pair of channel and reference, with value equality so that two
 * separately built objects for the same pair count as equal. The child manager's hash set depends
 * on this, so a removal request can build a fresh object and still match the stored one.
 */
using CoDIA.Infrastructure.DesignByContract;
using CoDIA.Services.Extension.Fdt.Topology;

namespace ZenbeFen.Components.CoDIAbased.TopologyHandling
{
    internal class ChildDtmInfo
    {
        public DtmChannel DtmChannel { get; private set; }
        public DtmReference DtmReference { get; private set; }

        public ChildDtmInfo(DtmChannel dtmChannel, DtmReference dtmReference)
        {
            // Both parts must be non-null, which also lets equality and hashing compare them
            // directly.
            DbC.Assert(this, dtmChannel != null, "dtmChannel cannot be null");
            DbC.Assert(this, dtmReference != null, "dtmReference cannot be null");
            DtmChannel = dtmChannel;
            DtmReference = dtmReference;
        }

        protected bool Equals(ChildDtmInfo other)
        {
            return Equals(DtmChannel, other.DtmChannel) && Equals(DtmReference, other.DtmReference);
        }

        public override bool Equals(object obj)
        {
            if (ReferenceEquals(null, obj))
            {
                return false;
            }
            if (ReferenceEquals(this, obj))
            {
                return true;
            }
            // An exact type match is required, so a subclass instance never equals a base instance
            // with the same pair.
            if (obj.GetType() != GetType())
            {
                return false;
            }
            return Equals((ChildDtmInfo) obj);
        }

        public override int GetHashCode()
        {
            unchecked
            {
                // The channel hash is multiplied by 397 and XORed with the reference hash;
                // unchecked lets the multiplication wrap on overflow instead of failing.
                return ((DtmChannel != null ? DtmChannel.GetHashCode() : 0)*397) ^
                       (DtmReference != null ? DtmReference.GetHashCode() : 0);
            }
        }
    }
}
