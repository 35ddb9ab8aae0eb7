using System.Xml;
using System.IO;

namespace ZenbeFen.Components.CoDIAbased.FDTParameterAdapter.Utils
{
	/// <summary>
	/// Makes the XmlTextReader namespace ignorant
	/// </summary>
	public class NamespaceIgnorantXmlTextReader : XmlTextReader
	{
		public NamespaceIgnorantXmlTextReader(TextReader reader) : base(reader){
			// A null resolver stops the reader from fetching external resources such as a DTD.
			XmlResolver = null;
		}

		/// <summary>
		/// Avoids processing namespaces.
		/// </summary>
		public override string NamespaceURI{
			// Every node reports an empty namespace, so prefixed and unprefixed elements are
			// matched by local name alone.
			get{
				return "";
			}
		}
	}
}
