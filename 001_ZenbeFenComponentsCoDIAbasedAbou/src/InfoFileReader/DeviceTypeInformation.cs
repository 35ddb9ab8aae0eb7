/*
 * Reads the seven required children of a DeviceTypeInformation node from the about-box info file
 * and writes them back out as an XML fragment. The constructor parses at once. Every child is
 * looked up with the aboutBoxInfo prefix, so the caller's namespace manager must bind that prefix,
 * and a missing child fails a contract check. ToXmlString escapes each value and writes the whole
 * element without line breaks, leaving line layout to the caller.
 */
using System.Text;
using System.Xml;

using CoDIA.Infrastructure.DesignByContract;

namespace ZenbeFen.Components.CoDIAbased.AboutBoxDialog.InfoFileReader
{
    public class DeviceTypeInformation
    {
        #region private instance member fields (MUST)

        /// <summary>
        /// Each field holds one element's inner text; it starts empty and Parse replaces it.
        /// </summary>
        private string _Name =               string.Empty;
        private string _ProductFamily =      string.Empty;
        private string _ProductRoot =        string.Empty;
        private string _ProductProtocol =    string.Empty;
        private string _ProductFirmware =    string.Empty;
        private string _DeviceTypeVersion =  string.Empty;
        private string _BuildDate =          string.Empty;

        #endregion

        #region constructors

        public DeviceTypeInformation (XmlNode dtInfoNode, XmlNamespaceManager nsMgr)
        {
            Parse (dtInfoNode, nsMgr);
        }

        #endregion

        #region private instance methods

        private void Parse (XmlNode dtInfoNode, XmlNamespaceManager nsMgr)
        {
            // Each pair looks up one direct child and fails the contract if it is absent, then
            // takes its InnerText, which joins all descendant text and so flattens any nested
            // markup.
            XmlNode NameNode = dtInfoNode.SelectSingleNode("child::aboutBoxInfo:Name", nsMgr); DbC.RequireMemberNotNull(this, NameNode);
            _Name = NameNode.InnerText;
            XmlNode ProductFamilyNode = dtInfoNode.SelectSingleNode("child::aboutBoxInfo:ProductFamily", nsMgr); DbC.RequireMemberNotNull(this, ProductFamilyNode);
            _ProductFamily = ProductFamilyNode.InnerText;
            XmlNode ProductRootNode = dtInfoNode.SelectSingleNode("child::aboutBoxInfo:ProductRoot", nsMgr); DbC.RequireMemberNotNull(this, ProductRootNode);
            _ProductRoot = ProductRootNode.InnerText;
            XmlNode ProductProtocolNode = dtInfoNode.SelectSingleNode("child::aboutBoxInfo:ProductProtocol", nsMgr); DbC.RequireMemberNotNull(this, ProductProtocolNode);
            _ProductProtocol = ProductProtocolNode.InnerText;
            XmlNode ProductFirmwareNode = dtInfoNode.SelectSingleNode("child::aboutBoxInfo:ProductFirmware", nsMgr); DbC.RequireMemberNotNull(this, ProductFirmwareNode);
            _ProductFirmware = ProductFirmwareNode.InnerText;
            XmlNode DeviceTypeVersionNode = dtInfoNode.SelectSingleNode("child::aboutBoxInfo:DeviceTypeVersion", nsMgr); DbC.RequireMemberNotNull(this, DeviceTypeVersionNode);
            _DeviceTypeVersion = DeviceTypeVersionNode.InnerText;
            XmlNode BuildDateNode = dtInfoNode.SelectSingleNode("child::aboutBoxInfo:BuildDate", nsMgr); DbC.RequireMemberNotNull(this, BuildDateNode);
            _BuildDate = BuildDateNode.InnerText;
        }

        #endregion

        /// <summary>
        /// indent counts levels of four spaces: for indent 1 the opening tag gets four spaces and
        /// each child eight, as in "    &lt;DeviceTypeInformation&gt;
        /// &lt;Name&gt;…&lt;/Name&gt;"; zero or a negative value gives no leading spaces.
        /// </summary>
        internal string ToXmlString(int indent)
        {
            StringBuilder sbXml = new StringBuilder( );

            string indentStr = string.Empty;

            for (int k = 1; k <= indent; ++k) indentStr += "    ";

            sbXml.AppendFormat(@"{0}{1}", indentStr, "<DeviceTypeInformation>"); 
            {
                // SecurityElement.Escape turns <, >, &, " and ' into entities, so a value such as
                // "A&B" becomes "A&amp;B" and the fragment stays well formed.
                sbXml.AppendFormat(@"{0}{1}<{2}>{3}</{2}>", indentStr, "    ", "Name",               System.Security.SecurityElement.Escape(_Name)); 
                sbXml.AppendFormat(@"{0}{1}<{2}>{3}</{2}>", indentStr, "    ", "ProductFamily",      System.Security.SecurityElement.Escape(_ProductFamily)); 
                sbXml.AppendFormat(@"{0}{1}<{2}>{3}</{2}>", indentStr, "    ", "ProductRoot",        System.Security.SecurityElement.Escape(_ProductRoot)); 
                sbXml.AppendFormat(@"{0}{1}<{2}>{3}</{2}>", indentStr, "    ", "ProductProtocol",    System.Security.SecurityElement.Escape(_ProductProtocol)); 
                sbXml.AppendFormat(@"{0}{1}<{2}>{3}</{2}>", indentStr, "    ", "ProductFirmware",    System.Security.SecurityElement.Escape(_ProductFirmware)); 
                sbXml.AppendFormat(@"{0}{1}<{2}>{3}</{2}>", indentStr, "    ", "DeviceTypeVersion",  System.Security.SecurityElement.Escape(_DeviceTypeVersion)); 
                sbXml.AppendFormat(@"{0}{1}<{2}>{3}</{2}>", indentStr, "    ", "BuildDate",          System.Security.SecurityElement.Escape(_BuildDate));
            }
            // No newline is appended anywhere, so the whole element comes out as one line.
            sbXml.AppendFormat(@"{0}{1}", indentStr, "</DeviceTypeInformation>"); 

            return sbXml.ToString( ); 
		}
    }
}
