using Newtonsoft.Json.Linq;
using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace EInvoiceBatchPrint.Tests
{
    /// <summary>
    /// The batch files of the tests: batch.json holds one invoice with the fields of every layout,
    /// three product rows and a fee; each test sets the pattern, flags and view it needs.
    /// </summary>
    internal static class Batches
    {
        public static JObject Load(string pattern, bool isPattern78, bool ePit, bool outStock, string view)
        {
            // The program reads its views and the bank list from its own folder.
            Directory.SetCurrentDirectory(AppDomain.CurrentDomain.BaseDirectory);
            JObject batch = JObject.Parse(File.ReadAllText("batch.json"));
            batch["pattern"] = pattern;
            batch["isPattern78"] = isPattern78;
            batch["template"]["IsC78EPit"] = ePit;
            batch["outStock"] = outStock;
            batch["xslt"] = view;
            return batch;
        }

        public static string Save(JObject batch)
        {
            File.WriteAllText("test-batch.json", batch.ToString());
            return "test-batch.json";
        }

        public static string[] Pages(string html)
        {
            return Regex.Split(html, "<p style='page-break-before: always'/>").Where(s => s != "").ToArray();
        }
    }
}
