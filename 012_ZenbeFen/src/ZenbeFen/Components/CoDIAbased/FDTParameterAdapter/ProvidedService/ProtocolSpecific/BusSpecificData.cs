using CoDIA.Frameworks.BasicDataObjects;

namespace ZenbeFen.Components.CoDIAbased.FDTParameterAdapter.ProvidedService.ProtocolSpecific
{
    /// <summary>
    /// A container for all bus-specific parameters(in case of CIP)
    /// </summary>
    public class BusSpecificData : BasicDataObjectContainerBase
    {
        /// <summary>
        /// Fields are assigned by the data-object container, so the constructor has nothing to set
        /// up.
        /// </summary>
        public BusSpecificData() 
        {
        }

        /// <summary>
        /// This DataObject stores the tag under which the device is visible in the BDTI.
        /// </summary>
        [PersistentAttribute]
        [StringDefaultAttribute("tag")]
        public StringDataObject Tag;
        
        /// <summary>
        /// This DataObject stores the connection path of the device.
        /// </summary>
        [PersistentAttribute]
        [DAWritableAttribute]
        public CIPPathDataObject CIPPath;

        /// <summary>
        /// This DataObject stores the serial number of the device.
        /// </summary>
        [PersistentAttribute]
        [DAWritableAttribute]
        [StringDefaultAttribute("00000000")]
        public StringDataObject SerialNumber;
    }

}
