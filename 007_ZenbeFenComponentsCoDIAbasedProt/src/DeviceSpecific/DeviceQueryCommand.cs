/*
 * Handles a pass-through query. Pack passes the body through unchanged, and Unpack splits a
 * Success reply into a five-byte header and the reply data that follows it. A DrDead reply carries
 * a response code at byte 3. A DrRunning reply, or any other status, leaves every property except
 * QueryStatus as it was.
 */
namespace ZenbeFen.Components.CoDIAbased.ProtocolMapping1734.Infrastructure.DeviceSpecific
{
    using System.Linq;
    using System.Runtime.InteropServices;

    using ZenbeFen.Components.CoDIAbased.ProtocolMapping1734.Infrastructure.Interfaces;

    internal class DeviceQueryCommand : BaseDeviceCommand, IDeviceCommand
    {
        public DeviceQueryCommand()
            : this(0)
        {
        }

        /// <summary>
        /// </summary>
        /// <param name="commandNumber">
        /// </param>
        public DeviceQueryCommand(byte commandNumber)
        {
            CommandNumber = commandNumber;
            ServiceCode = AssetSWPassThroughQuery;
        }

        public byte[] HartReplyData { get; internal set; }

        public byte HartResponseCode { get; internal set; }

        public CIPStatus QueryStatus { get; protected set; }

        public byte HartDeviceStatus { get; protected set; }

        public byte[] Pack(byte[] bytes)
        {
            return bytes;
        }

        public void Unpack(byte[] bytes)
        {
            // Byte 0 is the status for every reply, so the array must hold at least one byte.
            QueryStatus = (CIPStatus)bytes[0];
            switch (QueryStatus)
            {
                case CIPStatus.Success:
                    int responseSize = 5;
                    // The five header bytes are zero-padded to the struct's marshalled size of 265
                    // bytes. HARTReply inside the struct is therefore zeros, and the data is taken
                    // from the array instead.
                    var response = ByteOperations.BytesToStruct<AssetSWPassThroughQueryResponse>(bytes.Take(responseSize).ToArray());
                    HartDeviceStatus = response.HARTFieldDeviceStatus;
                    HartResponseCode = response.HARTCommStatus;
                    CommandNumber = response.HARTCommand;
                    if (response.DataSize == 0)
                    {
                        HartReplyData = new byte[0];
                    }
                    else
                    {
                        // Example: a 9-byte reply with DataSize 4 yields bytes 5 to 8. If the
                        // array is shorter than DataSize allows, fewer bytes are returned.
                        HartReplyData = bytes.Skip(responseSize).Take((int)response.DataSize).ToArray();
                    }

                    break;
                case CIPStatus.DrDead:
                    // Shorter DrDead replies leave HartResponseCode unchanged.
                    if (bytes.Length >= 4)
                    {
                        HartResponseCode = bytes[3];
                    }

                    break;
                case CIPStatus.DrRunning:
                    break;
            }
        }

        public const int AssetSWPassThroughQuery = 0x4F;

        #region Nested type: AssetSWPassThroughQueryResponse

        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        internal struct AssetSWPassThroughQueryResponse
        {
            public byte Status;
            public byte HARTCommand;
            public byte HARTCommStatus;
            public byte HARTFieldDeviceStatus;
            public byte DataSize;

            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 260)]
            public byte[] HARTReply;
        }

        #endregion
    }
}
