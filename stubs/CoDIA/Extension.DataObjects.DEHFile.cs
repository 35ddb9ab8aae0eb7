// Stand-in for the parts of the CoDIA data-object framework that turn a value into the bytes a
// device takes over CDI and back (filter chains, the EDD parameter data objects they are chosen
// for), and for the CDI transactions and addresses. The framework comes with the FDT frame
// application and is not to be had here.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using CoDIA.BasicDataTypes;
using CoDIA.Extension.DataTypes;
using CoDIA.Extension.EDDDataTypes;
using CoDIA.Extension.Frameworks.DataObjects.Filters;
using CoDIA.Extension.Frameworks.EDDDataObjects.DataObjects;
using CoDIA.Extension.Interfaces.Frameworks.DataObjects.Framework;
using CoDIA.Extension.Services.Implementation.Application.Communication.TransactionManagementService.CDI;

namespace CoDIA.Extension.Interfaces.Frameworks.DataObjects.Framework
{
    public partial interface IAttribute
    {
    }

    public partial interface IPublishingReasons
    {
    }

    /// <summary>
    /// The parent of a data object; its communication type picks the filters of its parameters.
    /// </summary>
    public partial interface IDataObjectParent
    {
        CommunicationType CommunicationType { get; }
    }

    public partial interface IDataObjectName
    {
    }

    public partial interface IDataObjectContext
    {
    }

    /// <summary>
    /// A data object that stands for a device parameter.
    /// </summary>
    public partial interface IDeviceParameterDataObject
    {
        bool IsDeviceParameter { get; }

        IDataObjectParent Parent { get; }
    }

    /// <summary>
    /// One step of a filter chain: Forward turns what the device sent into the value, Reverse
    /// turns the value into what is sent.
    /// </summary>
    public partial interface IFilter
    {
        CoDIAValue Forward(CoDIAValue value);

        CoDIAValue Reverse(CoDIAValue value);
    }
}

namespace CoDIA.Extension.Frameworks.DataObjects.Framework
{
    /// <summary>
    /// Filters by their place: Forward runs them from the first, Reverse from the last.
    /// </summary>
    public partial class FilterChain
    {
        private readonly SortedDictionary<int, IFilter> _filters = new SortedDictionary<int, IFilter>();

        public IFilter this[int index]
        {
            get { return _filters[index]; }
            set { _filters[index] = value; }
        }

        public CoDIAValue Forward(CoDIAValue value)
        {
            foreach (IFilter filter in _filters.Values)
                value = filter.Forward(value);
            return value;
        }

        public CoDIAValue Reverse(CoDIAValue value)
        {
            IFilter[] filters = new IFilter[_filters.Count];
            _filters.Values.CopyTo(filters, 0);
            for (int i = filters.Length - 1; i >= 0; i--)
                value = filters[i].Reverse(value);
            return value;
        }
    }
}

namespace CoDIA.Extension.Frameworks.DataObjects.Filters
{
    /// <summary>
    /// A number as the device takes it: its bytes, most significant first.
    /// </summary>
    public partial class BigEndianFilter<T> : IFilter where T : NumericType, new()
    {
        public CoDIAValue Forward(CoDIAValue value)
        {
            byte[] data = (byte[])((ByteArrayValue)value).Value.Clone();
            if (BitConverter.IsLittleEndian)
                Array.Reverse(data);
            return new T().FromBytes(data);
        }

        public CoDIAValue Reverse(CoDIAValue value)
        {
            byte[] data = ((NumericType)value).ToBytes();
            if (BitConverter.IsLittleEndian)
                Array.Reverse(data);
            return new ByteArrayValue(data);
        }
    }

    /// <summary>
    /// A string as the device takes it: Latin-1 bytes padded with blanks to the given length.
    /// </summary>
    public partial class StringPadRight : IFilter
    {
        private static readonly Encoding Latin1 = Encoding.GetEncoding("ISO-8859-1");
        private readonly int _length;

        public StringPadRight(int length)
        {
            _length = length;
        }

        public CoDIAValue Forward(CoDIAValue value)
        {
            return new StringValue(Latin1.GetString(((ByteArrayValue)value).Value).TrimEnd(' '));
        }

        public CoDIAValue Reverse(CoDIAValue value)
        {
            return new ByteArrayValue(Latin1.GetBytes(value.ToString().PadRight(_length)));
        }
    }
}

namespace CoDIA.Extension.Frameworks.EDDDataObjects.ProtocolSpecific
{
    /// <summary>
    /// The filters a device parameter's value passes on its way to the device, by the parent's
    /// communication type; null where that type has none for the parameter.
    /// </summary>
    public static partial class Communication
    {
        private static readonly Dictionary<Type, Type> CDIFilters = new Dictionary<Type, Type>
        {
            { typeof(EDDU8DataObject), typeof(BigEndianFilter<U8Value>) },
            { typeof(EDDU16DataObject), typeof(BigEndianFilter<U16Value>) },
            { typeof(EDDU32DataObject), typeof(BigEndianFilter<U32Value>) },
            { typeof(EDDU64DataObject), typeof(BigEndianFilter<U64Value>) },
            { typeof(EDDI8DataObject), typeof(BigEndianFilter<I8Value>) },
            { typeof(EDDI16DataObject), typeof(BigEndianFilter<I16Value>) },
            { typeof(EDDI32DataObject), typeof(BigEndianFilter<I32Value>) },
            { typeof(EDDI64DataObject), typeof(BigEndianFilter<I64Value>) },
            { typeof(EDDFloatDataObject), typeof(BigEndianFilter<FloatValue>) },
            { typeof(EDDDoubleDataObject), typeof(BigEndianFilter<DoubleValue>) },
            { typeof(EDDDurationDataObject), typeof(BigEndianFilter<EDDDuration>) },
            { typeof(EDDStringEUCDataObject), typeof(StringPadRight) }
        };

        public static Type[] GetFiltersFor(IDeviceParameterDataObject dataObject)
        {
            Type filter;
            if (!dataObject.IsDeviceParameter || dataObject.Parent.CommunicationType != CommunicationType.CDI
                || !CDIFilters.TryGetValue(dataObject.GetType(), out filter))
                return null;
            return new[] { filter };
        }
    }
}

namespace CoDIA.Extension.Frameworks.EDDDataObjects.DataObjects
{
    public partial class EDDU8DataObject : IDeviceParameterDataObject { public bool IsDeviceParameter { get; set; } public IDataObjectParent Parent { get; set; } }
    public partial class EDDU16DataObject : IDeviceParameterDataObject { public bool IsDeviceParameter { get; set; } public IDataObjectParent Parent { get; set; } }
    public partial class EDDU32DataObject : IDeviceParameterDataObject { public bool IsDeviceParameter { get; set; } public IDataObjectParent Parent { get; set; } }
    public partial class EDDU64DataObject : IDeviceParameterDataObject { public bool IsDeviceParameter { get; set; } public IDataObjectParent Parent { get; set; } }
    public partial class EDDI8DataObject : IDeviceParameterDataObject { public bool IsDeviceParameter { get; set; } public IDataObjectParent Parent { get; set; } }
    public partial class EDDI16DataObject : IDeviceParameterDataObject { public bool IsDeviceParameter { get; set; } public IDataObjectParent Parent { get; set; } }
    public partial class EDDI64DataObject : IDeviceParameterDataObject { public bool IsDeviceParameter { get; set; } public IDataObjectParent Parent { get; set; } }
    public partial class EDDFloatDataObject : IDeviceParameterDataObject { public bool IsDeviceParameter { get; set; } public IDataObjectParent Parent { get; set; } }
    public partial class EDDDoubleDataObject : IDeviceParameterDataObject { public bool IsDeviceParameter { get; set; } public IDataObjectParent Parent { get; set; } }
    public partial class EDDDurationDataObject : IDeviceParameterDataObject { public bool IsDeviceParameter { get; set; } public IDataObjectParent Parent { get; set; } }
    public partial class EDDStringEUCDataObject : IDeviceParameterDataObject { public bool IsDeviceParameter { get; set; } public IDataObjectParent Parent { get; set; } }
    public partial class EDDDateDataObject : IDeviceParameterDataObject { public bool IsDeviceParameter { get; set; } public IDataObjectParent Parent { get; set; } }
    public partial class EDDDateAndTimeDataObject : IDeviceParameterDataObject { public bool IsDeviceParameter { get; set; } public IDataObjectParent Parent { get; set; } }
    public partial class EDDTimeDataObject : IDeviceParameterDataObject { public bool IsDeviceParameter { get; set; } public IDataObjectParent Parent { get; set; } }
    public partial class EDDTimeValueDataObject : IDeviceParameterDataObject { public bool IsDeviceParameter { get; set; } public IDataObjectParent Parent { get; set; } }
    public partial class IP4DataObject : IDeviceParameterDataObject { public bool IsDeviceParameter { get; set; } public IDataObjectParent Parent { get; set; } }
    public partial class KFloat32DataObject : IDeviceParameterDataObject { public bool IsDeviceParameter { get; set; } public IDataObjectParent Parent { get; set; } }
    public partial class KFloat64DataObject : IDeviceParameterDataObject { public bool IsDeviceParameter { get; set; } public IDataObjectParent Parent { get; set; } }

    public partial class EDDI32DataObject : IDeviceParameterDataObject
    {
        public EDDI32DataObject() : this(null)
        {
        }

        public bool IsDeviceParameter { get; set; }

        public new IDataObjectParent Parent { get; set; }
    }
}

namespace CoDIA.Extension.Services.Implementation.Application.Communication.TransactionManagementService.CDI
{
    /// <summary>
    /// A short CDI address: the low and high byte of the parameter id.
    /// </summary>
    public partial class CDIShortAddress
    {
        public CDIShortAddress(byte pidLow, byte pidHigh)
        {
            PidLow = pidLow;
            PidHigh = pidHigh;
        }

        public byte PidLow { get; private set; }

        public byte PidHigh { get; private set; }
    }

    /// <summary>
    /// A long CDI address: block, instance, parameter within the block and array index.
    /// </summary>
    public partial class CDILongAddress
    {
        public CDILongAddress(ushort blockID, byte instance, ushort relParamID, byte arrayID)
        {
            BlockID = blockID;
            Instance = instance;
            RelParamID = relParamID;
            ArrayID = arrayID;
        }

        public ushort BlockID { get; private set; }

        public byte Instance { get; private set; }

        public ushort RelParamID { get; private set; }

        public byte ArrayID { get; private set; }
    }

    public partial class CDICommand
    {
        public enum CommandType
        {
            TableAccessReadDDArray,
            TableAccessWriteDDArray,
            TableAccessReadLongAddress,
            TableAccessWriteLongAddress
        }

        public CDICommand(CommandType type, CDIShortAddress address)
        {
            Type = type;
            ShortAddress = address;
        }

        public CDICommand(CommandType type, CDILongAddress address)
        {
            Type = type;
            LongAddress = address;
        }

        public CommandType Type { get; private set; }

        public bool IsShort
        {
            get { return ShortAddress != null; }
        }

        public CDIShortAddress ShortAddress { get; private set; }

        public CDILongAddress LongAddress { get; private set; }
    }

    /// <summary>
    /// A CDI request to the device: a read, or a write with the data to write.
    /// </summary>
    public partial class CDITransactionRequest
    {
        public CDITransactionRequest(CDICommand command) : this(command, null)
        {
        }

        public CDITransactionRequest(CDICommand command, byte[] data)
        {
            Command = command;
            Data = data;
        }

        public CDICommand Command { get; private set; }

        public byte[] Data { get; private set; }
    }

    public partial class CDITransactionResponse
    {
        public CDITransactionResponse(byte[] communicationData)
        {
            CommunicationData = communicationData;
        }

        public byte[] CommunicationData { get; private set; }
    }
}

namespace CoDIA.Extension.Frameworks.DataObjects.ProtocolSpecific.CDI
{
    /// <summary>
    /// How a parameter is read over CDI: the parameter id (two bytes for a short address, six
    /// for a long one) and an optional mask. Its XML string, the communication identifier of the
    /// parameter, is the id in hex, then ':' and the mask in hex when there is one.
    /// </summary>
    public partial class CommunicationConfigurationCDIRead : CoDIAValue
    {
        public CommunicationConfigurationCDIRead(byte[] pid, int arrayIndex, byte[] mask)
        {
            Command = pid.Length == 2
                ? new CDICommand(CDICommand.CommandType.TableAccessReadDDArray, new CDIShortAddress(pid[0], pid[1]))
                : new CDICommand(CDICommand.CommandType.TableAccessReadLongAddress, new CDILongAddress((ushort)(pid[0] + pid[1] * 0x100), pid[2], (ushort)(pid[3] + pid[4] * 0x100), pid[5]));
            Pid = pid;
            Mask = mask;
        }

        public CDICommand Command { get; private set; }

        private byte[] Pid { get; set; }

        public byte[] Mask { get; private set; }

        public string ToXmlString()
        {
            string pid = BitConverter.ToString(Pid).Replace("-", "");
            return Mask == null ? pid : pid + ":" + BitConverter.ToString(Mask).Replace("-", "");
        }

        public CoDIAValue FromXmlString(string text)
        {
            string[] parts = text.Split(':');
            return new CommunicationConfigurationCDIRead(FromHex(parts[0]), 0, parts.Length > 1 ? FromHex(parts[1]) : null);
        }

        private static byte[] FromHex(string hex)
        {
            byte[] data = new byte[hex.Length / 2];
            for (int i = 0; i < data.Length; i++)
                data[i] = byte.Parse(hex.Substring(2 * i, 2), NumberStyles.HexNumber);
            return data;
        }
    }
}
