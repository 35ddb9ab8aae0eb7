using System.Xml;
using System.Xml.Xsl;

namespace EInvoiceBatchPrint.Utils
{
    /// <summary>
    /// Renders the C78 layouts (VAT invoices and delivery notes, root HDon) through the compiled
    /// view; the VietQR payment code in DLQRCode is handed to the view as a Base64 image.
    /// </summary>
    public class C78Viewer
    {
        public static string GetHtml(byte[] xml, string publishDomain, XslCompiledTransform compiledTransform)
        {
            return GetHtml(xml, null, publishDomain, compiledTransform);
        }

        public static string GetHtml(byte[] xml, string extraXml, string publishDomain, XslCompiledTransform compiledTransform)
        {
            XmlDocument doc = DsigViewer.Load(xml, extraXml);
            var args = new XsltArgumentList();
            XmlNode qrCode = doc.SelectSingleNode("/HDon/DLQRCode");
            if (qrCode != null && !string.IsNullOrEmpty(qrCode.InnerText))
            {
                args.AddParam("QRCodeImage", "", VietQRGeneratorImpl.GenBase64QrCodeImage(qrCode.InnerText));
            }
            return DsigViewer.Transform(doc, args, publishDomain, compiledTransform);
        }
    }
}
