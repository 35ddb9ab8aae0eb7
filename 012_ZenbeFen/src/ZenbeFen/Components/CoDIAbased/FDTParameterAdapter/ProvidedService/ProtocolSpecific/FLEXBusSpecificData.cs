/*
 * Holds the persistent FLEX bus data of a node: a Tag string with the default "tag", and a node id
 * that data access can write. FLEXNodeIDDataObject stores the id wrapped in a FLEXNodeIDValue as
 * its VariantValue.
 */
using CoDIA.Extension.Frameworks.DataObjects.ProtocolSpecific.FLEX;
using CoDIA.Extension.Services.Implementation.Application.Communication.TransactionManagementService.FLEX;
using CoDIA.Frameworks.BasicDataObjects;

namespace ZenbeFen.Components.CoDIAbased.FDTParameterAdapter.ProvidedService.ProtocolSpecific
{
    public class FLEXBusSpecificData : BasicDataObjectContainerBase
    {
	    [StringDefault("tag")]
		[Persistent]
		public StringDataObject Tag;
		[Persistent]
		[DAWritable]
		public FLEXNodeIDDataObject FLEXNodeID;

        public FLEXBusSpecificData() : base()
        {
        }
    }

    public class FLEXNodeIDDataObject : ValueObject
    {
        /// <summary>
        /// With no argument, the id starts from the extended identifier "0".
        /// </summary>
        public FLEXNodeIDDataObject()
            : this(new FLEXNodeIDValue(new FLEXNodeID(new ExtendedIdentifier("0"))))
        {
        }
        public FLEXNodeIDDataObject(FLEXNodeID initial)
            : this(new FLEXNodeIDValue(initial))
        {
        }
        public FLEXNodeIDDataObject(FLEXNodeIDValue initial)
        {
            SetInitialValue(initial);
        }
        public FLEXNodeID Value
        {
            get
            {
                // VariantValue must hold a FLEXNodeIDValue. Otherwise the `as` cast yields null
                // and reading Value throws NullReferenceException.
                return (VariantValue as FLEXNodeIDValue).Value;
            }
            set
            {
                // Each assignment stores a new wrapper rather than changing the existing value
                // object.
                VariantValue = new FLEXNodeIDValue(value);
            }
        }
    }
}
