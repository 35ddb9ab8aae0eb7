using System.Drawing;
using System.Text;
using Xunit;

// Mono's runtime now and then crashes when two test classes start at once: one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace DradaVexPdf.Tests
{
    /// <summary>HTML to image and to SVG through the library's renderer process (the renderer stand-in, with chromium).</summary>
    public class HtmlConversionTests
    {
        [Fact]
        public void HtmlToImageRendersThePageAtTheBrowserWidth()
        {
            HtmlToImage converter = new HtmlToImage();
            converter.SetDepFilePath(Helpers.Renderer);
            converter.BrowserWidth = 640;

            Image[] images = converter.ConvertHtmlToImage("<body style='margin:0'><div style='height:300px;background:#0000ff'></div></body>", null);

            Bitmap page = (Bitmap)Assert.Single(images);
            Assert.Equal(640, page.Width);
            Assert.InRange(page.Height, 300, 310);
            Assert.Equal(Color.FromArgb(0, 0, 255).ToArgb(), page.GetPixel(320, 200).ToArgb());
        }

        [Fact]
        public void HtmlToSvgGivesTheSvgOfThePage()
        {
            HtmlToSvg converter = new HtmlToSvg();
            converter.SetDepFilePath(Helpers.Renderer);

            string svg = Encoding.UTF8.GetString(converter.ConvertHtmlToMemory("<div style='width:100px;height:100px;background:#00ff00'></div>", null));

            Assert.Contains("<svg", svg);
            Assert.Contains("rgb(0%,100%,0%)", svg);
        }
    }

    /// <summary>The form actions of the public API, built without a document.</summary>
    public class FormActionTests
    {
        [Fact]
        public void SubmitActionTakesFlagsBeforeItsUrl()
        {
            PdfSubmitFormAction action = new PdfSubmitFormAction();
            action.Flags = PdfFormSubmitFlags.ExportFormat | PdfFormSubmitFlags.GetMethod;
            action.Url = "http://example.com/submit";

            Assert.Equal(PdfFormSubmitFlags.ExportFormat | PdfFormSubmitFlags.GetMethod, action.Flags);
            Assert.Equal("http://example.com/submit", action.Url);
        }
    }
}
