/*
 * Renders one invoice through a test view that prints chosen XML values as paragraphs, then reads
 * those paragraphs back by id or class. Each test first edits the loaded batch, for example by
 * nulling a field, dropping keys or setting Extra to a JSON string, to see how the XML writes
 * them.
 */
using HtmlAgilityPack;
using Newtonsoft.Json.Linq;
using System.Linq;
using Xunit;

namespace EInvoiceBatchPrint.Tests
{
    /// <summary>
    /// What the invoice XML holds, read through the test view InvoiceXml.xslt.
    /// </summary>
    public class InvoiceXmlTests
    {
        [Theory]
        [InlineData(null, "0")]
        [InlineData(false, "0")]
        [InlineData(true, "1")]
        public void SaleInvoiceIsInTheNonTariffZoneOnlyWhenTheFlagIsTrue(bool? flag, string expected)
        {
            JObject batch = Batches.Load("2C25TAA", true, false, false, "InvoiceXml.xslt");
            batch["invoices"][0]["IsNonTariffZone"] = flag;

            Assert.Equal(expected, Texts(batch, "nontariff").Single());
        }

        [Fact]
        public void RowsAndFeesWithMissingKeysAndExtrasOfEveryTypeBecomeTheXml()
        {
            JObject batch = Batches.Load("1C25TAA", true, false, false, "InvoiceXml.xslt");
            JObject invoice = (JObject)batch["invoices"][0];
            // With No null, the first row's number comes out as 4, the Pos held in its Extra.
            invoice["Products"][0]["No"] = null;
            invoice["Products"][0]["Extra"] = "{\"Pos\": 4, \"Note\": null}";
            ((JObject)invoice["Products"][1]).Remove("Feature");
            ((JObject)invoice["Fees"][0]).Remove("VATRate");
            ((JObject)invoice["Fees"][0]).Remove("VATRateOther");
            // The C# source has four backslashes per separator, the JSON text holds two, and the
            // parsed value has one, which is what the Path entry shows.
            invoice["Extra"] = "{\"Count\": 3, \"Paid\": true, \"Path\": \"C:\\\\temp\\\\report\"}";

            string[] info = Texts(batch, "info");

            Assert.Equal("4", Texts(batch, "row")[0]);
            Assert.Contains("Note=:string", info);
            // With both VAT keys removed, the fee still gives its TyLe entry and no ThueSuat entry
            // at all.
            Assert.Contains("Phí vận chuyển-TyLe=5:numberic", info);
            Assert.DoesNotContain(info, i => i.Contains("-ThueSuat"));
            Assert.Contains("Count=3:numberic", info);
            Assert.Contains("Paid=True:boolean", info);
            Assert.Contains(@"Path=C:\temp\report:string", info);
        }

        [Fact]
        public void OutStockExtrasWithoutValueBecomeEmptyEntries()
        {
            JObject batch = Batches.Load("6K25NAB", true, false, true, "InvoiceXml.xslt");
            batch["invoices"][0]["Products"][0]["Extra"] = "{\"Note\": null}";
            batch["invoices"][0]["Extra"] = "{\"Memo\": null}";

            string[] info = Texts(batch, "info");

            Assert.Contains("Note=:string", info);
            Assert.Contains("Memo=:string", info);
        }

        private static string[] Texts(JObject batch, string name)
        {
            var doc = new HtmlDocument();
            doc.LoadHtml(Program.Render(batch).Single().html);
            // Entities are decoded and whitespace trimmed so the asserts compare plain text.
            return doc.DocumentNode.SelectNodes("//p[@id='" + name + "' or @class='" + name + "']").Select(p => HtmlEntity.DeEntitize(p.InnerText).Trim()).ToArray();
        }
    }
}
