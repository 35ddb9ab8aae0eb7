/*
 * Shared state of the device commands: ClassId defaults to HARTGatewayObject, and subclasses set
 * CommandNumber and ServiceCode in their constructors.
 */
namespace ZenbeFen.Components.CoDIAbased.ProtocolMapping1734.Infrastructure.DeviceSpecific
{
    internal abstract class BaseDeviceCommand
    {
        protected BaseDeviceCommand()
        {
            ClassId = HARTGatewayObject;
        }

        public ushort ClassId { get; protected set; }

        public byte CommandNumber { get; protected set; }

        public byte ServiceCode { get; protected set; }

        public const int HARTGatewayObject = 0x35D;
    }
}
