/*
 * XmlSerializer types for the write-list part: the WriteList root holds Parameter entries, each
 * with a name, an order and one typed value. They mirror the dataset's value types but are
 * separate classes in the write-list namespace. Their child elements use the default qualified
 * form, so unlike the dataset's unqualified elements, they sit in that namespace.
 */
namespace DEHFile.xDEH.Schemas.DEH_WriteList
{
    using System.Xml.Serialization;

    // The types of DEH_WriteList.xsd: the parameters, with their values, that a download writes
    // to the device.

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.vendor.example/2017/DEH_WriteList")]
    [System.Xml.Serialization.XmlRootAttribute("WriteList", Namespace="http://www.vendor.example/2017/DEH_WriteList", IsNullable=false)]
    public class RootType {
        /// <summary>
        /// Parameters are repeated Parameter elements directly under the root, with no wrapping
        /// element.
        /// </summary>
        [XmlElement("Parameter")]
        public ParameterType[] Parameter { get; set; }
    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.vendor.example/2017/DEH_WriteList")]
    public class ParameterType {
        /// <summary>
        /// The same twenty value alternatives as a dataset variable, and the same mapping: plain
        /// text for most kinds, own types for dates and times.
        /// </summary>
        [XmlElement("val_ByteArrayValue", typeof(string))]
        [XmlElement("val_Date", typeof(EDDDateType))]
        [XmlElement("val_DateTime", typeof(EDDDateAndTimeType))]
        [XmlElement("val_Duration", typeof(string))]
        [XmlElement("val_F32", typeof(string))]
        [XmlElement("val_F64", typeof(string))]
        [XmlElement("val_IP4", typeof(string))]
        [XmlElement("val_KF32", typeof(string))]
        [XmlElement("val_KF64", typeof(string))]
        [XmlElement("val_S16", typeof(string))]
        [XmlElement("val_S32", typeof(string))]
        [XmlElement("val_S64", typeof(string))]
        [XmlElement("val_S8", typeof(string))]
        [XmlElement("val_String", typeof(string))]
        [XmlElement("val_Time", typeof(EDDTimeType))]
        [XmlElement("val_TimeValue", typeof(TimeValueType))]
        [XmlElement("val_U16", typeof(string))]
        [XmlElement("val_U32", typeof(string))]
        [XmlElement("val_U64", typeof(string))]
        [XmlElement("val_U8", typeof(string))]
        [XmlChoiceIdentifier("ItemElementName")]
        public object Item { get; set; }

        /// <summary>
        /// Not written as XML itself. It must be set to the element matching Item before writing,
        /// since it alone decides which val_ name a string value is written under.
        /// </summary>
        [XmlIgnore]
        public ItemChoiceType ItemElementName { get; set; }

        [XmlAttribute]
        public string Name { get; set; }

        /// <summary>
        /// Order is kept as text; none of these types parses it or sorts by it.
        /// </summary>
        [XmlAttribute]
        public string Order { get; set; }
    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.vendor.example/2017/DEH_WriteList", IncludeInSchema=false)]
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

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.vendor.example/2017/DEH_WriteList")]
    public class EDDDateType {
        [XmlElement]
        public string Year { get; set; }

        [XmlElement]
        public string Month { get; set; }

        [XmlElement]
        public string Day { get; set; }
    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.vendor.example/2017/DEH_WriteList")]
    public class EDDTimeType {
        [XmlAttribute]
        public bool HideDate { get; set; }

        /// <summary>
        /// The serializer's Specified pattern: HideDate is written only when this is true, and
        /// after reading it shows whether the attribute was present.
        /// </summary>
        [XmlIgnore]
        public bool HideDateSpecified { get; set; }

        /// <summary>
        /// The time is the element's text content.
        /// </summary>
        [XmlText]
        public string Value { get; set; }
    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.vendor.example/2017/DEH_WriteList")]
    public class EDDDateAndTimeType {
        [XmlElement]
        public string Year { get; set; }

        [XmlElement]
        public string BaseYear { get; set; }

        [XmlElement]
        public string Month { get; set; }

        [XmlElement]
        public string DayOfMonth { get; set; }

        [XmlElement]
        public string DayOfWeek { get; set; }

        [XmlElement]
        public string Summertime { get; set; }

        [XmlElement]
        public string Hour { get; set; }

        [XmlElement]
        public string Minutes { get; set; }

        [XmlElement]
        public string Milliseconds { get; set; }
    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.vendor.example/2017/DEH_WriteList")]
    public class TimeValueType {
        [XmlElement]
        public string BaseDate { get; set; }

        [XmlElement]
        public string TimeValue { get; set; }
    }
}
