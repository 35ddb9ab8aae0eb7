/*
 * Converts invoice HTML to PDF bytes and files, merges and trims PDFs, and provides zip, deflate,
 * JSON-byte, config, certificate and URL helpers. ConvertHtmlToMemoryWtReturn splits a queued
 * item's HTML at page-break markers and renders each piece with Playwright or DradaVexPdf, as
 * chosen by UsingPlaywrightToConvertHtml. It then runs the pieces through MergeFiles and
 * RemoveBlankPdfPages and writes one file. ConvertPurchaseInvHtmlToMemoryWtReturn renders with a
 * Syncfusion converter instead and stores the bytes in the shared byteDic under a lock. Paper
 * size, orientation, pattern, tax code and publish status come from static PrintingInfo, so they
 * must be set before a conversion runs.
 */
using EInvoiceBatchPrint.DTO;
using DradaVexPdf;
using HtmlAgilityPack;
using iTextSharp.text;
using iTextSharp.text.pdf;
using Microsoft.Playwright;
using Syncfusion.HtmlConverter;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net.NetworkInformation;
using System.Runtime.Caching;
using System.Runtime.InteropServices;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using System.Web;
using System.Xml.Serialization;
using static iTextSharp.text.pdf.AcroFields;
using static System.Runtime.CompilerServices.RuntimeHelpers;
using System.Collections.Concurrent;

namespace EInvoiceBatchPrint.Utils
{
    class Utilities
    {
        /// <summary>
        /// Holds purchase-invoice PDFs keyed by file name. It has no initializer, so it must be
        /// assigned before ConvertPurchaseInvHtmlToMemoryWtReturn runs. Writes go through lock
        /// because several conversions may add to it at once.
        /// </summary>
        public Dictionary<string, byte[]> byteDic;

        public enum CertificateStatus : Int32
        {
            Good = 0,
            Revoked = 1,
            Unknown = 2,
            Fail = 3
        }

        /// <summary>
        /// Builds a chain that excludes the root, checks revocation offline (cached CRLs only, no
        /// downloads) and ignores all verification-error flags, then reads its status list. Good
        /// needs both X509Certificate2.Verify(), which validates under the default policy, and an
        /// empty status list.
        /// </summary>
        public static CertificateStatus VerifyCRL(X509Certificate2 _Cert)
        {

            bool revoked = false;
            bool found_revoked = false;
            bool found_unknown = false;

            X509Chain Xch = new X509Chain();
            Xch.ChainPolicy.RevocationFlag = X509RevocationFlag.ExcludeRoot;
            Xch.ChainPolicy.RevocationMode = X509RevocationMode.Offline;
            Xch.ChainPolicy.VerificationFlags = X509VerificationFlags.AllFlags;
            Xch.ChainPolicy.VerificationTime = DateTime.Now;

            Xch.Build(_Cert);

            X509ChainStatus[] Xcs = Xch.ChainStatus;

            // The scan stops at the first Revoked entry or the first
            // Cyclic/RevocationStatusUnknown entry, so order decides. Statuses
            // [RevocationStatusUnknown, Revoked] give Unknown, while [Revoked, …] gives Revoked.
            foreach (X509ChainStatus _Xcs in Xcs)
            {
                if (_Xcs.Status == X509ChainStatusFlags.Revoked)
                {
                    found_revoked = true;
                    break;
                }

                if (_Xcs.Status == X509ChainStatusFlags.Cyclic || _Xcs.Status == X509ChainStatusFlags.RevocationStatusUnknown)
                { found_unknown = true; break; }

            }

            if (_Cert.Verify() && !revoked && Xcs.Length == 0)
            {
                return CertificateStatus.Good;
            }
            else if ((revoked | found_revoked))
            {
                return CertificateStatus.Revoked;
            }
            else if (found_unknown == false)
            {
                return CertificateStatus.Fail;
            }
            else
            {
                return CertificateStatus.Unknown;
            }
        }

        /// <summary>
        /// Newtonsoft JSON encoded as UTF-8. Null gives null here, and FromByteArray maps null back
        /// to default(T), so null round-trips.
        /// </summary>
        public static byte[] ToByteArray<T>(T obj)
        {
            if (obj == null)
                return null;
            string json = Newtonsoft.Json.JsonConvert.SerializeObject(obj);
            return Encoding.UTF8.GetBytes(json);
        }

        public static T FromByteArray<T>(byte[] data)
        {
            if (data == null)
                return default(T);
            string json = Encoding.UTF8.GetString(data);
            return Newtonsoft.Json.JsonConvert.DeserializeObject<T>(json);
        }

        /// <summary>
        /// Fixed A5 landscape layout, 970-pixel browser width and 20/10 top/bottom margins,
        /// whatever PrintingInfo says. AddPrintStyle runs on the HTML first.
        /// </summary>
        public static byte[] ConvertHtmlToMemory(string html, string baseUrl)
        {
            // create the HTML to PDF converter
            HtmlToPdf htmlToPdfConverter = new HtmlToPdf();
            htmlToPdfConverter.SerialNumber = Constants.DradaVex_KEY;
            htmlToPdfConverter.Document.PageSize = PdfPageSize.A5;
            htmlToPdfConverter.Document.PageOrientation = PdfPageOrientation.Landscape;
            htmlToPdfConverter.BrowserWidth = 970;
            htmlToPdfConverter.Document.Margins.Top = 20;
            htmlToPdfConverter.Document.Margins.Bottom = 10;
            htmlToPdfConverter.Document.FitPageWidth = true;

            return htmlToPdfConverter.ConvertHtmlToMemory(AddPrintStyle(html), baseUrl);
        }

        public async Task ConvertHtmlToMemoryWtReturn(object args)
        {
            QueueItem item = args as QueueItem;
            // Splits at the exact page-break paragraph text and drops empty pieces, so a marker at
            // the start or end adds no blank piece. Each piece becomes its own PDF.
            var htmlSplited = Regex.Split(item.html, "<p style='page-break-before: always'/>").Where(s => !string.IsNullOrEmpty(s)).ToArray();
            IList<byte[]> sourceFiles = new List<byte[]>();

            // Playwright is used only when enabled in config and the pattern is not "03/TNCN";
            // otherwise DradaVexPdf is used.
            if (UsingPlaywrightToConvertHtml() == true && PrintingInfo.pattern != "03/TNCN")
            {
                // The page pool is sized to the number of pieces. Pieces are then awaited one at a
                // time, so sourceFiles keeps the HTML's page order.
                await PlaywrightUntils.CreatePagePool(htmlSplited.Count());

                foreach (var _html in htmlSplited)
                {
                    byte[] byteArray = await Task.Run(() => PlaywrightUntils.GenerateFromHtml(_html, paperSize: PrintingInfo.paperSize, detectWidthHeight: item.autoRow, portrait: false, scale: 1, browserWidth: 890, fitPageToPdf: true, marginTop: 25f, marginBottom: 10f, cookies: null));
                    sourceFiles.Add(byteArray);
                }
            }
            else
            {
                foreach (var _html in htmlSplited)
                {
                    sourceFiles.Add(ExecuteGenPdfBytes(_html, item.baseUrl));
                }
            }

            // A publishStatus of 1 names the file by invNo; any other status names it by invId.
            var fileId = PrintingInfo.publishStatus == 1 ? item.invNo : item.invId;
            var exportDir = AppDomain.CurrentDomain.BaseDirectory + Constants.TEMP_PDF_FILES_PATH;

            if (!Directory.Exists(exportDir))
            {
                Directory.CreateDirectory(exportDir);
            }
            // The name is taxCode_pattern_fileId.pdf with slashes removed from the pattern. For
            // example, taxCode 0101, pattern 01/TEST and fileId 12 give 0101_01TEST_12.pdf.
            FileUtil.CreatePDFFile(Constants.TEMP_PDF_FILES_PATH + "\\" + PrintingInfo.taxCode + "_" + PrintingInfo.pattern.Replace("/", "")
                    + "_" + fileId + ".pdf", RemoveBlankPdfPages(MergeFiles(sourceFiles)));
        }

        /// <summary>
        /// Converts with Syncfusion and stores the bytes in byteDic. After a first failure it waits
        /// one second and tries again; a failure on the second attempt is rethrown, so at most two
        /// attempts run.
        /// </summary>
        public void ConvertPurchaseInvHtmlToMemoryWtReturn(object args , HtmlToPdfConverter htmlConverter)
        {
            int count = 0;
            bool success = false;
            while(count < 3 && !success)
            {
                count ++;
                try
                {
                    QueueItem item = args as QueueItem;
                    string xmlPDFRendererUrl = "";
                    Syncfusion.Pdf.PdfDocument doc = htmlConverter.Convert(item.html, xmlPDFRendererUrl);
                    MemoryStream memoryStream = new MemoryStream();
                    doc.Save(memoryStream);
                    doc.Close(true);
                    var bytes = memoryStream.ToArray();
                    memoryStream.Close();
                    memoryStream.Dispose();
                    var fileId = PrintingInfo.publishStatus == 1 ? item.invNo : item.invId;
                    // The key is item.fileName when it has text, else the
                    // taxCode_pattern_fileId.pdf name. Dictionary.Add throws on an existing key;
                    // that exception is caught like a conversion failure, retried once, then
                    // rethrown.
                    lock (byteDic)
                    {
                        byteDic.Add(!string.IsNullOrWhiteSpace(item.fileName) ? item.fileName : PrintingInfo.taxCode + "_" + PrintingInfo.pattern.Replace("/", "") + "_" + fileId + ".pdf", bytes);
                    }
                    success = true;
                }
                catch (Exception e)
                {
                    // try lan1 , lan 2 neu ko dc thi thoi 
                    if(count == 2)
                    {
                        throw e;
                    }
                    else
                    {
                        System.Threading.Thread.Sleep(1000);
                    }    
                }
            }
        }

        /// <summary>
        /// Only the exact, case-sensitive value "true" enables Playwright; a missing key reads as
        /// null and also returns false.
        /// </summary>
        public static bool UsingPlaywrightToConvertHtml()
        {
            // khong su dung tren window7 => quay ve convert theo cach cu
            // khong su dung khi truong khai bao tren config
                if (RuntimeInformation.OSDescription.Contains("Windows 7") || GetConfigValue("PlaywrightConvertHtml") != "true")
                    return false;
                else
                    return true;
        }


        public static byte[] ExecuteGenPdfBytes(string html, string baseUrl)
        {
            // create the HTML to PDF converter
            HtmlToPdf htmlToPdfConverter = new HtmlToPdf();
 

            htmlToPdfConverter.SerialNumber = Constants.DradaVex_KEY;
            // A4 uses browser width 1200 for landscape or 890 for portrait. Every other paper size
            // takes the A5 branch with 890 or 600. Both branches use 25/10 top/bottom margins.
            if (PrintingInfo.paperSize == Constants.PaperSize.A4)
            {
                htmlToPdfConverter.Document.PageSize = PdfPageSize.A4;
                htmlToPdfConverter.BrowserWidth = PrintingInfo.paperLandscape ? 1200 : 890;
                htmlToPdfConverter.Document.Margins.Top = 25;
                htmlToPdfConverter.Document.Margins.Bottom = 10;
            }
            else
            {
                htmlToPdfConverter.Document.PageSize = PdfPageSize.A5;
                htmlToPdfConverter.BrowserWidth = PrintingInfo.paperLandscape ? 890 : 600;
                htmlToPdfConverter.Document.Margins.Top = 25;
                htmlToPdfConverter.Document.Margins.Bottom = 10;
            }
            htmlToPdfConverter.TriggerMode = ConversionTriggerMode.WaitTime;
            htmlToPdfConverter.Document.PageOrientation = PrintingInfo.paperLandscape ? PdfPageOrientation.Landscape : PdfPageOrientation.Portrait;
            // Page height is fitted as well as width, except on the purchase-invoice tab, where
            // height fitting is turned off.
            htmlToPdfConverter.Document.FitPageWidth = true;
            htmlToPdfConverter.Document.FitPageHeight = true;
            if(PrintingInfo.tabSelected == TabDefinition.Tab_PurchaseInv)
            {
                htmlToPdfConverter.Document.FitPageHeight = false;
            }    
            return htmlToPdfConverter.ConvertHtmlToMemory(AddPrintStyle(html), baseUrl);
        }


        public static string AddPrintStyle(string html)
        {
            // Matches CSS rule blocks for VATTEMP: group 1 is the selector, 2 the opening brace, 3
            // the body and 5 the closing brace. The leading '.' is a regex wildcard, so any single
            // character before VATTEMP matches.
            string pattern = @"(.VATTEMP)(\s*{)([^{}]*)(;\s)*(})";
            Regex regexObj = new Regex(pattern);
            MatchCollection listMatch = regexObj.Matches(html);
            if(listMatch.Count > 0)
            {
                int containMargin = 0;
                // Check tren mau co chua margin left, right hay khong 
                foreach (var item in listMatch)
                {
                    // Only the shorthand margin property counts: "margin: 0" matches, but
                    // "margin-left: 5px" does not.
                    if(Regex.IsMatch(item.ToString(), @"margin\s*:"))
                    {
                        containMargin = -1;
                    }
                }
                if(containMargin != -1)
                {
                    // When no block sets margin, only the first block's text is edited, but
                    // string.Replace rewrites every identical copy of it in the HTML. For example,
                    // ".VATTEMP { width: 800px }" becomes ".VATTEMP { width: 800px ; margin: 0
                    // auto;}", which centres the block.
                    string firstMatch = listMatch[0].ToString();
                    string replacement = Regex.Replace(firstMatch, pattern, m => $"{m.Groups[1].Value}{m.Groups[2].Value}{m.Groups[3].Value}{"; margin: 0 auto;"}{m.Groups[5].Value}");

                    html = html.Replace(firstMatch, replacement);
                }    
            }
   
            return html;
        }

        /// <summary>
        /// Builds an in-memory zip with one entry per dictionary key holding its bytes. ToArray is
        /// read after the archive is disposed, which is when its central directory is written;
        /// MemoryStream.ToArray still works on the closed stream.
        /// </summary>
        public static Byte[] CreateZipFile(Dictionary<string, Byte[]> files)
        {
            using (var outStream = new MemoryStream())
            {
                using (var archive = new System.IO.Compression.ZipArchive(outStream, ZipArchiveMode.Update, false))
                {
                    foreach (var entry in files)
                    {
                        var fileInArchive = archive.CreateEntry(entry.Key);
                        using (var streamInZip = new MemoryStream(entry.Value))
                        using (var entryStream = fileInArchive.Open())
                            streamInZip.CopyTo(entryStream);
                    }
                }
                return outStream.ToArray();
            }
        }

        /// <summary>
        /// Raw deflate with no zlib or gzip header. The output is read after the DeflateStream is
        /// disposed so its final block is flushed. _Decompress accepts only this raw format.
        /// </summary>
        public static Byte[] _Compress(Byte[] data)
        {
            var output = new MemoryStream();
            using (DeflateStream dstream = new DeflateStream(output, System.IO.Compression.CompressionLevel.Optimal))
            {
                dstream.Write(data, 0, data.Length);
            }
            return output.ToArray();
        }

        public static Byte[] _Decompress(Byte[] data)
        {
            MemoryStream input = new MemoryStream(data);
            MemoryStream output = new MemoryStream();
            using (DeflateStream dstream = new DeflateStream(input, CompressionMode.Decompress))
            {
                dstream.CopyTo(output);
            }
            return output.ToArray();
        }

        /// <summary>
        /// Appends every page of each PDF, in list order, into one document; iText numbers pages
        /// from 1. Each reader is freed from the writer and closed once its pages are copied.
        /// </summary>
        public static byte[] MergeFiles(IList<byte[]> sourceFiles)
        {
            Document document = new Document();
            using (System.IO.MemoryStream memoryStream = new System.IO.MemoryStream())
            {
                PdfCopy writer = new PdfCopy(document, memoryStream);
                document.Open();
                int totalPages = 0;
                for (int fileCounter = 0; fileCounter < sourceFiles.Count; fileCounter++)
                {

                    PdfReader reader = new PdfReader(sourceFiles[fileCounter]);

                    int pageCount = reader.NumberOfPages;
                    for (int i = 1; i <= pageCount; i++)
                    {
                        totalPages++;
                        PdfImportedPage page = writer.GetImportedPage(reader, i);
                        PdfCopy.PageStamp stamp = writer.CreatePageStamp(page);
                        stamp.AlterContents();
                        writer.AddPage(page);
                    }
                    writer.FreeReader(reader);
                    reader.Close();

                }
                document.Close();
                // ToArray returns only the written data.
                return memoryStream.ToArray();
            }
        }

        /**
      * Chuỗi ký tự đặc biệt cần thay thế bởi các ký tự tương ứng trong XML
      * "&" => "&amp;"
      * "<" => "&lt;"
      * ">" => "&gt;"
      * "%" => "&#37;"
      * "'" => "&apos;"
      */
        public static string processXmlChar(string data)
        {
            // Null, empty and whitespace-only input comes back unchanged. '&' is replaced first so
            // the entities added after it aren't escaped again: "a<b" becomes "a&lt;b", not
            // "a&amp;lt;b". Text already holding "&amp;" becomes "&amp;amp;", and double quotes
            // are left as they are.
            if (string.IsNullOrWhiteSpace(data)) return data;
            data = data.Replace("&", "&amp;");
            data = data.Replace(">", "&gt;");
            data = data.Replace("<", "&lt;");
            data = data.Replace("%", "&#37;");
            data = data.Replace("'", "&apos;");

            return data;
        }

        // Check gia tri sau dau thap phan
        public static string formatNumber(decimal number)
        {
            // Up to five decimals, rounded at the fifth place, trailing zeros dropped, no group
            // separator, decimal mark from the current culture. For example, 12.50000 gives
            // "12.5", 3 gives "3" and 1.234567 gives "1.23457".
            return number.ToString("0.#####");
        }

        /// <summary>
        /// Keeps a page only when its raw content stream is longer than 20 bytes and PdfPig
        /// extracts non-empty text from it, so pages holding only images are dropped too. If no
        /// page survives, the input bytes are returned unchanged.
        /// </summary>
        public static byte[] RemoveBlankPdfPages(byte[] pdfSourceFile)
        {

            // Bind a PDF to the Reader Object  
            PdfReader reader = new PdfReader(pdfSourceFile);
            RandomAccessFileOrArray fileToRead = new RandomAccessFileOrArray(pdfSourceFile);
            UglyToad.PdfPig.PdfDocument textReader = UglyToad.PdfPig.PdfDocument.Open(pdfSourceFile);

            // The output document starts with page 1's size and rotation; copied pages keep their
            // own sizes.
            Document doc = new Document(reader.GetPageSizeWithRotation(1));

            using (System.IO.MemoryStream memoryStream = new System.IO.MemoryStream())
            {
                PdfCopy pdfCpy = new PdfCopy(doc, memoryStream);

                doc.Open();

                PdfImportedPage page = null;
                // Iterate through Source Pages   
                for (int i = 1; i <= reader.NumberOfPages; i++)
                {
                    //Current PDF page

                    byte[] cBytePage = reader.GetPageContent(i, fileToRead);
                    MemoryStream stream_i = new MemoryStream();
                    stream_i.Write(cBytePage, 0, cBytePage.Length);

                    // iText and PdfPig both number pages from 1, so the same i addresses the same
                    // page in both readers.
                    if(stream_i.Length > 20 && !String.IsNullOrEmpty(textReader.GetPage(i).Text))
                    {
                        page = pdfCpy.GetImportedPage(reader, i);
                        pdfCpy.AddPage(page);
                    }    

                    stream_i.Close();

                }

                // page stays null only when no page passed the test. Returning early avoids
                // closing a document that has no pages.
                if (page == null)
                {
                    fileToRead.Close();
                    textReader.Dispose();
                    reader.Close();
                    return pdfSourceFile;
                }

                doc.Close();
                pdfCpy.Close();
                fileToRead.Close();
                textReader.Dispose();
                reader.Close();

                return memoryStream.ToArray();
            }
        }

        #region get value config

        /// <summary>
        /// AppSettings returns null for a missing key rather than throwing, so the catch only sees
        /// failures reading the configuration itself. Those are replaced by an exception naming the
        /// key, without the original as inner exception.
        /// </summary>
        public static string GetConfigValue(string key)
        {
            try
            {

                // Read the AppSettings section.
                string result = ConfigurationManager.AppSettings[key];

                return result;

            }
            catch (Exception)
            {
                throw new Exception("Cấu hình " + key + " không tồn tại");
            }
        }
        #endregion get value config

        public static void MergedPdfFromDirectory(string pathDirectory, string fileName, out string pathFileMerge)
        {
            var Files = Directory.GetFiles(pathDirectory);
            // Output goes to an output subfolder, emptied by deleting and recreating it when it
            // holds files. Files were listed before this and GetFiles is top-level only, so the
            // subfolder's contents are never merged.
            pathFileMerge = pathDirectory + "/output";
            //Check exists directory
            if (!Directory.Exists(pathFileMerge))
            {
                Directory.CreateDirectory(pathFileMerge);
            }
            //Check exists file in output => delete file
            else
            {
                if (Directory.EnumerateFiles(pathFileMerge).Any())
                {
                    Directory.Delete(pathFileMerge, true);
                    Directory.CreateDirectory(pathFileMerge);    
                }
            }

            // Files are ordered by the integer in the first "_digits." of their full path, so
            // inv_2.pdf comes before inv_10.pdf, where a string sort would reverse them. A
            // directory name holding such a part is matched first. A path with none makes
            // int.Parse throw FormatException before the output file is created.
            string PATTERN = @"_([0-9]+)[.]";
            Regex regex = new Regex(PATTERN);
            Files = Files.OrderBy(f => int.Parse(regex.Match(f).Groups[1].Value)).ToArray();

            // Create a FileStream for the output file
            using (var stream = new FileStream(pathFileMerge + "/" + fileName, FileMode.Create))
            {
                // Create a new Document object
                var document = new Document();

                // Create a PdfCopy object to copy pages from the input PDF files to the output PDF file
                var copy = new PdfCopy(document, stream);

                // Open the document for input
                document.Open();

                
                    // A read or copy error ends the merge at that file and is only written to the
                    // console. The pages copied so far are still closed into the output file.
                    try
                    {
                        foreach (var file in Files)
                        {
                            var reader = new PdfReader(file);
                            for (int i = 1; i <= reader.NumberOfPages; i++)
                            {
                                copy.AddPage(copy.GetImportedPage(reader, i));
                            }
                            reader.Close();
                        }
                    }
                    catch (Exception ex)
                    {
                        Console.WriteLine(ex.Message, " Merge Error !");
                    }

                
                copy.Close();
                document.Close();
            }

        }


        /// <summary>
        /// Zips the top-level files of pathDirectory under their bare file names. Create mode
        /// throws an IOException if pathZip already exists.
        /// </summary>
        public static void CreateZipFileFromDirectory(string pathDirectory, string pathZip)
        {
            // Create zip file from all result file in folder

            string[] Files = Directory.GetFiles(pathDirectory);

            using (ZipArchive archive = System.IO.Compression.ZipFile.Open(pathZip, ZipArchiveMode.Create))
            {
                foreach (String pathFile in Files)
                {
                    archive.CreateEntryFromFile(pathFile, System.IO.Path.GetFileName(pathFile));
                }
            }
        }


        /// <summary>
        /// Adds file sizes until the running total passes 100,000,000 bytes and stops there; three
        /// 40,000,000-byte files reach 120,000,000 on the third and return true. Subfolders are not
        /// counted.
        /// </summary>
        public static bool CheckBigFile(string pathDirectory)
        {
            string[] Files = Directory.GetFiles(pathDirectory);

            long totalByte = 0;
            bool isBig = false;
            foreach (var item in Files)
            {
                totalByte += new System.IO.FileInfo(item).Length;
                if (totalByte  > 100000000)
                {
                    isBig = true;
                    break;
                }

            }
            return isBig;
        }


        /// <summary>
        /// True only for an absolute http or https URI whose host answers an ICMP ping. The ping
        /// runs before the scheme test, and a host that blocks ping gives false even if its web
        /// server is up. Any exception, such as an unknown host, also gives false.
        /// </summary>
        public static bool IsValidUri(string uriString)
        {
            Uri uri;
            if (Uri.TryCreate(uriString, UriKind.Absolute, out uri))
            {
                try
                {
                    using (Ping ping = new Ping())
                    {
                        string host = uri.Host;
                        PingReply reply = ping.Send(host);

                        return (uri.Scheme == Uri.UriSchemeHttp || uri.Scheme == Uri.UriSchemeHttps) && reply.Status == IPStatus.Success;
                    }
                }
                catch (Exception)
                {
                    return false;
                }
            }

            return false;
        }
    }

}
