/*
 * Lays out a device identity record field by field in a fixed byte order so the record can be
 * marshalled straight from network bytes.
 */
using System.Runtime.InteropServices;

namespace ZenbeFen.Components.CoDIAbased.ProtocolMapping1734.Infrastructure.DeviceSpecific
{
    /// <summary>
    /// With Pack=1 there is no padding, so the record takes 2+2+2+1+1+2+4+1+32 = 47 bytes.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack=1)]
    internal struct DeviceIdentity
    {
        // This defines the order we unpack data from the network
        public ushort Vendor;
        public ushort ProductType;
        public ushort ProductCode;
        public byte MajorRevision;
        public byte MinorRevision;
        public ushort Status;
        public uint SerialNumber;
        public byte NameLength;
        /// <summary>
        /// Name is always marshalled as exactly 32 bytes, whatever NameLength holds.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst=32)]
        public byte[] Name;
    }
}
