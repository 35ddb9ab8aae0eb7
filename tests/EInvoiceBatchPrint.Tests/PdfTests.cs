/*
 * Checks the PDF output: a full batch run that gives a merged file and a zip of per-invoice PDFs,
 * page sizes set by the printer settings, merging, blank page removal, and the size check on a
 * folder. PDFs for the merge tests come from Pdf, which makes two-page A4 documents with text on
 * chosen pages. Results are read back with the iText reader.
 */
using EInvoiceBatchPrint.DTO;
using EInvoiceBatchPrint.Utils;
using iTextSharp.text;
using iTextSharp.text.pdf;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;
using Xunit;
using Utilities = EInvoiceBatchPrint.Utils.Utilities;

namespace EInvoiceBatchPrint.Tests
{
    public class PdfTests
    {
        /// <summary>Why the DradaVexPdf conversions are skipped: the library's PDF names are hidden strings whose text is not in the repository.</summary>
        const string PdfDocumentBlocked = "DradaVexPdf cannot create a PdfDocument: its PDF names are empty hidden strings, which PdfDictionary refuses as keys";

        [Fact]
        public void PlaywrightBatchGivesTheMergedPdfAndTheZip()
        {
            Directory.SetCurrentDirectory(AppDomain.CurrentDomain.BaseDirectory);
            // Run returns the merged PDF first and the zip second; the entry names are sorted so
            // the assert does not rest on zip order.
            List<string> files = Program.Run("Files/Samples/batch-c78vat.json");

            var merged = new PdfReader(files[0]);
            Assert.Equal(3, merged.NumberOfPages);
            // A4 landscape is about 842 points wide, and the range allows for rounding of the page
            // box.
            Assert.InRange(merged.GetPageSizeWithRotation(1).Width, 841f, 844f);
            using (ZipArchive zip = ZipFile.OpenRead(files[1]))
            {
                Assert.Equal(new[] { "0100109106_1C25TAA_15.pdf", "0100109106_1C25TAA_16.pdf" }, zip.Entries.Select(e => e.Name).OrderBy(n => n));
            }
        }

        [Fact(Skip = PdfDocumentBlocked)]
        public void DradaVexPdfBatchGivesA5LandscapePages()
        {
            JObject batch = Batches.Load("03/TNCN", false, true, false, "Files/Views/EPit.xslt");
            // Landscape A5 puts the long side across, so the asserts expect 595 wide and about 421
            // high.
            batch["printer"]["paperSize"] = "A5";
            batch["printer"]["orientation"] = "Landscape";

            List<string> files = Program.Run(Batches.Save(batch));

            var merged = new PdfReader(files[0]);
            Assert.Equal(2, merged.NumberOfPages);
            Assert.Equal(595, merged.GetPageSizeWithRotation(1).Width, 0);
            Assert.Equal(421, merged.GetPageSizeWithRotation(1).Height, 0);
        }

        [Fact(Skip = PdfDocumentBlocked)]
        public void DradaVexPdfPrintsA4Portrait()
        {
            // PrintingInfo is static, so these settings stay in place for later calls; the
            // assembly runs its tests one at a time.
            PrintingInfo.paperSize = Constants.PaperSize.A4;
            PrintingInfo.paperLandscape = false;

            var pdf = new PdfReader(Utilities.ExecuteGenPdfBytes("<html><body><div class='VATTEMP'>Hóa đơn</div></body></html>", ""));

            Assert.Equal(595, pdf.GetPageSizeWithRotation(1).Width, 0);
            Assert.Equal(842, pdf.GetPageSizeWithRotation(1).Height, 0);
        }

        [Fact]
        public void MergedPagesWithoutTextAreDropped()
        {
            // Two documents of two pages each merge into four pages. Only the first page of the
            // first document and the second page of the second have text.
            byte[] merged = Utilities.MergeFiles(new List<byte[]> { Pdf("Trang mot", null), Pdf(null, "Trang ba") });

            var reader = new PdfReader(Utilities.RemoveBlankPdfPages(merged));

            Assert.Equal(2, reader.NumberOfPages);
        }

        [Fact]
        public void MergedDataEndsAtItsEndMarkerAndADocumentWithoutTextIsKeptWhole()
        {
            byte[] merged = Utilities.MergeFiles(new List<byte[]> { Pdf("Trang mot", null), Pdf(null, "Trang ba") });

            Assert.EndsWith("%%EOF", Encoding.ASCII.GetString(merged).TrimEnd());
            // A document with no text on any page comes back with both pages rather than with
            // none.
            Assert.Equal(2, new PdfReader(Utilities.RemoveBlankPdfPages(Pdf(null, null))).NumberOfPages);
        }

        [Fact]
        public void FolderOverAHundredMillionBytesIsBig()
        {
            string dir = Path.Combine(Path.GetTempPath(), "einvoice-bigfile");
            Directory.CreateDirectory(dir);
            try
            {
                File.WriteAllText(Path.Combine(dir, "small.pdf"), "%PDF");
                Assert.False(Utilities.CheckBigFile(dir));
                using (var big = new FileStream(Path.Combine(dir, "big.pdf"), FileMode.Create))
                {
                    // SetLength makes a 100000000-byte file without writing it, which gives the
                    // folder 100000004 bytes together with small.pdf.
                    big.SetLength(100000000);
                }
                Assert.True(Utilities.CheckBigFile(dir));
            }
            finally
            {
                Directory.Delete(dir, true);
            }
        }

        // A PDF of two pages: the first with the text given, the second with the other text or none.
        private static byte[] Pdf(string first, string second)
        {
            using (var stream = new MemoryStream())
            {
                var document = new Document(PageSize.A4);
                PdfWriter writer = PdfWriter.GetInstance(document, stream);
                document.Open();
                if (first != null)
                    document.Add(new Paragraph(first));
                // Without PageEmpty set to false, iText skips an empty page, so the blank pages
                // would not exist.
                writer.PageEmpty = false;
                document.NewPage();
                if (second != null)
                    document.Add(new Paragraph(second));
                writer.PageEmpty = false;
                document.Close();
                return stream.ToArray();
            }
        }
    }
}
