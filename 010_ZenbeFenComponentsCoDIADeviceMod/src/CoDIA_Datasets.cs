using CoDIA.Extension.Frameworks.DataObjects.DataObjects.Framework;
using CoDIA.Extension.Frameworks.DeviceApplicationModules.BaseModules;
using CoDIA.Extension.Frameworks.EDDDataObjects.EDDDataStorage;
using CoDIA.Extension.Interfaces.Frameworks.DataObjects.Framework;
using CoDIA.Extension.Interfaces.Frameworks.EDDDataObjects.Device;
using CoDIA.Extension.Interfaces.Frameworks.EDDDataObjects.EDDDataStorage;
using CoDIA.Extension.Interfaces.Frameworks.EDDDataStorage;
using CoDIA.Frameworks.DeviceApplicationModules.DeviceApplicationModuleBuilder.Interfaces;
using CoDIA.Frameworks.DeviceApplicationModules.DeviceApplicationModuleBuilder.Interfaces.Attributes;
using CoDIA.Infrastructure.AsynchronousExecution;

namespace ZenbeFen.Components.CoDIA.DeviceModel
{
    /// <summary>
    /// The dataset component implements the device-specific representation and behavior of device data.
    /// This class is responsible for he creation, maintenance, synchronization and persistency of device data. 
    /// The data structure and the behavior of the dataset has to be derived from the EDD/ADD that represents the device.
    /// </summary>
    [Dataset]
    public class Dataset : DataObjectContainerDatasetBase
    {
        /// <summary>
        /// The offline model is the root container, and 0 is passed to the base as its second
        /// argument.
        /// </summary>
        public Dataset()
            : base(new OfflineDeviceModelDataset(), 0)
        {
        }
    }

    /// <summary>
    /// Each dataset flavour (offline, online, session, up/download) holds its own parameter
    /// container, so they stay separate instances.
    /// </summary>
    public class OfflineDeviceModelDataset : DatasetMasterOfflineMenuContainer
    {
        /// <summary>
        /// The field is readonly, so the container reference is fixed for the dataset's lifetime.
        /// </summary>
        public readonly DatasetParameterContainer Parameters = new DatasetParameterContainer(CommonContainerAttrProviders.NoAttribute);
    }

    public class OnlineDeviceModelDataset : DatasetMasterOnlineMenuContainer
    {
        public readonly DatasetParameterContainer Parameters = new DatasetParameterContainer(CommonContainerAttrProviders.NoAttribute);
    }

    public class OfflineDeviceModelDatasetSession : DatasetSessionOfflineMenuContainer
    {
        public readonly DatasetParameterContainer Parameters = new DatasetParameterContainer(CommonContainerAttrProviders.NoAttribute);
    }

    public class UpDownloadOfflineDeviceModelDatasetSession : UpDownloadDatasetOfflineMenuContainer
    {
        public readonly DatasetParameterContainer Parameters = new DatasetParameterContainer(CommonContainerAttrProviders.NoAttribute);
    }

    public class OnlineDeviceModelDatasetSession : DatasetSessionOnlineMenuContainer
    {
        public readonly DatasetParameterContainer Parameters = new DatasetParameterContainer(CommonContainerAttrProviders.NoAttribute);
    }
}
