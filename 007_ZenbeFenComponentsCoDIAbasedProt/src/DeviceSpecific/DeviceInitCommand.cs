/*
 * Builds the pass-through init request as an addressed frame and reads the init reply. Pack hands
 * the body to EncodeWithChecksum. EncodeWithChecksum calls Encode to lay out the prefix, address,
 * command number, length and body, then appends an XOR checksum. Unpack reads the status byte
 * first and fills the other properties only for DrInitiate and DrDead replies.
 */
namespace ZenbeFen.Components.CoDIAbased.ProtocolMapping1734.Infrastructure.DeviceSpecific
{
    using System.Runtime.InteropServices;

    using ZenbeFen.Components.CoDIAbased.ProtocolMapping1734.Infrastructure.Interfaces;

    internal class DeviceInitCommand : BaseDeviceCommand, IDeviceCommand
    {
        /// <summary>
        /// </summary>
        /// <param name="commandNumber">
        /// </param>
        public DeviceInitCommand(byte commandNumber)
        {
            CommandNumber = commandNumber;
            // Defaults to a five-byte address, which makes Encode write the prefix 130; callers
            // may replace it, and a one-byte address switches the prefix to 2.
            Address = new byte[5];
            ServiceCode = AssetSWPassThroughInit;
        }

        public byte Handle { get; protected set; }

        public byte Reason { get; protected set; }

        public byte[] Address { get; set; }

        public CIPStatus QueryStatus { get; protected set; }

        public bool DeviceDataChanged { get; protected set; }

        public byte QueueSpaceRemaining { get; protected set; }

        public byte QueueNumber { get; protected set; }

        public byte[] Pack(byte[] bytes)
        {
            byte[] dataWithHeaderSum = EncodeWithChecksum(bytes);
            return dataWithHeaderSum;
        }

        public void Unpack(byte[] bytes)
        {
            QueryStatus = (CIPStatus)bytes[0];
            // For any other status only QueryStatus changes, and the remaining properties keep
            // their previous values.
            switch (QueryStatus)
            {
                // A DrInitiate reply needs at least six bytes: bytes 1 to 5 carry the command,
                // handle, queue number, queue space and the changed flag.
                case CIPStatus.DrInitiate:
                    CommandNumber = bytes[1];
                    Handle = bytes[2];
                    QueueNumber = bytes[3];
                    QueueSpaceRemaining = bytes[4];
                    DeviceDataChanged = bytes[5] != 0;
                    break;
                case CIPStatus.DrDead:
                    Reason = bytes[3];
                    break;
            }
        }

        public const byte AssetSWPassThroughInit = 0X5B;

        private byte[] Encode(byte[] bytes)
        {
            const bool hasPrimaryMasterBit = true;
            // A null body is encoded with length zero and no body bytes.
            int bodyLength = bytes == null
                                 ? 0
                                 : bytes.Length;

            int offSet = 0;
            // The frame holds one prefix byte, the address, the command number, one length byte
            // and the body.
            var result = new byte[1 + Address.Length + 1 + 1 + bodyLength];
            if (Address.Length == 1)
            {
                result[offSet++] = 2;
            }
            else
            {
                result[offSet++] = 130;
            }

            for (int i = 0; i < Address.Length; i++)
            {
                result[offSet] = Address[i];
                if (i == 0)
                {
                    if (hasPrimaryMasterBit)
                    {
                        // Because hasPrimaryMasterBit is a true constant, the top bit of the first
                        // address byte is always set and later address bytes are copied as they
                        // are.
                        result[offSet] |= 0x80;
                    }
                }

                offSet++;
            }

            result[offSet++] = CommandNumber;
            // The length byte wraps for bodies over 255 bytes, while every body byte is still
            // copied.
            result[offSet++] = (byte)bodyLength;
            for (int i = 0; i < bodyLength; i++)
            {
                result[offSet++] = bytes[i];
            }

            return result;
        }

        private byte[] EncodeWithChecksum(byte[] bytes)
        {
            byte[] dataWithHeader = Encode(bytes);
            byte[] result = new byte[dataWithHeader.Length + 1];
            int i;
            byte checksum = 0;

            // Example: address {0x05}, command 1 and body {0xAA} encode to 02 85 01 01 AA. The XOR
            // of these bytes is 0x2D, which becomes the sixth byte.
            for (i = 0; i < dataWithHeader.Length; i++)
            {
                checksum ^= dataWithHeader[i];
            }

            for (i = 0; i < dataWithHeader.Length; i++)
            {
                result[i] = dataWithHeader[i];
            }

            result[i] = checksum;
            return result;
        }

        /// <summary>
        /// Mirrors the six-byte reply layout that Unpack reads by index.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1, Size = 6)]
        private struct AssetSWPassThroughInitResponse
        {
            public byte Status;
            public byte HARTCommand;
            public byte Handle;
            public byte QueueNumber;
            public byte QueueSpaceRemaining;
            public byte DeviceDataChangedFlag;
        }
    }
}
