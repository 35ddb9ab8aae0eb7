/*
 * Builds the ladder pass-through init request as a plain command, length and body sequence. Unpack
 * clears every field before decoding the reply, so nothing from an earlier reply survives. It
 * reads fields only for DrInitiate and DrDead statuses.
 */
namespace ZenbeFen.Components.CoDIAbased.ProtocolMapping1734.Infrastructure.DeviceSpecific
{
    using System;

    using ZenbeFen.Components.CoDIAbased.ProtocolMapping1734.Infrastructure.Interfaces;

    internal class DeviceInitLadderCommand : BaseDeviceCommand, IDeviceCommand
    {
        public DeviceInitLadderCommand()
            : this(0)
        {
        }

        /// <summary>
        /// </summary>
        /// <param name="commandNumber">
        /// </param>
        public DeviceInitLadderCommand(byte commandNumber)
        {
            CommandNumber = commandNumber;
            ServiceCode = AssetSWPassThroughInit;
        }

        public byte Handle { get; protected set; }

        public byte Reason { get; protected set; }

        public CIPStatus QueryStatus { get; protected set; }

        public byte HartDeviceStatus { get; protected set; }

        public byte QueueSpaceRemaining { get; protected set; }

        public byte[] Pack(byte[] bytes)
        {
            // Example: CommandNumber 3 with body {0x10, 0x20} packs to {3, 2, 0x10, 0x20}. The
            // body must not be null because its Length is read, and lengths over 255 wrap in the
            // length byte.
            int resultLength = 2 + bytes.Length;
            var result = new byte[resultLength];
            result[0] = CommandNumber;
            result[1] = (byte)bytes.Length;
            Array.Copy(bytes, 0, result, 2, bytes.Length);
            return result;
        }

        public void Unpack(byte[] bytes)
        {
            Clear();
            QueryStatus = (CIPStatus)bytes[0];
            switch (QueryStatus)
            {
                // Here byte 3 is the queue space remaining, not the queue number as in
                // DeviceInitCommand, so a DrInitiate reply needs at least four bytes.
                case CIPStatus.DrInitiate:
                    CommandNumber = bytes[1];
                    Handle = bytes[2];
                    QueueSpaceRemaining = bytes[3];
                    break;
                case CIPStatus.DrDead:
                    Reason = bytes[3];
                    break;
            }
        }

        private void Clear()
        {
            QueueSpaceRemaining = 0;
            Reason = 0;
            Handle = 0;
            CommandNumber = 0;
            // The reset status stays Success only until Unpack overwrites it from byte 0.
            QueryStatus = CIPStatus.Success;
            HartDeviceStatus = 0;
        }

        public const byte AssetSWPassThroughInit = 0x4E;
    }
}
