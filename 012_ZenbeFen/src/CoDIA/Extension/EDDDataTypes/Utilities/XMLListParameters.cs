using CoDIA.Utilities;

namespace CoDIA.Extension.EDDDataTypes.Utilities
{
	/// <summary>
	/// Fills the value, the description and the help of an enumeration entry, escaped, into a list
	/// template.
	/// </summary>
	public class XMLListParameters : XMLDocumentEscapeParameters
	{
		public XMLListParameters(string value, string description, string help)
		{
			AddParameter("$(Value)", Escape(value));
			AddParameter("$(Description)", Escape(description));
			AddParameter("$(Help)", Escape(help));
		}
	}
}
