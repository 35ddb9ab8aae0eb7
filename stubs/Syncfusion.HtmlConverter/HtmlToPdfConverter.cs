// Stand-in for Syncfusion's HTML to PDF converter: hands the HTML on to DradaVexPdf's HtmlToPdf and
// returns the bytes as a document that saves them.
namespace Syncfusion.HtmlConverter
{
    public class HtmlToPdfConverter
    {
        public Syncfusion.Pdf.PdfDocument Convert(string html, string baseUrl)
        {
            return new Syncfusion.Pdf.PdfDocument(new DradaVexPdf.HtmlToPdf().ConvertHtmlToMemory(html, baseUrl));
        }
    }
}
