// Stand-in for the value types of the CoDIA DTM framework that the FDT parameter adapter passes
// through its data-access services. The framework comes with the FDT frame application and is not
// to be had here.
using System;
using System.Globalization;

namespace CoDIA.BasicDataTypes
{
    /// <summary>
    /// A value that data access reads and writes. Its XML string is the text an XML document
    /// carries for it; FromXmlString makes a value of the same kind from such a text.
    /// </summary>
    public partial interface CoDIAValue
    {
        string ToXmlString();

        CoDIAValue FromXmlString(string text);
    }

    public partial interface IBasicDataObjectFlagsValue
    {
    }

    public partial interface IU8DataType
    {
        byte Value { get; }
    }

    public partial interface IU16DataType
    {
        ushort Value { get; }
    }

    public partial interface IU32DataType
    {
        uint Value { get; }
    }

    public partial class StringValue : CoDIAValue
    {
        public StringValue(string value)
        {
            Value = value;
        }

        public string Value { get; private set; }

        public string ToXmlString()
        {
            return Value;
        }

        public CoDIAValue FromXmlString(string text)
        {
            return new StringValue(text);
        }

        public override string ToString()
        {
            return Value;
        }
    }

    public partial class StringArrayValue : CoDIAValue
    {
        public StringArrayValue(string[] value)
        {
            Value = value ?? new string[0];
        }

        public string[] Value { get; private set; }

        public string ToXmlString()
        {
            return string.Join(" ", Value);
        }

        public CoDIAValue FromXmlString(string text)
        {
            return new StringArrayValue(text.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries));
        }

        public override string ToString()
        {
            return ToXmlString();
        }
    }

    /// <summary>
    /// A number of one of the integral or floating types; a value read from its XML string keeps
    /// that type.
    /// </summary>
    public partial class NumberValue : CoDIAValue, IU8DataType, IU16DataType, IU32DataType
    {
        public NumberValue(IConvertible value)
        {
            Value = value;
        }

        public IConvertible Value { get; private set; }

        byte IU8DataType.Value
        {
            get { return Value.ToByte(CultureInfo.InvariantCulture); }
        }

        ushort IU16DataType.Value
        {
            get { return Value.ToUInt16(CultureInfo.InvariantCulture); }
        }

        uint IU32DataType.Value
        {
            get { return Value.ToUInt32(CultureInfo.InvariantCulture); }
        }

        public string ToXmlString()
        {
            return Value.ToString(CultureInfo.InvariantCulture);
        }

        public CoDIAValue FromXmlString(string text)
        {
            return new NumberValue((IConvertible)Convert.ChangeType(text, Value.GetTypeCode(), CultureInfo.InvariantCulture));
        }

        public override string ToString()
        {
            return ToXmlString();
        }
    }

    /// <summary>
    /// The dotted path of a data object in a module's data-object tree.
    /// </summary>
    public partial class DataObjectReferenceValue : CoDIAValue
    {
        private readonly string _reference;

        public DataObjectReferenceValue(string reference)
        {
            _reference = reference;
        }

        public string ToXmlString()
        {
            return _reference;
        }

        public CoDIAValue FromXmlString(string text)
        {
            return new DataObjectReferenceValue(text);
        }

        public override string ToString()
        {
            return _reference;
        }
    }

    public partial class LocalizedStringValue : CoDIAValue
    {
        public string ToXmlString()
        {
            return ToString();
        }

        public CoDIAValue FromXmlString(string text)
        {
            return new StringValue(text);
        }
    }
}
