using System.IO;
using System.Utilities;
using CoDIA.BasicDataTypes;

namespace CoDIA.Utilities
{
	/// <summary>
	/// Reads an XML string value as Stream.
	/// </summary>
	public class XmlStringValueReader : XmlStringReader
	{
		/// <summary>
		/// Creates a new XmlStringValueReader.
		/// </summary>
		/// <param name="argument">A StringValue carrying an XML string.</param>
		public XmlStringValueReader(StringValue argument)
			: base(argument.Value)
		{
		}
	}
}
