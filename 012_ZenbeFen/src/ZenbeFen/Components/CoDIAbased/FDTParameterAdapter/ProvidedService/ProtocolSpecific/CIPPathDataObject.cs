/*
 * Holds a CIP connection path as a value data object. The path is stored as a CIPPathValue and
 * read or replaced through a typed Value property.
 */
using CoDIA.Frameworks.BasicDataObjects;
using CoDIA.Extension.Frameworks.DataObjects.ProtocolSpecific.CIP;
using CoDIA.Extension.Services.Implementation.Application.Communication.TransactionManagementService.CIP;

namespace ZenbeFen.Components.CoDIAbased.FDTParameterAdapter.ProvidedService.ProtocolSpecific
{
    /// <summary>
    /// A data object holding a CIP connection path.
    /// </summary>
    public class CIPPathDataObject : ValueObject
    {
        /// <summary>
        /// Chains through the CIPPath overload using a fixed default node identifier.
        /// </summary>
        public CIPPathDataObject()
            : this(new CIPPathValue(new CIPPath(new CIPNodeID(new ExtendedIdentifier("192.168.1.1")))))
        {
        }

        public CIPPathDataObject(CIPPath initial) : this(new CIPPathValue(initial))
        {
        }

        public CIPPathDataObject(CIPPathValue initial)
        {
            _value = initial;
        }

        /// <summary>
        /// The CIP path stored in this data object.
        /// </summary>
        public CIPPath Value
        {
            get
            {
                // If VariantValue holds anything other than a CIPPathValue, the as-cast yields
                // null and this read throws NullReferenceException.
                return (VariantValue as CIPPathValue).Value;
            }
            set
            {
                // Each assignment stores a new wrapper instead of changing the existing one.
                VariantValue = new CIPPathValue(value);
            }
        }
    }
}
