/*
 * Reads the extended identifier of the main port's CIP node from the static main port's dataset.
 * It returns null when the node id or its extended identifier is missing.
 */
namespace ZenbeFen.Components.CoDIAbased.ProtocolMapping1734.Infrastructure
{
    using CoDIA.Extension.Frameworks.DeviceApplicationModules.BaseModules.ProtocolSpecific.CIP;

    using ZenbeFen.Components.CoDIAbased.GatewayInterfaces;

    public class MainPortDataSource : IDataSource
    {
        public MainPortDataSource(CIPDeviceModelStaticMainPortBase staticMainPort)
        {
            _staticMainPort = staticMainPort;
        }

        public string GetExtendedIdentifier()
        {
            var dataSet = _staticMainPort.Dataset;
            var cipNodeID = dataSet.CIPAddress.CIPPath.Value.CIPNodeID;
            // Only these two links are null-checked; Dataset, CIPAddress and CIPPath.Value are
            // dereferenced directly.
            if (cipNodeID == null || cipNodeID.ExtendedIdentifier == null)
            {
                return null;
            }

            var extendedId = cipNodeID.ExtendedIdentifier.extendedIdentifier;
            return extendedId;
        }

        private readonly CIPDeviceModelStaticMainPortBase _staticMainPort;
    }
}
