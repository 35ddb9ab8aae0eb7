// Stand-in for the value types of the CoDIA DTM framework that the device data file reads from
// and writes to the device model and its XML persistency. The framework comes with the FDT frame
// application and is not to be had here.
using System;
using System.Globalization;
using System.Xml;
using CoDIA.Extension.EDDDataTypes.Structure;

namespace CoDIA.BasicDataTypes
{
    /// <summary>
    /// A value that writes itself into an XML element: as its text, or as child elements.
    /// </summary>
    public partial interface IPersistenceSerializer
    {
        void Serialize(XmlElement element);
    }

    /// <summary>
    /// A value held as the invariant text of one simple type.
    /// </summary>
    public abstract partial class NumericType : CoDIAValue, IPersistenceSerializer
    {
        public abstract string ToXmlString();

        public abstract CoDIAValue FromXmlString(string text);

        /// <summary>
        /// A new value of this kind from the text of the element.
        /// </summary>
        public CoDIAValue Deserialize(XmlElement element)
        {
            return FromXmlString(element.InnerText);
        }

        public void Serialize(XmlElement element)
        {
            element.InnerText = ToXmlString();
        }

        /// <summary>
        /// The value as bytes in the machine's order, and back.
        /// </summary>
        internal abstract byte[] ToBytes();

        internal abstract CoDIAValue FromBytes(byte[] data);

        public override string ToString()
        {
            return ToXmlString();
        }
    }

    public abstract partial class NumericType<T> : NumericType where T : IConvertible
    {
        protected NumericType(T value)
        {
            Value = value;
        }

        public T Value { get; private set; }

        protected abstract CoDIAValue Create(T value);

        public override string ToXmlString()
        {
            IFormattable formattable = Value as IFormattable;
            if (formattable == null)
                return Convert.ToString(Value, CultureInfo.InvariantCulture);
            return formattable.ToString(Value is float || Value is double ? "R" : null, CultureInfo.InvariantCulture);
        }

        public override CoDIAValue FromXmlString(string text)
        {
            return Create((T)Convert.ChangeType(text, typeof(T), CultureInfo.InvariantCulture));
        }

        internal override byte[] ToBytes()
        {
            object value = Value;
            switch (Type.GetTypeCode(typeof(T)))
            {
                case TypeCode.Byte: return new[] { (byte)value };
                case TypeCode.SByte: return new[] { unchecked((byte)(sbyte)value) };
                case TypeCode.Int16: return BitConverter.GetBytes((short)value);
                case TypeCode.UInt16: return BitConverter.GetBytes((ushort)value);
                case TypeCode.Int32: return BitConverter.GetBytes((int)value);
                case TypeCode.UInt32: return BitConverter.GetBytes((uint)value);
                case TypeCode.Int64: return BitConverter.GetBytes((long)value);
                case TypeCode.UInt64: return BitConverter.GetBytes((ulong)value);
                case TypeCode.Single: return BitConverter.GetBytes((float)value);
                case TypeCode.Double: return BitConverter.GetBytes((double)value);
            }
            throw new NotSupportedException(typeof(T).Name + " has no binary form.");
        }

        internal override CoDIAValue FromBytes(byte[] data)
        {
            object value;
            switch (Type.GetTypeCode(typeof(T)))
            {
                case TypeCode.Byte: value = data[0]; break;
                case TypeCode.SByte: value = unchecked((sbyte)data[0]); break;
                case TypeCode.Int16: value = BitConverter.ToInt16(data, 0); break;
                case TypeCode.UInt16: value = BitConverter.ToUInt16(data, 0); break;
                case TypeCode.Int32: value = BitConverter.ToInt32(data, 0); break;
                case TypeCode.UInt32: value = BitConverter.ToUInt32(data, 0); break;
                case TypeCode.Int64: value = BitConverter.ToInt64(data, 0); break;
                case TypeCode.UInt64: value = BitConverter.ToUInt64(data, 0); break;
                case TypeCode.Single: value = BitConverter.ToSingle(data, 0); break;
                case TypeCode.Double: value = BitConverter.ToDouble(data, 0); break;
                default: throw new NotSupportedException(typeof(T).Name + " has no binary form.");
            }
            return Create((T)value);
        }
    }

    public partial class U8Value : NumericType<byte>
    {
        public U8Value() : this(0) { }
        public U8Value(byte value) : base(value) { }
        protected override CoDIAValue Create(byte value) { return new U8Value(value); }
    }

    public partial class U16Value : NumericType<ushort>
    {
        public U16Value() : this(0) { }
        public U16Value(ushort value) : base(value) { }
        protected override CoDIAValue Create(ushort value) { return new U16Value(value); }
    }

    public partial class U32Value : NumericType<uint>
    {
        public U32Value() : this(0) { }
        public U32Value(uint value) : base(value) { }
        protected override CoDIAValue Create(uint value) { return new U32Value(value); }
    }

    public partial class U64Value : NumericType<ulong>
    {
        public U64Value() : this(0) { }
        public U64Value(ulong value) : base(value) { }
        protected override CoDIAValue Create(ulong value) { return new U64Value(value); }
    }

    public partial class I8Value : NumericType<sbyte>
    {
        public I8Value() : this(0) { }
        public I8Value(sbyte value) : base(value) { }
        protected override CoDIAValue Create(sbyte value) { return new I8Value(value); }
    }

    public partial class I16Value : NumericType<short>
    {
        public I16Value() : this(0) { }
        public I16Value(short value) : base(value) { }
        protected override CoDIAValue Create(short value) { return new I16Value(value); }
    }

    public partial class I32Value : NumericType<int>
    {
        public I32Value() : this(0) { }
        public I32Value(int value) : base(value) { }
        protected override CoDIAValue Create(int value) { return new I32Value(value); }
    }

    public partial class I64Value : NumericType<long>
    {
        public I64Value() : this(0) { }
        public I64Value(long value) : base(value) { }
        protected override CoDIAValue Create(long value) { return new I64Value(value); }
    }

    public partial class FloatValue : NumericType<float>
    {
        public FloatValue() : this(0) { }
        public FloatValue(float value) : base(value) { }
        protected override CoDIAValue Create(float value) { return new FloatValue(value); }
    }

    public partial class DoubleValue : NumericType<double>
    {
        public DoubleValue() : this(0) { }
        public DoubleValue(double value) : base(value) { }
        protected override CoDIAValue Create(double value) { return new DoubleValue(value); }
    }

    public partial class StringValue : IPersistenceSerializer
    {
        public StringValue() : this(string.Empty)
        {
        }

        public CoDIAValue Deserialize(XmlElement element)
        {
            return new StringValue(element.InnerText);
        }

        public void Serialize(XmlElement element)
        {
            element.InnerText = Value;
        }
    }

    /// <summary>
    /// Bytes, written to XML as Base64 text.
    /// </summary>
    public partial class ByteArrayValue : CoDIAValue, IPersistenceSerializer
    {
        public ByteArrayValue() : this(new byte[0])
        {
        }

        public ByteArrayValue(byte[] value)
        {
            Value = value;
        }

        public byte[] Value { get; private set; }

        public string ToXmlString()
        {
            return Convert.ToBase64String(Value);
        }

        public CoDIAValue FromXmlString(string text)
        {
            return new ByteArrayValue(Convert.FromBase64String(text));
        }

        public CoDIAValue Deserialize(XmlElement element)
        {
            return FromXmlString(element.InnerText);
        }

        public void Serialize(XmlElement element)
        {
            element.InnerText = ToXmlString();
        }

        public override string ToString()
        {
            return BitConverter.ToString(Value);
        }
    }

    public partial class BooleanValue : CoDIAValue
    {
        public BooleanValue(bool value)
        {
            Value = value;
        }

        public bool Value { get; private set; }

        public string ToXmlString()
        {
            return XmlConvert.ToString(Value);
        }

        public CoDIAValue FromXmlString(string text)
        {
            return new BooleanValue(XmlConvert.ToBoolean(text));
        }

        public override string ToString()
        {
            return ToXmlString();
        }
    }

    public partial class DateTimeValue : CoDIAValue
    {
        public DateTimeValue(DateTime value)
        {
            Value = value;
        }

        public DateTime Value { get; private set; }

        public string ToXmlString()
        {
            return XmlConvert.ToString(Value, XmlDateTimeSerializationMode.RoundtripKind);
        }

        public CoDIAValue FromXmlString(string text)
        {
            return new DateTimeValue(XmlConvert.ToDateTime(text, XmlDateTimeSerializationMode.RoundtripKind));
        }

        public override string ToString()
        {
            return ToXmlString();
        }
    }

    /// <summary>
    /// The structure of a menu: its submenus and parameters with their values, as one value.
    /// </summary>
    public partial class StructureValue : CoDIAValue
    {
        public StructureValue(Element value)
        {
            Value = value;
        }

        public Element Value { get; private set; }

        public string ToXmlString()
        {
            return Value.Reference;
        }

        public CoDIAValue FromXmlString(string text)
        {
            throw new NotSupportedException("A structure is read from the device model, not from text.");
        }
    }

    public partial class LocalizedStringValue
    {
        /// <summary>
        /// The text, which a resource manager turns into the text of the user's language.
        /// </summary>
        public string Value
        {
            get { return ToString(); }
        }
    }
}
