using CoDIA.Infrastructure.Text.xml.TemplateBasedXmlBuilder;

namespace CoDIA.Utilities
{
	/// <summary>
	/// A subclass for XMLDocumentParameters that enables subclassing in the template.
	/// </summary>
	public class XMLDocumentEscapeParameters : XMLDocumentParameters
	{
		/// <summary>
		/// Escapes a string argument for usage in an XML attribute.
		/// </summary>
		/// <param name="argument">The string argument.</param>
		/// <returns>The escaped string.</returns>
		public string Escape(string argument)
		{
			return CoDIA.Infrastructure.Text.Xml.EscapeForXMLAttributeValue(argument);
		}
		/// <summary>
		/// Escapes a boolean argument for usage in an XML attribute.
		/// </summary>
		/// <param name="argument">The boolean argument.</param>
		/// <returns>The escaped string.</returns>
		public string Escape(bool argument)
		{
			// Booleans are written as "1" and "0", which are valid XML Schema boolean forms,
			// instead of the "True"/"False" that bool.ToString gives.
			return argument ? "1" : "0";
		}
	}
}
