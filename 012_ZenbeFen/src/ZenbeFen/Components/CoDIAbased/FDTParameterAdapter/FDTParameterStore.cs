using CoDIA.Frameworks.BasicDataObjects.Framework;
using CoDIA.Frameworks.DeviceApplicationModules.BasicBaseModules;
using CoDIA.Frameworks.DeviceApplicationModules.DeviceApplicationModuleBuilder.Interfaces.Attributes;

using DatasetAttribute = CoDIA.Frameworks.DeviceApplicationModules.DeviceApplicationModuleBuilder.Interfaces.Attributes.DatasetAttribute;

namespace ZenbeFen.Components.CoDIAbased.FDTParameterAdapter
{
    /// <summary>
    /// Transactional dataset holding the FDT parameter data.
    /// </summary>
    [Dataset]
    public class FDTParameterStore : TransactionalDataObjectContainerDatasetBase
    {
        /// <summary>
        /// Creates the store on a new FDT parameter data container.
        /// </summary>
        public FDTParameterStore() : base(new FDTParameterData())
        {
        }
    }
}
