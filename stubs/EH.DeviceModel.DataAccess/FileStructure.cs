// Stand-in for the file structure of the maker's device-model data-access library, which is not
// to be had here: the error object of every file operation, the file header, and the device data
// file in the old standard/reduced format. In this stand-in's own layout that file is the binary
// header, the MD5 checksum of the content (16 bytes) and the content: an XML document of the
// header, the variables and (in exchange files) the menu structure, gzip-compressed in binary
// (exchange) files and plain UTF-8 text in ASCII (archive) files.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Security.Cryptography;
using System.Text;
using System.Xml.Serialization;
using CoDIA.BasicDataTypes;
using CoDIA.Infrastructure.Localization;
using EH.DeviceModel.DataAccess.Data;
using EH.DeviceModel.DataAccess.Data.BinaryHeader;
using EH.DeviceModel.DataAccess.Data.FileStructure.Data;

namespace EH.DeviceModel.DataAccess.Data.FileStructure
{
    /// <summary>
    /// The outcome of a file operation: no error, or the kind of error and its cause.
    /// </summary>
    public class FileError
    {
        public enum Error
        {
            None,
            CreateInstanceException,
            ErrorWhileOpeningOrReading,
            Failed,
            Invalid,
            LoadSchemaFailed,
            NoData,
            NotAvailable,
            NotComplete,
            NotSupported,
            ValidationCheckFailed
        }

        public FileError(Error error) : this(error, null)
        {
        }

        public FileError(Error error, Exception exception)
        {
            ErrorCode = error;
            Exception = exception;
        }

        public Error ErrorCode { get; private set; }

        public Exception Exception { get; private set; }

        public static FileError CreateNoError()
        {
            return new FileError(Error.None);
        }

        public bool NoError()
        {
            return ErrorCode == Error.None;
        }

        public bool ExistError()
        {
            return !NoError();
        }

        public override string ToString()
        {
            return Exception == null ? ErrorCode.ToString() : ErrorCode + ": " + Exception.Message;
        }
    }

    /// <summary>
    /// What the device data file is made as: its type, device version, protocol and device
    /// revision, and the version of the file layout.
    /// </summary>
    public class DEHFileConfigurationContainer
    {
        public DEHFileConfigurationContainer(FileType fileType, int fileVersion, DeviceVersion deviceVersion, Protocol protocol, int deviceRevision)
        {
            FileType = fileType;
            FileVersion = fileVersion;
            DeviceVersion = deviceVersion;
            Protocol = protocol;
            DeviceRevision = deviceRevision;
        }

        public FileType FileType { get; private set; }

        public int FileVersion { get; private set; }

        public DeviceVersion DeviceVersion { get; private set; }

        public Protocol Protocol { get; private set; }

        public int DeviceRevision { get; private set; }
    }

    /// <summary>
    /// The parts of the header of the content.
    /// </summary>
    public class FileHeader
    {
        public class Device
        {
            public Device()
            {
            }

            public Device(string manufacturer, string deviceType, string deviceRevision, string ddRevision)
            {
                Manufacturer = manufacturer;
                DeviceType = deviceType;
                DeviceRevision = deviceRevision;
                DDRevision = ddRevision;
            }

            public string Manufacturer;
            public string DeviceType;
            public string DeviceRevision;
            public string DDRevision;
            public string DeviceName;
            public string FwVersion;
        }

        public class Options
        {
            [XmlElement]
            public Option[] Option;
        }

        public class Option
        {
            [XmlAttribute]
            public string ID;
            [XmlAttribute]
            public string Value;
        }

        /// <summary>
        /// A fieldbus block of the device: its data object, profile, revision, instance, index
        /// and whether it is instantiated ("True" or "False").
        /// </summary>
        public class HeaderFFBlock
        {
            [XmlAttribute]
            public string Reference;
            [XmlAttribute]
            public ushort Profile;
            [XmlAttribute]
            public ushort ProfileRevision;
            [XmlAttribute]
            public ushort Instance;
            [XmlAttribute]
            public ushort Index;
            [XmlAttribute]
            public string IsInstantiated;
        }
    }

    /// <summary>
    /// A device data file in the old standard/reduced format.
    /// </summary>
    public class DEHFile
    {
        private readonly DataReader _dataReader;
        private readonly HeaderData _header;

        /// <summary>
        /// A file of the header and the data the reader read from the device model;
        /// CreateDocument writes them into the content.
        /// </summary>
        public DEHFile(HeaderData header, IResourceManager resourceManager, DataReader dataReader, DEHFileConfigurationContainer configuration)
        {
            _header = header;
            _dataReader = dataReader;
            Error = FileError.CreateNoError();
            CompressedFile = new CompressedFile();
            try
            {
                BinHeader = new BinaryHeader.BinaryHeader(configuration.FileType, configuration.DeviceVersion, configuration.Protocol,
                    new Manufacturer(Convert.ToUInt32(header.Device.Manufacturer)), DeviceId.GetFrom(header.DeviceId), configuration.DeviceRevision);
                CompressedFile.Content = new FileContent(header.ToHeader(configuration.FileVersion));
            }
            catch (Exception e)
            {
                Error = new FileError(FileError.Error.CreateInstanceException, e);
            }
        }

        /// <summary>
        /// A file of the header alone.
        /// </summary>
        public DEHFile(HeaderData header, DEHFileConfigurationContainer configuration) : this(header, null, null, configuration)
        {
        }

        /// <summary>
        /// Reads a file from its bytes; Error tells what did not fit.
        /// </summary>
        public DEHFile(byte[] content)
        {
            CompressedFile = new CompressedFile();
            byte[] data;
            FileError error;
            BinHeader = BinaryHeader.BinaryHeader.CreateFromFile(content, out data, out error);
            Error = error;
            if (error.ExistError())
                return;
            try
            {
                byte[] checksum = new byte[16];
                byte[] payload = new byte[data.Length - checksum.Length];
                Array.Copy(data, checksum, checksum.Length);
                Array.Copy(data, checksum.Length, payload, 0, payload.Length);
                if (Convert.ToBase64String(checksum) != Convert.ToBase64String(MD5.Create().ComputeHash(payload)))
                {
                    Error = new FileError(FileError.Error.ValidationCheckFailed, new Exception("The checksum does not fit the content."));
                    return;
                }
                CompressedFile.SetPayload(payload, BinHeader.FileType);
            }
            catch (Exception e)
            {
                Error = new FileError(FileError.Error.ErrorWhileOpeningOrReading, e);
            }
        }

        public BinaryHeader.BinaryHeader BinHeader { get; private set; }

        public CompressedFile CompressedFile { get; private set; }

        public FileError Error { get; private set; }

        public FileType FileType
        {
            get { return BinHeader.FileType; }
        }

        /// <summary>
        /// Writes the header and the data the reader read (variables, and the menu structure of
        /// exchange files) into the content.
        /// </summary>
        public void CreateDocument()
        {
            if (CompressedFile.Content == null || _header == null)
                return;
            CompressedFile.Content = new FileContent(_header.ToHeader(CompressedFile.Content.Header.FileVersion));
            if (_dataReader != null)
            {
                CompressedFile.Content.Variables.Variable = _dataReader.Variables.ToArray();
                if (FileType == FileType.EHDD_EXCHANGE)
                    CompressedFile.Content.MenuStructure = _dataReader.MenuDataBlocks;
            }
        }

        /// <summary>
        /// Takes the content from its XML text.
        /// </summary>
        public void CreateDocument(string xml)
        {
            CompressedFile.Content = FileContent.Parse(xml);
        }

        public void Update(BinaryHeader.BinaryHeader binaryHeader)
        {
            BinHeader = binaryHeader;
        }

        public byte[] ToByteArray()
        {
            byte[] payload = CompressedFile.GetPayload(FileType);
            List<byte> file = new List<byte>(BinHeader.ToByteArray());
            file.AddRange(MD5.Create().ComputeHash(payload));
            file.AddRange(payload);
            return file.ToArray();
        }

        public void Save(string file)
        {
            try
            {
                File.WriteAllBytes(file, ToByteArray());
                Error = FileError.CreateNoError();
            }
            catch (Exception e)
            {
                Error = new FileError(FileError.Error.Failed, e);
            }
        }
    }
}

namespace EH.DeviceModel.DataAccess.Data.FileStructure.Data
{
    /// <summary>
    /// The content of a file and how it is stored: compressed in binary files, as text in ASCII
    /// files. The checksum is the MD5 of the stored bytes, in hex.
    /// </summary>
    public class CompressedFile
    {
        public FileContent Content { get; set; }

        public string Checksum { get; private set; }

        internal byte[] GetPayload(FileType fileType)
        {
            byte[] text = Encoding.UTF8.GetBytes(Content.ToString());
            byte[] payload = text;
            if (fileType != FileType.ASCII)
                using (MemoryStream stream = new MemoryStream())
                {
                    using (GZipStream zip = new GZipStream(stream, CompressionMode.Compress))
                        zip.Write(text, 0, text.Length);
                    payload = stream.ToArray();
                }
            Checksum = BitConverter.ToString(MD5.Create().ComputeHash(payload)).Replace("-", "");
            return payload;
        }

        internal void SetPayload(byte[] payload, FileType fileType)
        {
            byte[] text = payload;
            if (fileType != FileType.ASCII)
                using (MemoryStream result = new MemoryStream())
                {
                    using (GZipStream zip = new GZipStream(new MemoryStream(payload), CompressionMode.Decompress))
                        zip.CopyTo(result);
                    text = result.ToArray();
                }
            Content = FileContent.Parse(Encoding.UTF8.GetString(text));
            Checksum = BitConverter.ToString(MD5.Create().ComputeHash(payload)).Replace("-", "");
        }
    }

    /// <summary>
    /// The header of the content: device, dataset, tag, the header options and the fieldbus
    /// blocks.
    /// </summary>
    public class Header
    {
        public int DataSetIdent;
        public string Tag;
        public int FileVersion;
        public FileHeader.Device Device;
        public FileHeader.Options Options;
        [XmlElement]
        public FileHeader.HeaderFFBlock[] FFBlock;
    }

    /// <summary>
    /// The XML document of a file: header, variables and menu structure.
    /// </summary>
    [XmlRoot("DEHContent")]
    public class FileContent
    {
        private static readonly XmlSerializer Serializer = new XmlSerializer(typeof(FileContent));

        public FileContent()
        {
            Variables = new VariablesBlock();
        }

        internal FileContent(Header header) : this()
        {
            Header = header;
        }

        public Header Header { get; set; }

        public VariablesBlock Variables { get; set; }

        public string MenuStructure { get; set; }

        internal static FileContent Parse(string xml)
        {
            using (StringReader reader = new StringReader(xml))
                return (FileContent)Serializer.Deserialize(reader);
        }

        public override string ToString()
        {
            using (MemoryStream stream = new MemoryStream())
            {
                Serializer.Serialize(stream, this);
                stream.Position = 0;
                return new StreamReader(stream, Encoding.UTF8).ReadToEnd();
            }
        }
    }

    public class VariablesBlock
    {
        [XmlElement]
        public VariableData[] Variable { get; set; }

        /// <summary>
        /// The variables by their reference.
        /// </summary>
        [XmlIgnore]
        public Dictionary<string, VariableData> Reference2Variable
        {
            get
            {
                Dictionary<string, VariableData> variables = new Dictionary<string, VariableData>();
                foreach (VariableData variable in Variable ?? new VariableData[0])
                    variables[variable.Reference] = variable;
                return variables;
            }
        }
    }

    /// <summary>
    /// A variable of the file: its reference, the type of its value and the value's XML text.
    /// </summary>
    public class VariableData
    {
        public VariableData()
        {
        }

        public VariableData(string reference, CoDIAValue value)
        {
            Reference = reference;
            Type = value.GetType().FullName + ", " + value.GetType().Assembly.GetName().Name;
            Value = value.ToXmlString();
        }

        [XmlAttribute]
        public string Reference { get; set; }

        [XmlAttribute]
        public string Type { get; set; }

        [XmlText]
        public string Value { get; set; }

        /// <summary>
        /// The value, made anew from its text as a value of its type.
        /// </summary>
        public CoDIAValue GetCoDIAValue(FileType fileFormat)
        {
            CoDIAValue kind = (CoDIAValue)System.Runtime.Serialization.FormatterServices.GetUninitializedObject(System.Type.GetType(Type, true));
            return kind.FromXmlString(Value ?? string.Empty);
        }
    }
}
