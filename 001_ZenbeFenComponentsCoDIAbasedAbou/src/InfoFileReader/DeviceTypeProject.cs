/*
 * Reads one DeviceTypeProject node, which holds the name attribute of its File child and the MD5
 * text under that File, and writes it back as an escaped XML fragment on a single line. The
 * lookups use the aboutBoxInfo prefix, which the caller's namespace manager must bind.
 */
using System.Text;
using System.Xml;

using CoDIA.Infrastructure.DesignByContract;

namespace ZenbeFen.Components.CoDIAbased.AboutBoxDialog.InfoFileReader
{
    public class DeviceTypeProject
	{
		#region private instance member fields (MUST)

		private string _FileName = string.Empty;
		private string _MD5      = string.Empty;

		#endregion

		#region constructors

        public DeviceTypeProject (XmlNode dtProjNode, XmlNamespaceManager nsMgr)
		{
			Parse (dtProjNode, nsMgr);
		}

		#endregion

		#region private instance methods

        private void Parse(XmlNode dtProjNode, XmlNamespaceManager nsMgr)
		{
            // Only the first File child is used, and MD5 is searched under File, not directly
            // under the project node.
            XmlNode FileNode = dtProjNode.SelectSingleNode("child::aboutBoxInfo:File", nsMgr); DbC.RequireMemberNotNull(this, FileNode);
            _FileName = FileNode.Attributes["name"].Value;
            XmlNode MD5Node = FileNode.SelectSingleNode("child::aboutBoxInfo:MD5", nsMgr); DbC.RequireMemberNotNull(this, MD5Node);
            _MD5 = MD5Node.InnerText;
		}

		#endregion

		#region internal instance methods

		internal string ToXmlString(int indent)
		{
			StringBuilder sbXml = new StringBuilder( );

			string indentStr = string.Empty;

			for (int k = 1; k <= indent; ++k) indentStr += "    ";

			sbXml.AppendFormat(@"{0}{1}", indentStr, "<DeviceTypeProject>"); 
			{
				// The file name is escaped, so a quote in it becomes &quot; and the attribute
				// value stays valid.
				sbXml.AppendFormat(@"{0}{1}{2}{3}", indentStr,     "    ",   "<File name=\"", System.Security.SecurityElement.Escape(_FileName) + "\">"); 
				{
					// MD5 gets eight extra spaces, one level deeper than File.
					sbXml.AppendFormat(@"{0}{1}<{2}>{3}</{2}>", indentStr, "        ", "MD5",            System.Security.SecurityElement.Escape(_MD5)); 
				}
				sbXml.AppendFormat(@"{0}{1}{2}", indentStr, "    ", "</File>"); 
			}
			sbXml.AppendFormat(@"{0}{1}", indentStr, "</DeviceTypeProject>"); 

			return sbXml.ToString( ); 
		}

        #endregion
    }
}
