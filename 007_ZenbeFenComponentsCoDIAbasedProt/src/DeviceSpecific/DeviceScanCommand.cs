/*
 * Decodes a pass-through scan reply into device identity fields. If the reply's length equals the
 * marshalled size of AssetSWGetDeviceInformationSuccess, Unpack treats it as a found device: it
 * copies the fields, derives the three address bytes and the five-byte long address, and reads the
 * tag. Any other length is taken as a status reply, which only sets QueryStatus from byte 0. Pack
 * sends no body and returns null.
 */
namespace ZenbeFen.Components.CoDIAbased.ProtocolMapping1734.Infrastructure.DeviceSpecific
{
    using System.Linq;
    using System.Runtime.InteropServices;

    using CoDIA.Infrastructure.DesignByContract;

    using ZenbeFen.Components.CoDIAbased.ProtocolMapping1734.Infrastructure.Interfaces;

    internal class DeviceScanCommand : BaseDeviceCommand, IDeviceCommand
    {
        public DeviceScanCommand()
            : this(0)
        {
        }

        /// <summary>
        /// </summary>
        /// <param name="commandNumber">
        /// </param>
        public DeviceScanCommand(byte commandNumber)
        {
            CommandNumber = commandNumber;
            ServiceCode = AssetSWPassThroughScan;
        }

        public byte[] HartReply { get; private set; }

        public byte HartCommStatus { get; private set; }

        public CIPStatus QueryStatus { get; private set; }

        public string Error { get; private set; }

        public byte HartDeviceStatus { get; private set; }

        public byte ManufacturerId { get; private set; }

        public byte DeviceTypeId { get; private set; }

        public byte Address1 { get; private set; }

        public byte Address2 { get; private set; }

        public byte Address3 { get; private set; }

        public byte[] LongAddress { get; private set; }

        public string Tag { get; private set; }

        public byte SoftWareRevision { get; private set; }

        public byte HardWareRevision { get; private set; }

        public byte UniversalCommandRev { get; private set; }

        public ushort ExtendedManufacturer { get; private set; }

        public uint DeviceId { get; private set; }

        public byte HartFlags { get; private set; }

        public byte DevRev { get; private set; }

        public byte[] Pack(byte[] bytes)
        {
            return null;
        }

        public void Unpack(byte[] bytes)
        {
            // A null reply is rejected by the contract check before any length test.
            DbC.RequireMemberNotNull(bytes);

            // With Pack = 1 the struct is 120 bytes, so only replies of exactly that length are
            // decoded as a device.
            if (bytes.Length == Marshal.SizeOf(typeof(AssetSWGetDeviceInformationSuccess)))
            {
                var success = ByteOperations.BytesToStruct<AssetSWGetDeviceInformationSuccess>(bytes);
                ManufacturerId = success.HARTManufID;
                DeviceTypeId = success.HARTDeviceType;
                UniversalCommandRev = success.HARTUnivCmdCode;
                DevRev = success.HARTTransSpecRev;
                SoftWareRevision = success.HARTSoftwareRevision;
                HardWareRevision = success.HARTHardwareRevision;
                DeviceId = success.HARTDeviceIDNumber;
                // The casts to byte keep the low eight bits of each shift, so DeviceId 0x00123456
                // gives 0x12, 0x34 and 0x56.
                Address1 = (byte)(DeviceId >> 16);
                Address2 = (byte)((DeviceId >> 8) & 0xFF);
                Address3 = (byte)((DeviceId) & 0xFF);

                byte adrByte1 = 0;
                // Keeps the low six bits of the manufacturer id and sets the top bit, so
                // ManufacturerId 0x26 becomes 0xA6, the first of the five long-address bytes.
                adrByte1 = (byte)(ManufacturerId & 0x3F);
                adrByte1 = (byte)(adrByte1 | 0x80);
                LongAddress = new[] { adrByte1, DeviceTypeId, Address1, Address2, Address3 };

                HartFlags = success.HARTFlags;
                ExtendedManufacturer = success.HARTManufacturerID16Bit;

                // The tag starts at byte 20, the offset of TagString after the ten single bytes,
                // the 16-bit manufacturer id, the device id and TagSize. TagSize may exceed the
                // eight-byte TagString, and Take stops at the array's end.
                int tagSize = (int)success.TagSize;
                byte[] tagarray = bytes.Skip(20).Take(tagSize).ToArray();
                Tag = System.Text.Encoding.ASCII.GetString(tagarray);
                // The whole raw reply is kept. QueryStatus is not assigned on this path, so it
                // keeps its earlier value, which for a new instance is the enum default.
                HartReply = bytes;
            }
            else
            {
                // An empty reply changes nothing.
                if (bytes.Length > 0)
                {
                    QueryStatus = (CIPStatus)bytes[0];
                }
            }
        }

        #region Data

        public const int AssetSWPassThroughScan = 0x4D;

        #endregion

        #region Nested type: AssetSWGetDeviceInformationSuccess

        /// <summary>
        /// Field order and Pack = 1 fix each offset; Pad_1 and Pad_8 put the 16-bit fields that
        /// follow them at even offsets.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        private struct AssetSWGetDeviceInformationSuccess
        {
            public byte Status;
            public byte HARTManufID;
            public byte HARTDeviceType;
            public byte HARTPreamble;
            public byte HARTUnivCmdCode;
            public byte HARTTransSpecRev;
            public byte HARTSoftwareRevision;
            public byte HARTHardwareRevision;
            public byte HARTFlags;
            public byte Pad_1;
            public ushort HARTManufacturerID16Bit;
            public uint HARTDeviceIDNumber;
            public uint TagSize;

            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 8)]
            public byte[] TagString;

            public uint DescriptorSize;

            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 16)]
            public byte[] DescriptorString;

            public byte DateDay;
            public byte DateMonth;
            public ushort DateYear;
            public uint FinalAssemblyNumber;
            public uint MessageSize;

            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)]
            public byte[] MessageString;
            public byte PVCode;
            public byte SVCode;
            public byte TVCode;
            public byte FVCode;
            public byte PVUnits;
            public byte SVUnits;
            public byte TVUnits;
            public byte FVUnits;
            public byte TransferFunction;
            public byte RangeUnits;
            public ushort ExpandedDeviceTypeCode;
            public float HARTPVLowerRange;
            public float HARTPVUpperRange;
            public float DampingValue;
            public byte WriteProtectCode;
            public byte Pad_8;
            public ushort PrivateLabelMfg16Bit;
        }

        #endregion
    }
}
