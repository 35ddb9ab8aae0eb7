using System.IO;
using System.Xml;
using System.Xml.Xsl;

namespace EInvoiceBatchPrint.Utils
{
    /// <summary>
    /// Renders the older Invoice layout and the EBL receipts through the compiled view; the lookup
    /// data in qrCodeData is handed to the view as a Base64 QR image.
    /// </summary>
    public class DsigViewer
    {
        public static string GetHtml(byte[] xml, string publishDomain, XslCompiledTransform compiledTransform)
        {
            return GetHtml(xml, null, publishDomain, compiledTransform);
        }

        /// <summary>
        /// extraXml holds elements (the conversion label) that are added to the document's root.
        /// </summary>
        public static string GetHtml(byte[] xml, string extraXml, string publishDomain, XslCompiledTransform compiledTransform)
        {
            XmlDocument doc = Load(xml, extraXml);
            var args = new XsltArgumentList();
            XmlNode qrCode = doc.SelectSingleNode("//qrCodeData");
            if (qrCode != null)
            {
                args.AddParam("QRCodeImage", "", QrCodeUtils.GetBase64(qrCode.InnerText));
            }
            return Transform(doc, args, publishDomain, compiledTransform);
        }

        internal static XmlDocument Load(byte[] xml, string extraXml)
        {
            var doc = new XmlDocument { PreserveWhitespace = true };
            using (var stream = new MemoryStream(xml))
            {
                doc.Load(stream);
            }
            if (!string.IsNullOrEmpty(extraXml))
            {
                XmlDocumentFragment extra = doc.CreateDocumentFragment();
                extra.InnerXml = extraXml;
                doc.DocumentElement.AppendChild(extra);
            }
            return doc;
        }

        internal static string Transform(XmlDocument doc, XsltArgumentList args, string publishDomain, XslCompiledTransform compiledTransform)
        {
            args.AddParam("PublishDomain", "", publishDomain ?? "");
            using (var writer = new StringWriter())
            {
                compiledTransform.Transform(doc, args, writer);
                return writer.ToString();
            }
        }
    }
}
