// Stand-in for the binary header of the maker's device-model data-access library, which is not to
// be had here. The header leads every device data file; this stand-in writes and reads it in a
// layout of its own: the magic "DEHF", a layout version byte, file type, device version and
// protocol (one byte each), the manufacturer id (4 bytes, little-endian), the device revision
// (2 bytes, little-endian) and the device id (one length byte and its UTF-8 text). The file's
// content follows.
using System;
using System.IO;
using System.Text;
using CoDIA.BasicDataTypes;
using EH.DeviceModel.DataAccess.Data.FileStructure;

namespace EH.DeviceModel.DataAccess.Data.BinaryHeader
{
    /// <summary>
    /// The kinds of device data file. Exchange files (with the menu structure) are written
    /// binary, archive files as text, cross-platform exchange files as xDEH.
    /// </summary>
    public enum FileType : byte
    {
        Standard,
        Binary,
        ASCII,
        xDEH,
        EHDD_EXCHANGE = Binary,
        EHDD_ARCHIVE = ASCII,
        EHDD_X_EXCHANGE = xDEH
    }

    public enum DeviceVersion : byte
    {
        Unknown,
        Version1,
        Version2
    }

    public enum Protocol : byte
    {
        Unknown,
        HART,
        PROFIBUS,
        FOUNDATION_Fieldbus,
        CDI
    }

    public class Manufacturer
    {
        public Manufacturer(uint id)
        {
            ID = id;
        }

        public uint ID { get; private set; }
    }

    public class DeviceId
    {
        private readonly string _id;

        private DeviceId(string id)
        {
            _id = id ?? string.Empty;
        }

        /// <summary>
        /// The device id as the device model gives it, in any value type.
        /// </summary>
        public static DeviceId GetFrom(CoDIAValue value)
        {
            return new DeviceId(value == null ? null : value.ToString());
        }

        public override string ToString()
        {
            return _id;
        }
    }

    public class BinaryHeader
    {
        private static readonly byte[] Magic = Encoding.ASCII.GetBytes("DEHF");
        private const byte LayoutVersion = 1;

        public BinaryHeader(FileType fileType, DeviceVersion deviceVersion, Protocol protocol, Manufacturer manufacturer, DeviceId deviceId, int deviceRevision)
        {
            FileType = fileType;
            DeviceVersion = deviceVersion;
            Protocol = protocol;
            Manufacturer = manufacturer;
            DeviceId = deviceId;
            DeviceRevision = deviceRevision;
            Error = FileError.CreateNoError();
        }

        public FileType FileType { get; private set; }

        public DeviceVersion DeviceVersion { get; private set; }

        public Protocol Protocol { get; private set; }

        public Manufacturer Manufacturer { get; private set; }

        public DeviceId DeviceId { get; private set; }

        public int DeviceRevision { get; private set; }

        public FileError Error { get; private set; }

        public byte[] ToByteArray()
        {
            using (MemoryStream stream = new MemoryStream())
            using (BinaryWriter writer = new BinaryWriter(stream))
            {
                byte[] deviceId = Encoding.UTF8.GetBytes(DeviceId.ToString());
                writer.Write(Magic);
                writer.Write(LayoutVersion);
                writer.Write((byte)FileType);
                writer.Write((byte)DeviceVersion);
                writer.Write((byte)Protocol);
                writer.Write(Manufacturer.ID);
                writer.Write((ushort)DeviceRevision);
                writer.Write((byte)deviceId.Length);
                writer.Write(deviceId);
                writer.Flush();
                return stream.ToArray();
            }
        }

        /// <summary>
        /// Reads the header at the start of a file's bytes; data gets the bytes after it. A file
        /// that does not start with a header of this layout gives null and an Invalid error.
        /// </summary>
        public static BinaryHeader CreateFromFile(byte[] content, out byte[] data, out FileError error)
        {
            data = null;
            try
            {
                using (BinaryReader reader = new BinaryReader(new MemoryStream(content)))
                {
                    if (Encoding.ASCII.GetString(reader.ReadBytes(Magic.Length)) != "DEHF" || reader.ReadByte() != LayoutVersion)
                    {
                        error = new FileError(FileError.Error.Invalid, new Exception("The data has no device data file header."));
                        return null;
                    }
                    FileType fileType = (FileType)reader.ReadByte();
                    DeviceVersion deviceVersion = (DeviceVersion)reader.ReadByte();
                    Protocol protocol = (Protocol)reader.ReadByte();
                    Manufacturer manufacturer = new Manufacturer(reader.ReadUInt32());
                    int deviceRevision = reader.ReadUInt16();
                    DeviceId deviceId = DeviceId.GetFrom(new StringValue(Encoding.UTF8.GetString(reader.ReadBytes(reader.ReadByte()))));
                    int headerLength = (int)reader.BaseStream.Position;
                    data = new byte[content.Length - headerLength];
                    Array.Copy(content, headerLength, data, 0, data.Length);
                    error = FileError.CreateNoError();
                    return new BinaryHeader(fileType, deviceVersion, protocol, manufacturer, deviceId, deviceRevision);
                }
            }
            catch (EndOfStreamException e)
            {
                error = new FileError(FileError.Error.Invalid, e);
                return null;
            }
        }
    }
}
