/*
 * Renders batches through the real views and splits the HTML at its page-break paragraphs. This
 * checks page numbering, where the rows and the signature stamp land, and which layout the
 * template flags select. Two tests call the paginator directly on table rows built by Rows:
 * numbered filled rows followed by empty ones.
 */
using EInvoiceBatchPrint.Utils;
using HtmlAgilityPack;
using Newtonsoft.Json.Linq;
using System.Collections.Generic;
using System.Linq;
using Xunit;

namespace EInvoiceBatchPrint.Tests
{
    public class LayoutTests
    {
        [Theory]
        [InlineData("1C25TAA", true, false, false, "Files/Views/C78VAT.xslt", "Phí vận chuyển")]
        [InlineData("01GTKT0/001", false, false, false, "Files/Views/Invoice.xslt", "Bảy trăm mười nghìn đồng")]
        [InlineData("EBL0/001", false, false, false, "Files/Views/EBL.xslt", "Bảy trăm mười nghìn đồng")]
        [InlineData("03/TNCN", false, true, false, "Files/Views/EPit.xslt", "001190000001")]
        [InlineData("6K25NAB", true, false, true, "Files/Views/C78PXK.xslt", "LDD01")]
        public void EachLayoutBecomesNumberedPagesWithTheStampOnTheLast(string pattern, bool isPattern78, bool ePit, bool outStock, string view, string layoutText)
        {
            // By default the batch's rows fill two pages, and the row with Tủ and the stamp fall
            // on the second page only.
            string html = Program.Render(Batches.Load(pattern, isPattern78, ePit, outStock, view)).Single().html;

            string[] pages = Batches.Pages(html);
            Assert.Equal(2, pages.Length);
            Assert.Contains("trang 1/2", pages[0]);
            Assert.Contains("tiep theo trang truoc - trang 2/2", pages[1]);
            Assert.Contains("Tủ", pages[1]);
            Assert.DoesNotContain("Tủ", pages[0]);
            Assert.DoesNotContain("Signature Valid", pages[0]);
            Assert.Contains("Signature Valid", pages[1]);
            Assert.Contains(layoutText, html);
        }

        [Theory]
        [InlineData("1C25TAA", true, true, "CTu")]
        [InlineData("EBL0/001", true, false, "HDon")]
        [InlineData("EBL0/001", false, false, "BLai")]
        [InlineData("01GTKT0/001", false, false, "Invoice")]
        public void TemplateFlagsChooseTheLayout(string pattern, bool isPattern78, bool ePit, string root)
        {
            string html = Program.Render(Batches.Load(pattern, isPattern78, ePit, false, "RootName.xslt")).Single().html;

            Assert.Contains("<p id=\"root\">" + root + "</p>", html);
        }

        [Fact]
        public void PagingInfoSetsTheRowsOfEachPageAndBreaksTheFooterOff()
        {
            JObject batch = Batches.Load("1C25TAA", true, false, false, "Files/Views/C78VAT.xslt");
            // Page 1 takes one row and page 2 takes two rows; break-footer pushes the footer with
            // the stamp onto a third page of its own.
            batch["invoices"][0]["PagingInfo"] = "1:1|2:2(break-footer:true)(empty-row-appended:0)";

            string[] pages = Batches.Pages(Program.Render(batch).Single().html);

            Assert.Equal(3, pages.Length);
            Assert.Contains("trang 1/3", pages[0]);
            Assert.Contains("Ghế", pages[1]);
            Assert.Contains("Tủ", pages[1]);
            Assert.DoesNotContain("Signature Valid", pages[1]);
            Assert.Contains("Signature Valid", pages[2]);
        }

        [Fact]
        public void FixedCountPagesDropATrailingChunkOfBlankRows()
        {
            HtmlNodeCollection rows = Rows(20, 10);

            // Rows(20, 10) gives 30 rows. Size 10 makes three chunks, and the last one, all blank,
            // is dropped; size 0 keeps all 30 rows, blanks included, on one page.
            Assert.Equal(new[] { 10, 10 }, XmlHelper.PaginateProductList(rows, 10).Select(p => p.Count));
            Assert.Equal(new[] { 30 }, XmlHelper.PaginateProductList(rows, 0).Select(p => p.Count));
        }

        [Fact]
        public void PagingInfoAppendsEmptyRowsToTheLastPage()
        {
            // The map splits the three rows 1 and 2, and the last page gets 2 empty rows appended,
            // so 2 + 2 = 4, with pages[1][3] being one of the added rows.
            var pagingInfo = (new Dictionary<int, int> { { 1, 1 }, { 2, 2 } }, false, 2);

            List<List<HtmlNode>> pages = XmlHelper.PaginateProductList(Rows(3, 0), 10, pagingInfo);

            Assert.Equal(new[] { 1, 4 }, pages.Select(p => p.Count));
            Assert.Equal("", pages[1][3].InnerText);
        }

        private static HtmlNodeCollection Rows(int filled, int blank)
        {
            var doc = new HtmlDocument();
            doc.LoadHtml("<table>" + string.Concat(Enumerable.Range(1, filled).Select(i => "<tr><td>" + i + "</td></tr>"))
                + string.Concat(Enumerable.Repeat("<tr><td></td></tr>", blank)) + "</table>");
            return doc.DocumentNode.SelectNodes("//tr");
        }
    }
}
