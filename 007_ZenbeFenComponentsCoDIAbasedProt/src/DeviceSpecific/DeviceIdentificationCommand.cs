/*
 * A command with service code AssetSWCIPDeviceIdentity that sends no payload and turns the reply
 * bytes into a DeviceIdentity struct.
 */
namespace ZenbeFen.Components.CoDIAbased.ProtocolMapping1734.Infrastructure.DeviceSpecific
{
    using ZenbeFen.Components.CoDIAbased.ProtocolMapping1734.Infrastructure.Interfaces;

    internal class DeviceIdentificationCommand : BaseDeviceCommand, IDeviceCommand
    {
        public CIPStatus QueryStatus { get; protected set; }

        public DeviceIdentificationCommand()
        {
            ServiceCode = AssetSWCIPDeviceIdentity;
        }

        public DeviceIdentity DeviceIdentity { get; protected set; }

        public byte[] Pack(byte[] bytes)
        {
            // The input is ignored, so the request always carries an empty body.
            var result = new byte[0];
            return result;
        }

        public void Unpack(byte[] bytes)
        {
            // Replies shorter than the struct are zero-padded by BytesToStruct.
            DeviceIdentity = ByteOperations.BytesToStruct<DeviceIdentity>(bytes);
        }

        public const int AssetSWCIPDeviceIdentity = 0x01;
    }
}
