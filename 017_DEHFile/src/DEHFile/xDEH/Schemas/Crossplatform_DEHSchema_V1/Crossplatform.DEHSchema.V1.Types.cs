/*
 * XmlSerializer types for the parts of an xDEH dataset: a header with device type information, and
 * variables that each hold an optional CDI address, a unit, a display value, a change record and
 * one typed value. Each class maps to a schema type in one of two namespaces, the dataset one or
 * the CDI address one. Their child elements are marked unqualified, so in the XML they are read
 * and written with no namespace. For a variable's value, the serializer picks the element name
 * through a choice enum that must stay in step with the attribute list.
 */
namespace DEHFile.xDEH.Schemas.Crossplatform_DEHSchema_V1
{
    using System.Xml.Schema;
    using System.Xml.Serialization;

    // The types of Crossplatform_DEHSchema_V1.xsd beside RootType, and the CDI address types of
    // DEH_Address_CDI.xsd that the variables' Address elements hold.

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.vendor.example/2017/DEH")]
    public class HeaderType {
        /// <summary>
        /// Unqualified form: the element must appear with no namespace, or the serializer treats it
        /// as unknown and leaves the property null.
        /// </summary>
        [XmlElement(Form=XmlSchemaForm.Unqualified)]
        public string DateTime { get; set; }

        [XmlElement(Form=XmlSchemaForm.Unqualified)]
        public DeviceTypeInformationType DeviceTypeInformation { get; set; }

        [XmlElement(Form=XmlSchemaForm.Unqualified)]
        public string SystemTag { get; set; }
    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.vendor.example/2017/DEH")]
    public class DeviceTypeInformationType {
        [XmlElement(Form=XmlSchemaForm.Unqualified)]
        public string DeviceName { get; set; }

        [XmlElement(Form=XmlSchemaForm.Unqualified)]
        public string Vendor { get; set; }

        [XmlElement(Form=XmlSchemaForm.Unqualified)]
        public string Version { get; set; }
    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.vendor.example/2017/DEH")]
    public class VariableType {
        [XmlElement(Form=XmlSchemaForm.Unqualified)]
        public ProtocolType Address { get; set; }

        [XmlElement(Form=XmlSchemaForm.Unqualified)]
        public string Unit { get; set; }

        [XmlElement(Form=XmlSchemaForm.Unqualified)]
        public string DisplayValue { get; set; }

        [XmlElement(Form=XmlSchemaForm.Unqualified)]
        public ChangedType Changed { get; set; }

        /// <summary>
        /// The value is one of twenty alternative elements. Numbers, strings, durations, IP
        /// addresses and byte arrays arrive as plain text. The date and time kinds map to their own
        /// types below.
        /// </summary>
        [XmlElement("val_ByteArrayValue", typeof(string), Form=XmlSchemaForm.Unqualified)]
        [XmlElement("val_Date", typeof(EDDDateType), Form=XmlSchemaForm.Unqualified)]
        [XmlElement("val_DateTime", typeof(EDDDateAndTimeType), Form=XmlSchemaForm.Unqualified)]
        [XmlElement("val_Duration", typeof(string), Form=XmlSchemaForm.Unqualified)]
        [XmlElement("val_F32", typeof(string), Form=XmlSchemaForm.Unqualified)]
        [XmlElement("val_F64", typeof(string), Form=XmlSchemaForm.Unqualified)]
        [XmlElement("val_IP4", typeof(string), Form=XmlSchemaForm.Unqualified)]
        [XmlElement("val_KF32", typeof(string), Form=XmlSchemaForm.Unqualified)]
        [XmlElement("val_KF64", typeof(string), Form=XmlSchemaForm.Unqualified)]
        [XmlElement("val_S16", typeof(string), Form=XmlSchemaForm.Unqualified)]
        [XmlElement("val_S32", typeof(string), Form=XmlSchemaForm.Unqualified)]
        [XmlElement("val_S64", typeof(string), Form=XmlSchemaForm.Unqualified)]
        [XmlElement("val_S8", typeof(string), Form=XmlSchemaForm.Unqualified)]
        [XmlElement("val_String", typeof(string), Form=XmlSchemaForm.Unqualified)]
        [XmlElement("val_Time", typeof(EDDTimeType), Form=XmlSchemaForm.Unqualified)]
        [XmlElement("val_TimeValue", typeof(TimeValueType), Form=XmlSchemaForm.Unqualified)]
        [XmlElement("val_U16", typeof(string), Form=XmlSchemaForm.Unqualified)]
        [XmlElement("val_U32", typeof(string), Form=XmlSchemaForm.Unqualified)]
        [XmlElement("val_U64", typeof(string), Form=XmlSchemaForm.Unqualified)]
        [XmlElement("val_U8", typeof(string), Form=XmlSchemaForm.Unqualified)]
        [XmlChoiceIdentifier("ItemElementName")]
        public object Item { get; set; }

        /// <summary>
        /// Not written as XML itself. It names which val_ element Item came from or is written as,
        /// and must match Item's type. This is needed because most of the twenty names share the
        /// string type, so the type alone cannot choose the element.
        /// </summary>
        [XmlIgnore]
        public ItemChoiceType ItemElementName { get; set; }

        /// <summary>
        /// The identifier is carried as an attribute of the variable, not as a child element.
        /// </summary>
        [XmlAttribute]
        public string Identifier { get; set; }
    }

    /// <summary>
    /// IncludeInSchema=false keeps this enum out of generated schemas. Its member names must equal
    /// the element names in Item's list, because the serializer matches them by name.
    /// </summary>
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.vendor.example/2017/DEH", IncludeInSchema=false)]
    public enum ItemChoiceType {
        val_ByteArrayValue,
        val_Date,
        val_DateTime,
        val_Duration,
        val_F32,
        val_F64,
        val_IP4,
        val_KF32,
        val_KF64,
        val_S16,
        val_S32,
        val_S64,
        val_S8,
        val_String,
        val_Time,
        val_TimeValue,
        val_U16,
        val_U32,
        val_U64,
        val_U8,
    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.vendor.example/2017/DEH")]
    public class ChangedType {
        /// <summary>
        /// Value must parse as an unsigned integer; LastChange is kept as unparsed text.
        /// </summary>
        [XmlAttribute]
        public uint Value { get; set; }

        [XmlAttribute]
        public string LastChange { get; set; }
    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.vendor.example/2017/DEH")]
    public class EDDDateType {
        [XmlElement(Form=XmlSchemaForm.Unqualified)]
        public string Year { get; set; }

        [XmlElement(Form=XmlSchemaForm.Unqualified)]
        public string Month { get; set; }

        [XmlElement(Form=XmlSchemaForm.Unqualified)]
        public string Day { get; set; }
    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.vendor.example/2017/DEH")]
    public class EDDTimeType {
        [XmlAttribute]
        public bool HideDate { get; set; }

        /// <summary>
        /// This follows the serializer's Specified pattern: HideDate is written only when this is
        /// true, and after reading it tells whether the attribute was present.
        /// </summary>
        [XmlIgnore]
        public bool HideDateSpecified { get; set; }

        /// <summary>
        /// The time itself is the element's text content, kept as an unparsed string.
        /// </summary>
        [XmlText]
        public string Value { get; set; }
    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.vendor.example/2017/DEH")]
    public class EDDDateAndTimeType {
        [XmlElement(Form=XmlSchemaForm.Unqualified)]
        public string Year { get; set; }

        [XmlElement(Form=XmlSchemaForm.Unqualified)]
        public string BaseYear { get; set; }

        [XmlElement(Form=XmlSchemaForm.Unqualified)]
        public string Month { get; set; }

        [XmlElement(Form=XmlSchemaForm.Unqualified)]
        public string DayOfMonth { get; set; }

        [XmlElement(Form=XmlSchemaForm.Unqualified)]
        public string DayOfWeek { get; set; }

        [XmlElement(Form=XmlSchemaForm.Unqualified)]
        public string Summertime { get; set; }

        [XmlElement(Form=XmlSchemaForm.Unqualified)]
        public string Hour { get; set; }

        [XmlElement(Form=XmlSchemaForm.Unqualified)]
        public string Minutes { get; set; }

        [XmlElement(Form=XmlSchemaForm.Unqualified)]
        public string Milliseconds { get; set; }
    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.vendor.example/2017/DEH")]
    public class TimeValueType {
        [XmlElement(Form=XmlSchemaForm.Unqualified)]
        public string BaseDate { get; set; }

        [XmlElement(Form=XmlSchemaForm.Unqualified)]
        public string TimeValue { get; set; }
    }

    /// <summary>
    /// A subset of a dataset's variables; the device model reader names it, no element of
    /// revision 1 holds one.
    /// </summary>
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.vendor.example/2017/DEH")]
    public class DataSubsetType {
    }

    /// <summary>
    /// Of the address kinds, only a CDI address is mapped.
    /// </summary>
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.vendor.example/2017/DEH")]
    public class ProtocolType {
        [XmlElement(Form=XmlSchemaForm.Unqualified)]
        public CommandType CDI { get; set; }
    }

    /// <summary>
    /// This type lives in the CDI address namespace, not the dataset one.
    /// </summary>
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.vendor.example/2017/DEH_CDI")]
    public class CommandType {
        /// <summary>
        /// A CDI address is either a Short or a Long element, and Item holds a ShortType or a
        /// LongType to match. The two types differ, so no choice enum is needed here.
        /// </summary>
        [XmlElement("Short", typeof(ShortType), Form=XmlSchemaForm.Unqualified)]
        [XmlElement("Long", typeof(LongType), Form=XmlSchemaForm.Unqualified)]
        public object Item { get; set; }

        /// <summary>
        /// Read from and written as hex text; for example, "0F01" becomes the two bytes 15 and 1.
        /// </summary>
        [XmlAttribute(DataType="hexBinary")]
        public byte[] Mask { get; set; }
    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.vendor.example/2017/DEH_CDI")]
    public class ShortType {
        /// <summary>
        /// Each parameter-id byte is an attribute, and its value in the XML must be a number from 0
        /// to 255.
        /// </summary>
        [XmlAttribute]
        public byte PID_L { get; set; }

        [XmlAttribute]
        public byte PID_H { get; set; }
    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.vendor.example/2017/DEH_CDI")]
    public class LongType {
        /// <summary>
        /// The long form has six parameter-id bytes, against two in the short form.
        /// </summary>
        [XmlAttribute]
        public byte PID0 { get; set; }

        [XmlAttribute]
        public byte PID1 { get; set; }

        [XmlAttribute]
        public byte PID2 { get; set; }

        [XmlAttribute]
        public byte PID3 { get; set; }

        [XmlAttribute]
        public byte PID4 { get; set; }

        [XmlAttribute]
        public byte PID5 { get; set; }
    }
}
