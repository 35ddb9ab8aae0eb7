/*
 * Turns one invoice, held as string-keyed dictionaries, into XML, renders it to HTML through a
 * viewer and a compiled XSLT, and then splits the product table into printed pages. ProcessProduct
 * picks the XML builder from the template flag IsC78EPit, the isPattern78 switch and the pattern
 * prefix. The builders are GetC78EPitXMLData, GetXMLData with handleXMLInvVATAndSale (which fills
 * an HDon object and serializes it), GetXMLReceip78 for EBL patterns, and ParseInvToXml for
 * everything else. PaginateInvoicePage then uses PaginateProductList, FormatPagingInfo and
 * GeneratePage to build one HTML page per row group, adds a signature block on the last page when
 * the invoice is signed, and rewrites the sign date through ReplaceSignDate. The static
 * PrintingInfo settings are read throughout, and the helpers at the end format money, VAT rate
 * labels and value-type tags for the XML.
 */
using C78VAT;
using EInvoiceBatchPrint.DTO;
using HtmlAgilityPack;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Net;
using System.Text;
using System.Xml;
using System.Xml.Xsl;

namespace EInvoiceBatchPrint.Utils
{
    public partial class XmlHelper
    {
        /// <summary>
        /// Row count written into the RowPerPage extra-info entry of the HDon output when the
        /// caller passes zero or a negative rowPerPage; the HTML pagination below uses the
        /// rowPerPage argument directly instead.
        /// </summary>
        public const int ROW_PER_PAGE_DEFAULT = 10;
        /// <summary>
        /// Produces print-ready HTML for one invoice, ending in a page-break paragraph so results
        /// for many invoices can be concatenated into one batch document. Products and fees are
        /// looked up by the invoice's integer id. The invoice must carry id, Status, PublishDate,
        /// ArisingDate and PagingInfo, and com must carry _Config. A direct cast such as
        /// (int)invoice["id"] throws InvalidCastException unless the value is boxed as exactly that
        /// type.
        /// </summary>
        public static string ProcessProduct(Dictionary<int, List<Dictionary<string, object>>> InvsFees, Dictionary<int, List<Dictionary<string, object>>> ProductInvs, Dictionary<string, object> invoice,
            Dictionary<string, object> com, Dictionary<string, object> comInfo, Dictionary<string, object> templateByPattern, string pattern, string publishDomain, XslCompiledTransform compiledTransform,
            string xsltUri, string conversionLabel, int rowPerPage, bool isPattern78, bool isCashRegister)
        {
            // An invoice with no product entry gets an empty list, so each builder still emits an
            // empty product section instead of failing.
            var productInv = ProductInvs.ContainsKey((int)invoice["id"]) ? ProductInvs[(int)invoice["id"]] : new List<Dictionary<string, object>>();
            string html = "";
            byte[] data;
            var dateFormat = "dd/MM/yyyy";
            // This flag is tested first, so it wins over isPattern78 and over an EBL prefix.
            // Convert.ToBoolean accepts either a bool or a string such as "true".
            if (templateByPattern.ContainsKey("IsC78EPit") && Convert.ToBoolean(templateByPattern["IsC78EPit"]) == true)
            {
                // Bytes are UTF-8 because PaginateInvoicePage decodes them with Encoding.UTF8
                // before parsing.
                data = new UTF8Encoding().GetBytes(GetC78EPitXMLData(com, pattern, templateByPattern, publishDomain, invoice, productInv, xsltUri, rowPerPage));
                // A blank label renders without conversion markup. Otherwise the label, a fixed
                // English caption, the converter name from PrintingInfo and today's date are
                // passed as extra XML fragments to the viewer overload that accepts them.
                if (string.IsNullOrWhiteSpace(conversionLabel))
                    html = C78EPitViewer.GetHtml(data, publishDomain, compiledTransform);
                else
                {
                    StringBuilder sb = new StringBuilder();
                    sb.Append("<convert>" + conversionLabel + "</convert>");
                    sb.Append("<convertEng>CONVERTED FROM ELECTRONIC CERTIFICATE FOR STORING</convertEng>");
                    sb.Append("<ConvertBy>" + PrintingInfo.convertBy + "</ConvertBy>");
                    sb.Append("<ConvertDate>" + DateTime.Now.ToString("dd/MM/yyyy") + "</ConvertDate>");
                    html = C78EPitViewer.GetHtml(data, sb.ToString(), publishDomain, compiledTransform);
                }
            }
            else if (isPattern78)
            {
                // A null fee map yields null, while a map that lacks this id yields an empty list.
                // handleXMLInvVATAndSale treats both alike and writes a single empty LPhi element.
                var invFee = InvsFees != null ? (InvsFees.ContainsKey((int)invoice["id"]) ? InvsFees[(int)invoice["id"]] : new List<Dictionary<string, object>>()) : null;
                // The fee list and the isCashRegister switch only reach this branch; the other
                // builders ignore fees.
                data = new UTF8Encoding().GetBytes(GetXMLData(com, pattern, templateByPattern, publishDomain, invoice, productInv, xsltUri, rowPerPage, invFee, isCashRegister));
                if (string.IsNullOrWhiteSpace(conversionLabel))
                    html = C78Viewer.GetHtml(data, publishDomain, compiledTransform);
                else
                {
                    StringBuilder sb = new StringBuilder();
                    sb.Append("<convert>" + conversionLabel + "</convert>");
                    sb.Append("<ConvertBy>" + PrintingInfo.convertBy + "</ConvertBy>");
                    sb.Append("<ConvertDate>" + DateTime.Now.ToString("dd/MM/yyyy") + "</ConvertDate>");
                    html = C78Viewer.GetHtml(data, sb.ToString(), publishDomain, compiledTransform);
                }
            }
            else if (pattern.StartsWith("EBL"))
            {
                // EBL receipts have no conversion-label variant, and the template dictionary and
                // rowPerPage are not passed.
                data = new UTF8Encoding().GetBytes(GetXMLReceip78(com, pattern, invoice, productInv, xsltUri));
                html = DsigViewer.GetHtml(data, publishDomain, compiledTransform);
            }
            else
            {
                dateFormat = "dd/MM/yyyy";
                // ParseInvToXml writes the RowPerPage element itself, so the stylesheet can read
                // the same row count that the HTML pagination uses.
                data = new UTF8Encoding().GetBytes(ParseInvToXml(com, pattern, templateByPattern, publishDomain, invoice, productInv, xsltUri, rowPerPage));
                if (string.IsNullOrWhiteSpace(conversionLabel))
                    html = DsigViewer.GetHtml(data, publishDomain, compiledTransform);
                else
                {
                    StringBuilder sb = new StringBuilder();
                    sb.Append("<convert>" + conversionLabel + "</convert>");
                    sb.Append("<ConvertBy>" + PrintingInfo.convertBy + "</ConvertBy>");
                    sb.Append("<ConvertDate>" + DateTime.Now.ToString(dateFormat) + "</ConvertDate>");
                    html = DsigViewer.GetHtml(data, sb.ToString(), publishDomain, compiledTransform);
                }
            }
            // Status 1 or higher counts as signed. That adds the signature block and applies
            // ReplaceSignDate during pagination. Parsing the string form accepts both a numeric
            // and a string Status.
            bool signed = Int32.Parse(invoice["Status"].ToString()) >= 1;
            var config = (Dictionary<string, object>)com["_Config"];
            // Both dates are pre-formatted so that ReplaceSignDate can drop them into the HTML as
            // text. PagingInfo becomes a tuple, or null when blank, which selects between the two
            // PaginateProductList overloads.
            return PaginateInvoicePage(data, html, ((DateTime)invoice["PublishDate"]).ToString(dateFormat),
                ((DateTime)invoice["ArisingDate"]).ToString(dateFormat), com, rowPerPage, signed, FormatPagingInfo((string)invoice["PagingInfo"])) + @"<p style='page-break-before: always'/>";
        }

        /// <summary>
        /// Builds the final HTML from the rendered template. The XML bytes are parsed first, so
        /// malformed XML throws an XmlException before any HTML work starts. With a product table,
        /// each row group becomes a copy of the body joined by page breaks, and only the last copy
        /// keeps the footers and signature. Without one, the body is printed once. The result is
        /// print-styled through Utilities.AddPrintStyle.
        /// </summary>
        public static string PaginateInvoicePage(byte[] data, string html, string publishDate, string arisingDate, Dictionary<string, object> com, int rowPerPage, bool signed, (Dictionary<int, int>, bool, int)? pagingInfo = null)
        {
            var htmlData = "";
            string xml = Encoding.UTF8.GetString(data);
            // PreserveWhitespace keeps whitespace-only text nodes in the loaded document.
            XmlDocument doc = new XmlDocument { PreserveWhitespace = true };
            doc.LoadXml(xml);

            var htmlModel = new HtmlDocument();
            htmlModel.LoadHtml(html);

            var config = (Dictionary<string, object>)com["_Config"];


            // body must exist in the viewer output, or the CloneNode call on the next line throws
            // NullReferenceException.
            HtmlNode body = htmlModel.DocumentNode.SelectSingleNode("//body");
            // The deep copy is taken before any page is built, so every page starts from the
            // untouched template rather than from the previous page's rows.
            HtmlNode bodyClone = body.CloneNode(true);
            // Only a table whose class attribute is exactly invtable matches; a table with
            // additional classes is not found and the body is printed unpaged.
            HtmlNode tableProduct = body.SelectSingleNode(".//table[@class='invtable']");

            if (tableProduct != null)
            {
                // The table must contain a tbody with class prds. Its rows are still attached to
                // the original document when they are handed to the paginator.
                List<List<HtmlNode>> productPages = PaginateProductList(tableProduct.SelectSingleNode(".//tbody[@class='prds']").SelectNodes(".//tr"), rowPerPage, pagingInfo);
                int totalPage = productPages.Count;
                int count = 0;
                if (productPages.Count > 0)
                {
                    foreach (List<HtmlNode> rowPage in productPages)
                    {
                        count++;
                        // Each page gets a fresh deep copy of the template body, and GeneratePage
                        // replaces its product rows with this page's rows. The result then
                        // overwrites the inner HTML of the single htmlModel, which is reused for
                        // every page.
                        var pageContent = GeneratePage(count, totalPage, bodyClone.CloneNode(true), rowPage);
                        htmlModel.DocumentNode.SelectSingleNode("//body").InnerHtml = pageContent.InnerHtml;
                        // Pages other than the last are serialized at once with the print style
                        // and a break paragraph. The last page gets no trailing break here because
                        // ProcessProduct appends one.
                        if (count != totalPage)
                        {
                            htmlData += Utilities.AddPrintStyle(htmlModel.DocumentNode.OuterHtml);
                            htmlData += @"<p style='page-break-before: always'/>";
                        }
                        else //trang cuoi cung
                        {
                            if (signed)
                            {
                                // body is the same node whose inner HTML now holds the last page,
                                // so the search finds that page's fl-r div. A template without
                                // that div throws NullReferenceException when signed.
                                HtmlNode sign = body.SelectSingleNode(".//div[@class='fl-r']");
                                // The block shows the company name HTML-encoded and the publish
                                // date after the Ký ngày text. ReplaceSignDate rewrites that text
                                // according to the company's SignatureDate setting before the node
                                // is created.
                                HtmlNode signNode = HtmlNode.CreateNode(ReplaceSignDate(@"<div class=""bgimg"" style=""border:1px solid red"" onclick=""showDialog('dialogServer','AA/18E','01GTKT0/001','22',0,'messSer','is')""><p style=""margin-top:3px; padding-left:10px; background:url(data:image/png;base64,iVBORw0KGgoAAAANSUhEUgAAADAAAAAwCAYAAABXAvmHAAAAGXRFWHRTb2Z0d2FyZQBBZG9iZSBJbWFnZVJlYWR5ccllPAAABqRJREFUeNrsWX1MU1cUP+17bV8LbfkQlLEZTDOmohOFGaMwE5gOxZlsc//41xIzExMMpkQCkSxZ4qKxMSEhcXFz2ZZt2ZzLNqdRo5CREfET3dgU50SFBcP4EEpp30f7XnfOK8WCpbR8zoSbnL737rv3vt/v3HPOPfdW4/f74VkuWnjGyxyBOQKTLCz9fNL43qwBOPHVF+GqF6EYUW5H6nv+iPS/nIF9FqvlfmJy0i28fz+qGfgfhdIKs9Wyf9u77wCj1cLxz777YKDfKWP9hxF9QFGUWZMR4C3mA5vffgO8IoDAK1CM91i3n95FJODHgWZLguDjzfEHNr21BVitDtxOQRWthgWqM8XHHcA29rFnwK/Mivg1qunujVPBFwPDIPhBEWRZVoXuWVYPRW9uBlOc6TC2LQlPQFZmXPyKH3769pu9COzQ61uLUNukeQTvlYfb0D3NhI7hYMOWjcBxXA3C3TXrPkBB4+fvj9sJ/AYEzzB6cA8END+6rc8ng8clgN5ggsItG8DAcUcQ8o5RBOQZEz+azukfTtiNaBIFxa8BS2YzICB435h9fD6fSoJDEmvX54NOpzuGsK3DYZSmayaKRqOBs6d+LDWajIcLigrQNAzgQc0ryvhhHHnAoJPMSws6vR68Xm8KVjtVAjK9nQHwF06fIvDVr25cDww6pxu1Gg34YBEFAZouXwKPx12Fj/dCZkAe46MAdefOLhxynI8Kiza1T2TNI/C1586UckauOq8wD3QsaT528DeuXgae56tCFzbVB4JhK1TI9hB8sVarbXs5d1kF2l0bPu+g+nDtxxJyxLpzZ0oMnKF6bcG6IYcV0AR8UY/h8XigKQz44RkYbUKk+Ybauq0I/mRufi48n5EGiSlJ0Fh36Vj9hfNMfmHhx9HMBGm+obaWwNesWb9GjfOeQTEmzUuiCM03mnBlfhp8yDogD4sfyTTU1W1lGObkqrWrwGpJgN5Hg6rDrc5/BR1IdxTf76RVNLTfaKH3DXW1JXqDvob60YLEu0TwoeYj9QsVATXf3HR9TPBPmxCCv1hfv03LaE+uWL0CLBYrDOJ0C7yEDicieA5y1+VgTNYfvVj/SwmZx1hmg+93EfjcvNwhhxVjMhsewf/x200QBKFq3GQuCP5KQwOBP5GN4OMtZhW8Vwp8lK4eFy3tBli5JptI1Fxu+LVktE/QM9bvwpk6ko3tGMptBgKajwX87eZmctzKSOCfEFB8cL2xcTuBX56bBUaTKeBoklddYIJCzxT6tFoWVqxerpK41thYqihDbfCKzzsJPL1nGVZt7/OOHCeS8LwH7tz6E0RRBX8wqi3lzStXt6PDfr0sZylwxrjAdEvhNUaa9AxK6KAsLM/JIhLVN65ctVNyhuPsZHXs0axVSwKJmUuKSfNo6/B3Sws5blTgh6MQxflFNhtoZB3wzuiiBI85isDRADAVEXNbKxXDr5p3Dv1+7ziD4Q0uzF6PDo8MOSDFFG68kwYPWeyBJUtTgQwl82tPTk6fXGwIxNJoiB3yHSCzNzoR7LfcPLXoxQ7V5jytG8GhibQ/uE4mYwA8TyFyy5PO7LS05GLpK0tLTo+9NJHxe0CMJ20s2NUXmY4zz5B/tbW10jRn8k4UMNWnLzNzdevcupbol89PSYhrE55pYLkVZZkd7O10nBH4EASoZNtvuh62tKol5qanqSjpdhcB3dnRMCnzYZG5hRsbu9ocPZVxJS5NTUqaFBIHv6uycNPgxc6H0hS/s6Wj/B5SurtKkeclTSkJG8N1dXXiVK/E7B+k7kycQJp1ekP7cns6OR9Db3V2akJQ0JSToO4+7e+hajuM7ZHny+5CI+4HUBfP3dHX+K/f19tqtCQmTIkFg+x/3qeBxXIciT80matwdWXLqvLLerh7o7+uzm62WCZEgsM5+J21dy3E8x1TuAKPaEycmJ5X19T6GgX6nPd5sjokEZaYu5wBdy3Ecx1Tvv9ngqcR4xZpoLXP2OTFDddlN8aaoSBB4t8utgsf+DmUa9t5s8EPRFLPVXOZyumQEtdcYZ4xIgsb0uD20OpdjP0e035gWEwotcfFx5e5Bt4zgKjiOC0tCTSkws8QFsRzbO6bz2IYNno3GUlD7lbybx/RXqNBz+hEk6NRN5EUVPLZzxDr2hAj4JzC9nNFQKfCiLAniPjpoIg4EXhK9Knh87/Ar039gFpMPjC56g66KAEuitI9lGfUck8Bj/bTZ/JT/Q6PTs1W4e/sLN+zq4Rc+fzmT//ho5v6pnyMwR2COwKyW/wQYAMgN/37otPaaAAAAAElFTkSuQmCC) no-repeat; height:37px"">Signature Valid</p><p style=""font-size: 12px; margin-top:-20px;color:red"">" +
$@"                                Ký bởi: {WebUtility.HtmlEncode(com["_Name"]?.ToString())}<br>" +
$@"                                Ký ngày: {publishDate}</p></div>", arisingDate, publishDate, config));
                                sign.AppendChild(signNode);
                            }
                            htmlData += Utilities.AddPrintStyle(htmlModel.DocumentNode.OuterHtml);
                        }
                    }
                }
                else
                {
                    // The paginator returned no pages because there were no rows or all rows were
                    // blank, so the document is printed once as rendered.
                    htmlData += Utilities.AddPrintStyle(htmlModel.DocumentNode.OuterHtml);
                }
            }
            else
            {
                // No product table: the body is reset from its clone, which has the same content,
                // and printed as a single page.
                HtmlNode bodyOuterClone = bodyClone.CloneNode(true);
                htmlModel.DocumentNode.SelectSingleNode("//body").InnerHtml = bodyOuterClone.InnerHtml;
                if (signed)
                {
                    // Same signature block and fl-r lookup as on the last paginated page; the
                    // block is appended before serialization, so it appears in the output.
                    HtmlNode sign = body.SelectSingleNode(".//div[@class='fl-r']");
                    HtmlNode signNode = HtmlNode.CreateNode(ReplaceSignDate(@"<div class=""bgimg"" style=""border:1px solid red"" onclick=""showDialog('dialogServer','AA/18E','01GTKT0/001','22',0,'messSer','is')""><p style=""margin-top:3px; padding-left:10px; background:url(data:image/png;base64,iVBORw0KGgoAAAANSUhEUgAAADAAAAAwCAYAAABXAvmHAAAAGXRFWHRTb2Z0d2FyZQBBZG9iZSBJbWFnZVJlYWR5ccllPAAABqRJREFUeNrsWX1MU1cUP+17bV8LbfkQlLEZTDOmohOFGaMwE5gOxZlsc//41xIzExMMpkQCkSxZ4qKxMSEhcXFz2ZZt2ZzLNqdRo5CREfET3dgU50SFBcP4EEpp30f7XnfOK8WCpbR8zoSbnL737rv3vt/v3HPOPfdW4/f74VkuWnjGyxyBOQKTLCz9fNL43qwBOPHVF+GqF6EYUW5H6nv+iPS/nIF9FqvlfmJy0i28fz+qGfgfhdIKs9Wyf9u77wCj1cLxz777YKDfKWP9hxF9QFGUWZMR4C3mA5vffgO8IoDAK1CM91i3n95FJODHgWZLguDjzfEHNr21BVitDtxOQRWthgWqM8XHHcA29rFnwK/Mivg1qunujVPBFwPDIPhBEWRZVoXuWVYPRW9uBlOc6TC2LQlPQFZmXPyKH3769pu9COzQ61uLUNukeQTvlYfb0D3NhI7hYMOWjcBxXA3C3TXrPkBB4+fvj9sJ/AYEzzB6cA8END+6rc8ng8clgN5ggsItG8DAcUcQ8o5RBOQZEz+azukfTtiNaBIFxa8BS2YzICB435h9fD6fSoJDEmvX54NOpzuGsK3DYZSmayaKRqOBs6d+LDWajIcLigrQNAzgQc0ryvhhHHnAoJPMSws6vR68Xm8KVjtVAjK9nQHwF06fIvDVr25cDww6pxu1Gg34YBEFAZouXwKPx12Fj/dCZkAe46MAdefOLhxynI8Kiza1T2TNI/C1586UckauOq8wD3QsaT528DeuXgae56tCFzbVB4JhK1TI9hB8sVarbXs5d1kF2l0bPu+g+nDtxxJyxLpzZ0oMnKF6bcG6IYcV0AR8UY/h8XigKQz44RkYbUKk+Ybauq0I/mRufi48n5EGiSlJ0Fh36Vj9hfNMfmHhx9HMBGm+obaWwNesWb9GjfOeQTEmzUuiCM03mnBlfhp8yDogD4sfyTTU1W1lGObkqrWrwGpJgN5Hg6rDrc5/BR1IdxTf76RVNLTfaKH3DXW1JXqDvob60YLEu0TwoeYj9QsVATXf3HR9TPBPmxCCv1hfv03LaE+uWL0CLBYrDOJ0C7yEDicieA5y1+VgTNYfvVj/SwmZx1hmg+93EfjcvNwhhxVjMhsewf/x200QBKFq3GQuCP5KQwOBP5GN4OMtZhW8Vwp8lK4eFy3tBli5JptI1Fxu+LVktE/QM9bvwpk6ko3tGMptBgKajwX87eZmctzKSOCfEFB8cL2xcTuBX56bBUaTKeBoklddYIJCzxT6tFoWVqxerpK41thYqihDbfCKzzsJPL1nGVZt7/OOHCeS8LwH7tz6E0RRBX8wqi3lzStXt6PDfr0sZylwxrjAdEvhNUaa9AxK6KAsLM/JIhLVN65ctVNyhuPsZHXs0axVSwKJmUuKSfNo6/B3Sws5blTgh6MQxflFNhtoZB3wzuiiBI85isDRADAVEXNbKxXDr5p3Dv1+7ziD4Q0uzF6PDo8MOSDFFG68kwYPWeyBJUtTgQwl82tPTk6fXGwIxNJoiB3yHSCzNzoR7LfcPLXoxQ7V5jytG8GhibQ/uE4mYwA8TyFyy5PO7LS05GLpK0tLTo+9NJHxe0CMJ20s2NUXmY4zz5B/tbW10jRn8k4UMNWnLzNzdevcupbol89PSYhrE55pYLkVZZkd7O10nBH4EASoZNtvuh62tKol5qanqSjpdhcB3dnRMCnzYZG5hRsbu9ocPZVxJS5NTUqaFBIHv6uycNPgxc6H0hS/s6Wj/B5SurtKkeclTSkJG8N1dXXiVK/E7B+k7kycQJp1ekP7cns6OR9Db3V2akJQ0JSToO4+7e+hajuM7ZHny+5CI+4HUBfP3dHX+K/f19tqtCQmTIkFg+x/3qeBxXIciT80matwdWXLqvLLerh7o7+uzm62WCZEgsM5+J21dy3E8x1TuAKPaEycmJ5X19T6GgX6nPd5sjokEZaYu5wBdy3Ecx1Tvv9ngqcR4xZpoLXP2OTFDddlN8aaoSBB4t8utgsf+DmUa9t5s8EPRFLPVXOZyumQEtdcYZ4xIgsb0uD20OpdjP0e035gWEwotcfFx5e5Bt4zgKjiOC0tCTSkws8QFsRzbO6bz2IYNno3GUlD7lbybx/RXqNBz+hEk6NRN5EUVPLZzxDr2hAj4JzC9nNFQKfCiLAniPjpoIg4EXhK9Knh87/Ar039gFpMPjC56g66KAEuitI9lGfUck8Bj/bTZ/JT/Q6PTs1W4e/sLN+zq4Rc+fzmT//ho5v6pnyMwR2COwKyW/wQYAMgN/37otPaaAAAAAElFTkSuQmCC) no-repeat; height:37px"">Signature Valid</p><p style=""font-size: 12px; margin-top:-20px;color:red"">" +
$@"                                Ký bởi: {WebUtility.HtmlEncode(com["_Name"]?.ToString())}<br>" +
$@"                                Ký ngày: {publishDate}</p></div>", arisingDate, publishDate, config));
                    sign.AppendChild(signNode);
                }
                htmlData = Utilities.AddPrintStyle(htmlModel.DocumentNode.OuterHtml);
            }

            // Applied again to the whole output, so any Ký ngày text that comes from the template
            // itself, and not from the appended block, also follows the SignatureDate setting.
            if (signed)
            {
                htmlData = ReplaceSignDate(htmlData, arisingDate, publishDate, config);
            }

            return htmlData;
        }

        /// <summary>
        /// Fills one page copy with its rows and decides what that page shows. With totalPage 3,
        /// page 1 shows "trang 1/3" and loses both footers. Page 2 shows the continuation text and
        /// also loses both footers. Page 3 keeps the continuation text and both footers. The
        /// template must contain the countPage paragraph and the product tbody; on pages that
        /// remove footers, the footer div and a nextpage table or tfoot must also exist, or Remove
        /// throws.
        /// </summary>
        public static HtmlNode GeneratePage(int pageNum, int totalPage, HtmlNode body, List<HtmlNode> tableRows)
        {
            // The page-footer element is looked up first as a table and then as a tfoot with class
            // nextpage.
            HtmlNode pageFooter = body.SelectSingleNode(".//table[@class='nextpage']") ?? body.SelectSingleNode(".//tfoot[@class='nextpage']");
            HtmlNode countPage = body.SelectSingleNode(".//p[@id='countPage']");
            HtmlNode invoiceFooter = body.SelectSingleNode(".//div[@id='footer']");
            HtmlNode tbody = body.SelectSingleNode(".//table[@class='invtable']").SelectSingleNode(".//tbody[@class='prds']");
            // Template rows are cleared so that only this page's rows remain.
            tbody.RemoveAllChildren();
            // Default text used on continuation pages. The branches below overwrite it for a
            // single page or the first page, and the last of several pages keeps it.
            countPage.InnerHtml = "tiep theo trang truoc - trang " + pageNum + "/" + totalPage;
            foreach (HtmlNode row in tableRows)
            {
                tbody.AppendChild(row);
            }
            // A single page shows no page counter and keeps both footers.
            if (totalPage == 1)
            {
                countPage.InnerHtml = "";
            }
            else if (pageNum == 1)
            {
                countPage.InnerHtml = "trang " + pageNum + "/" + totalPage;
                pageFooter.Remove();
                invoiceFooter.Remove();
            }
            else if (pageNum > 1 && pageNum < totalPage)
            {
                pageFooter.Remove();
                invoiceFooter.Remove();
            }

            return body;
        }

        /// <summary>
        /// Parses the PagingInfo string in the form group(break-footer:flag)(empty-row-appended:n),
        /// where group is a pipe-separated list of page:rows pairs. For example,
        /// "1:8|2:12(break-footer:true)(empty-row-appended:2)" gives ({1:8, 2:12}, true, 2). A null
        /// or empty string returns null, and fixed-size paging is used instead.
        /// </summary>
        private static (Dictionary<int, int>, bool, int)? FormatPagingInfo(string pagingInfo)
        {
            if (string.IsNullOrEmpty(pagingInfo))
            {
                return null;
            }

            // The pattern is not anchored, so it also matches inside longer text. Greedy \S+
            // backtracks until the literal parts line up, which leaves group 2 as "true" in the
            // example above.
            var match = System.Text.RegularExpressions.Regex.Match(pagingInfo, @"(\S+)\(break-footer:(\S+)\)\(empty-row-appended:(\d+)\)");
            if (!match.Success)
            {
                // Any text that does not fit the pattern stops the print with a plain Exception
                // carrying a user-facing message.
                throw new Exception("Có lỗi cấu hình phân trang, vui lòng liên hệ quản trị viên!");
            }

            var groupBreak = match.Groups[1].ToString();
            // Only the exact lowercase text "true" enables the footer break; any other value means
            // false.
            var breakFooter = match.Groups[2].ToString() == "true";
            var rowEmptyAppend = int.Parse(match.Groups[3].ToString());

            // Each pair is split on ':' and both halves are parsed as int. A non-numeric part
            // throws FormatException, a pair without a colon throws IndexOutOfRangeException, and
            // a repeated page number throws from ToDictionary. Sorting by page number first gives
            // the dictionary ascending insertion order.
            return (groupBreak.Split('|')
                            .Select(str => str.Split(':'))
                            .OrderBy(x => int.Parse(x[0]))
                            .ToDictionary(x => int.Parse(x[0]), x => int.Parse(x[1])), breakFooter, rowEmptyAppend);
        }

        /// <summary>
        /// Groups rows by explicit per-page counts. Trace with {1:3, 2:4} and ten rows: rows 1–3
        /// close page 1 when subCount reaches 3; row 7 reaches totalRow 7, becomes the template and
        /// stops the loop; rows 4–7 become page 2. Rows past totalRow (8–10 here) are not printed.
        /// A null pagingInfo falls back to the fixed-size overload.
        /// </summary>
        public static List<List<HtmlNode>> PaginateProductList(HtmlNodeCollection tableRows, int rowPerPageFromConfig, (Dictionary<int, int>, bool, int)? pagingInfo)
        {
            if (pagingInfo == null)
            {
                return PaginateProductList(tableRows, rowPerPageFromConfig);
            }

            List<List<HtmlNode>> pages = new List<List<HtmlNode>>();
            List<HtmlNode> rows = new List<HtmlNode>();

            // groupBreak gives rows per page, breakFooter asks for a separate page holding only
            // the footer, and rowEmptyAppend is the number of blank rows added after the last real
            // row.
            var (groupBreak, breakFooter, rowEmptyAppend) = pagingInfo.Value;

            // totalRow is the sum of all page counts. The input must contain at least this many
            // rows or the check after the loop throws.
            var totalRow = groupBreak.Values.Sum();
            // Page numbers are expected to run from 1 to maxPage without gaps; a missing number
            // inside that range throws KeyNotFoundException on the lookup below.
            var maxPage = groupBreak.Keys.Max();
            int count = 0;
            int page = 1;
            int subCount = 0;
            HtmlNode templateNode = null;

            if (tableRows != null)
            {
                foreach (HtmlNode rowTable in tableRows)
                {
                    subCount++;
                    count++;
                    rows.Add(rowTable);

                    // Checked before the page-break test, so the row that completes the total is
                    // never flushed inside the loop. It stays in rows and is flushed after the
                    // loop together with the appended blank rows.
                    if (count == totalRow)
                    {
                        templateNode = rowTable;
                        break;
                    }

                    // subCount counts rows on the current page only and resets at each break,
                    // while count runs over the whole table.
                    if (page <= maxPage && groupBreak[page] == subCount)
                    {
                        subCount = 0;
                        page++;

                        pages.Add(rows);
                        rows = new List<HtmlNode>();
                    }
                }

                // templateNode is set only when count reached totalRow, so a table with fewer rows
                // than the configured total ends here with an exception.
                if (templateNode == null)
                {
                    throw new Exception("Paging index không đúng, vui lòng liên hệ với quản trị viên");
                }

                // Blank rows are copies of the last real row with their cells emptied, so they
                // keep the row's layout. They are added to the last page, and the page is closed
                // here. Because rows is then empty, the breakFooter block below does not run when
                // rowEmptyAppend is positive.
                if (rowEmptyAppend > 0)
                {
                    for (int i = 1; i <= rowEmptyAppend; i++)
                    {
                        var tempNode = CloneEmptyNode(templateNode);
                        rows.Add(tempNode);
                    }

                    pages.Add(rows);
                    rows = new List<HtmlNode>();
                }

                if (rows.Count > 0)
                {
                    pages.Add(rows);

                    // A footer break adds one extra page that holds a single blank row.
                    // GeneratePage keeps footers only on the last page, so the footers move onto
                    // that page by themselves.
                    if (breakFooter)
                    {
                        var node = CloneEmptyNode(templateNode);
                        rows = new List<HtmlNode>();
                        rows.Add(node);
                        pages.Add(rows);
                        rows = new List<HtmlNode>();
                    }
                }
            }

            return pages;
        }

        /// <summary>
        /// Returns a deep copy of a row in which every direct child, normally each cell, has its
        /// inner HTML cleared. The copy keeps the row's and cells' attributes, and its InnerText is
        /// empty, so the fixed-size paginator treats it as blank.
        /// </summary>
        public static HtmlNode CloneEmptyNode(HtmlNode htmlNode)
        {
            HtmlNode node = htmlNode.CloneNode(true);
            HtmlNodeCollection childNodes = node.ChildNodes;
            for (int i = 0; i < childNodes.Count; i++)
            {
                childNodes[i].InnerHtml = "";
            }
            return node;
        }

        /// <summary>
        /// Splits rows into chunks of rowPerPage. With 5 per page and 12 rows this gives pages of
        /// 5, 5 and 2. A chunk whose rows are all blank text is not closed and merges with the
        /// following rows: if rows 6–10 are blank and 11–12 are filled, the second page holds 7
        /// rows. A trailing chunk that is entirely blank is dropped. rowPerPage 0 keeps all rows on
        /// one page. A null collection gives no pages.
        /// </summary>
        public static List<List<HtmlNode>> PaginateProductList(HtmlNodeCollection tableRows, int rowPerPage)
        {
            List<List<HtmlNode>> pages = new List<List<HtmlNode>>();
            List<HtmlNode> rows = new List<HtmlNode>();
            int count = 0;
            if (tableRows != null)
            {
                foreach (HtmlNode rowTable in tableRows)
                {
                    count++;
                    rows.Add(rowTable);

                    if (rowPerPage != 0 && count % rowPerPage == 0)
                    {
                        // Counts rows whose text is empty or whitespace; the chunk is closed only
                        // when at least one row in it has visible text.
                        if (rows.Where(r => string.IsNullOrWhiteSpace(r.InnerText)).Count() != rowPerPage)
                        {
                            pages.Add(rows);
                            rows = new List<HtmlNode>();
                        }
                    }
                }

                if (rows.Count > 0)
                {
                    // The remainder is printed unless every row in it is blank, so blank padding
                    // rows at the end of a table produce no extra page.
                    if (rows.Where(r => string.IsNullOrWhiteSpace(r.InnerText)).Count() != rows.Count)
                    {
                        pages.Add(rows);
                    }
                }
            }
            return pages;
        }

        #region xml
        /// <summary>
        /// Builds the XML for patterns that are neither EPit, C78 nor EBL. An xml-stylesheet
        /// instruction points the renderer at xsltUri, and the invoice fields go under
        /// Invoice/Content with Id SigningData. RowPerPage and qrCodeData sit outside Content. Text
        /// values pass through Utilities.processXmlChar, and money passes through
        /// Utilities.formatNumber. Each direct cast requires the stored value to be boxed as
        /// exactly that type, for example decimal for No and Total.
        /// </summary>
        public static string ParseInvToXml(Dictionary<string, object> company,
            string pattern, Dictionary<string, object> templateByPattern, string appSetting, Dictionary<string, object> model,
            List<Dictionary<string, object>> productInvs, string xsltUri, int rowPerPage)
        {
            var sb = new StringBuilder();
            sb.AppendFormat("<?xml-stylesheet type='text/xsl' href='{0}' ?>", xsltUri);
            sb.Append("<Invoice><Content Id=\"SigningData\">");

            // An ArisingDate equal to the fixed date compared here is written as an empty element;
            // any other value is written as dd/MM/yyyy.
            var arisingDate = (DateTime)model["ArisingDate"] == new DateTime(1957, 1, 1)
           ? string.Empty
           : ((DateTime)model["ArisingDate"]).ToString("dd/MM/yyyy");

            sb.AppendFormat("<ArisingDate>{0}</ArisingDate>", arisingDate);

            // Seller fields and the company's custom entries are inserted before the invoice
            // fields; an invalid custom field name throws out of this method.
            sb.Append(SerializeComToXML(company, model));
            sb.AppendFormat("<ParentName>{0}</ParentName>", Utilities.processXmlChar((string)model["ParentName"]));
            sb.AppendFormat("<InvoiceName>{0}</InvoiceName>", Utilities.processXmlChar((string)model["Name"]));
            sb.AppendFormat("<InvoicePattern>{0}</InvoicePattern>", Utilities.processXmlChar((string)model["Pattern"]));
            sb.AppendFormat("<SerialNo>{0}</SerialNo>", Utilities.processXmlChar((string)model["Serial"]));
            sb.AppendFormat("<InvoiceNo>{0}</InvoiceNo>", (decimal)model["No"]);
            sb.AppendFormat("<PaymentMethod>{0}</PaymentMethod>", Utilities.processXmlChar((string)model["PaymentMethod"]));
            sb.AppendFormat("<CusCode>{0}</CusCode>", Utilities.processXmlChar((string)model["CusCode"]));
            sb.AppendFormat("<CusName>{0}</CusName>", Utilities.processXmlChar((string)model["CusName"]));
            sb.AppendFormat("<CusTaxCode>{0}</CusTaxCode>", Utilities.processXmlChar((string)model["CusTaxCode"]));
            sb.AppendFormat("<CusPhone>{0}</CusPhone>", Utilities.processXmlChar((string)model["CusPhone"]));
            sb.AppendFormat("<CusAddress>{0}</CusAddress>", Utilities.processXmlChar((string)model["CusAddress"]));

            sb.AppendFormat("<CusBankName>{0}</CusBankName>", Utilities.processXmlChar((string)model["CusBankName"]));
            sb.AppendFormat("<CusBankNo>{0}</CusBankNo>", Utilities.processXmlChar((string)model["CusBankNo"]));
            // Totals use Math.Abs, so an invoice with negative sums prints them as positive
            // values.
            sb.AppendFormat("<Total>{0}</Total>", Utilities.formatNumber(Math.Abs((decimal)model["Total"])));
            sb.AppendFormat("<VATAmount>{0}</VATAmount>", Utilities.formatNumber(Math.Abs((decimal)model["VATAmount"])));
            sb.AppendFormat("<Amount>{0}</Amount>", Utilities.formatNumber(Math.Abs((decimal)model["Amount"])));
            sb.AppendFormat("<AmountInWords>{0}</AmountInWords>", Utilities.processXmlChar((string)model["AmountInWords"]));
            sb.AppendFormat("<Buyer>{0}</Buyer>", Utilities.processXmlChar((string)model["Buyer"]));
            // The VAT rate is written in the default double form, for example 10 or 5.5, using the
            // current culture.
            sb.AppendFormat("<VATRate>{0}</VATRate>", (double)model["VATRate"]);

            sb.Append("<Products>");
            foreach (var prod in productInvs)
            {
                sb.Append("<Product>");
                sb.AppendFormat("<Code>{0}</Code>", Utilities.processXmlChar((string)prod["Code"]));
                sb.AppendFormat("<ProdName>{0}</ProdName>", Utilities.processXmlChar((string)prod["Name"]));
                // Commas in the formatted price are turned into dots. Only price, line Total and
                // line Amount get this replacement; quantity and VATAmount keep the culture's
                // separator.
                sb.AppendFormat("<ProdPrice>{0}</ProdPrice>", Utilities.formatNumber(Math.Abs((decimal)prod["Price"])).Replace(",", "."));
                sb.AppendFormat("<ProdQuantity>{0}</ProdQuantity>", Utilities.formatNumber((decimal)prod["Quantity"]));
                sb.AppendFormat("<ProdType>{0}</ProdType>", (int)prod["ProdType"]);
                sb.AppendFormat("<ProdUnit>{0}</ProdUnit>", Utilities.processXmlChar((string)prod["Unit"]));

                // JsonToXML builds its own buffer and returns it complete, so a failure partway
                // through leaves sb untouched. The raw Extra text is then written as a single
                // Extra element instead.
                try
                {
                    sb.Append(JsonToXML((string)prod["Extra"]));
                }
                catch (Exception)
                {
                    sb.AppendFormat("<Extra>{0}</Extra>", Utilities.processXmlChar((string)prod["Extra"]));
                }

                sb.AppendFormat("<Total>{0}</Total>", Utilities.formatNumber(Math.Abs((decimal)prod["Total"])).Replace(",", "."));
                sb.AppendFormat("<VATAmount>{0}</VATAmount>", Utilities.formatNumber(Math.Abs((decimal)prod["VATAmount"])));
                sb.AppendFormat("<VATRate>{0}</VATRate>", prod["VATRate"]);
                sb.AppendFormat("<Amount>{0}</Amount>", Utilities.formatNumber(Math.Abs((decimal)prod["Amount"])).Replace(",", "."));
                // A negative line amount marks the row as a discount row. The amounts above are
                // written as absolute values, so this flag is the only place the sign remains.
                if ((decimal)prod["Amount"] < 0)
                {
                    sb.Append("<IsDiscountRow>1</IsDiscountRow>");
                }
                else
                {
                    sb.Append("<IsDiscountRow>0</IsDiscountRow>");
                }

                sb.Append("</Product>");
            }
            sb.Append("</Products>");

            try
            {
                sb.Append(JsonToXML((string)model["Extra"]));
            }
            catch (Exception)
            {
                sb.AppendFormat("<Extra>{0}</Extra>", Utilities.processXmlChar((string)model["Extra"]));
            }

            sb.AppendFormat("<GrossValue>{0}</GrossValue>", Utilities.formatNumber((decimal)model["GrossValue"]));
            sb.AppendFormat("<GrossValue0>{0}</GrossValue0>", Utilities.formatNumber((decimal)model["GrossValue0"]));
            sb.AppendFormat("<VatAmount0>{0}</VatAmount0>", Utilities.formatNumber((decimal)model["VatAmount0"]));
            sb.AppendFormat("<GrossValue5>{0}</GrossValue5>", Utilities.formatNumber((decimal)model["GrossValue5"]));
            sb.AppendFormat("<VatAmount5>{0}</VatAmount5>", Utilities.formatNumber((decimal)model["VatAmount5"]));
            sb.AppendFormat("<GrossValue10>{0}</GrossValue10>", Utilities.formatNumber((decimal)model["GrossValue10"]));
            sb.AppendFormat("<VatAmount10>{0}</VatAmount10>", Utilities.formatNumber((decimal)model["VatAmount10"]));

            // Each product's rate goes through decimal and then double, so any numeric boxed type
            // works. For example, two 8% lines with totals 100 and 50 give total8 150.
            decimal total8 = productInvs.Where(p => (double)ConvertToDecimal(p["VATRate"]) == 8).Sum(p => ConvertToDecimal(p["Total"]));
            // Stored values win when present. Otherwise GrossValue8 is total8 and VatAmount8 is 8%
            // of it: 150 gives 12. Both are rounded to 6 decimals and made absolute.
            decimal grossValue8 = (model.ContainsKey("GrossValue8") && model["GrossValue8"] != null) ? Math.Abs(RoundDcm(ConvertToDecimal(model["GrossValue8"]), 6)) : Math.Abs(RoundDcm(total8, 6));
            decimal vAtAmount8 = (model.ContainsKey("VatAmount8") && model["VatAmount8"] != null) ? Math.Abs(RoundDcm(ConvertToDecimal(model["VatAmount8"]), 6)) : Math.Abs(RoundDcm(total8 * 8 / 100, 6));

            sb.AppendFormat("<GrossValue8>{0}</GrossValue8>", Utilities.formatNumber(grossValue8));
            sb.AppendFormat("<VatAmount8>{0}</VatAmount8>", Utilities.formatNumber(vAtAmount8));

            // A null exchange rate prints as 0, while a present value must be a boxed decimal.
            sb.AppendFormat("<ExchangeRate>{0}</ExchangeRate>", Utilities.formatNumber(model["ExchangeRate"] == null ? 0 : (decimal)model["ExchangeRate"]));
            sb.AppendFormat("<CurrencyUnit>{0}</CurrencyUnit>", Utilities.processXmlChar((string)model["CurrencyUnit"]));

            // With lookup codes enabled, the portal link is assembled from PrintingInfo's
            // protocol, tax code, the literal "hd" and the suffix. The invoice's Fkey is added as
            // Key, or empty when that key is absent.
            if (PrintingInfo.addLookupCode)
            {
                sb.AppendFormat("<PortalLink>{0}</PortalLink>", PrintingInfo.protocol + PrintingInfo.taxCode + "hd" + PrintingInfo.uriSurfix);
                sb.AppendFormat("<Key>{0}</Key>", model.ContainsKey("Fkey") ? Utilities.processXmlChar((string)model["Fkey"]) : "");
            }

            sb.Append("</Content>");
            sb.Append(string.Format("<RowPerPage>{0}</RowPerPage>", rowPerPage));
            sb.Append("</Invoice>");

            // The assembled string is parsed back into a DOM so elements can be appended by type.
            // Malformed markup from any field throws an XmlException at this point.
            var doc = new XmlDocument();
            doc.PreserveWhitespace = true;
            doc.LoadXml(sb.ToString());

            // Replacement invoices get an isReplace element and the three adjustment kinds get
            // isAdjust, both holding ProcessInvNote. Other types get neither. Unboxing to
            // InvoiceType also accepts a value boxed as the enum's underlying integer type.
            if ((InvoiceType)model["Type"] == InvoiceType.ForReplace)
            {
                doc.GetElementsByTagName("Content")[0].AppendChild(doc.CreateElement("isReplace")).InnerText = (string)model["ProcessInvNote"];
            }
            else if ((InvoiceType)model["Type"] == InvoiceType.ForAdjustAccrete || (InvoiceType)model["Type"] == InvoiceType.ForAdjustInfo || (InvoiceType)model["Type"] == InvoiceType.ForAdjustReduce)
            {
                doc.GetElementsByTagName("Content")[0].AppendChild(doc.CreateElement("isAdjust")).InnerText = (string)model["ProcessInvNote"];
            }

            XmlElement qrCodeNode = doc.CreateElement("qrCodeData");
            // The value is Fkey, then '|', then nine ';'-separated fields ending in the company
            // _id. Amounts here are not made absolute, and the date is formatted even when it
            // equals the fixed date that blanks the ArisingDate element.
            qrCodeNode.InnerText = (
                (string)model["Fkey"]) + '|' +
               string.Join(";", new string[] {
                   (string)model["Pattern"],
                   (string)model["Serial"],
                   (string)model["ComTaxCode"],
                   (string)model["CusTaxCode"],
                   model["No"].ToString(),
                   Utilities.formatNumber((decimal)model["Amount"]),
                   Utilities.formatNumber((decimal)model["VATAmount"]),
                   ((DateTime)model["ArisingDate"]).ToString("dd/MM/yyyy"),
                   company["_id"].ToString()
               });

            // Appended to the Invoice root, so it sits beside Content and RowPerPage rather than
            // inside the Content element.
            doc.GetElementsByTagName("Invoice")[0].AppendChild(qrCodeNode);
            return doc.OuterXml;
        }

        /// <summary>
        /// Builds the BLai XML used for EBL receipts. The header, collector, payer, one name/amount
        /// pair per product line and the total in figures and words are written in order. The DSCKS
        /// section is written with an empty TCTPhi element. Money goes through GetMoney with factor
        /// 1, no discount and 6 decimals, which only rounds: 12.3456789 becomes 12.345679.
        /// </summary>
        public static string GetXMLReceip78(Dictionary<string, object> company,
             string pattern, Dictionary<string, object> model, List<Dictionary<string, object>> productInvs, string xsltUri)
        {


            // Same rule as in ParseInvToXml: the fixed date compared here yields an empty NLap.
            string arisingDate = (DateTime)model["ArisingDate"] == new DateTime(1957, 1, 1)
            ? string.Empty
            : ((DateTime)model["ArisingDate"]).ToString("dd/MM/yyyy");

            // An absent or null ListAttachDate gives an empty NBKe; a present value must be a
            // DateTime.
            string lintAttachDate = !model.ContainsKey("ListAttachDate") || model["ListAttachDate"] == null
            ? string.Empty
            : ((DateTime)model["ListAttachDate"]).ToString("dd/MM/yyyy");

            StringBuilder sb = new StringBuilder();

            sb.AppendFormat("<?xml-stylesheet type='text/xsl' href='{0}' ?>", xsltUri);
            sb.Append("<BLai>");
            sb.Append("<DLBLai>");
            sb.Append("<TTChung>");
            sb.Append("<PBan>2.1.0</PBan>");
            sb.AppendFormat("<TLCTu>{0}</TLCTu>", Utilities.processXmlChar((string)model["Name"]));
            sb.AppendFormat("<KHSCTu>{0}</KHSCTu>", Utilities.processXmlChar((string)model["Pattern"]));
            sb.AppendFormat("<KHCTu>{0}</KHCTu>", Utilities.processXmlChar((string)model["Serial"]));
            sb.AppendFormat("<SCTu>{0}</SCTu>", (decimal)model["No"]);
            sb.AppendFormat("<NLap>{0}</NLap>", arisingDate);
            // ListAttachNum is optional here, but a present value must be a string or the cast
            // throws.
            sb.AppendFormat("<SBKe>{0}</SBKe>", model.ContainsKey("ListAttachNum") ? Utilities.processXmlChar((string)model["ListAttachNum"]) : "");
            sb.AppendFormat("<NBKe>{0}</NBKe>", lintAttachDate);
            sb.Append("<MSTDVNUNLBLai />");
            sb.Append("<TDVNUNLBLai />");
            sb.Append("<DCDVNUNLBLai />");
            sb.AppendFormat("<HTTToan>{0}</HTTToan>", Utilities.processXmlChar((string)model["PaymentMethod"]));
            sb.Append("</TTChung>");
            sb.Append("<NDBLai>");
            sb.Append("<TCTPhi>");
            sb.AppendFormat("<TTCThu>{0}</TTCThu>", Utilities.processXmlChar((string)model["ComName"]));
            sb.AppendFormat("<MST>{0}</MST>", Utilities.processXmlChar((string)model["ComTaxCode"]));
            sb.AppendFormat("<DChi>{0}</DChi>", Utilities.processXmlChar((string)model["ComAddress"]));
            sb.AppendFormat("<SDThoai>{0}</SDThoai>", Utilities.processXmlChar((string)model["ComPhone"]));
            sb.AppendFormat("<STKNHang>{0}</STKNHang>", Utilities.processXmlChar((string)model["ComBankNo"]));
            sb.AppendFormat("<TNHang>{0}</TNHang>", Utilities.processXmlChar((string)model["ComBankName"]));
            sb.Append("</TCTPhi>");
            sb.Append("<TCNBLai>");
            sb.AppendFormat("<TNNop>{0}</TNNop>", Utilities.processXmlChar((string)model["CusName"]));
            sb.AppendFormat("<MDVQHNSach>{0}</MDVQHNSach>", Utilities.processXmlChar((string)model["BudgetaryRelationshipCode"]));
            sb.AppendFormat("<CCCDan>{0}</CCCDan>", Utilities.processXmlChar((string)model["CusIdentification"]));
            sb.AppendFormat("<MST>{0}</MST>", Utilities.processXmlChar((string)model["CusTaxCode"]));
            sb.AppendFormat("<DChi>{0}</DChi>", Utilities.processXmlChar((string)model["CusAddress"]));
            sb.Append("</TCNBLai>");
            sb.Append("<TPhi>");

            // Each product contributes a TLPhi name followed by a TPhi amount, both inside the
            // outer TPhi element, so names and amounts alternate in line order.
            foreach (var item in productInvs)
            {
                sb.AppendFormat("<TLPhi>{0}</TLPhi>", Utilities.processXmlChar((string)item["Name"]));
                sb.AppendFormat("<TPhi>{0}</TPhi>", GetMoney(ConvertToDecimal(item["Amount"]), 1, false, 6));
            }

            sb.Append("</TPhi>");
            sb.Append("<TToan>");
            sb.AppendFormat("<STien>{0}</STien>", GetMoney(ConvertToDecimal(model["Amount"]), 1, false, 6));
            sb.AppendFormat("<STBChu>{0}</STBChu>", Utilities.processXmlChar((string)model["AmountInWords"]));
            sb.Append("</TToan>");
            sb.Append("</NDBLai>");
            sb.Append("</DLBLai>");
            sb.Append("<DSCKS>");
            sb.Append("<TCTPhi />");
            sb.Append("</DSCKS>");
            sb.Append("</BLai >");

            // Parsing and re-serializing checks that the string is well-formed XML and returns it
            // as the DOM writes it.
            var doc = new XmlDocument { PreserveWhitespace = true };
            doc.LoadXml(sb.ToString());
            return doc.OuterXml;
        }
        #endregion xml

        #region xml78
        /// <summary>
        /// Maps the pattern prefix to a category and delegates. The checks run in order, so
        /// "01GTKT…" and "1…" give VAT, "02GTTT…", "07KPTQ…" and "2…" give SALE, "3" public
        /// property, "4" national reserve, "5" OTHER, and "03XKNB…", "04HGDL…" and "6…" OUTSTOCK.
        /// Any other prefix, such as "7…", also gives OTHER.
        /// </summary>
        public static string GetXMLData(Dictionary<string, object> companyInfo,
            string pattern, Dictionary<string, object> templateByPattern, string appSetting, Dictionary<string, object> model,
            List<Dictionary<string, object>> productInvs, string xsltUri, int rowPerPage,
            List<Dictionary<string, object>> invFees, bool isCashRegister)
        {
            string type = "";
            if (pattern.StartsWith("01GTKT") || pattern.StartsWith("1"))
            {
                type = "VAT";
            }
            else if (pattern.StartsWith("02GTTT") || pattern.StartsWith("07KPTQ") || pattern.StartsWith("2"))
            {
                type = "SALE";
            }
            else if (pattern.StartsWith("3"))
            {
                type = "SALE_PUBLIC_PROPERTY";
            }
            else if (pattern.StartsWith("4"))
            {
                type = "SALE_NATIONAL_RESERVE";
            }
            else if (pattern.StartsWith("5"))
            {
                type = "OTHER";
            }
            else if (pattern.StartsWith("03XKNB") || pattern.StartsWith("04HGDL") || pattern.StartsWith("6"))
            {
                type = "OUTSTOCK";
            }
            else
            {
                type = "OTHER";
            }

            return handleXMLInvVATAndSale(companyInfo, pattern, templateByPattern, appSetting, model, productInvs, xsltUri, rowPerPage, type, invFees, isCashRegister);
        }

        /// <summary>
        /// Fills an HDon object section by section, covering general info, seller, buyer, product
        /// lines, totals, fees and extra info, QR data and tax-authority code. XmlConverter then
        /// serializes it. type decides which sections and fields appear. isCashRegister switches
        /// the PBan value and moves several seller and buyer fields into TTKhac name/value entries
        /// instead of dedicated properties. Missing dictionary keys throw KeyNotFoundException
        /// wherever a key is read without a ContainsKey check.
        /// </summary>
        public static string handleXMLInvVATAndSale(Dictionary<string, object> company,
            string pattern, Dictionary<string, object> templateByPattern, string appSetting, Dictionary<string, object> invoice,
            List<Dictionary<string, object>> productInvs, string xsltUri, int rowPerPage, string type, List<Dictionary<string, object>> invFees, bool isCashRegister)
        {
            string protocol = PrintingInfo.protocol;
            string taxCode = PrintingInfo.taxCode;

            // Fkey is optional and becomes an empty string; it is used as the MHSo code and as the
            // Fkey entry when lookup codes are enabled.
            string v_InvoiceCode =invoice.ContainsKey("Fkey") && invoice["Fkey"] != null ? (string)invoice["Fkey"] : "";
            string v_PortalLink = protocol + taxCode + "hd" + PrintingInfo.uriSurfix;
            InvoiceType invoiceType = (InvoiceType)invoice["Type"];

            HDon hdon = new HDon();
            hdon.DLHDon = new HDonDLHDon();

            // The first character of pattern becomes KHMSHDon and the rest becomes KHHDon:
            // "1C23TAA" gives "1" and "C23TAA". An empty pattern throws
            // ArgumentOutOfRangeException from Substring.
            var pattern_ = pattern.Substring(0, 1);
            var serial_ = pattern.Substring(1);


            //Thong tin chung
            hdon.DLHDon.TTChung = new HDonDLHDonTTChung();
            // PBan is the only general-info field whose value depends on isCashRegister; the
            // branches below only decide which fields are filled.
            hdon.DLHDon.TTChung.PBan = isCashRegister ? "2.0.1" : "2.0.0";
            hdon.DLHDon.TTChung.THDon = (string)invoice["Name"] ?? "";
            hdon.DLHDon.TTChung.KHMSHDon = pattern_;
            hdon.DLHDon.TTChung.KHHDon = serial_;
            // The invoice number goes through decimal and is truncated to int.
            hdon.DLHDon.TTChung.SHDon = (int)ConvertToDecimal(invoice["No"]);

            if (!isCashRegister)
            {

                if (type.Equals("VAT") || type.Equals("SALE"))
                {
                    hdon.DLHDon.TTChung.MHSo = v_InvoiceCode;
                    // HDXKhau becomes 1 whenever the IsExportInvoice key holds any non-null value,
                    // including false, because the value itself is not tested.
                    hdon.DLHDon.TTChung.HDXKhau = invoice.ContainsKey("IsExportInvoice") && invoice["IsExportInvoice"] != null ? 1 : 0;
                    hdon.DLHDon.TTChung.HDXKhauSpecified = false;
                    hdon.DLHDon.TTChung.SBKe = invoice.ContainsKey("ListAttachNum") && invoice["ListAttachNum"] != null ? (string)invoice["ListAttachNum"] : "";
                    hdon.DLHDon.TTChung.NBKe = invoice.ContainsKey("ListAttachDate") && invoice["ListAttachDate"] != null ? ((DateTime)invoice["ListAttachDate"]).ToString("dd/MM/yyyy") : "";
                }

            }
            // NLap uses the yyyy-MM-dd form, unlike the dd/MM/yyyy dates used in the other fields,
            // and is empty for the fixed date compared here.
            string v_ArisingDate = (DateTime)invoice["ArisingDate"] == new DateTime(1957, 1, 1) ? string.Empty : ((DateTime)invoice["ArisingDate"]).ToString("yyyy-MM-dd");
            hdon.DLHDon.TTChung.NLap = v_ArisingDate;
            if (!isCashRegister)
            {
                if (type.Equals("SALE"))
                {
                    // The non-tariff flag counts only when present, non-null and true under
                    // Convert.ToBoolean.
                    hdon.DLHDon.TTChung.HDDCKPTQuan = invoice.ContainsKey("IsNonTariffZone") && invoice["IsNonTariffZone"] != null && Convert.ToBoolean(invoice["IsNonTariffZone"]) ? 1 : 0;
                    hdon.DLHDon.TTChung.HDDCKPTQuanSpecified = true;
                }
                if (type.Equals("VAT"))
                {
                    hdon.DLHDon.TTChung.HDGKTKHThue = 1;
                    hdon.DLHDon.TTChung.HDGKTKHThueSpecified = false;
                }


                hdon.DLHDon.TTChung.DVTTe = invoice.ContainsKey("CurrencyUnit") && invoice["CurrencyUnit"] != null ? (string)invoice["CurrencyUnit"] : "";
                // A missing or zero exchange rate is written as 1. The ExchangeRate key itself
                // must exist, or the indexer throws.
                hdon.DLHDon.TTChung.TGia = invoice["ExchangeRate"] == null || ConvertToDecimal(invoice["ExchangeRate"]) == 0 ? 1 : ConvertToDecimal(invoice["ExchangeRate"]);
                hdon.DLHDon.TTChung.TGiaSpecified = true;
                hdon.DLHDon.TTChung.HTTToan = (string)invoice["PaymentMethod"] ?? "";

                //Thong tin Thue, hq va tri mien thue
                hdon.DLHDon.TTChung.MSTTCGP = "0105987432";

                // The pay-order organisation fields apply to VAT, SALE and OTHER; each becomes
                // empty when absent.
                if (type.Equals("VAT") || type.Equals("SALE") || type.Equals("OTHER"))
                {
                    hdon.DLHDon.TTChung.MSTDVNUNLHDon = invoice.ContainsKey("PayOrderOrgTaxCode") && invoice["PayOrderOrgTaxCode"] != null ? (string)invoice["PayOrderOrgTaxCode"] : "";
                    hdon.DLHDon.TTChung.TDVNUNLHDon = invoice.ContainsKey("PayOrderOrgName") && invoice["PayOrderOrgName"] != null ? (string)invoice["PayOrderOrgName"] : "";
                    hdon.DLHDon.TTChung.DCDVNUNLHDon = invoice.ContainsKey("PayOrderOrgAddress") && invoice["PayOrderOrgAddress"] != null ? (string)invoice["PayOrderOrgAddress"] : "";
                }
            }


            //Thong tin khac (Truonng lien thong voi tong cuc thue)
            hdon.DLHDon.TTChung.TTKhac = new HDonDLHDonTTChungTTKhac();
            List<HDonDLHDonTTChungTTKhacTTin> listTTKhacTTin_TTChung = new List<HDonDLHDonTTChungTTKhacTTin>();

            // Same link and key as in ParseInvToXml, written here as string-typed TTin entries in
            // the general section.
            if (PrintingInfo.addLookupCode)
            {
                HDonDLHDonTTChungTTKhacTTin portalLink = new HDonDLHDonTTChungTTKhacTTin();
                portalLink.TTruong = "PortalLink";
                portalLink.KDLieu = "string";
                portalLink.DLieu = v_PortalLink;
                listTTKhacTTin_TTChung.Add(portalLink);
                HDonDLHDonTTChungTTKhacTTin fkey = new HDonDLHDonTTChungTTKhacTTin();
                fkey.TTruong = "Fkey";
                fkey.KDLieu = "string";
                fkey.DLieu = v_InvoiceCode;
                listTTKhacTTin_TTChung.Add(fkey);
            }

            // A replacement or adjustment note is included only when non-empty.
            string v_ProcessInvNote = invoice.ContainsKey("ProcessInvNote") && invoice["ProcessInvNote"] != null ? (string)invoice["ProcessInvNote"] : "";
            if (!string.IsNullOrEmpty(v_ProcessInvNote))
            {
                HDonDLHDonTTChungTTKhacTTin processNote = new HDonDLHDonTTChungTTKhacTTin();
                processNote.TTruong = "ProcessNote";
                processNote.KDLieu = "string";
                processNote.DLieu = v_ProcessInvNote;
                listTTKhacTTin_TTChung.Add(processNote);
            }

            hdon.DLHDon.TTChung.TTKhac.TTin = listTTKhacTTin_TTChung.ToArray();

            // Thông tin người bán

            hdon.DLHDon.NDHDon = new HDonDLHDonNDHDon();
            hdon.DLHDon.NDHDon.NBan = new HDonDLHDonNDHDonNBan();

            // Seller identity is read from the invoice, not from the company record, so the
            // invoice must carry these keys even when the values are null.
            hdon.DLHDon.NDHDon.NBan.Ten = (string)invoice["ComName"] ?? "";
            hdon.DLHDon.NDHDon.NBan.MST = (string)invoice["ComTaxCode"] ?? "";
            hdon.DLHDon.NDHDon.NBan.DChi = (string)invoice["ComAddress"] ?? "";
            hdon.DLHDon.NDHDon.NBan.SDThoai = (string)invoice["ComPhone"] ?? "";
            if (!isCashRegister)
            {
                // Email and website come from the company record and are optional; the remaining
                // seller fields come from the invoice.
                hdon.DLHDon.NDHDon.NBan.DCTDTu = company.ContainsKey("_Email") && company["_Email"] != null ? (string)company["_Email"] : "";
                hdon.DLHDon.NDHDon.NBan.STKNHang = (string)invoice["ComBankNo"] ?? "";
                hdon.DLHDon.NDHDon.NBan.TNHang = (string)invoice["ComBankName"] ?? "";
                hdon.DLHDon.NDHDon.NBan.Fax = (string)invoice["ComFax"] ?? "";
                hdon.DLHDon.NDHDon.NBan.Website = company.ContainsKey("_Website") && company["_Website"] != null ? (string)company["_Website"] : "";
            }

            // Public-property sales get these seller fields as empty strings.
            if (type.Equals("SALE_PUBLIC_PROPERTY"))
            {
                hdon.DLHDon.NDHDon.NBan.MDVQHNSach = "";
                hdon.DLHDon.NDHDon.NBan.SQDinh = "";
                hdon.DLHDon.NDHDon.NBan.NQDinh = "";
                hdon.DLHDon.NDHDon.NBan.CQBHQDinh = "";
                hdon.DLHDon.NDHDon.NBan.HTBan = "";
            }

            //Thong tin khac nghiep vu
            hdon.DLHDon.NDHDon.NBan.TTKhac = new HDonDLHDonNDHDonNBanTTKhac();
            var lstTTkhacComInfoModel = new List<HDonDLHDonNDHDonNBanTTKhacTTin>();

            // Company _Extra is expected to be a JSON array of objects with n and v keys. Text
            // that does not parse gives null and is skipped. An entry without n or v, or with a
            // null v, throws in the loop.
            Dictionary<string, object>[] dicExtraInfo = GetDicFromExtra<Dictionary<string, object>[]>((string)company["_Extra"]);
            // ConfigRegisterTemp must exist as a key in the template dictionary. A null or empty
            // value gives no entries, and otherwise its JSON object keys become additional seller
            // entries.
            Dictionary<string, object> dicExtraInfoFromRegisterTemp = GetExtraCompanyFromRegisterTemp(templateByPattern["ConfigRegisterTemp"]?.ToString());
            if (dicExtraInfo != null)
            {
                foreach (var dicItem in dicExtraInfo)
                {
                    var com = new HDonDLHDonNDHDonNBanTTKhacTTin();
                    com.TTruong = dicItem["n"].ToString();
                    com.DLieu = dicItem["v"].ToString(); ;
                    // The type tag follows the deserialized value: Json.NET yields long or double
                    // for numbers, giving numberic; bool gives boolean; strings and nested objects
                    // give string.
                    com.KDLieu = DetermineType(dicItem["v"]);
                    lstTTkhacComInfoModel.Add(com);
                }
            }
            // Entries from the register template are added after those from _Extra; names that
            // appear in both produce two entries.
            if (dicExtraInfoFromRegisterTemp != null)
            {
                foreach (var dicItem in dicExtraInfoFromRegisterTemp)
                {
                    var com = new HDonDLHDonNDHDonNBanTTKhacTTin();
                    com.TTruong = dicItem.Key;
                    com.DLieu = dicItem.Value.ToString(); ;
                    com.KDLieu = DetermineType(dicItem.Value);
                    lstTTkhacComInfoModel.Add(com);
                }
            }
            // Cash-register invoices have no dedicated seller email, website, bank or fax fields,
            // so these go into TTKhac. A name already supplied by _Extra or the template is not
            // added again.
            if (isCashRegister)
            {
                if (!lstTTkhacComInfoModel.Any((tt) => tt.TTruong.Equals("ComEmail")))
                {
                    lstTTkhacComInfoModel.Add(new HDonDLHDonNDHDonNBanTTKhacTTin
                    {
                        TTruong = "ComEmail",
                        KDLieu = "string",
                        DLieu = company.ContainsKey("_Email") && company["_Email"] != null ? (string)company["_Email"] : ""
                    });
                }
                if (!lstTTkhacComInfoModel.Any((tt) => tt.TTruong.Equals("ComWebsite")))
                {
                    lstTTkhacComInfoModel.Add(new HDonDLHDonNDHDonNBanTTKhacTTin
                    {
                        TTruong = "ComWebsite",
                        KDLieu = "string",
                        DLieu = company.ContainsKey("_Website") && company["_Website"] != null ? (string)company["_Website"] : ""
                    });
                }
                foreach (var key in new[] { "ComBankNo", "ComBankName", "ComFax" })
                {
                    // The invoice must hold each of ComBankNo, ComBankName and ComFax as a key;
                    // null values become empty strings.
                    if (!lstTTkhacComInfoModel.Any((tt) => tt.TTruong.Equals(key)))
                    {
                        lstTTkhacComInfoModel.Add(new HDonDLHDonNDHDonNBanTTKhacTTin
                        {
                            TTruong = key,
                            KDLieu = "string",
                            DLieu = (string)invoice[key] ?? ""
                        });
                    }
                }
            }

            // TTin stays unset when there are no seller entries.
            if (lstTTkhacComInfoModel.Any())
            {
                hdon.DLHDon.NDHDon.NBan.TTKhac.TTin = lstTTkhacComInfoModel.ToArray();
            }
            //end Thong tin khac nghiep vu

            //Thong tin nguoi mua
            hdon.DLHDon.NDHDon.NMua = new HDonDLHDonNDHDonNMua();
            // Ten starts as CusName; for cash-register invoices the block below may replace it.
            hdon.DLHDon.NDHDon.NMua.Ten = (string)invoice["CusName"] ?? "";
            hdon.DLHDon.NDHDon.NMua.SDThoai = invoice.ContainsKey("CusPhone") && invoice["CusPhone"] != null ? (string)invoice["CusPhone"] : "";
            hdon.DLHDon.NDHDon.NMua.DCTDTu = invoice.ContainsKey("CusEmails") && invoice["CusEmails"] != null ? (string)invoice["CusEmails"] : "";
            if (!isCashRegister)
            {
                hdon.DLHDon.NDHDon.NMua.STKNHang = (string)invoice["CusBankNo"] ?? "";
                hdon.DLHDon.NDHDon.NMua.TNHang = (string)invoice["CusBankName"] ?? "";
            }

            if (type.Equals("SALE_PUBLIC_PROPERTY"))
            {
                hdon.DLHDon.NDHDon.NMua.MDVQHNSach = "";
                hdon.DLHDon.NDHDon.NMua.DDVCHDen = "";
                hdon.DLHDon.NDHDon.NMua.TGVCHDTu = "";
                hdon.DLHDon.NDHDon.NMua.TGVCHDDen = "";
            }
            if (type.Equals("SALE_NATIONAL_RESERVE"))
            {
                hdon.DLHDon.NDHDon.NMua.CMND = "";
            }
            // VAT, SALE, SALE_NATIONAL_RESERVE and OTHER get tax code, address and buyer name;
            // public-property and OUTSTOCK invoices do not.
            if (type.Equals("VAT") || type.Equals("SALE") || type.Equals("SALE_NATIONAL_RESERVE") || type.Equals("SALE_NATIONAL_RESERVE") || type.Equals("OTHER"))
            {
                hdon.DLHDon.NDHDon.NMua.MST = (string)invoice["CusTaxCode"] ?? "";
                hdon.DLHDon.NDHDon.NMua.DChi = (string)invoice["CusAddress"] ?? "";
                hdon.DLHDon.NDHDon.NMua.HVTNMHang = (string)invoice["Buyer"] ?? "";

            }
            if (!isCashRegister)
            {
                if (type.Equals("VAT") || type.Equals("SALE") || type.Equals("OTHER"))
                {
                    hdon.DLHDon.NDHDon.NMua.MKHang = (string)invoice["CusCode"] ?? "";
                }
            }
            // Assigned for every type, so this value replaces the empty string set above for
            // public-property sales.
            hdon.DLHDon.NDHDon.NMua.MDVQHNSach = (string)invoice["BudgetaryRelationshipCode"] ?? "";
            hdon.DLHDon.NDHDon.NMua.SHChieu = (string)invoice["PassportNo"] ?? "";

            List<HDonDLHDonNDHDonNMuaTTKhacTTin> listTTKhacTTin_NMua = new List<HDonDLHDonNDHDonNMuaTTKhacTTin>();
            // CusEmails must exist as a key, and its string value is added as an Email entry for
            // every invoice type when not blank.
            if (!string.IsNullOrWhiteSpace((string)invoice["CusEmails"]))
            {
                listTTKhacTTin_NMua.Add(new HDonDLHDonNDHDonNMuaTTKhacTTin
                {
                    TTruong = "Email",
                    KDLieu = "string",
                    DLieu = (string)invoice["CusEmails"] ?? ""
                });
            }
            hdon.DLHDon.NDHDon.NMua.CCCDan = (string)invoice["CusIdentification"] ?? "";
            if (isCashRegister)
            {
                if (!string.IsNullOrWhiteSpace((string)invoice["CusAddress"]))
                {
                    listTTKhacTTin_NMua.Add(new HDonDLHDonNDHDonNMuaTTKhacTTin
                    {
                        TTruong = "Address",
                        KDLieu = "string",
                        DLieu = (string)invoice["CusAddress"] ?? ""
                    });
                }
                // Cash-register naming: when both CusName and Buyer are filled, Ten stays CusName
                // and Buyer goes to TTKhac. When only one is filled, Ten becomes the two
                // concatenated, so a null CusName with Buyer "B" gives "B". In that same case, if
                // CusName is blank, Buyer is also added to TTKhac by the next check.
                if (!string.IsNullOrWhiteSpace((string)invoice["CusName"]) && !string.IsNullOrWhiteSpace((string)invoice["Buyer"]))
                {
                    listTTKhacTTin_NMua.Add(new HDonDLHDonNDHDonNMuaTTKhacTTin
                    {
                        TTruong = "Buyer",
                        KDLieu = "string",
                        DLieu = (string)invoice["Buyer"] ?? ""
                    });
                }
                else if (!string.IsNullOrWhiteSpace((string)invoice["CusName"]) || !string.IsNullOrWhiteSpace((string)invoice["Buyer"]))
                {
                    hdon.DLHDon.NDHDon.NMua.Ten = (string)invoice["CusName"] + (string)invoice["Buyer"];
                }
                if (string.IsNullOrWhiteSpace((string)invoice["CusName"]) && !string.IsNullOrWhiteSpace((string)invoice["Buyer"]))
                {
                    listTTKhacTTin_NMua.Add(new HDonDLHDonNDHDonNMuaTTKhacTTin
                    {
                        TTruong = "Buyer",
                        KDLieu = "string",
                        DLieu = (string)invoice["Buyer"] ?? ""
                    });
                }
                if (!string.IsNullOrWhiteSpace((string)invoice["CusCode"]))
                {
                    listTTKhacTTin_NMua.Add(new HDonDLHDonNDHDonNMuaTTKhacTTin
                    {
                        TTruong = "CusCode",
                        KDLieu = "string",
                        DLieu = (string)invoice["CusCode"] ?? ""
                    });
                }
                if (!string.IsNullOrWhiteSpace((string)invoice["CusBankNo"]))
                {
                    listTTKhacTTin_NMua.Add(new HDonDLHDonNDHDonNMuaTTKhacTTin
                    {
                        TTruong = "CusBankNo",
                        KDLieu = "string",
                        DLieu = (string)invoice["CusBankNo"] ?? ""
                    });
                }
                if (!string.IsNullOrWhiteSpace((string)invoice["CusBankName"]))
                {
                    listTTKhacTTin_NMua.Add(new HDonDLHDonNDHDonNMuaTTKhacTTin
                    {
                        TTruong = "CusBankName",
                        KDLieu = "string",
                        DLieu = (string)invoice["CusBankName"] ?? ""
                    });
                }
            }

            // The buyer TTKhac object always exists, but TTin is set only when at least one entry
            // was collected.
            hdon.DLHDon.NDHDon.NMua.TTKhac = new HDonDLHDonNDHDonNMuaTTKhac();
            if (listTTKhacTTin_NMua.Count > 0)
            {
                hdon.DLHDon.NDHDon.NMua.TTKhac.TTin = listTTKhacTTin_NMua.ToArray();
            }
            //end Thong tin nguoi mua

            //Thong tin hang hoa
            decimal v_DiscountTotal = 0;

            hdon.DLHDon.NDHDon.DSHHDVu = new HDonDLHDonNDHDonDSHHDVu();
            List<HDonDLHDonNDHDonDSHHDVuHHDVu> lstHHDVu = new List<HDonDLHDonNDHDonDSHHDVuHHDVu>();

            // One HHDVu per product line, in list order. A line's Extra JSON supplies an optional
            // position, special-goods data and free extra fields.
            for (int i = 0; i < productInvs.Count(); i++)
            {
                Dictionary<string, object> item = productInvs[i];
                Dictionary<string, object> extra = GetDicFromExtra<Dictionary<string, object>>((string)item["Extra"]);

                // Feature defaults to GOODS_SERVICES and must be a boxed int when present.
                // DISCOUNT lines get sign -1, which only makes their amounts absolute below and
                // also adds them to the discount total.
                int feature = item.ContainsKey("Feature") ? (int)item["Feature"] : PROD_TYPE.GOODS_SERVICES;
                int v_ProdSignal = feature == PROD_TYPE.DISCOUNT ? -1 : 1;


                HDonDLHDonNDHDonDSHHDVuHHDVu HHDVu = new HDonDLHDonNDHDonDSHHDVuHHDVu();
                HHDVu.TChat = feature;
                // STT comes from the line's No value when non-blank, which must be a string.
                // Otherwise it comes from a positive Pos in Extra. When neither applies, STT is
                // left unset.
                if (item.ContainsKey("No") && !string.IsNullOrWhiteSpace((string)item["No"]))
                {
                    HHDVu.STT = (int)Convert.ToDecimal(item["No"]);
                    HHDVu.STTSpecified = true;
                }
                else if (extra != null && extra.ContainsKey("Pos") && !string.IsNullOrWhiteSpace(extra["Pos"]?.ToString()) && Convert.ToDecimal(extra["Pos"].ToString()) > 0)
                {
                    HHDVu.STT = (int)Convert.ToDecimal(extra["Pos"].ToString());
                    HHDVu.STTSpecified = true;
                }
                HHDVu.MHHDVu = item.ContainsKey("Code") && item["Code"] != null ? (string)item["Code"] : "";
                HHDVu.THHDVu = item.ContainsKey("Name") && item["Name"] != null ? (string)item["Name"] : "";
                HHDVu.DVTinh = item.ContainsKey("Unit") && item["Unit"] != null ? (string)item["Unit"] : "";
                // Quantity and Price must be boxed decimals; other numeric types throw
                // InvalidCastException.
                HHDVu.SLuong = (decimal)item["Quantity"];
                HHDVu.SLuongSpecified = true;
                HHDVu.DGia = (decimal)item["Price"];
                HHDVu.DGiaSpecified = true;
                // Non-discount lines keep the stored sign; discount lines are written as absolute
                // values.
                HHDVu.ThTien = v_ProdSignal == 1 ? ConvertToDecimal(item["Total"]) : Math.Abs(ConvertToDecimal(item["Total"]));
                HHDVu.ThTienSpecified = true;
                // VATRateOther goes through decimal into a nullable float and is used only for
                // rates that have no fixed label.
                float? vatRateOther = item.ContainsKey("VATRateOther") && item["VATRateOther"] != null ? (float?)ConvertToDecimal(item["VATRateOther"]) : null;
                if (type.Equals("VAT") || type.Equals("SALE") || type.Equals("OTHER"))
                {
                    HHDVu.TLCKhau = item.ContainsKey("Discount") && item["Discount"] != null ? ConvertToDecimal(item["Discount"]) : 0;
                    HHDVu.TLCKhauSpecified = true;
                    HHDVu.STCKhau = item.ContainsKey("DiscountAmount") && item["DiscountAmount"] != null ? ConvertToDecimal(item["DiscountAmount"]) : 0;
                    HHDVu.STCKhauSpecified = true;
                    // The rate label is written for VAT and OTHER lines but not for SALE lines or
                    // note lines. VATRate must be a boxed double.
                    if (feature != PROD_TYPE.NOTE_DESCRIPTION && !type.Equals("SALE"))
                    {
                        HHDVu.TSuat = GetVATRateDescription((float)(double)item["VATRate"], vatRateOther);
                    }
                }
                if (feature == PROD_TYPE.DISCOUNT)
                {
                    // Adds the absolute Total of each discount line. This sum is used later only
                    // when the invoice has no discountTotal value of its own.
                    v_DiscountTotal += item.ContainsKey("Total") && item["Total"] != null ? Math.Abs(ConvertToDecimal(item["Total"])) : 0;
                }
                HHDVu.TTHHDTrung = new HDonDLHDonNDHDonDSHHDVuHHDVuTTHHDTrung();
                // Special-goods lines copy only the seven listed Extra keys into TTHHDTrung, each
                // tagged with the group number from GetInvSpecialType.
                if (feature == PROD_TYPE.SPECIAL)
                {
                    List<string> keys = new List<string> { "SKhung", "SMay", "BKSPTVChuyen", "TNGHang", "DCNGHang", "MSTNGHang", "MDDNGHang" };
                    if (extra != null)
                    {
                        List<HDonDLHDonNDHDonDSHHDVuHHDVuTTHHDTrungTTin> lstTTinHHDTrung = new List<HDonDLHDonNDHDonDSHHDVuHHDVuTTHHDTrungTTin>();
                        foreach (var key in keys)
                        {
                            if (extra.ContainsKey(key))
                            {
                                HDonDLHDonNDHDonDSHHDVuHHDVuTTHHDTrungTTin obj = new HDonDLHDonNDHDonDSHHDVuHHDVuTTHHDTrungTTin();
                                obj.LHHDTrung = GetInvSpecialType(key);
                                obj.TTruong = key;
                                obj.DLieu = extra[key].ToString();
                                lstTTinHHDTrung.Add(obj);
                            }
                        }
                        HHDVu.TTHHDTrung.TTin = lstTTinHHDTrung.ToArray();
                    }
                }

                HHDVu.TTKhac = new HDonDLHDonNDHDonDSHHDVuHHDVuTTKhac();
                var lstTTKhac = new List<HDonDLHDonNDHDonDSHHDVuHHDVuTTKhacTTin>();
                // The per-line VATAmount entry is omitted for SALE, national-reserve and
                // public-property invoices; Amount is added for every type.
                if (!type.Equals("SALE") && !type.Equals("SALE_NATIONAL_RESERVE") && !type.Equals("SALE_PUBLIC_PROPERTY"))
                {
                    HDonDLHDonNDHDonDSHHDVuHHDVuTTKhacTTin vatAmount = new HDonDLHDonNDHDonDSHHDVuHHDVuTTKhacTTin();
                    vatAmount.TTruong = "VATAmount";
                    vatAmount.KDLieu = "decimal";
                    vatAmount.DLieu = item.ContainsKey("VATAmount") && item["VATAmount"] != null ? (v_ProdSignal == 1 ? ConvertToDecimal(item["VATAmount"]) : Math.Abs(ConvertToDecimal(item["VATAmount"]))).ToString() : "0";
                    lstTTKhac.Add(vatAmount);
                }

                HDonDLHDonNDHDonDSHHDVuHHDVuTTKhacTTin amount = new HDonDLHDonNDHDonDSHHDVuHHDVuTTKhacTTin();
                amount.TTruong = "Amount";
                amount.KDLieu = "decimal";
                amount.DLieu = item.ContainsKey("Amount") && item["Amount"] != null ? (v_ProdSignal == 1 ? ConvertToDecimal(item["Amount"]) : Math.Abs(ConvertToDecimal(item["Amount"]))).ToString() : "0";
                lstTTKhac.Add(amount);


                if (extra != null)
                {
                    foreach (var item2 in extra)
                    {
                        // Every other Extra key, including the special-goods keys already placed
                        // in TTHHDTrung, is copied into the line's TTKhac with a type tag from
                        // DetermineType.
                        if (item2.Key != "Pos")
                        {
                            HDonDLHDonNDHDonDSHHDVuHHDVuTTKhacTTin hhbk = new HDonDLHDonNDHDonDSHHDVuHHDVuTTKhacTTin();
                            hhbk.TTruong = item2.Key;
                            hhbk.DLieu = item2.Value?.ToString() ?? string.Empty;
                            hhbk.KDLieu = DetermineType(item2.Value ?? string.Empty);
                            lstTTKhac.Add(hhbk);
                        }
                    }
                }
                HHDVu.TTKhac.TTin = lstTTKhac.ToArray();

                lstHHDVu.Add(HHDVu);
            }
            hdon.DLHDon.NDHDon.DSHHDVu.HHDVu = lstHHDVu.ToArray();

            // Lines with feature SALE_OFF or NOTE_DESCRIPTION are left out of the rate checks,
            // while DISCOUNT lines stay in. The query is deferred and runs again for each Any
            // below. Feature goes through decimal here, so any numeric type works.
            var prodNotDiscount = productInvs.Where(p => { double f = p.ContainsKey("Feature") ? (double)ConvertToDecimal(p["Feature"]) : PROD_TYPE.GOODS_SERVICES; return f != PROD_TYPE.SALE_OFF && f != PROD_TYPE.NOTE_DESCRIPTION; });
            // Each flag turns on one rate group in the totals: 0, 5, 8 and 10 percent, and the
            // codes -1, -2, -3 and -5 that GetVATRateDescription labels.
            var prod0VAT = prodNotDiscount.Any(p => (double)ConvertToDecimal(p["VATRate"]) == 0);
            var prod5VAT = prodNotDiscount.Any(p => (double)ConvertToDecimal(p["VATRate"]) == 5);
            var prod8VAT = prodNotDiscount.Any(p => (double)ConvertToDecimal(p["VATRate"]) == 8);
            var prod10VAT = prodNotDiscount.Any(p => (double)ConvertToDecimal(p["VATRate"]) == 10);
            var prodKCT = prodNotDiscount.Any(p => (double)ConvertToDecimal(p["VATRate"]) == -1);
            var prodKKKNT = prodNotDiscount.Any(p => (double)ConvertToDecimal(p["VATRate"]) == -2);
            var prodKCTCK = prodNotDiscount.Any(p => (double)ConvertToDecimal(p["VATRate"]) == -3);
            var prodVATCTTC = prodNotDiscount.Any(p => (double)ConvertToDecimal(p["VATRate"]) == -5);

            var lstTTToan = new List<HDonDLHDonNDHDonTToanTTKhacTTin>();
            hdon.DLHDon.NDHDon.TToan = new HDonDLHDonNDHDonTToan();
            // Reduce adjustments pass factor -1 to GetMoney. The factor matters only when the
            // company has DiscountInv set: -1 keeps the stored sign, while 1 together with a
            // discount line forces an absolute value.
            int ivSignal = invoiceType == InvoiceType.ForAdjustReduce ? -1 : 1;
            bool hasDiscount = productInvs.Where(p => p.ContainsKey("Feature") && (int)p["Feature"] == PROD_TYPE.DISCOUNT).Any();

            var compCfg = ((Dictionary<string, object>)company["_Config"]);
            // _Config must exist on the company; discount-invoice mode applies only when
            // DiscountInv is the text "1".
            var isDiscountInv = compCfg.ContainsKey("DiscountInv") && compCfg["DiscountInv"].ToString() == "1";

            // Only VAT and OTHER invoices get the per-rate summary and the TgTCThue and TgTThue
            // totals.
            if (type.Equals("VAT") || type.Equals("OTHER"))
            {
                hdon.DLHDon.NDHDon.TToan.THTTLTSuat = new HDonDLHDonNDHDonTToanTHTTLTSuat();
                List<HDonDLHDonNDHDonTToanTHTTLTSuatLTSuat> lstTThue = new List<HDonDLHDonNDHDonTToanTHTTLTSuatLTSuat>();
                if (prod0VAT)
                {
                    HDonDLHDonNDHDonTToanTHTTLTSuatLTSuat lv = new HDonDLHDonNDHDonTToanTHTTLTSuatLTSuat();
                    lv.TSuat = GetVATRateDescription(0, null);
                    // GrossValue0 must be a boxed decimal because of the direct cast; the later
                    // groups convert any numeric value.
                    lv.ThTien = GetMoney(ConvertToDecimal((decimal)invoice["GrossValue0"]), ivSignal, hasDiscount, 6,isDiscountInv);
                    lv.TThue = GetMoney(ConvertToDecimal(invoice["VatAmount0"]), ivSignal, hasDiscount, 6, isDiscountInv); ;
                    lstTThue.Add(lv);

                    HDonDLHDonNDHDonTToanTTKhacTTin tk = new HDonDLHDonNDHDonTToanTTKhacTTin();
                    tk.TTruong = "Amount0";
                    tk.KDLieu = "decimal";
                    // The stored Amount0 wins. Otherwise it is the sum of Amount over lines with
                    // rate 0, including lines that were excluded from the rate flags above.
                    decimal amount0 = invoice.ContainsKey("Amount0") && invoice["Amount0"] != null ? ConvertToDecimal(invoice["Amount0"]) : productInvs.Where(p => (double)ConvertToDecimal(p["VATRate"]) == 0).Sum(p => ConvertToDecimal(p["Amount"]));
                    tk.DLieu = Round(GetMoney(amount0, ivSignal, hasDiscount, 6, isDiscountInv), 6);
                    lstTTToan.Add(tk);
                }
                if (prod5VAT)
                {
                    HDonDLHDonNDHDonTToanTHTTLTSuatLTSuat lv = new HDonDLHDonNDHDonTToanTHTTLTSuatLTSuat();
                    lv.TSuat = GetVATRateDescription(5, null);
                    lv.ThTien = GetMoney(ConvertToDecimal(invoice["GrossValue5"]), ivSignal, hasDiscount, 6, isDiscountInv);
                    lv.TThue = GetMoney(ConvertToDecimal(invoice["VatAmount5"]), ivSignal, hasDiscount, 6, isDiscountInv); ;
                    lstTThue.Add(lv);

                    HDonDLHDonNDHDonTToanTTKhacTTin tk = new HDonDLHDonNDHDonTToanTTKhacTTin();
                    tk.TTruong = "Amount5";
                    tk.KDLieu = "decimal";
                    decimal amount5 = invoice.ContainsKey("Amount5") && invoice["Amount5"] != null ? ConvertToDecimal(invoice["Amount5"]) : productInvs.Where(p => (double)ConvertToDecimal(p["VATRate"]) == 5).Sum(p => ConvertToDecimal(p["Amount"]));
                    tk.DLieu = Round(GetMoney(amount5, ivSignal, hasDiscount, 6, isDiscountInv), 6);
                    lstTTToan.Add(tk);
                }
                if (prod8VAT)
                {
                    HDonDLHDonNDHDonTToanTHTTLTSuatLTSuat lv = new HDonDLHDonNDHDonTToanTHTTLTSuatLTSuat();
                    lv.TSuat = GetVATRateDescription(8, null);

                    // Used only when GrossValue8 or VatAmount8 is missing. Line totals 200 and 50
                    // give ThTien 250 and TThue 20, and the fallback Amount8 is then 250 + 20 =
                    // 270.
                    decimal total8 = productInvs.Where(p => (double)ConvertToDecimal(p["VATRate"]) == 8).Sum(p => ConvertToDecimal(p["Total"]));
                    lv.ThTien = invoice.ContainsKey("GrossValue8") && invoice["GrossValue8"] != null ? GetMoney(ConvertToDecimal(invoice["GrossValue8"]), ivSignal, hasDiscount, 6, isDiscountInv) : GetMoney(total8, ivSignal, hasDiscount, 6, isDiscountInv);
                    lv.TThue = invoice.ContainsKey("VatAmount8") && invoice["VatAmount8"] != null ? GetMoney(ConvertToDecimal(invoice["VatAmount8"]), ivSignal, hasDiscount, 6, isDiscountInv) : GetMoney(total8 * 8 / 100, ivSignal, hasDiscount, 6, isDiscountInv);
                    lstTThue.Add(lv);

                    HDonDLHDonNDHDonTToanTTKhacTTin tk = new HDonDLHDonNDHDonTToanTTKhacTTin();
                    tk.TTruong = "Amount8";
                    tk.KDLieu = "decimal";
                    decimal amount8 = invoice.ContainsKey("Amount8") && invoice["Amount8"] != null ? ConvertToDecimal(invoice["Amount8"]) : lv.ThTien + lv.TThue;
                    tk.DLieu = Round(GetMoney(amount8, ivSignal, hasDiscount, 6, isDiscountInv), 6);
                    lstTTToan.Add(tk);
                }
                if (prod10VAT)
                {
                    HDonDLHDonNDHDonTToanTHTTLTSuatLTSuat lv = new HDonDLHDonNDHDonTToanTHTTLTSuatLTSuat();
                    lv.TSuat = GetVATRateDescription(10, null);
                    lv.ThTien = GetMoney(ConvertToDecimal(invoice["GrossValue10"]), ivSignal, hasDiscount, 6, isDiscountInv);
                    lv.TThue = GetMoney(ConvertToDecimal(invoice["VatAmount10"]), ivSignal, hasDiscount, 6, isDiscountInv);
                    lstTThue.Add(lv);

                    HDonDLHDonNDHDonTToanTTKhacTTin tk = new HDonDLHDonNDHDonTToanTTKhacTTin();
                    tk.TTruong = "Amount10";
                    tk.KDLieu = "decimal";

                    decimal amount10 = invoice.ContainsKey("Amount10") && invoice["Amount10"] != null ? ConvertToDecimal(invoice["Amount10"]) : productInvs.Where(p => (double)ConvertToDecimal(p["VATRate"]) == 10).Sum(p => ConvertToDecimal(p["Amount"]));
                    tk.DLieu = Round(GetMoney(amount10, ivSignal, hasDiscount, 6, isDiscountInv), 6);
                    lstTTToan.Add(tk);
                }
                if (prodKCT)
                {
                    HDonDLHDonNDHDonTToanTHTTLTSuatLTSuat lv = new HDonDLHDonNDHDonTToanTHTTLTSuatLTSuat();
                    lv.TSuat = GetVATRateDescription(-1);
                    // The exempt group takes the invoice's overall GrossValue rather than a
                    // per-rate gross value, with zero tax.
                    lv.ThTien = GetMoney(ConvertToDecimal(invoice["GrossValue"]), ivSignal, hasDiscount, 6, isDiscountInv);
                    lv.TThue = GetMoney(0, ivSignal, hasDiscount, 6, isDiscountInv);
                    lstTThue.Add(lv);

                    HDonDLHDonNDHDonTToanTTKhacTTin tk = new HDonDLHDonNDHDonTToanTTKhacTTin();
                    tk.TTruong = "AmountKCT";
                    tk.KDLieu = "decimal";

                    decimal amountKCT = invoice.ContainsKey("AmountNoVAT") && invoice["AmountNoVAT"] != null ? ConvertToDecimal(invoice["AmountNoVAT"]) : productInvs.Where(p => (double)ConvertToDecimal(p["VATRate"]) == -1).Sum(p => ConvertToDecimal(p["Amount"]));
                    tk.DLieu = Round(GetMoney(amountKCT, ivSignal, hasDiscount, 6, isDiscountInv), 6);
                    lstTTToan.Add(tk);
                }
                if (prodKKKNT)
                {
                    HDonDLHDonNDHDonTToanTHTTLTSuatLTSuat lv = new HDonDLHDonNDHDonTToanTHTTLTSuatLTSuat();
                    lv.TSuat = GetVATRateDescription(-2);
                    lv.ThTien = GetMoney(ConvertToDecimal(invoice["GrossValueNDeclared"]), ivSignal, hasDiscount, 6, isDiscountInv);
                    lv.TThue = GetMoney(ConvertToDecimal(invoice["VatAmountNDeclared"]), ivSignal, hasDiscount, 6, isDiscountInv);
                    lstTThue.Add(lv);

                    HDonDLHDonNDHDonTToanTTKhacTTin tk = new HDonDLHDonNDHDonTToanTTKhacTTin();
                    tk.TTruong = "AmountKKKNT";
                    tk.KDLieu = "decimal";

                    decimal amountKKK = invoice.ContainsKey("AmountNDeclared") && invoice["AmountNDeclared"] != null ? ConvertToDecimal(invoice["AmountNDeclared"]) : productInvs.Where(p => (double)ConvertToDecimal(p["VATRate"]) == -2).Sum(p => ConvertToDecimal(p["Amount"]));
                    // KKKNT, other-rate and CTTC amounts are only rounded; they skip GetMoney, so
                    // discount-invoice mode never changes their sign.
                    tk.DLieu = Round(amountKKK, 6);
                    lstTTToan.Add(tk);
                }
                if (prodKCTCK)
                {
                    HDonDLHDonNDHDonTToanTHTTLTSuatLTSuat lv = new HDonDLHDonNDHDonTToanTHTTLTSuatLTSuat();
                    lv.TSuat = GetVATRateDescription(-3);
                    lv.ThTien = GetMoney(ConvertToDecimal(invoice["GrossValueContractor"]), ivSignal, hasDiscount, 6, isDiscountInv);
                    lv.TThue = GetMoney(ConvertToDecimal(invoice["VatAmountContractor"]), ivSignal, hasDiscount, 6, isDiscountInv);
                    lstTThue.Add(lv);

                    HDonDLHDonNDHDonTToanTTKhacTTin tk = new HDonDLHDonNDHDonTToanTTKhacTTin();
                    tk.TTruong = "AmountKhac";
                    tk.KDLieu = "decimal";

                    decimal amountKKK = invoice.ContainsKey("AmountOther") && invoice["AmountOther"] != null ? ConvertToDecimal(invoice["AmountOther"]) : productInvs.Where(p => (double)ConvertToDecimal(p["VATRate"]) == -3).Sum(p => ConvertToDecimal(p["Amount"]));
                    tk.DLieu = Round(amountKKK, 6);
                    lstTTToan.Add(tk);
                }
                if (prodVATCTTC)
                {
                    HDonDLHDonNDHDonTToanTHTTLTSuatLTSuat lv = new HDonDLHDonNDHDonTToanTHTTLTSuatLTSuat();
                    lv.TSuat = GetVATRateDescription(-5);
                    lv.ThTien = GetMoney(ConvertToDecimal(invoice["GrossCTTC"]), ivSignal, hasDiscount, 6, isDiscountInv);
                    lv.TThue = GetMoney(ConvertToDecimal(invoice["VatAmountCTTC"]), ivSignal, hasDiscount, 6, isDiscountInv);
                    lstTThue.Add(lv);

                    HDonDLHDonNDHDonTToanTTKhacTTin tk = new HDonDLHDonNDHDonTToanTTKhacTTin();
                    tk.TTruong = "AmountCTTC";
                    tk.KDLieu = "decimal";

                    decimal amountCTTC = invoice.ContainsKey("AmountCTTC") && invoice["AmountCTTC"] != null ? ConvertToDecimal(invoice["AmountCTTC"]) : productInvs.Where(p => (double)ConvertToDecimal(p["VATRate"]) == -5).Sum(p => ConvertToDecimal(p["Amount"]));
                    tk.DLieu = Round(amountCTTC, 6);
                    lstTTToan.Add(tk);
                }
                // The rate groups appear in this fixed order: 0, 5, 8, 10, KCT, KKKNT, other,
                // CTTC.
                hdon.DLHDon.NDHDon.TToan.THTTLTSuat.LTSuat = lstTThue.ToArray();

                hdon.DLHDon.NDHDon.TToan.TgTCThue = GetMoney(ConvertToDecimal(invoice["Total"]), ivSignal, hasDiscount, 6,isDiscountInv);
                hdon.DLHDon.NDHDon.TToan.TgTCThueSpecified = true;

                hdon.DLHDon.NDHDon.TToan.TgTThue = GetMoney(ConvertToDecimal(invoice["VATAmount"]), ivSignal, hasDiscount, 6, isDiscountInv);
                hdon.DLHDon.NDHDon.TToan.TgTThueSpecified = true;
            }
            hdon.DLHDon.NDHDon.TToan.TTKhac = new HDonDLHDonNDHDonTToanTTKhac();
            hdon.DLHDon.NDHDon.TToan.DSLPhi = new HDonDLHDonNDHDonTToanDSLPhi();
            // Each fee adds an LPhi with name and amount. It may also add TTKhac entries named
            // after the fee with suffixes -TyLe, -ThueSuat, -TienThue and -TongTien.
            if (invFees != null && invFees.Count > 0)
            {
                List<HDonDLHDonNDHDonTToanDSLPhiLPhi> lFee = new List<HDonDLHDonNDHDonTToanDSLPhiLPhi>();
                foreach (var i in invFees)
                {
                    HDonDLHDonNDHDonTToanDSLPhiLPhi tFee = new HDonDLHDonNDHDonTToanDSLPhiLPhi();
                    tFee.TLPhi = (string)i["Name"];
                    tFee.TPhi = GetMoney(ConvertToDecimal(i["Amount"]), ivSignal, hasDiscount, 6, isDiscountInv);
                    tFee.TPhiSpecified = true;
                    lFee.Add(tFee);
                }
                hdon.DLHDon.NDHDon.TToan.DSLPhi.LPhi = lFee.ToArray();
                foreach (var i in invFees)
                {
                    if (i.ContainsKey("FeeRate"))
                    {
                        HDonDLHDonNDHDonTToanTTKhacTTin tk = new HDonDLHDonNDHDonTToanTTKhacTTin();
                        tk.TTruong = (string)i["Name"] + "-TyLe";
                        // The fee rate is rounded to a whole number away from zero, so 2.5 becomes
                        // 3, and discount mode is not applied.
                        tk.DLieu = GetMoney(ConvertToDecimal(i["FeeRate"]), ivSignal, hasDiscount, 0).ToString();
                        tk.KDLieu = DetermineType(i["FeeRate"]);
                        lstTTToan.Add(tk);
                    }
                    if (i.ContainsKey("VATRate"))
                    {
                        decimal VATRate = ConvertToDecimal(i["VATRate"]);
                        HDonDLHDonNDHDonTToanTTKhacTTin tk2 = new HDonDLHDonNDHDonTToanTTKhacTTin();
                        tk2.TTruong = (string)i["Name"] + "-ThueSuat";
                        // A fee with VATRate must also carry the VATRateOther key. A null value
                        // there becomes 0 through Convert.ToDecimal, so an unlisted rate is
                        // labelled "KHAC: 0".
                        tk2.DLieu = GetVATRateDescription((float)VATRate, (float?)ConvertToDecimal(i["VATRateOther"]));
                        tk2.KDLieu = "string";
                        lstTTToan.Add(tk2);
                    }
                    if (i.ContainsKey("VATAmount"))
                    {
                        HDonDLHDonNDHDonTToanTTKhacTTin tk2 = new HDonDLHDonNDHDonTToanTTKhacTTin();
                        tk2.TTruong = (string)i["Name"] + "-TienThue";
                        tk2.DLieu = GetMoney(ConvertToDecimal(i["VATAmount"]), ivSignal, hasDiscount, 6, isDiscountInv).ToString();
                        tk2.KDLieu = DetermineType(ConvertToDecimal(i["VATAmount"]));
                        lstTTToan.Add(tk2);
                    }
                    if (i.ContainsKey("TotalCharge"))
                    {
                        HDonDLHDonNDHDonTToanTTKhacTTin tk2 = new HDonDLHDonNDHDonTToanTTKhacTTin();
                        tk2.TTruong = (string)i["Name"] + "-TongTien";
                        tk2.DLieu = GetMoney(ConvertToDecimal(i["TotalCharge"]), ivSignal, hasDiscount, 6, isDiscountInv).ToString();
                        tk2.KDLieu = DetermineType(ConvertToDecimal(i["TotalCharge"]));
                        lstTTToan.Add(tk2);
                    }
                }
            }
            else
            {
                // Without fees the output still holds one empty LPhi element.
                hdon.DLHDon.NDHDon.TToan.DSLPhi.LPhi = new HDonDLHDonNDHDonTToanDSLPhiLPhi[1];
                hdon.DLHDon.NDHDon.TToan.DSLPhi.LPhi[0] = new HDonDLHDonNDHDonTToanDSLPhiLPhi
                {

                };
            }
            if (type.Equals("VAT") || type.Equals("OTHER") || type.Equals("SALE"))
            {
                // A stored discountTotal wins over the sum of discount lines; either way the value
                // is rounded to 6 decimals and written as absolute.
                var discountTotal = invoice.ContainsKey("discountTotal") && invoice["discountTotal"] != null ? ConvertToDecimal(invoice["discountTotal"]) : v_DiscountTotal;
                hdon.DLHDon.NDHDon.TToan.TTCKTMai = Math.Abs(RoundDcm(discountTotal, 6));
                hdon.DLHDon.NDHDon.TToan.TTCKTMaiSpecified = true;
            }


            // The amount in figures goes through GetMoney with the same sign rule as the totals;
            // the amount in words is copied as stored.
            hdon.DLHDon.NDHDon.TToan.TgTTTBSo = GetMoney(ConvertToDecimal(invoice["Amount"]), ivSignal, hasDiscount, 6, isDiscountInv);
            hdon.DLHDon.NDHDon.TToan.TgTTTBChu = (string)invoice["AmountInWords"];

            // A new TTKhac object is created here, and the entries gathered from rates and fees
            // are attached to it.
            hdon.DLHDon.NDHDon.TToan.TTKhac = new HDonDLHDonNDHDonTToanTTKhac();
            if (lstTTToan.Count > 0)
            {
                hdon.DLHDon.NDHDon.TToan.TTKhac.TTin = lstTTToan.ToArray();
            }

            // The invoice's Extra JSON object becomes general extra entries; text that does not
            // parse gives null and adds nothing.
            Dictionary<string, object> thongTinKhac = GetDicFromExtra<Dictionary<string, object>>((string)invoice["Extra"]);
            hdon.DLHDon.TTKhac = new HDonDLHDonTTKhac();
            List<HDonDLHDonTTKhacTTin> listTK = new List<HDonDLHDonTTKhacTTin>();

            if (thongTinKhac != null)
            {
                foreach (var item in thongTinKhac)
                {
                    HDonDLHDonTTKhacTTin extra = new HDonDLHDonTTKhacTTin();
                    extra.TTruong = item.Key;
                    extra.DLieu = item.Value?.ToString() ?? string.Empty;
                    extra.KDLieu = DetermineType(item.Value ?? string.Empty);
                    listTK.Add(extra);
                }
            }

            // Cash-register invoices always get an ExchangeRate entry, using 1 for a missing or
            // zero rate. The four fields listed next are added only when Extra did not already
            // supply them.
            if (isCashRegister)
            {
                listTK.Add(new HDonDLHDonTTKhacTTin
                {
                    TTruong = "ExchangeRate",
                    KDLieu = "string",
                    DLieu = invoice["ExchangeRate"] == null || ConvertToDecimal(invoice["ExchangeRate"]) == 0
                    ? "1"
                    : ConvertToDecimal(invoice["ExchangeRate"]).ToString()
                });
                foreach (var key in new[] { "ListAttachNum", "ListAttachDate", "CurrencyUnit", "PaymentMethod" })
                {
                    if (!listTK.Any((tt) => tt.TTruong.Equals(key)))
                    {
                        listTK.Add(new HDonDLHDonTTKhacTTin
                        {
                            TTruong = key,
                            KDLieu = "string",
                            DLieu = invoice.ContainsKey(key) && invoice[key] != null
                            ? (
                                key == "ListAttachDate" ? ((DateTime)invoice[key]).ToString("dd/MM/yyyy") : (string)invoice[key]
                              )
                            : ""
                        });
                    }
                }
            }

            if (listTK.Any())
            {
                hdon.DLHDon.TTKhac.TTin = listTK.ToArray();
            }

            // QR input: pattern parts, company tax code, the number, the absolute amount, and the
            // arising date joined to the current time. The fixed date is replaced by today. The
            // three company bank keys must exist, and null values become empty strings.
            var qrData =
                QrCodeUtils.CreateDicC78(pattern_, serial_,
                (string)company["_TaxCode"], ConvertToDecimal(invoice["No"]).ToString(),
                formatNumber(Math.Abs(ConvertToDecimal(invoice["Amount"]))).ToString(),
                GetArisingDateTime(
                        (DateTime)invoice["ArisingDate"] != new DateTime(1957, 1, 1)
                        ? (DateTime)invoice["ArisingDate"]
                        : DateTime.Now,
                    DateTime.Now),
                (string)(company["_BankNumber"] ?? ""),
                (string)(company["_BankName"] ?? ""),
                (string)(company["_BankCode"] ?? "")
                );
           
            // RowPerPage is always appended last, so 0 gives "10". The type tag uses the same
            // "numberic" spelling that DetermineType returns.
            var dicC78 = new HDonDLHDonTTKhacTTin
            {
                TTruong = "RowPerPage",
                DLieu = rowPerPage <= 0 ? ROW_PER_PAGE_DEFAULT.ToString() : rowPerPage.ToString(),
                KDLieu = "numberic"
            };
            listTK.Add(dicC78);

            // Assigned again so the array includes RowPerPage; from here on the list is never
            // empty.
            if (listTK.Any())
            {
                hdon.DLHDon.TTKhac.TTin = listTK.ToArray();
            }
            
            hdon.DLQRCode = VietQRGeneratorImpl.Generate(qrData, null);
            // The tax-authority code is copied when the key exists. It is blanked for
            // public-property sales, and for cash-register invoices it is read directly, which
            // throws when the key is missing.
            hdon.MCCQT = invoice.ContainsKey("TaxAuthorityCode") ? (string)invoice["TaxAuthorityCode"] ?? "" : "";
            if (type.Equals("SALE_PUBLIC_PROPERTY"))
            {
                hdon.MCCQT = "";
            }
            if (isCashRegister)
            {
                hdon.MCCQT = (string)invoice["TaxAuthorityCode"];
            }
            // The signature section is written with empty strings for buyer, seller and other
            // signatures.
            hdon.DSCKS = new HDonDSCKS();
            hdon.DSCKS.NBan = "";
            hdon.DSCKS.NMua = "";
            hdon.DSCKS.CCKSKhac = "";
            // The built HDon object is serialized to the XML text that ProcessProduct passes to
            // C78Viewer.
            return XmlConverter.Serialize<HDon>(hdon);
        }

        #endregion xml78
        #region

        /// <summary>
        /// Writes the seller elements for ParseInvToXml. Most values come from the invoice model
        /// and the email from the company. Each entry in the company's _Extra JSON array then
        /// becomes its own element named by n. A name that is not a valid XML name, such as one
        /// with a space, makes XmlConvert.VerifyName throw XmlException; nothing here catches that
        /// exception, so it ends the ParseInvToXml call.
        /// </summary>
        public static string SerializeComToXML(Dictionary<string, object> company, Dictionary<string, object> model)
        {

            var sb = new StringBuilder();
            sb.AppendFormat("<ComFax>{0}</ComFax>", Utilities.processXmlChar((string)model["ComFax"]));
            sb.AppendFormat("<ComName>{0}</ComName>", Utilities.processXmlChar((string)model["ComName"]));
            sb.AppendFormat("<ComTaxCode>{0}</ComTaxCode>", Utilities.processXmlChar((string)model["ComTaxCode"]));
            sb.AppendFormat("<ComAddress>{0}</ComAddress>", Utilities.processXmlChar((string)model["ComAddress"]));
            sb.AppendFormat("<ComPhone>{0}</ComPhone>", Utilities.processXmlChar((string)model["ComPhone"]));
            sb.AppendFormat("<ComEmail>{0}</ComEmail>", Utilities.processXmlChar((string)company["_Email"]));
            sb.AppendFormat("<ComBankNo>{0}</ComBankNo>", Utilities.processXmlChar((string)model["ComBankNo"]));
            sb.AppendFormat("<ComBankName>{0}</ComBankName>", Utilities.processXmlChar((string)model["ComBankName"]));

            if (!string.IsNullOrWhiteSpace((string)company["_Extra"]))
            {
                var extra = Newtonsoft.Json.JsonConvert.DeserializeObject<List<Dictionary<string, object>>>((string)company["_Extra"]);
                foreach (var item in extra)
                {
                    sb.AppendFormat("<{0}>{1}</{0}>", XmlConvert.VerifyName(item["n"].ToString()), Utilities.processXmlChar(item["v"].ToString()));
                }
            }

            return sb.ToString();
        }

        /// <summary>
        /// Turns a flat JSON object into sibling elements: {"Color":"Red","Size":2} gives
        /// &lt;Color&gt;Red&lt;/Color&gt;&lt;Size&gt;2&lt;/Size&gt;. Null values give empty
        /// elements, and nested values are written as their JSON text. Null input, invalid JSON or
        /// an invalid key name throws, and ParseInvToXml catches that by falling back to a single
        /// Extra element.
        /// </summary>
        public static string JsonToXML(string jsonData)
        {
            var sb = new StringBuilder();
            var o = Newtonsoft.Json.JsonConvert.DeserializeObject<Dictionary<string, object>>(jsonData);
            foreach (var key in new List<string>(o.Keys))
            {
                sb.AppendFormat("<{0}>{1}</{0}>", XmlConvert.VerifyName(key), Utilities.processXmlChar(o[key]?.ToString() ?? ""));
            }
            return sb.ToString();
        }

        /// <summary>
        /// Maps a numeric rate to its label. 0, 5, 8 and 10 give percentages, and -1, -2 and -5
        /// give fixed codes. Any other value, including -3, gives KHAC, or KHAC followed by the
        /// other rate: 7 with 7.5 gives "KHAC: 7.5". Comparisons are exact float equality.
        /// </summary>
        public static string GetVATRateDescription(float vatRate, float? otherVatRate = null)
        {
            if (vatRate == 0)
            {
                return "0%";
            }
            if (vatRate == 5)
            {
                return "5%";
            }
            if (vatRate == 8)
            {
                return "8%";
            }
            if (vatRate == 10)
            {
                return "10%";
            }
            if (vatRate == -1)
            {
                return "KCT";
            }
            if (vatRate == -2)
            {
                return "KKKNT";
            }
            if (vatRate == -5)
            {
                return "CTTC";
            }
            if (otherVatRate == null)
            {
                return "KHAC";
            }
            return "KHAC: " + otherVatRate;
        }

        public static decimal RoundDcm(decimal number, int decimals)
        {
            // Rounds away from zero, then formats and parses back to drop trailing zeros: 1.25000
            // with 6 decimals gives 1.25, and 2.5 with 0 decimals gives 3. Both the format and the
            // parse use the current culture.
            return decimal.Parse(Math.Round(number, decimals, MidpointRounding.AwayFromZero).ToString("0." + new string('#', decimals)));
        }
        /// <summary>
        /// Same rounding as RoundDcm but returned as text for TTKhac values. Zero always becomes
        /// "0".
        /// </summary>
        public static string Round(decimal number, int decimals)
        {
            if(number == 0)
            {
                return "0";
            }
            decimal rnumber = Math.Round(number, decimals, MidpointRounding.AwayFromZero);
            rnumber = decimal.Parse(rnumber.ToString("0." + new string('#', decimals)));
            return rnumber.ToString();
        }
		
        public static decimal ConvertToDecimal(object value)
        {
            // Convert.ToDecimal turns null into 0 and accepts any IConvertible, including numeric
            // strings, which it parses with the current culture.
            return Convert.ToDecimal(value);
        }

        public static string formatNumber(decimal number)
        {
            // Keeps at most five decimals with no grouping: 1234.567891 gives "1234.56789".
            return number.ToString("0.#####");
        }

        /// <summary>
        /// Any failure, including null input or malformed JSON, returns the default value, which is
        /// null for the dictionary and array types used here.
        /// </summary>
        public static T GetDicFromExtra<T>(string extraData)
        {
            try
            {
                return JsonConvert.DeserializeObject<T>(extraData);
            }
            catch (Exception)
            {
                return default(T);
            }
        }

        private static Dictionary<string, object> GetExtraCompanyFromRegisterTemp(string configRegisterTemp)
        {
            if (string.IsNullOrEmpty(configRegisterTemp))
            {
                return null;
            }
            return GetDicFromExtra<Dictionary<string, object>>(configRegisterTemp);
        }

        /// <summary>
        /// Returns the type tag written beside TTKhac values: boolean, numberic for every integer
        /// and floating type, and string for everything else, including char and DateTime. A null
        /// argument throws NullReferenceException, which is why several callers pass an empty
        /// string instead of null.
        /// </summary>
        public static string DetermineType(object o)
        {
            switch (Type.GetTypeCode(o.GetType()))
            {
                case TypeCode.Boolean:
                    return "boolean";
                case TypeCode.Byte:
                case TypeCode.SByte:
                case TypeCode.UInt16:
                case TypeCode.UInt32:
                case TypeCode.UInt64:
                case TypeCode.Int16:
                case TypeCode.Int32:
                case TypeCode.Int64:
                case TypeCode.Decimal:
                case TypeCode.Double:
                case TypeCode.Single:
                    return "numberic";
                default:
                    return "string";
            }
        }

        public static string GetArisingDateTime(DateTime arisingDate, DateTime modifiedDate)
        {
            // Date part from the first argument and time from the second, for example yyyy-MM-dd +
            // "T" + HH:mm:ss.
            return arisingDate.ToString("yyyy-MM-dd") + "T" + modifiedDate.ToString("HH:mm:ss");
        }

        /// <summary>
        /// Applies the company's SignatureDate setting to every Ký ngày run, which ends at the next
        /// '&lt;'. If the key is absent, the HTML is unchanged. A blank value removes the runs.
        /// "prefix|ArisingDate" replaces each run with the prefix, a colon and the arising date.
        /// Any other second part uses the publish date. A value without exactly one '|' leaves the
        /// HTML unchanged.
        /// </summary>
        public static string ReplaceSignDate(string html, string arisingDate, string publishDate, Dictionary<string, object> configCompany)
        {
            if (configCompany.ContainsKey("SignatureDate"))
            {
                // At least one character after Ký ngày is required; the run is matched up to but
                // not including the next tag.
                string pattern = @"Ký ngày([^<])+";
                string configSignDate = (string)(configCompany["SignatureDate"]);
                if (string.IsNullOrWhiteSpace(configSignDate))
                {
                    html = System.Text.RegularExpressions.Regex.Replace(html, pattern, string.Empty);
                }
                else
                {
                    var sign = configSignDate.Split('|');
                    if (sign.Length == 2)
                    {
                        var prefix = sign[0].Trim();
                        // The second part is trimmed and lowercased, so ArisingDate matches in any
                        // letter case.
                        var suffix = sign[1].Trim().ToLower();
                        var newSignDate = prefix + ": ";
                        if (suffix == "arisingdate")
                        {
                            newSignDate += arisingDate;
                        }
                        else
                        {
                            newSignDate += publishDate;
                        }
                        html = System.Text.RegularExpressions.Regex.Replace(html, pattern, newSignDate);
                    }
                }
            }
            return html;
        }

        /// <summary>
        /// Rounds money to round decimals. Only in discount-invoice mode does the sign change:
        /// factor 1 with a discount line makes the value absolute, so -500 becomes 500, while
        /// factor -1 keeps -500. Outside that mode the value is only rounded. A null money value
        /// counts as 0.
        /// </summary>
        public static decimal GetMoney(decimal? money, int factor, bool hasDiscount, int round, bool isDiscountInv = false)
        {
            decimal val = money ?? 0;
            if (isDiscountInv)
            {
                return RoundDcm((factor == 1 && hasDiscount) ? Math.Abs(val) : val, round);
            }
            return RoundDcm(val, round);
        }

        /// <summary>
        /// Groups the special-goods keys: SKhung and SMay give 1, BKSPTVChuyen gives 2, and every
        /// other key gives 3.
        /// </summary>
        private static int GetInvSpecialType(string key)
        {
            if (key == "SKhung" || key == "SMay")
            {
                return 1;
            }
            if (key == "BKSPTVChuyen")
            {
                return 2;
            }
            return 3;
        }

        /// <summary>
        /// A missing key or a value whose text is empty gives an empty string; a null value throws
        /// NullReferenceException on ToString.
        /// </summary>
        private static string GetStringValue(Dictionary<string, object> dic, string key)
        {
            if (dic.ContainsKey(key) && !string.IsNullOrEmpty(dic[key].ToString()))
            {
                return dic[key].ToString();
            }
            else
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// A missing key or a value whose text is empty gives 0. Otherwise the value's text is
        /// parsed with decimal.Parse under the current culture, and non-numeric text throws
        /// FormatException.
        /// </summary>
        private static decimal GetDecimalValue(Dictionary<string, object> dic, string key)
        {
            if (dic.ContainsKey(key) && !string.IsNullOrEmpty(dic[key].ToString()))
            {
                return decimal.Parse(dic[key].ToString());
            }
            else
            {
                return 0;
            }
        }
        #endregion
    }
}
