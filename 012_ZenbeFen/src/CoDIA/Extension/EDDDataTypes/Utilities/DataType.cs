/*
 * Names the data kinds of EDD variables as fixed strings and maps a variable object to one of
 * those names. The constants are the only state. Byte, Date, HexString, Binary and Structured have
 * no branch in Xml, so Xml never returns them.
 */
using CoDIA.Extension.EDDDataTypes.VariableType;

namespace CoDIA.Extension.EDDDataTypes.Utilities
{
	#region class DataType


	public abstract class DataType
	{
		#region members

		public const string Byte = "byte";
		public const string Float = "float";
		public const string Double = "double";
		public const string Signed = "int";
		public const string Unsigned = "unsigned";
		public const string Enum = "enumerator";
		public const string Bit = "bitEnumerator";
		public const string Index = "index";
		public const string Ascii = "ascii";
		public const string PackedAscii = "packedAscii";
		public const string Password = "password";
		public const string BitString = "bitString";
		public const string HexString = "hexString";
		public const string Date = "date";
		public const string Time = "time";
		public const string DateTime = "dateAndTime";
		public const string Duration = "duration";		
		public const string Binary = "binary";
		public const string Structured = "structured";

		#endregion
		#region methods
		
		/// <summary>
		/// Tests the variable against each kind in a fixed order and returns the name of the first
		/// one that matches, so an earlier check wins over a later one. A null variable, or a kind
		/// with no check, falls through to string.Empty, so callers get a value rather than an
		/// exception.
		/// </summary>
		public static string Xml(EDDVariableType edd)
		{
			if (edd is Float) return Float;
			if (edd is Double) return Double;
			if (edd is Integer) return Signed;
			if (edd is UnsignedInteger) return Unsigned;
			if (edd is Enumerated) return Enum;
			if (edd is BitEnumerated) return Bit;
			if (edd is Index) return Index;
			if (edd is ASCII) return Ascii;
			if (edd is PackedAscii) return PackedAscii;
			if (edd is Password) return Password;
			if (edd is Bitstring) return BitString;
			if (edd is Time) return Time;
			if (edd is DateAndTime) return DateTime;
			if (edd is Duration) return Duration;
			
			return string.Empty;
		}
		
		#endregion
	}


	#endregion
}
