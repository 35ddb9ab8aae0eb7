/*
 * Base types and value wrappers for the FDT data-types XML schema, used by the protocol-specific
 * classes. FdtElementBase gives every element an optional nodeId attribute. FdtRWBase turns the
 * access flags into "1"/"0" attributes through string properties, and the flags themselves are
 * hidden from XML. The remaining classes wrap one value each (number, string, time, binary) or
 * lists of enumerator entries, with constructors to fill them in.
 */
namespace ZenbeFen.Components.CoDIAbased.FDTParameterAdapter.XmlSchemaContainer.FdtDataTypesSchemaContainer
{
	using System.Xml.Serialization;

	/// <summary>
	/// The private constructor stops this class from being instantiated. fdt holds the same
	/// namespace string that the attributes below repeat as a literal.
	/// </summary>
	public abstract class SchemaNames
	{
		public const string fdt = "x-schema:FDTDataTypesSchema.xml";
		
		private struct SchemaFileNames
		{
			internal const string fdtDataTypesSchema = "FDTDataTypesSchema.xml";
		}

		private SchemaNames()
		{
		}
	}

	public abstract class FdtElementBase
	{
		[XmlAttributeAttribute(Namespace = "x-schema:FDTDataTypesSchema.xml")]
		[System.ComponentModel.DefaultValueAttribute("")]
		public string nodeId;
	}

	/// <summary>
	/// The bool flags carry XmlIgnore, so only the string properties below reach XML.
	/// </summary>
	public abstract class FdtRWBase : FdtElementBase
	{
		[XmlIgnoreAttribute()]
		public bool readAccess;

		[XmlIgnoreAttribute()]
		public bool readAccessVisible;

		[XmlIgnoreAttribute()]
		public bool writeAccess;

		[XmlAttributeAttribute("readAccess", Namespace = "x-schema:FDTDataTypesSchema.xml")]
		[System.ComponentModel.DefaultValueAttribute("1")]
		public string readAccessSerialize
		{
			get
			{				
				// Null makes the serializer skip the attribute, so readAccess is written only
				// after readAccessVisible is set, for example by a previous deserialization.
				string ret = null;

                if (readAccessVisible == true)
					ret = readAccess ? "1" : "0";

				return ret;
			}
			set
			{
				// Any parsed readAccess attribute makes the flag visible, so it is written again
				// on the next serialization.
				readAccessVisible = true;
				// XmlConvert.ToBoolean accepts "1", "0", "true" and "false" and throws
				// FormatException for other text.
				readAccess = System.Xml.XmlConvert.ToBoolean(value);
			}
		}

		[XmlAttributeAttribute("writeAccess", Namespace="x-schema:FDTDataTypesSchema.xml")]
		[System.ComponentModel.DefaultValueAttribute("0")]
		public string writeAccessSerialize
		{
			get
			{
				return writeAccess == false ? "0" : "1";
			}
			set
			{
				writeAccess = System.Xml.XmlConvert.ToBoolean(value);
			}
		}
	}

	public class SubstituteType : FdtElementBase
	{
		/// <summary>
		/// There is no DefaultValue, so the attribute is always written. An unset value serializes
		/// as "number".
		/// </summary>
		[XmlAttributeAttribute()]
		public substituteType substituteType;

		public SubstituteType()
		{
		}

		public SubstituteType(substituteType substituteType)
		{
			this.substituteType = substituteType;
		}
	}

	public class NumberData : FdtElementBase
	{
		[XmlAttributeAttribute()]
		public string number;

		public NumberData()
		{
		}

		public NumberData(string number)
		{
			this.number = number;
		}
	}
    
    [XmlType(IncludeInSchema=false)]
	public enum substituteType
	{
		number,
		
		stringData,
		
		time,
		
		binData,
	}
    
	public class StringData : FdtElementBase
	{
		[XmlAttributeAttribute()]
		public string @string;

		public StringData()
		{
		}

		public StringData(string @string)
		{
			this.@string = @string;
		}
	}

	public class TimeData : FdtElementBase
	{
		/// <summary>
		/// This field has no XmlAttribute, unlike its sibling wrappers, so time is written as a
		/// child element and not as an attribute.
		/// </summary>
		public string time;

		public TimeData()
		{
		}

		public TimeData(string time)
		{
			this.time = time;
		}
	}

	public class BinaryVariable : FdtElementBase
	{
		/// <summary>
		/// hexBinary writes the bytes as a hex string. For example, bytes 0x0A and 0xFF become
		/// "0AFF".
		/// </summary>
		[XmlAttributeAttribute(DataType = "hexBinary")]
		public byte[] binData;

		public BinaryVariable()
		{
		}
		
		public BinaryVariable(byte[] binData)
		{
			this.binData = binData;
		}
	}

	public class EnumeratorEntry : FdtElementBase
	{
		/// <summary>
		/// A uint value type, so index is always written, as 0 when unset. name and descriptor are
		/// omitted when null.
		/// </summary>
		[XmlAttributeAttribute()]
		public uint index;
		
		[XmlAttributeAttribute()]
		public string name;
		
		[XmlAttributeAttribute()]
		public string descriptor;

		public EnumeratorEntry()
		{
		}
		
		public EnumeratorEntry(uint index, string name)
		{
			this.index = index;
			this.name = name;
		}
	}

	public class Variable : FdtElementBase
	{
		/// <summary>
		/// A single optional entry. It is omitted when null, which is the parameterless
		/// constructor's result.
		/// </summary>
		[XmlElementAttribute("EnumeratorEntry", typeof(EnumeratorEntry))]
		public EnumeratorEntry EnumeratorEntry;

		public Variable()
		{
		}
		
		public Variable(EnumeratorEntry enumeratorEntry)
		{
			this.EnumeratorEntry = enumeratorEntry;
		}
	}

	public class EnumeratorEntries : FdtElementBase
	{
		[XmlElementAttribute("EnumeratorEntry")]
		public EnumeratorEntry[] EnumeratorEntry = new EnumeratorEntry[] {new EnumeratorEntry()};

		public EnumeratorEntries()
		{
		}
		
		public EnumeratorEntries(EnumeratorEntry[] enumeratorEntry)
		{
			this.EnumeratorEntry = enumeratorEntry;
		}
	}

	public class BitEnumeratorEntries : FdtElementBase
	{
		/// <summary>
		/// Same shape and default as EnumeratorEntries. Only the class name differs, which sets the
		/// element name when this type is used as a member.
		/// </summary>
		[XmlElementAttribute("EnumeratorEntry")]
		public EnumeratorEntry[] EnumeratorEntry = new EnumeratorEntry[] {new EnumeratorEntry()};

		public BitEnumeratorEntries()
		{
		}
		
		public BitEnumeratorEntries(EnumeratorEntry[] enumeratorEntry)
		{
			this.EnumeratorEntry = enumeratorEntry;
		}
	}
}
