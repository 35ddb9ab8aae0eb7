using System.Utilities;
using CoDIA.Infrastructure.Text.xml.TemplateBasedXmlBuilder;

namespace CoDIA.Utilities
{
	/// <summary>
	/// A class encapsulating a fragment (element) of an XML document.
	/// </summary>
	public class XMLDocumentFragment : XmlFragment
	{
		/// <summary>
		/// With null content the fragment keeps only its initial empty string. Otherwise each
		/// document is appended as its string form, in array order.
		/// </summary>
		public XMLDocumentFragment(string name, XMLDocument[] content)
			: base(name, new string[] { string.Empty })
		{
			if (content != null)
			{
				foreach (XMLDocument element in content)
				{
					AddElement(element.ToString());
				}
			}
		}
	}
}
