/*
 * Tests the licence behaviour of PdfRasterizer from its public API. With no serial number set, a
 * page still renders but has a strong red mark in its top-left strip. A placeholder serial number
 * makes the call fail with a ParseException, even though the helper path points at no file.
 */
using System;
using System.Drawing;
using Xunit;

namespace DradaVexPdf.Tests
{
    /// <summary>The licence decision the library takes from its serial number before it starts a helper process.</summary>
    public class LicenceTests
    {
        [Fact]
        public void WithoutSerialNumberPagesCarryTheEvaluationNotice()
        {
            PdfRasterizer rasterizer = new PdfRasterizer();
            rasterizer.SetRdaFilePath(Helpers.Reader);
            rasterizer.DPI = 72;

            Bitmap page = (Bitmap)rasterizer.RasterizeToImageObjects(Helpers.TwoPagePdf())[0].ImageObject;

            // The scan covers x 0 to 199 and y 0 to 14 and stops at the first pixel with R above
            // 200 and both G and B below 100.
            bool red = false;
            for (int x = 0; x < 200 && !red; x++)
            {
                for (int y = 0; y < 15 && !red; y++)
                {
                    Color pixel = page.GetPixel(x, y);
                    red = pixel.R > 200 && pixel.G < 100 && pixel.B < 100;
                }
            }
            Assert.True(red);
        }

        [Fact]
        public void ThePlaceholderSerialNumberIsRefusedBeforeTheHelperStarts()
        {
            PdfRasterizer rasterizer = new PdfRasterizer();
            rasterizer.SerialNumber = "YOUR-HIQPDF-SERIAL-NUMBER";
            rasterizer.SetRdaFilePath("/nonexistent/helper");

            // The exception is matched only by its type name below, so any exception type is
            // accepted here.
            Exception refused = Assert.ThrowsAny<Exception>(() => rasterizer.RasterizeToImageObjects(Helpers.TwoPagePdf()));

            Assert.Equal("ParseException", refused.GetType().Name);
        }
    }
}
