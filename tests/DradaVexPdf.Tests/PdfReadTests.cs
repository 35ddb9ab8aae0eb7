/*
 * Runs the public reading classes end to end against the helper executable at Helpers.Reader and
 * the two-page PDF from Helpers.TwoPagePdf. Each test creates a fresh reader, sets its helper path
 * before any other call and checks one kind of output. Outputs include page images and their
 * pixels, one file per page, text for a page range, search hits with and without case matching,
 * embedded images, printing to a PostScript file, and the error for input that is not a PDF. Two
 * tests pass streams instead of paths, one returning at most 100 bytes per read and one left
 * positioned at its end.
 */
using System;
using System.Drawing;
using System.Drawing.Printing;
using System.IO;
using System.Text;
using Xunit;

namespace DradaVexPdf.Tests
{
    /// <summary>Reading a PDF back through the library's helper process (the reader stand-in, with poppler).</summary>
    public class PdfReadTests
    {
        [Fact]
        public void RasterizerGivesAnImageOfEachPage()
        {
            PdfRasterizer rasterizer = new PdfRasterizer();
            rasterizer.SetRdaFilePath(Helpers.Reader);
            // At 72 DPI one pixel equals one point, so a US Letter page of 612 by 792 points
            // renders as 612 by 792 pixels.
            rasterizer.DPI = 72;

            PdfPageRasterImage[] pages = rasterizer.RasterizeToImageObjects(Helpers.TwoPagePdf());

            // Page numbers start at 1.
            Assert.Equal(new[] { 1, 2 }, Array.ConvertAll(pages, p => p.PdfPageNumber));
            Bitmap first = (Bitmap)pages[0].ImageObject;
            Assert.Equal(new Size(612, 792), first.Size);
            Assert.Equal(Color.FromArgb(255, 0, 0).ToArgb(), first.GetPixel(90, 210).ToArgb());
            Assert.Equal(2, rasterizer.PdfInfo.PdfPageCount);
        }

        [Fact]
        public void RasterizingToFilesWritesAFileForEachPage()
        {
            PdfRasterizer rasterizer = new PdfRasterizer();
            rasterizer.SetRdaFilePath(Helpers.Reader);
            rasterizer.DPI = 72;
            // A new folder named after a GUID ensures the file count sees only this run's output.
            string folder = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"))).FullName;

            rasterizer.RasterizeToImageFiles(Helpers.TwoPagePdf(), folder, "page");

            Assert.Equal(2, Directory.GetFiles(folder).Length);
        }

        [Fact]
        public void TextExtractGivesTheTextOfThePagesAsked()
        {
            PdfTextExtract extract = new PdfTextExtract();
            extract.SetRdaFilePath(Helpers.Reader);
            string pdf = Helpers.TwoPagePdf();

            string all = extract.ExtractText(pdf);
            // Pages 2 through 2 are asked for, so only the second page's text should come back.
            string second = extract.ExtractText(pdf, 2, 2);

            Assert.Contains("Hello reader", all);
            Assert.Contains("Second page", all);
            Assert.Contains("Second page", second);
            Assert.DoesNotContain("Hello", second);
        }

        [Fact]
        public void SearchFindsTheWordWhereItStandsAndMatchesCaseOnlyWhenAsked()
        {
            PdfTextExtract extract = new PdfTextExtract();
            extract.SetRdaFilePath(Helpers.Reader);
            string pdf = Helpers.TwoPagePdf();

            // Only the third argument differs: with false, "READER" matches the page's "reader";
            // with true, nothing matches.
            PdfTextSearchItem[] found = extract.SearchText(pdf, "READER", false, true);
            PdfTextSearchItem[] caseMatched = extract.SearchText(pdf, "READER", true, true);

            PdfTextSearchItem item = Assert.Single(found);
            Assert.Equal(1, item.PdfPageNumber);
            Assert.InRange(item.BoundingRectangle.Left, 120f, 140f);
            // The rectangle's top-left corner is checked against ranges, x 120 to 140 and y 70 to
            // 96, rather than exact values.
            Assert.InRange(item.BoundingRectangle.Top, 70f, 96f);
            Assert.Empty(caseMatched);
        }

        [Fact]
        public void ImagesExtractGivesTheImagesOfTheDocument()
        {
            PdfImagesExtract extract = new PdfImagesExtract();
            extract.SetRdaFilePath(Helpers.Reader);

            ExtractedPdfImage image = Assert.Single(extract.ExtractToImageObjects(Helpers.TwoPagePdf()));

            Assert.Equal(1, image.PdfPageNumber);
            Bitmap bitmap = (Bitmap)image.ImageObject;
            Assert.Equal(new Size(2, 2), bitmap.Size);
            // In the 2 by 2 image, pixel 0,0 is red and pixel 0,1 just below it is blue.
            Assert.Equal(Color.FromArgb(255, 0, 0).ToArgb(), bitmap.GetPixel(0, 0).ToArgb());
            Assert.Equal(Color.FromArgb(0, 0, 255).ToArgb(), bitmap.GetPixel(0, 1).ToArgb());
        }

        [Fact]
        public void PrinterPrintsEachPageThroughThePrintQueue()
        {
            PdfPrinter printer = new PdfPrinter();
            printer.SetRdaFilePath(Helpers.Reader);
            // Silent printing together with PrintToFile sends the job to the .ps file below
            // instead of a device.
            printer.SilentPrinting = true;
            printer.DPI = 72;
            string output = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".ps");
            printer.PrinterSettings.PrintToFile = true;
            printer.PrinterSettings.PrintFileName = output;
            int printed = 0;
            // The event fires once per printed page, so two pages give a count of 2.
            printer.PdfPagePrintedEvent += e => printed++;

            printer.PrintPdf(Helpers.TwoPagePdf());

            Assert.Equal(2, printed);
            // "%%Pages: 2" is the PostScript page-count comment, which shows both pages reached
            // the file.
            Assert.Contains("%%Pages: 2", File.ReadAllText(output));
        }

        [Fact]
        public void EachReaderReadsTheWholeStreamWhenEachReadGivesFewBytes()
        {
            PdfRasterizer rasterizer = new PdfRasterizer();
            rasterizer.SetRdaFilePath(Helpers.Reader);
            PdfPrinter printer = new PdfPrinter();
            printer.SetRdaFilePath(Helpers.Reader);
            PdfTextExtract textExtract = new PdfTextExtract();
            textExtract.SetRdaFilePath(Helpers.Reader);
            PdfImagesExtract imagesExtract = new PdfImagesExtract();
            imagesExtract.SetRdaFilePath(Helpers.Reader);
            // The bytes are read once, and each reader gets its own stream because reading
            // consumes a stream.
            byte[] pdf = File.ReadAllBytes(Helpers.TwoPagePdf());

            Assert.Equal(2, rasterizer.PdfPageCount(new TrickleStream(pdf)));
            Assert.Equal(2, printer.PdfPageCount(new TrickleStream(pdf)));
            Assert.Contains("Second page", textExtract.ExtractText(new TrickleStream(pdf)));
            Assert.Equal(2, imagesExtract.PdfPageCount(new TrickleStream(pdf)));
        }

        [Fact]
        public void EachReaderReadsTheStreamFromItsStartWhereverItIsPositioned()
        {
            PdfRasterizer rasterizer = new PdfRasterizer();
            rasterizer.SetRdaFilePath(Helpers.Reader);
            PdfPrinter printer = new PdfPrinter();
            printer.SetRdaFilePath(Helpers.Reader);
            PdfTextExtract textExtract = new PdfTextExtract();
            textExtract.SetRdaFilePath(Helpers.Reader);
            PdfImagesExtract imagesExtract = new PdfImagesExtract();
            imagesExtract.SetRdaFilePath(Helpers.Reader);
            byte[] pdf = File.ReadAllBytes(Helpers.TwoPagePdf());
            // After Write the stream is positioned at its end, not at 0, so each reader has to
            // seek back to the start. Each call returns a new stream.
            Func<Stream> written = () => { MemoryStream s = new MemoryStream(); s.Write(pdf, 0, pdf.Length); return s; };

            Assert.Equal(2, rasterizer.RasterizeToImageObjects(written()).Length);
            Assert.Equal(2, printer.PdfPageCount(written()));
            Assert.Single(textExtract.SearchText(written(), "reader", false, true));
            Assert.Single(imagesExtract.ExtractToImageObjects(written()));
        }

        /// <summary>A stream that gives at most 100 bytes for each read, as network and buffered streams may.</summary>
        class TrickleStream : MemoryStream
        {
            public TrickleStream(byte[] data) : base(data) { }

            public override int Read(byte[] buffer, int offset, int count)
            {
                // Every read is capped at 100 bytes, so a reader that expects one Read to fill its
                // buffer gets only part of the file.
                return base.Read(buffer, offset, Math.Min(count, 100));
            }
        }

        [Fact]
        public void AFileThatIsNoPdfIsReportedAsTheHelpersError()
        {
            PdfRasterizer rasterizer = new PdfRasterizer();
            rasterizer.SetRdaFilePath(Helpers.Reader);

            // Six ASCII bytes that are not a PDF are passed as the document.
            DradaVexPdfException error = Assert.Throws<DradaVexPdfException>(() => rasterizer.RasterizeToImageObjects(Encoding.ASCII.GetBytes("no PDF")));

            // The failure arrives as a DradaVexPdfException whose message ends in
            // ConversionExitCode1.
            Assert.EndsWith("ConversionExitCode1", error.Message);
        }
    }
}
