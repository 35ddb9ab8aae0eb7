// Stand-in for the EDD value types of the CoDIA DTM framework that the device data file stores
// (dates, times, durations, IP addresses, floats with decimal places), the menu and structure
// values the device model hands out, and the helpers that classify and display values. The
// framework comes with the FDT frame application and is not to be had here.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using System.Xml;
using System.Xml.Linq;
using CoDIA.BasicDataTypes;
using CoDIA.Extension.EDDDataTypes;
using CoDIA.Extension.EDDDataTypes.List;
using CoDIA.Infrastructure.Localization;

namespace CoDIA.Extension.DataTypes
{
    public enum eValueType
    {
        NoValue,
        Blob,
        Date,
        DateTime,
        Double,
        Duration,
        Float,
        IP4,
        Image,
        Int8,
        Int16,
        Int32,
        Int64,
        KFloat32,
        KFloat64,
        Menu,
        Method,
        String,
        Time,
        TimeValue,
        UInt8,
        UInt16,
        UInt32,
        UInt64
    }

    public static partial class ValueHelper
    {
        private static readonly Dictionary<Type, eValueType> ValueTypes = new Dictionary<Type, eValueType>
        {
            { typeof(ByteArrayValue), eValueType.Blob }, { typeof(EDDDate), eValueType.Date },
            { typeof(EDDDateAndTime), eValueType.DateTime }, { typeof(DoubleValue), eValueType.Double },
            { typeof(EDDDuration), eValueType.Duration }, { typeof(FloatValue), eValueType.Float },
            { typeof(IP4Value), eValueType.IP4 }, { typeof(I8Value), eValueType.Int8 },
            { typeof(I16Value), eValueType.Int16 }, { typeof(I32Value), eValueType.Int32 },
            { typeof(I64Value), eValueType.Int64 }, { typeof(KFloat32Value), eValueType.KFloat32 },
            { typeof(KFloat64Value), eValueType.KFloat64 }, { typeof(EDDMenu), eValueType.Menu },
            { typeof(StringValue), eValueType.String }, { typeof(EDDTime), eValueType.Time },
            { typeof(EDDTimeValue), eValueType.TimeValue }, { typeof(U8Value), eValueType.UInt8 },
            { typeof(U16Value), eValueType.UInt16 }, { typeof(U32Value), eValueType.UInt32 },
            { typeof(U64Value), eValueType.UInt64 }
        };

        public static eValueType GetValueType(CoDIAValue value)
        {
            eValueType type;
            return value != null && ValueTypes.TryGetValue(value.GetType(), out type) ? type : eValueType.NoValue;
        }

        /// <summary>
        /// The text a user sees for the value: the label of its enumeration entry, or the value in
        /// the EDD display format (such as "%.2f" or ".2f" for two decimals), then the unit. The
        /// inch units are named in the texts the host gives for them.
        /// </summary>
        public static string GetDisplayValue(string displayFormat, CoDIAValue value, IResourceManager resourceManager, EDDListType enumeration, string unit, string unitForDisplay_ft_in_8, string unitForDisplay_ft_in_16)
        {
            if (value == null)
                return string.Empty;
            string text = enumeration == null ? null : enumeration.GetLabel(value.ToString());
            if (text != null && resourceManager != null)
                text = resourceManager.GetString(text);
            if (text == null)
            {
                Match decimals = Regex.Match(displayFormat ?? string.Empty, @"\.(\d+)[fFeEgG]");
                IFormattable number = value is FloatValue ? (IFormattable)((FloatValue)value).Value : value is DoubleValue ? ((DoubleValue)value).Value : null;
                text = decimals.Success && number != null ? number.ToString("F" + decimals.Groups[1].Value, CultureInfo.InvariantCulture) : value.ToString();
            }
            return string.IsNullOrEmpty(unit) ? text : text + " " + unit;
        }
    }
}

namespace CoDIA.Extension.EDDDataTypes
{
    public enum EDDType
    {
        unknown,
        i8,
        i16,
        i32,
        u8,
        u16,
        u32
    }

    public static partial class CoDIAValueTypeConverter
    {
        public static EDDType ToEDDType(CoDIAValue value)
        {
            if (value is I8Value) return EDDType.i8;
            if (value is I16Value) return EDDType.i16;
            if (value is I32Value) return EDDType.i32;
            if (value is U8Value) return EDDType.u8;
            if (value is U16Value) return EDDType.u16;
            if (value is U32Value) return EDDType.u32;
            return EDDType.unknown;
        }
    }

    /// <summary>
    /// A menu of the device model: its reference and its entries, each a parameter reference or
    /// a submenu. Its XML string is the menu tree as elements.
    /// </summary>
    public partial class EDDMenu : CoDIAValue
    {
        public EDDMenu(string reference, params object[] items)
        {
            Reference = reference;
            Items = items;
        }

        public string Reference { get; private set; }

        public object[] Items { get; private set; }

        /// <summary>
        /// The parameter references of the menu and its submenus, depth first.
        /// </summary>
        public IEnumerable<string> GetParameterReferences()
        {
            foreach (object item in Items)
            {
                EDDMenu menu = item as EDDMenu;
                if (menu == null)
                    yield return (string)item;
                else
                    foreach (string reference in menu.GetParameterReferences())
                        yield return reference;
            }
        }

        public string ToXmlString()
        {
            return ToElement().ToString(SaveOptions.DisableFormatting);
        }

        public CoDIAValue FromXmlString(string text)
        {
            return FromElement(XElement.Parse(text));
        }

        private XElement ToElement()
        {
            return new XElement("Menu", new XAttribute("Reference", Reference),
                Items.Select(i => i is EDDMenu ? ((EDDMenu)i).ToElement() : new XElement("Parameter", i)));
        }

        private static EDDMenu FromElement(XElement element)
        {
            return new EDDMenu((string)element.Attribute("Reference"),
                element.Elements().Select(e => e.Name == "Menu" ? (object)FromElement(e) : e.Value).ToArray());
        }

        public override string ToString()
        {
            return Reference;
        }
    }

    /// <summary>
    /// An IP version 4 address in dotted text.
    /// </summary>
    public partial class IP4Value : NumericType<string>
    {
        public IP4Value() : this("0.0.0.0") { }
        public IP4Value(string value) : base(value) { }
        protected override CoDIAValue Create(string value) { return new IP4Value(value); }
    }

    /// <summary>
    /// A duration in milliseconds.
    /// </summary>
    public partial class EDDDuration : NumericType<ulong>
    {
        public EDDDuration() : this(0) { }
        public EDDDuration(ulong value) : base(value) { }
        protected override CoDIAValue Create(ulong value) { return new EDDDuration(value); }
    }

    /// <summary>
    /// A float with the number of decimal places it is shown with.
    /// </summary>
    public partial class KFloat32
    {
        public KFloat32(float value, byte decimalPlaces)
        {
            Value = value;
            DecimalPlaces = decimalPlaces;
        }

        public float Value { get; private set; }

        public byte DecimalPlaces { get; private set; }
    }

    public partial class KFloat64
    {
        public KFloat64(double value, byte decimalPlaces)
        {
            Value = value;
            DecimalPlaces = decimalPlaces;
        }

        public double Value { get; private set; }

        public byte DecimalPlaces { get; private set; }
    }

    public partial class KFloat32Value : CoDIAValue, IPersistenceSerializer
    {
        public KFloat32Value(KFloat32 value)
        {
            Value = value;
        }

        public KFloat32 Value { get; private set; }

        public string ToXmlString()
        {
            return Value.Value.ToString("F" + Value.DecimalPlaces, CultureInfo.InvariantCulture);
        }

        public CoDIAValue FromXmlString(string text)
        {
            return new KFloat32Value(new KFloat32(float.Parse(text, CultureInfo.InvariantCulture), Value.DecimalPlaces));
        }

        public void Serialize(XmlElement element)
        {
            element.InnerText = ToXmlString();
        }

        public override string ToString()
        {
            return ToXmlString();
        }
    }

    public partial class KFloat64Value : CoDIAValue, IPersistenceSerializer
    {
        public KFloat64Value(KFloat64 value)
        {
            Value = value;
        }

        public KFloat64 Value { get; private set; }

        public string ToXmlString()
        {
            return Value.Value.ToString("F" + Value.DecimalPlaces, CultureInfo.InvariantCulture);
        }

        public CoDIAValue FromXmlString(string text)
        {
            return new KFloat64Value(new KFloat64(double.Parse(text, CultureInfo.InvariantCulture), Value.DecimalPlaces));
        }

        public void Serialize(XmlElement element)
        {
            element.InnerText = ToXmlString();
        }

        public override string ToString()
        {
            return ToXmlString();
        }
    }

    /// <summary>
    /// Base of the EDD date and time values, which write themselves as child elements (or, for a
    /// time, as text and a HideDate attribute) and read such an element back.
    /// </summary>
    public abstract partial class EDDDateTimeBase : CoDIAValue, IPersistenceSerializer
    {
        protected EDDDateTimeBase(DateTime value)
        {
            Value = value;
        }

        public DateTime Value { get; private set; }

        public abstract void Serialize(XmlElement element);

        public abstract CoDIAValue Deserialize(XmlElement element);

        public string ToXmlString()
        {
            XmlElement element = new XmlDocument().CreateElement(GetType().Name);
            Serialize(element);
            return element.OuterXml;
        }

        public CoDIAValue FromXmlString(string text)
        {
            XmlDocument document = new XmlDocument();
            document.LoadXml(text);
            return Deserialize(document.DocumentElement);
        }

        protected static void Append(XmlElement element, string name, object value)
        {
            element.AppendChild(element.OwnerDocument.CreateElement(name)).InnerText = Convert.ToString(value, CultureInfo.InvariantCulture);
        }

        protected static int Read(XmlElement element, string name)
        {
            return int.Parse(element.GetElementsByTagName(name)[0].InnerText, CultureInfo.InvariantCulture);
        }

        public override string ToString()
        {
            return Value.ToString("s", CultureInfo.InvariantCulture);
        }
    }

    public partial class EDDDate : EDDDateTimeBase
    {
        public EDDDate() : this(DateTime.MinValue.Date) { }

        public EDDDate(DateTime value) : base(value.Date) { }

        public override void Serialize(XmlElement element)
        {
            Append(element, "Year", Value.Year);
            Append(element, "Month", Value.Month);
            Append(element, "Day", Value.Day);
        }

        public override CoDIAValue Deserialize(XmlElement element)
        {
            return new EDDDate(new DateTime(Read(element, "Year"), Read(element, "Month"), Read(element, "Day")));
        }
    }

    /// <summary>
    /// A time of day; HideDate tells whether a date shown with it is hidden.
    /// </summary>
    public partial class EDDTime : EDDDateTimeBase
    {
        public EDDTime() : this(DateTime.MinValue, false) { }

        public EDDTime(DateTime value, bool hideDate) : base(value)
        {
            HideDate = hideDate;
        }

        public bool HideDate { get; private set; }

        public override void Serialize(XmlElement element)
        {
            element.InnerText = Value.ToString("HH:mm:ss.fff", CultureInfo.InvariantCulture);
            element.SetAttribute("HideDate", HideDate.ToString());
        }

        public override CoDIAValue Deserialize(XmlElement element)
        {
            DateTime time = DateTime.ParseExact(element.InnerText, "HH:mm:ss.fff", CultureInfo.InvariantCulture);
            return new EDDTime(DateTime.MinValue + time.TimeOfDay, element.HasAttribute("HideDate") && bool.Parse(element.GetAttribute("HideDate")));
        }
    }

    /// <summary>
    /// Date and time in the EDD form: the year after a base year, the day of the week, summer
    /// time, and the milliseconds of the minute.
    /// </summary>
    public partial class EDDDateAndTime : EDDDateTimeBase
    {
        private const int BaseYear = 1900;

        public EDDDateAndTime() : this(new DateTime(BaseYear, 1, 1), false) { }

        public EDDDateAndTime(DateTime value, bool summertime) : base(value)
        {
            Summertime = summertime;
        }

        public bool Summertime { get; private set; }

        public override void Serialize(XmlElement element)
        {
            Append(element, "Year", Value.Year - BaseYear);
            Append(element, "BaseYear", BaseYear);
            Append(element, "Month", Value.Month);
            Append(element, "DayOfMonth", Value.Day);
            Append(element, "DayOfWeek", (int)Value.DayOfWeek);
            Append(element, "Summertime", Summertime ? 1 : 0);
            Append(element, "Hour", Value.Hour);
            Append(element, "Minutes", Value.Minute);
            Append(element, "Milliseconds", Value.Second * 1000 + Value.Millisecond);
        }

        public override CoDIAValue Deserialize(XmlElement element)
        {
            DateTime value = new DateTime(Read(element, "BaseYear") + Read(element, "Year"), Read(element, "Month"), Read(element, "DayOfMonth"), Read(element, "Hour"), Read(element, "Minutes"), 0);
            return new EDDDateAndTime(value.AddMilliseconds(Read(element, "Milliseconds")), Read(element, "Summertime") != 0);
        }
    }

    /// <summary>
    /// A point in time as a base date and the 1/32 milliseconds since its midnight.
    /// </summary>
    public partial class EDDTimeValue : EDDDateTimeBase
    {
        public EDDTimeValue() : this(DateTime.MinValue) { }

        public EDDTimeValue(DateTime value) : base(value) { }

        public override void Serialize(XmlElement element)
        {
            Append(element, "BaseDate", Value.Date.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture));
            Append(element, "TimeValue", (long)(Value.TimeOfDay.TotalMilliseconds * 32));
        }

        public override CoDIAValue Deserialize(XmlElement element)
        {
            DateTime date = DateTime.ParseExact(element.GetElementsByTagName("BaseDate")[0].InnerText, "yyyy-MM-dd", CultureInfo.InvariantCulture);
            return new EDDTimeValue(date.AddMilliseconds(long.Parse(element.GetElementsByTagName("TimeValue")[0].InnerText, CultureInfo.InvariantCulture) / 32.0));
        }
    }
}

namespace CoDIA.Extension.EDDDataTypes.List
{
    /// <summary>
    /// The entries of an enumeration: the label of each value, by the value's text.
    /// </summary>
    public partial class EDDListType
    {
        private readonly Dictionary<string, string> _labels;

        public EDDListType(Dictionary<string, string> labels)
        {
            _labels = labels;
        }

        public string GetLabel(string value)
        {
            string label;
            return _labels.TryGetValue(value, out label) ? label : null;
        }
    }
}

namespace CoDIA.Extension.EDDDataTypes.Structure
{
    /// <summary>
    /// A node of a menu's structure: a menu with its children or a parameter with its value.
    /// </summary>
    public abstract partial class Element
    {
        protected Element(string reference, Element[] children)
        {
            Reference = reference;
            Children = children;
        }

        public string Reference { get; private set; }

        public Element[] Children { get; private set; }

        public bool IsMenu
        {
            get { return this is Menu; }
        }

        public bool IsParameter
        {
            get { return this is Parameter; }
        }
    }

    public partial class Menu : Element
    {
        public Menu(string reference, params Element[] children) : base(reference, children)
        {
        }
    }

    /// <summary>
    /// A parameter with its value and what the device model tells of it: its type, unit, display
    /// format, enumeration, CDI address (communication identifier) and how often it was changed.
    /// </summary>
    public partial class Parameter : Element
    {
        public Parameter(string reference, CoDIAValue value) : base(reference, null)
        {
            Value = value;
            ValueType = CoDIA.Extension.DataTypes.ValueHelper.GetValueType(value);
            Unit = new LocalizedString(null, null, null, string.Empty, null);
            LastChange = DateTime.Now;
        }

        public CoDIAValue Value { get; set; }

        public CoDIA.Extension.DataTypes.eValueType ValueType { get; set; }

        public LocalizedString Unit { get; set; }

        public string DisplayFormat { get; set; }

        public EDDListType EnumList { get; set; }

        public EDDListType BitEnumList { get; set; }

        public string CommunicationIdentifier { get; set; }

        public uint ChangedCounter { get; set; }

        public DateTime LastChange { get; set; }
    }
}
