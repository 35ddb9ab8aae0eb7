/*
 * Reads one Package node and writes it back as an XML fragment on a single line. It takes the name
 * attribute and the required PackageVersion and PackageDisplayName children, and the name comes
 * out again as an attribute of the opening tag. Child lookups use the aboutBoxInfo prefix, and a
 * missing child fails a contract check.
 */
using System.Text;
using System.Xml;

using CoDIA.Infrastructure.DesignByContract;

namespace ZenbeFen.Components.CoDIAbased.AboutBoxDialog.InfoFileReader
{
    public class Package
	{
		#region private instance member fields (must)

		private string _Name        = string.Empty;
		private string _PackageVersion = string.Empty;
        private string _PackageDisplayName  = string.Empty;

		#endregion

		#region constructors

        public Package (XmlNode packageNode, XmlNamespaceManager nsMgr)
		{
			Parse (packageNode, nsMgr);
		}

		#endregion

		#region private instance methods

		private void Parse(XmlNode packageNode, XmlNamespaceManager nsMgr)
		{
            // The name comes from an attribute of the package node itself, not from a child
            // element.
            _Name = packageNode.Attributes["name"].Value;
            XmlNode PackageVersionNode = packageNode.SelectSingleNode("child::aboutBoxInfo:PackageVersion", nsMgr); DbC.RequireMemberNotNull(this, PackageVersionNode);
            _PackageVersion = PackageVersionNode.InnerText;
            XmlNode PackageDisplayNameNode = packageNode.SelectSingleNode("child::aboutBoxInfo:PackageDisplayName", nsMgr); DbC.RequireMemberNotNull(this, PackageDisplayNameNode);
            _PackageDisplayName = PackageDisplayNameNode.InnerText; 
        }

		#endregion

		#region internal instance methods

		internal string ToXmlString(int indent)
		{
			StringBuilder sbXml = new StringBuilder( );

			string indentStr = string.Empty;

			for (int k = 1; k <= indent; ++k) indentStr += "    ";

			// The name is escaped inside the attribute, so a name of "A&B" gives <Package
			// name="A&amp;B">.
			sbXml.AppendFormat(@"{0}{1}{2}{3}", indentStr,              "<Package name=\"", System.Security.SecurityElement.Escape(_Name), "\">"); 
			{
				// Both children sit one level of four spaces below the indent of the opening tag.
				sbXml.AppendFormat(@"{0}{1}<{2}>{3}</{2}>", indentStr, "    ", "PackageVersion",      System.Security.SecurityElement.Escape(_PackageVersion)); 
                sbXml.AppendFormat(@"{0}{1}<{2}>{3}</{2}>", indentStr, "    ", "PackageDisplayName",  System.Security.SecurityElement.Escape(_PackageDisplayName));
            }
			sbXml.AppendFormat(@"{0}{1}", indentStr, "</Package>"); 

			return sbXml.ToString( ); 
		}
		#endregion
	}
}
