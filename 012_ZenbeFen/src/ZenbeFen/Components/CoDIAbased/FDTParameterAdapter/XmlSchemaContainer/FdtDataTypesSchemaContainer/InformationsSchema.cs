/*
 * XML-serializable classes for FDT data type elements, such as variables, ranges, units, alarms
 * and variants. A class where one of several child elements may appear exposes that choice as an
 * object property, OneField, with one XmlElementAttribute for each permitted type. The serializer
 * writes the element name that matches the runtime type. The setter also records that type in
 * Selector by parsing the type name into the class's FieldKindSelector enum. Both backing members
 * are excluded from serialization. Several array fields start with one default element, so a fresh
 * object serializes with one empty child.
 */
namespace ZenbeFen.Components.CoDIAbased.FDTParameterAdapter.XmlSchemaContainer.FdtDataTypesSchemaContainer
{
	/// <summary>
	/// EnumeratorEntries starts as an empty array, so an unset instance writes no entry elements.
	/// </summary>
	public class EnumeratorVariable : FdtElementBase {
		[System.Xml.Serialization.XmlElementAttribute]
		public Variable Variable;

		[System.Xml.Serialization.XmlElementAttribute]
		public EnumeratorEntries[] EnumeratorEntries = new EnumeratorEntries[0];

        public EnumeratorVariable()
        {
        }

        public EnumeratorVariable(Variable Variable)
        {
            this.Variable = Variable;
        }
	}

	public class BitVariable : FdtElementBase {
		
		[System.Xml.Serialization.XmlElementAttribute]
		public EnumeratorEntry[] EnumeratorEntry = new EnumeratorEntry[0];

        public BitVariable()
        {
        }
	}

	public class BitEnumeratorVariable : FdtElementBase {
		
		[System.Xml.Serialization.XmlElementAttribute]
		public BitVariable BitVariable;
		
		[System.Xml.Serialization.XmlElementAttribute]
		public BitEnumeratorEntries BitEnumeratorEntries;

        public BitEnumeratorVariable()
        {
        }

        public BitEnumeratorVariable(BitVariable BitVariable)
        {
            this.BitVariable = BitVariable;
        }
	}

	/// <summary>
	/// Only OneField is serialized. _OneField and Selector are ignored by the serializer and follow
	/// from the setter.
	/// </summary>
	public class Unit : FdtRWBase {
		
		[System.Xml.Serialization.XmlIgnoreAttribute]
		private object _OneField;

		[System.Xml.Serialization.XmlIgnoreAttribute]
		public FieldKindSelector Selector;

	    public Unit()
	    {
	    }

	    public Unit(EnumeratorVariable EnumeratorVariable)
	    {
	        OneField = EnumeratorVariable;
	    }
        public Unit(ChannelReference ChannelReference)
	    {
            OneField = ChannelReference;
	    }

	    /// <summary>
	    /// During deserialization XmlSerializer assigns this property, so Selector is recomputed
	    /// from the element that was read.
	    /// </summary>
	    [System.Xml.Serialization.XmlElementAttribute("ChannelReference", typeof(ChannelReference))]
		[System.Xml.Serialization.XmlElementAttribute("EnumeratorVariable", typeof(EnumeratorVariable))]
		public object OneField {
			get {
				return this._OneField;
			}
			set {
				this._OneField = value;
				// Example: assigning new ChannelReference("x") yields the name "ChannelReference",
				// which parses to FieldKindSelector.ChannelReference. The serializer then writes
				// the element with idref="x". Enum.Parse is case-sensitive here, so a type whose
				// name is not an enum member throws ArgumentException. Assigning null throws
				// NullReferenceException at GetType.
				string elName = value.GetType().Name;
				this.Selector = ((FieldKindSelector)(System.Enum.Parse(typeof(FieldKindSelector), elName)));
			}
		}
		
		public enum FieldKindSelector {
			
			EnumeratorVariable,
			
			ChannelReference,
		}
	}

    public class ChannelReference : FdtElementBase
    {
        [System.Xml.Serialization.XmlAttribute]
        public string idref;

        public ChannelReference()
		{
		}

        public ChannelReference(string idref)
        {
            this.idref = idref;
        }
	}

    /// <summary>
    /// Choice between a NumberData and a ChannelReference, kept in sync with Selector as described
    /// for Unit.
    /// </summary>
    public class UpperRange : FdtElementBase
    {
        [System.Xml.Serialization.XmlIgnoreAttribute]
        private object _OneField;

        [System.Xml.Serialization.XmlIgnoreAttribute]
        public FieldKindSelector Selector;

        public UpperRange()
        {
        }

        public UpperRange(NumberData NumberData)
        {
            OneField = NumberData;
        }
        public UpperRange(ChannelReference ChannelReference)
        {
            OneField = ChannelReference;
        }

        [System.Xml.Serialization.XmlElementAttribute("ChannelReference", typeof(ChannelReference))]
        [System.Xml.Serialization.XmlElementAttribute("NumberData", typeof(NumberData))]
        public object OneField
        {
            get
            {
                return this._OneField;
            }
            set
            {
                this._OneField = value;
                string elName = value.GetType().Name;
                this.Selector = ((FieldKindSelector)(System.Enum.Parse(typeof(FieldKindSelector), elName)));
            }
        }

        public enum FieldKindSelector
        {

            NumberData,

            ChannelReference,
        }
    }

    /// <summary>
    /// Inherits OneField and UpperRange.FieldKindSelector, so a lower bound allows the same two
    /// element types. Each constructor runs the base default constructor first and then sets
    /// OneField.
    /// </summary>
    public class LowerRange : UpperRange
    {
        public LowerRange()
        {
        }

        public LowerRange(NumberData NumberData)
        {
            OneField = NumberData;
        }
        public LowerRange(ChannelReference ChannelReference)
        {
            OneField = ChannelReference;
        }
    }

    /// <summary>
    /// These fields carry no attributes, so each is serialized as a child element named after the
    /// field. A field left null is omitted.
    /// </summary>
    public class Range : FdtElementBase
    {
        public LowerRange LowerRange;

        public UpperRange UpperRange;

        public Unit Unit;

        public Range()
		{
		}

        public Range(LowerRange LowerRange, UpperRange UpperRange)
        {
            this.LowerRange = LowerRange;
            this.UpperRange = UpperRange;
        }
	}

	/// <summary>
	/// A new Ranges holds one empty Range, so it serializes one Range element until the constructor
	/// or a caller replaces the whole array.
	/// </summary>
	public class Ranges : FdtRWBase {
		
		[System.Xml.Serialization.XmlElementAttribute]
		public Range[] Range = new Range[] { new Range() };

        public Ranges()
        {
        }

        public Ranges(Range[] Range)
        {
            this.Range = Range;
        }
	}

	/// <summary>
	/// Starts with one empty ChannelReference, so an unset list still writes one element with no
	/// idref.
	/// </summary>
	public class ChannelReferences : FdtElementBase
	{
		
		[System.Xml.Serialization.XmlElementAttribute]
		public ChannelReference[] ChannelReference = new ChannelReference[] { new ChannelReference() };

        public ChannelReferences()
        {
        }

        public ChannelReferences(ChannelReference[] ChannelReference)
        {
            this.ChannelReference = ChannelReference;
        }
	}

	/// <summary>
	/// The value is written as an XML attribute, so it stays text.
	/// </summary>
	public class StaticValue : FdtElementBase {
		
		[System.Xml.Serialization.XmlAttributeAttribute]
		public string staticValue;

        public StaticValue()
        {
		}
	}

	/// <summary>
	/// Choice between a StaticValue and a ChannelReferences element. The alarmType constructor
	/// leaves OneField null, and Selector then holds its first member, StaticValue, until OneField
	/// is set.
	/// </summary>
	public class Alarm : FdtElementBase {
		
		[System.Xml.Serialization.XmlAttributeAttribute]
		public alarmType alarmType;
		
		[System.Xml.Serialization.XmlElementAttribute]
		public Unit Unit;
		
		[System.Xml.Serialization.XmlIgnoreAttribute]
		private object _OneField;
		
		[System.Xml.Serialization.XmlIgnoreAttribute]
		public FieldKindSelector Selector;

	    public Alarm()
	    {
	    }

	    public Alarm(alarmType alarmType)
	    {
	        this.alarmType = alarmType;
	    }

	    [System.Xml.Serialization.XmlElementAttribute("StaticValue", typeof(StaticValue))]
		[System.Xml.Serialization.XmlElementAttribute("ChannelReferences", typeof(ChannelReferences))]
		public object OneField {
			get {
				return this._OneField;
			}
			set {
				this._OneField = value;
				string elName = value.GetType().Name;
				this.Selector = ((FieldKindSelector)(System.Enum.Parse(typeof(FieldKindSelector), elName)));
			}
		}
		
		public enum FieldKindSelector {
			
			StaticValue,
			
			ChannelReferences,
		}
	}

	/// <summary>
	/// Defaults to one empty Alarm, in the same way as Ranges.
	/// </summary>
	public class Alarms : FdtElementBase {
		
		[System.Xml.Serialization.XmlElementAttribute]
		public Alarm[] Alarm = new Alarm[] { new Alarm() };

        public Alarms()
        {
        }

        public Alarms(Alarm[] Alarm)
        {
            this.Alarm = Alarm;
        }
	}
	
	/// <summary>
	/// The field serializes as an element named "string"; the @ only lets a keyword be used as a
	/// name.
	/// </summary>
	public class Display : FdtElementBase
	{
		public string @string;

        public Display()
        {
        }

        public Display(string @string)
        {
            this.@string = @string;
        }
	}

	public class DtmVariableReference : FdtElementBase {
		
		[System.Xml.Serialization.XmlAttributeAttribute]
		public string reference;

        public DtmVariableReference()
        {
        }

        public DtmVariableReference(string reference)
        {
            this.reference = reference;
        }
	}

	/// <summary>
	/// bitLength is written as an attribute, and OneField chooses between a Display and a
	/// DtmVariableReference child.
	/// </summary>
	public class StructuredElement : FdtElementBase {
		
		[System.Xml.Serialization.XmlAttributeAttribute]
		public uint bitLength;
		
		[System.Xml.Serialization.XmlIgnoreAttribute]
		private object _OneField;
		
		[System.Xml.Serialization.XmlIgnoreAttribute]
		public FieldKindSelector Selector;

        public StructuredElement()
        {
        }

        public StructuredElement(uint bitLength)
        {
            this.bitLength = bitLength;
        }

        [System.Xml.Serialization.XmlElementAttribute("Display", typeof(Display))]
		[System.Xml.Serialization.XmlElementAttribute("DtmVariableReference", typeof(DtmVariableReference))]
		public object OneField {
			get {
				return this._OneField;
			}
			set {
				this._OneField = value;
				string elName = value.GetType().Name;
				this.Selector = ((FieldKindSelector)(System.Enum.Parse(typeof(FieldKindSelector), elName)));
			}
		}
		
		public enum FieldKindSelector {
			
			Display,
			
			DtmVariableReference,
		}
	}

	/// <summary>
	/// Starts with one empty StructuredElement, whose bitLength is 0.
	/// </summary>
	public class StructuredElements : FdtElementBase {
		
		[System.Xml.Serialization.XmlElementAttribute]
		public StructuredElement[] StructuredElement = new StructuredElement[] { new StructuredElement() };

        public StructuredElements()
        {
        }

        public StructuredElements(StructuredElement[] StructuredElement)
        {
            this.StructuredElement = StructuredElement;
        }
    }
	
	/// <summary>
	/// Pairs the binary variable with its structured elements; dataTypeDescriptor is written as an
	/// attribute.
	/// </summary>
	public class StructuredVariable : FdtElementBase {
		
		[System.Xml.Serialization.XmlElementAttribute]
		public BinaryVariable BinaryVariable;
		
		[System.Xml.Serialization.XmlElementAttribute]
		public StructuredElements StructuredElements;
		
		[System.Xml.Serialization.XmlAttributeAttribute]
		public string dataTypeDescriptor;

        public StructuredVariable()
        {
        }

        public StructuredVariable(BinaryVariable BinaryVariable, StructuredElements StructuredElements)
        {
            this.BinaryVariable = BinaryVariable;
            this.StructuredElements = StructuredElements;
        }
	}

	/// <summary>
	/// dataType, byteLength and displayFormat have no attributes and serialize as child elements.
	/// Each typed constructor sets dataType and exactly one payload. The default constructor leaves
	/// OneField null, and Selector then holds StringData.
	/// </summary>
	public class Variant : FdtElementBase {
		
		public dataType dataType;
		
		public uint byteLength;
		
		public string displayFormat;

		[System.Xml.Serialization.XmlIgnoreAttribute]
		private object _OneField;

		[System.Xml.Serialization.XmlIgnoreAttribute]
		public FieldKindSelector Selector;

	    public Variant()
	    {
	    }

	    public Variant(dataType dataType, StringData StringData)
	    {
	        this.dataType = dataType;
	        OneField = StringData;
	    }
        public Variant(dataType dataType, NumberData NumberData)
        {
            this.dataType = dataType;
            OneField = NumberData;
        }
	    public Variant(dataType dataType, TimeData TimeData)
	    {
            this.dataType = dataType;
            OneField = TimeData;
	    }
        public Variant(dataType dataType, EnumeratorVariable EnumeratorVariable)
        {
            this.dataType = dataType;
            OneField = EnumeratorVariable;
        }
        public Variant(dataType dataType, BitEnumeratorVariable BitEnumeratorVariable)
        {
            this.dataType = dataType;
            OneField = BitEnumeratorVariable;
        }
        public Variant(dataType dataType, BinaryVariable BinaryVariable)
        {
            this.dataType = dataType;
            OneField = BinaryVariable;
        }
        public Variant(dataType dataType, StructuredVariable StructuredVariable)
        {
            this.dataType = dataType;
            OneField = StructuredVariable;
        }

        /// <summary>
        /// Seven element names map to seven types. The enum lists them in a different order, which
        /// does not matter because Selector is found by name.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute("StructuredVariable", typeof(StructuredVariable))]
		[System.Xml.Serialization.XmlElementAttribute("EnumeratorVariable", typeof(EnumeratorVariable))]
		[System.Xml.Serialization.XmlElementAttribute("StringData", typeof(StringData))]
		[System.Xml.Serialization.XmlElementAttribute("BitEnumeratorVariable", typeof(BitEnumeratorVariable))]
		[System.Xml.Serialization.XmlElementAttribute("NumberData", typeof(NumberData))]
		[System.Xml.Serialization.XmlElementAttribute("TimeData", typeof(TimeData))]
		[System.Xml.Serialization.XmlElementAttribute("BinaryVariable", typeof(BinaryVariable))]
		public object OneField {
			get {
				return this._OneField;
			}
			set {
				this._OneField = value;
				string elName = value.GetType().Name;
				this.Selector = ((FieldKindSelector)(System.Enum.Parse(typeof(FieldKindSelector), elName)));
			}
		}
		
		public enum FieldKindSelector {
			
			StringData,
			
			NumberData,
			
			TimeData,
			
			EnumeratorVariable,
			
			BitEnumeratorVariable,
			
			BinaryVariable,
			
			StructuredVariable,
		}
	}
	
	/// <summary>
	/// Holds either a SubstituteType or a full Variant, kept in sync with Selector in the same way
	/// as the other choice classes.
	/// </summary>
	public class SubstituteValue : FdtElementBase {
		
		[System.Xml.Serialization.XmlIgnoreAttribute]
		private object _OneField;
		
		[System.Xml.Serialization.XmlIgnoreAttribute]
		public FieldKindSelector Selector;

        public SubstituteValue()
        {
        }

        public SubstituteValue(SubstituteType SubstituteType)
        {
            OneField = SubstituteType;
        }
        public SubstituteValue(Variant Variant)
        {
            OneField = Variant;
        }

        [System.Xml.Serialization.XmlElementAttribute("Variant", typeof(Variant))]
		[System.Xml.Serialization.XmlElementAttribute("SubstituteType", typeof(SubstituteType))]
		public object OneField {
			get {
				return this._OneField;
			}
			set {
				this._OneField = value;
				string elName = value.GetType().Name;
				this.Selector = ((FieldKindSelector)(System.Enum.Parse(typeof(FieldKindSelector), elName)));
			}
		}
		
		public enum FieldKindSelector {
			
			SubstituteType,

			Variant,
		}
	}
}
