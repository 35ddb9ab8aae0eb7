/*
 * Renders an ePIT certificate by loading the XML bytes, adding any extra root elements, and
 * running the compiled view with only the PublishDomain parameter; unlike the invoice viewers, it
 * passes no QR image.
 */
using System.Xml.Xsl;

namespace EInvoiceBatchPrint.Utils
{
    /// <summary>
    /// Renders the ePIT certificate (root CTu) through the compiled view.
    /// </summary>
    public class C78EPitViewer
    {
        public static string GetHtml(byte[] xml, string publishDomain, XslCompiledTransform compiledTransform)
        {
            return GetHtml(xml, null, publishDomain, compiledTransform);
        }

        public static string GetHtml(byte[] xml, string extraXml, string publishDomain, XslCompiledTransform compiledTransform)
        {
            return DsigViewer.Transform(DsigViewer.Load(xml, extraXml), new XsltArgumentList(), publishDomain, compiledTransform);
        }
    }
}
