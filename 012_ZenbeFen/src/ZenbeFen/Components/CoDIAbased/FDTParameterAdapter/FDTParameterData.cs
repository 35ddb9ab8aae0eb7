using CoDIA.Frameworks.BasicDataObjects;

namespace ZenbeFen.Components.CoDIAbased.FDTParameterAdapter
{
    /// <summary>
    /// The data objects of the FDT parameter dataset. The bus parameters of the protocol are added
    /// beside them when the adapter initializes.
    /// </summary>
    public class FDTParameterData : BasicDataObjectContainerBase
    {
        /// <summary>
        /// The tag of the device in the FDT project.
        /// </summary>
        [Persistent]
        [DAWritable]
        public StringDataObject FDTTag;
    }
}
