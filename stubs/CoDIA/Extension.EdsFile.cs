// Stand-in for the EDS file reader of the CoDIA CIP data objects, which comes with the FDT frame
// application and is not to be had here. It reads an electronic data sheet as its text format lays
// it out: sections in brackets, entries "Key = field, field, ...;" with quoted strings, "$"
// comments, and the parameter, enumeration, assembly and connection entries with their fields in
// the order the format gives them.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;

namespace CoDIA.Extension.Frameworks.DataObjects.ProtocolSpecific.CIP.EDSFile
{
    public partial class EDSFileReader
    {
        public enum Category
        {
            File,
            DeviceIdentification,
            Parameters,
            Assemblies,
            ConnectionManager
        }

        private static readonly Dictionary<Category, string> SectionNames = new Dictionary<Category, string>
        {
            { Category.File, "File" },
            { Category.DeviceIdentification, "Device" },
            { Category.Parameters, "Params" },
            { Category.Assemblies, "Assembly" },
            { Category.ConnectionManager, "Connection Manager" },
        };

        private readonly Dictionary<string, List<KeyValuePair<string, string[]>>> _sections = new Dictionary<string, List<KeyValuePair<string, string[]>>>(StringComparer.OrdinalIgnoreCase);

        public EDSFileReader(string fileName)
        {
            Parse(File.ReadAllText(fileName));
            Param = Entries(Category.Parameters).Where(e => e.Key.StartsWith("Param", StringComparison.OrdinalIgnoreCase))
                .Select(e => new EDSParam(e.Key, e.Value, Fields(Category.Parameters, "Enum" + e.Key.Substring(5)))).ToArray();
            ConnectionManager = new EDSConnectionManager(Entries(Category.ConnectionManager)
                .Where(e => e.Key.StartsWith("Connection", StringComparison.OrdinalIgnoreCase)).Select(e => new Connection(e.Value)).ToArray());
        }

        public EDSParam[] Param { get; private set; }

        public EDSConnectionManager ConnectionManager { get; private set; }

        /// <summary>
        /// True for a reference to an assembly ("Assem" and its number).
        /// </summary>
        public static bool IsAssemblyReference(string reference)
        {
            return reference != null && reference.StartsWith("Assem", StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// The first field of an entry, or null when the section has no such entry.
        /// </summary>
        public string GetValue(Category category, string key)
        {
            string[] fields = Fields(category, key);
            return fields == null ? null : fields[0];
        }

        public string[] GetKeys(Category category)
        {
            return Entries(category).Select(e => e.Key).ToArray();
        }

        public EDSParam GetParameter(string name)
        {
            return Param.FirstOrDefault(p => string.Equals(p.Name, name, StringComparison.OrdinalIgnoreCase));
        }

        public EDSAssembly GetAssembly(string key)
        {
            string[] fields = key == null ? null : Fields(Category.Assemblies, key);
            return fields == null ? null : new EDSAssembly(key, fields);
        }

        private List<KeyValuePair<string, string[]>> Entries(Category category)
        {
            List<KeyValuePair<string, string[]>> entries;
            return _sections.TryGetValue(SectionNames[category], out entries) ? entries : new List<KeyValuePair<string, string[]>>();
        }

        private string[] Fields(Category category, string key)
        {
            return Entries(category).Where(e => string.Equals(e.Key, key, StringComparison.OrdinalIgnoreCase)).Select(e => e.Value).FirstOrDefault();
        }

        private void Parse(string text)
        {
            List<KeyValuePair<string, string[]>> section = null;
            StringBuilder entry = new StringBuilder();
            bool quoted = false;
            for (int i = 0; i < text.Length; i++)
            {
                char c = text[i];
                if (c == '"')
                    quoted = !quoted;
                if (!quoted && c == '$')
                {
                    while (i < text.Length && text[i] != '\n')
                        i++;
                    continue;
                }
                if (!quoted && c == '[' && entry.ToString().Trim().Length == 0)
                {
                    int end = text.IndexOf(']', i);
                    section = new List<KeyValuePair<string, string[]>>();
                    _sections[text.Substring(i + 1, end - i - 1).Trim()] = section;
                    entry.Length = 0;
                    i = end;
                    continue;
                }
                if (!quoted && c == ';')
                {
                    string item = entry.ToString();
                    int equals = item.IndexOf('=');
                    if (section != null && equals > 0)
                        section.Add(new KeyValuePair<string, string[]>(item.Substring(0, equals).Trim(), Split(item.Substring(equals + 1))));
                    entry.Length = 0;
                    continue;
                }
                entry.Append(c);
            }
        }

        /// <summary>
        /// The comma-separated fields of an entry, trimmed; strings lose their quotes.
        /// </summary>
        private static string[] Split(string value)
        {
            List<string> fields = new List<string>();
            StringBuilder field = new StringBuilder();
            bool quoted = false;
            foreach (char c in value)
            {
                if (c == '"')
                    quoted = !quoted;
                else if (c == ',' && !quoted)
                {
                    fields.Add(field.ToString().Trim());
                    field.Length = 0;
                }
                else if (quoted || !char.IsWhiteSpace(c) || field.Length > 0)
                    field.Append(quoted || !char.IsWhiteSpace(c) ? c : ' ');
            }
            fields.Add(field.ToString().Trim());
            return fields.ToArray();
        }

        internal static string Field(string[] fields, int index)
        {
            return index < fields.Length ? fields[index] : string.Empty;
        }

        /// <summary>
        /// A number as the format writes it: decimal, or hexadecimal with 0x.
        /// </summary>
        internal static uint Number(string text)
        {
            if (string.IsNullOrEmpty(text))
                return 0;
            return text.StartsWith("0x", StringComparison.OrdinalIgnoreCase)
                ? uint.Parse(text.Substring(2), NumberStyles.HexNumber, CultureInfo.InvariantCulture)
                : (uint)long.Parse(text, CultureInfo.InvariantCulture);
        }
    }

    public partial class EDSConnectionManager
    {
        public EDSConnectionManager(Connection[] connections)
        {
            Connection = connections;
        }

        public Connection[] Connection { get; private set; }
    }

    /// <summary>
    /// The CIP elementary data types that the FDT data types are mapped from.
    /// </summary>
    public partial class DataTypeElementary
    {
        public enum eDataType
        {
            eUnknown,
            eBIT_STRING,
            eBYTE,
            eWORD,
            eDWORD,
            eINT8,
            eINT16,
            eINT32,
            eINT64,
            eUSINT,
            eUINT,
            eUDINT,
            eREAL,
            eLREAL,
            eTIME,
            eTOD,
            eDATE,
            eDATE_AND_TIME,
            eDT,
            eDT_S_MS_031,
            eS_MS_031,
            eS_MS_994,
            eS_MS_999
        }

        /// <summary>
        /// The data type of a CIP type code, eUnknown for the codes that have none here.
        /// </summary>
        public static eDataType FromCode(uint code)
        {
            switch (code)
            {
                case 0xC1: return eDataType.eBIT_STRING;
                case 0xC2: return eDataType.eINT8;
                case 0xC3: return eDataType.eINT16;
                case 0xC4: return eDataType.eINT32;
                case 0xC5: return eDataType.eINT64;
                case 0xC6: return eDataType.eUSINT;
                case 0xC7: return eDataType.eUINT;
                case 0xC8: return eDataType.eUDINT;
                case 0xCA: return eDataType.eREAL;
                case 0xCB: return eDataType.eLREAL;
                case 0xCD: return eDataType.eDATE;
                case 0xCE: return eDataType.eTOD;
                case 0xCF: return eDataType.eDATE_AND_TIME;
                case 0xD1: return eDataType.eBYTE;
                case 0xD2: return eDataType.eWORD;
                case 0xD3: return eDataType.eDWORD;
                case 0xDB: return eDataType.eTIME;
                default: return eDataType.eUnknown;
            }
        }
    }

    /// <summary>
    /// A parameter: "ParamN = reserved, link path size, link path, descriptor, data type, data
    /// size, name, units, help, min, max, default, multiplier, divider, base, offset, ...;" with
    /// its "EnumN" entry when it has one.
    /// </summary>
    public partial class EDSParam
    {
        public partial class Enum
        {
            public string Value;
            public string Text;
        }

        internal EDSParam(string key, string[] fields, string[] enumeration)
        {
            Name = key;
            LinkPath = EDSFileReader.Field(fields, 2);
            EPath = new EPath(LinkPath);
            Descriptor = EDSFileReader.Field(fields, 3);
            DataType = DataTypeElementary.FromCode(EDSFileReader.Number(EDSFileReader.Field(fields, 4)));
            ParameterName = EDSFileReader.Field(fields, 6);
            UnitsString = EDSFileReader.Field(fields, 7);
            DefaultValue = EDSFileReader.Field(fields, 11);
            ScalingMultiplier = EDSFileReader.Number(EDSFileReader.Field(fields, 12));
            ScalingDivider = EDSFileReader.Number(EDSFileReader.Field(fields, 13));
            ScalingBase = EDSFileReader.Number(EDSFileReader.Field(fields, 14));
            ScalingOffset = (int)EDSFileReader.Number(EDSFileReader.Field(fields, 15));
            List<Enum> entries = new List<Enum>();
            for (int i = 0; enumeration != null && i + 1 < enumeration.Length; i += 2)
                entries.Add(new Enum { Value = enumeration[i], Text = enumeration[i + 1] });
            EnumerationList = entries.ToArray();
            hasEnumeration = EnumerationList.Length > 0;
        }

        public string Name { get; private set; }
        public string ParameterName { get; private set; }
        public string Descriptor { get; private set; }
        public DataTypeElementary.eDataType DataType { get; private set; }
        public string DefaultValue { get; private set; }
        public string UnitsString { get; private set; }
        public string LinkPath { get; private set; }
        public EPath EPath { get; private set; }
        public uint ScalingMultiplier { get; private set; }
        public uint ScalingDivider { get; private set; }
        public uint ScalingBase { get; private set; }
        public int ScalingOffset { get; private set; }
        public bool hasEnumeration { get; private set; }
        public Enum[] EnumerationList { get; private set; }
    }

    /// <summary>
    /// An assembly: "AssemN = name, path, size, descriptor, reserved, reserved, member size,
    /// member reference, ...;" with sizes of members in bits.
    /// </summary>
    public partial class EDSAssembly
    {
        internal EDSAssembly(string key, string[] fields)
        {
            Key = key;
            Name = EDSFileReader.Field(fields, 0);
            Path = new EPath(EDSFileReader.Field(fields, 1));
            Size = EDSFileReader.Number(EDSFileReader.Field(fields, 2));
            List<EDSAssemblyMember> members = new List<EDSAssemblyMember>();
            for (int i = 6; i + 1 < fields.Length; i += 2)
                members.Add(new EDSAssemblyMember(EDSFileReader.Number(fields[i]), fields[i + 1]));
            Members = members.Count == 0 ? null : members.ToArray();
        }

        public string Key { get; private set; }
        public string Name { get; private set; }
        public EPath Path { get; private set; }
        public uint Size { get; private set; }
        public EDSAssemblyMember[] Members { get; private set; }
    }

    /// <summary>
    /// A member of an assembly: a parameter it names, or a value given in place.
    /// </summary>
    public partial class EDSAssemblyMember
    {
        public enum eValueType
        {
            eParameterName,
            ePresetValue
        }

        internal EDSAssemblyMember(uint size, string value)
        {
            Size = size;
            Value = value;
            ValueType = value.StartsWith("Param", StringComparison.OrdinalIgnoreCase) ? eValueType.eParameterName : eValueType.ePresetValue;
            ValAsUINT = ValueType == eValueType.ePresetValue ? EDSFileReader.Number(value) : 0;
        }

        public uint Size { get; private set; }
        public string Value { get; private set; }
        public eValueType ValueType { get; private set; }
        public uint ValAsUINT { get; private set; }
    }

    /// <summary>
    /// A CIP path given as hex bytes, read into its segments.
    /// </summary>
    public partial class EPath
    {
        private readonly byte[] _bytes;

        public EPath(string hexBytes)
        {
            _bytes = (hexBytes ?? string.Empty).Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries)
                .Select(b => byte.Parse(b, NumberStyles.HexNumber, CultureInfo.InvariantCulture)).ToArray();
            List<EPathMember> members = new List<EPathMember>();
            for (int i = 0; i < _bytes.Length; )
            {
                if ((_bytes[i] & 0xE0) != 0x20)
                {
                    members.Add(new EPathMember(EPathMember.eSegmentType.eOtherSegment));
                    i++;
                    continue;
                }
                LogicalSegment segment = new LogicalSegment(_bytes, i);
                members.Add(segment);
                i += segment.Length;
            }
            Members = members.ToArray();
        }

        public EPathMember[] Members { get; private set; }

        public string ValueAsBinHex
        {
            get { return string.Concat(_bytes.Select(b => b.ToString("X2")).ToArray()); }
        }
    }

    public partial class EPathMember
    {
        public enum eSegmentType
        {
            eLogicalSegment,
            eOtherSegment
        }

        public EPathMember(eSegmentType segmentType)
        {
            SegmentType = segmentType;
        }

        public eSegmentType SegmentType { get; private set; }
    }

    /// <summary>
    /// A logical segment: its type and format from the segment byte, its value little-endian and
    /// widened to four bytes.
    /// </summary>
    public partial class LogicalSegment : EPathMember
    {
        public enum eLogicalSegmentType
        {
            eClassId,
            eInstanceId,
            eMemberId,
            eConnectionPoint,
            eAttributeId,
            eSpecial,
            eServiceId,
            eReserved
        }

        public enum eLogicalFormat
        {
            eBit8,
            eBit16,
            eBit32,
            eNotApplicable
        }

        internal LogicalSegment(byte[] path, int index) : base(eSegmentType.eLogicalSegment)
        {
            byte segment = path[index];
            LogicalSegmentType = (eLogicalSegmentType)((segment >> 2) & 0x07);
            LogicalFormat = (eLogicalFormat)(segment & 0x03);
            int size = LogicalFormat == eLogicalFormat.eBit8 ? 1 : LogicalFormat == eLogicalFormat.eBit16 ? 2 : LogicalFormat == eLogicalFormat.eBit32 ? 4 : 0;
            int start = index + (size == 1 ? 1 : 2);
            Value = new byte[4];
            Array.Copy(path, start, Value, 0, Math.Min(size, path.Length - start));
            Length = start + size - index;
        }

        public eLogicalSegmentType LogicalSegmentType { get; private set; }
        public eLogicalFormat LogicalFormat { get; private set; }
        public byte[] Value { get; private set; }
        internal int Length { get; private set; }
    }

    /// <summary>
    /// A connection: "ConnectionN = trigger and transport, connection parameters, O->T RPI, size,
    /// format, T->O RPI, size, format, config 1 size, format, config 2 size, format, name, help,
    /// path;".
    /// </summary>
    public partial class Connection
    {
        internal Connection(string[] fields)
        {
            TriggerAndTransportMask = new TriggerAndTransport(EDSFileReader.Number(EDSFileReader.Field(fields, 0)));
            ConnectionTypePrioMask = new ConnectionParameters(EDSFileReader.Number(EDSFileReader.Field(fields, 1)));
            O2T_RPI = EDSFileReader.Field(fields, 2);
            O2T_Size = EDSFileReader.Field(fields, 3);
            O2T_Format = EDSFileReader.Field(fields, 4);
            T2O_RPI = EDSFileReader.Field(fields, 5);
            T2O_Size = EDSFileReader.Field(fields, 6);
            T2O_Format = EDSFileReader.Field(fields, 7);
            Config1_Size = EDSFileReader.Field(fields, 8);
            Config1_Format = EDSFileReader.Field(fields, 9);
            Config2_Size = EDSFileReader.Field(fields, 10);
            Config2_Format = EDSFileReader.Field(fields, 11);
            Name = EDSFileReader.Field(fields, 12);
            NameHelp = EDSFileReader.Field(fields, 13);
            EPath = EDSFileReader.Field(fields, 14);
        }

        public TriggerAndTransport TriggerAndTransportMask { get; private set; }
        public ConnectionParameters ConnectionTypePrioMask { get; private set; }
        public string O2T_RPI { get; private set; }
        public string O2T_Size { get; private set; }
        public string O2T_Format { get; private set; }
        public string T2O_RPI { get; private set; }
        public string T2O_Size { get; private set; }
        public string T2O_Format { get; private set; }
        public string Config1_Size { get; private set; }
        public string Config1_Format { get; private set; }
        public string Config2_Size { get; private set; }
        public string Config2_Format { get; private set; }
        public string Name { get; private set; }
        public string NameHelp { get; private set; }
        public string EPath { get; private set; }

        /// <summary>
        /// The trigger and transport bits: transport classes 0 to 6 in bits 0 to 6, the triggers
        /// in bits 16 to 18, the transport types in bits 24 to 27, server in bit 31.
        /// </summary>
        public partial class TriggerAndTransport
        {
            private readonly uint _mask;

            internal TriggerAndTransport(uint mask)
            {
                _mask = mask;
            }

            private bool Bit(int bit)
            {
                return (_mask & (1u << bit)) != 0;
            }

            public bool Class0 { get { return Bit(0); } }
            public bool Class1 { get { return Bit(1); } }
            public bool Class2 { get { return Bit(2); } }
            public bool Class3 { get { return Bit(3); } }
            public bool Class4 { get { return Bit(4); } }
            public bool Class5 { get { return Bit(5); } }
            public bool Class6 { get { return Bit(6); } }
            public bool TriggerCyclic { get { return Bit(16); } }
            public bool TriggerChangeOfState { get { return Bit(17); } }
            public bool TriggerApplication { get { return Bit(18); } }
            public bool ListenOnly { get { return Bit(24); } }
            public bool InputOnly { get { return Bit(25); } }
            public bool ExclusiveOwner { get { return Bit(26); } }
            public bool RedundantOwner { get { return Bit(27); } }
            public bool Server { get { return Bit(31); } }
        }

        /// <summary>
        /// The connection parameter bits of both directions: sizes in bits 0 to 3, real-time
        /// transfer formats in bits 8 to 15, connection types in bits 16 to 22, priorities in bits
        /// 24 to 30.
        /// </summary>
        public partial class ConnectionParameters
        {
            private readonly uint _mask;

            internal ConnectionParameters(uint mask)
            {
                _mask = mask;
            }

            private bool Bit(int bit)
            {
                return (_mask & (1u << bit)) != 0;
            }

            public bool O2T_FixedSizeSupported { get { return Bit(0); } }
            public bool O2T_VariableSizeSupported { get { return Bit(1); } }
            public bool T2O_FixedSizeSupported { get { return Bit(2); } }
            public bool T2O_VariableSizeSupported { get { return Bit(3); } }
            public uint O2T_RealTimeTransferFormat { get { return (_mask >> 8) & 0x0F; } }
            public uint T2O_RealTimeTransferFormat { get { return (_mask >> 12) & 0x0F; } }
            public bool O2T_ConnectionTypeNULL { get { return Bit(16); } }
            public bool O2T_ConnectionTypeMulticast { get { return Bit(17); } }
            public bool O2T_ConnectionTypePoint2Point { get { return Bit(18); } }
            public bool T2O_ConnectionTypeNULL { get { return Bit(20); } }
            public bool T2O_ConnectionTypeMulticast { get { return Bit(21); } }
            public bool T2O_ConnectionTypePoint2Point { get { return Bit(22); } }
            public bool O2T_PriorityLow { get { return Bit(24); } }
            public bool O2T_PriorityHigh { get { return Bit(25); } }
            public bool O2T_PriorityScheduled { get { return Bit(26); } }
            public bool T2O_PriorityLow { get { return Bit(28); } }
            public bool T2O_PriorityHigh { get { return Bit(29); } }
            public bool T2O_PriorityScheduled { get { return Bit(30); } }
        }
    }
}
