using EInvoiceBatchPrint.DTO;
using EInvoiceBatchPrint.Utils;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Xsl;

namespace EInvoiceBatchPrint
{
    /// <summary>
    /// Runs one batch as the batch window does. The batch file (JSON) holds what the window hands
    /// over: the cached login and printer settings, the company with its config, the template flags
    /// of the pattern, the invoices with their product and fee rows, the view and the output folder.
    /// Each invoice becomes a PDF in the temp folder; the PDFs are then merged and zipped.
    /// </summary>
    public static class Program
    {
        // Numbers kept as int by the server (Type is cast to the invoice type); VATRate is a double
        // and every other number a decimal.
        private static readonly string[] IntKeys = { "id", "Feature", "ProdType", "Type" };

        public static int Main(string[] args)
        {
            if (args.Length != 1)
            {
                Console.WriteLine("Usage: EInvoiceBatchPrint.exe <batch file>");
                return 1;
            }
            foreach (string file in Run(args[0]))
            {
                Console.WriteLine(file);
            }
            return 0;
        }

        /// <summary>
        /// Returns the files written to the output folder: the merged PDF, unless the invoice PDFs
        /// together are too big to merge, and the zip of the invoice PDFs.
        /// </summary>
        public static List<string> Run(string batchFile)
        {
            JObject batch = JObject.Parse(File.ReadAllText(batchFile));
            List<QueueItem> queue = Render(batch);

            string tempDir = AppDomain.CurrentDomain.BaseDirectory + Constants.TEMP_PDF_FILES_PATH;
            if (Directory.Exists(tempDir))
            {
                Directory.Delete(tempDir, true);
            }
            var utilities = new Utilities();
            foreach (QueueItem item in queue)
            {
                utilities.ConvertHtmlToMemoryWtReturn(item).Wait();
            }

            string output = (string)batch["output"];
            Directory.CreateDirectory(output);
            var written = new List<string>();
            string name = PrintingInfo.taxCode + "_" + PrintingInfo.pattern.Replace("/", "");
            if (Utilities.CheckBigFile(tempDir))
            {
                Console.WriteLine("The PDFs are too big to merge; they are only zipped.");
            }
            else
            {
                Utilities.MergedPdfFromDirectory(tempDir, name + ".pdf", out string mergeDir);
                written.Add(Path.Combine(output, name + ".pdf"));
                File.Copy(Path.Combine(mergeDir, name + ".pdf"), written[0], true);
            }
            written.Add(Path.Combine(output, name + ".zip"));
            File.Delete(written.Last());
            Utilities.CreateZipFileFromDirectory(tempDir, written.Last());
            return written;
        }

        /// <summary>
        /// Sets the print settings from the cached login and printer settings and turns each invoice
        /// into its paginated HTML, in the layout that the pattern and the template flags choose.
        /// </summary>
        internal static List<QueueItem> Render(JObject batch)
        {
            var login = batch["login"].ToObject<LoginCachedDTO>();
            var printer = batch["printer"].ToObject<PrinterCachedDTO>();
            string pattern = (string)batch["pattern"];
            PrintingInfo.protocol = login.protocol;
            PrintingInfo.taxCode = login.taxCode;
            PrintingInfo.uriSurfix = login.domain;
            PrintingInfo.paperSize = printer.paperSize;
            PrintingInfo.paperLandscape = printer.orientation == "Landscape";
            PrintingInfo.publishStatus = printer.publishStatus;
            PrintingInfo.addLookupCode = printer.addLookupCode;
            PrintingInfo.convertBy = printer.convertBy;
            PrintingInfo.pattern = pattern;

            var com = ToDictionary((JObject)batch["company"]);
            var template = ToDictionary((JObject)batch["template"]);
            string xsltUri = (string)batch["xslt"];
            var compiledTransform = new XslCompiledTransform();
            compiledTransform.Load(xsltUri);

            var queue = new List<QueueItem>();
            foreach (JObject item in batch["invoices"])
            {
                var invoice = ToDictionary(item);
                int id = (int)invoice["id"];
                var rows = new Dictionary<int, List<Dictionary<string, object>>> { { id, Rows(invoice, "Products") } };
                var fees = new Dictionary<int, List<Dictionary<string, object>>> { { id, Rows(invoice, "Fees") } };
                string html = (bool)batch["outStock"]
                    ? XmlHelperOutStock.ProcessProductOS(rows, invoice, com, com, template, pattern, (string)batch["publishDomain"], compiledTransform,
                        xsltUri, (string)batch["conversionLabel"], (int)batch["rowPerPage"], (bool)batch["isPattern78"])
                    : XmlHelper.ProcessProduct(fees, rows, invoice, com, com, template, pattern, (string)batch["publishDomain"], compiledTransform,
                        xsltUri, (string)batch["conversionLabel"], (int)batch["rowPerPage"], (bool)batch["isPattern78"], (bool)batch["isCashRegister"]);
                queue.Add(new QueueItem { html = html, baseUrl = "", invNo = invoice["No"].ToString(), invId = id.ToString(), autoRow = (bool)batch["autoRow"] });
            }
            return queue;
        }

        private static List<Dictionary<string, object>> Rows(Dictionary<string, object> invoice, string key)
        {
            return invoice.ContainsKey(key) ? (List<Dictionary<string, object>>)invoice[key] : new List<Dictionary<string, object>>();
        }

        private static Dictionary<string, object> ToDictionary(JObject obj)
        {
            return obj.Properties().ToDictionary(p => p.Name, p => ToValue(p.Name, p.Value));
        }

        private static object ToValue(string key, JToken token)
        {
            switch (token.Type)
            {
                case JTokenType.Object:
                    return ToDictionary((JObject)token);
                case JTokenType.Array:
                    return token.Select(row => ToDictionary((JObject)row)).ToList();
                case JTokenType.Integer:
                case JTokenType.Float:
                    if (IntKeys.Contains(key))
                        return token.ToObject<int>();
                    if (key == "VATRate")
                        return token.ToObject<double>();
                    return token.ToObject<decimal>();
                default:
                    return ((JValue)token).Value;
            }
        }
    }
}
