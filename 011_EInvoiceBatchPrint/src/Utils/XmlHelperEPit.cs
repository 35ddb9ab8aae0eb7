/*
 * Assembles the certificate as XML text in a fixed element order: the stylesheet link, general
 * data, paying organisation, taxpayer, income rows, the totals and an empty signature slot. It
 * then parses the text once, so only well-formed XML is returned. Values are read straight from
 * the model and row dictionaries by key, so a missing key or a value of the wrong type throws
 * before anything is returned.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Xml;

namespace EInvoiceBatchPrint.Utils
{
    public partial class XmlHelper
    {
        /// <summary>
        /// Builds the ePIT certificate (personal income tax withheld): the paying organisation,
        /// the taxpayer, one income row per product row, and the income and tax totals. The row
        /// count per page goes with it as for the C78 invoices.
        /// </summary>
        public static string GetC78EPitXMLData(Dictionary<string, object> company, string pattern, Dictionary<string, object> templateByPattern,
            string publishDomain, Dictionary<string, object> model, List<Dictionary<string, object>> productInvs, string xsltUri, int rowPerPage)
        {
            // The date 1957-01-01 is treated as no date and leaves NLap empty; any other date is
            // written as year-month-day with dashes.
            string arisingDate = (DateTime)model["ArisingDate"] == new DateTime(1957, 1, 1)
            ? string.Empty
            : ((DateTime)model["ArisingDate"]).ToString("yyyy-MM-dd");

            StringBuilder sb = new StringBuilder();
            sb.AppendFormat("<?xml-stylesheet type='text/xsl' href='{0}' ?>", xsltUri);
            sb.Append("<CTu><DLCTu><TTChung>");
            sb.Append("<PBan>2.0.0</PBan>");
            // Text values pass through Utilities.processXmlChar before they go between tags, since
            // the markup is built as raw text.
            sb.AppendFormat("<TCTu>{0}</TCTu>", Utilities.processXmlChar((string)model["Name"]));
            sb.AppendFormat("<MSCTu>{0}</MSCTu>", Utilities.processXmlChar(pattern));
            sb.AppendFormat("<KHCTu>{0}</KHCTu>", Utilities.processXmlChar((string)model["Serial"]));
            sb.AppendFormat("<SCTu>{0}</SCTu>", ConvertToDecimal(model["No"]));
            sb.AppendFormat("<NLap>{0}</NLap>", arisingDate);
            sb.Append("</TTChung><NDCTu>");
            sb.Append("<TCTTNhap>");
            sb.AppendFormat("<Ten>{0}</Ten>", Utilities.processXmlChar((string)model["ComName"]));
            sb.AppendFormat("<MST>{0}</MST>", Utilities.processXmlChar((string)model["ComTaxCode"]));
            sb.AppendFormat("<DChi>{0}</DChi>", Utilities.processXmlChar((string)model["ComAddress"]));
            sb.AppendFormat("<SDThoai>{0}</SDThoai>", Utilities.processXmlChar((string)model["ComPhone"]));
            sb.Append("</TCTTNhap>");
            sb.Append("<NNT>");
            sb.AppendFormat("<Ten>{0}</Ten>", Utilities.processXmlChar((string)model["CusName"]));
            sb.AppendFormat("<MST>{0}</MST>", Utilities.processXmlChar((string)model["CusTaxCode"]));
            sb.AppendFormat("<DChi>{0}</DChi>", Utilities.processXmlChar((string)model["CusAddress"]));
            sb.AppendFormat("<CCCDan>{0}</CCCDan>", Utilities.processXmlChar((string)model["CusIdentification"]));
            sb.Append("</NNT>");
            sb.Append("<TTNCNKTru><DSKTNhap>");
            // One KTNhap is written per product row, in list order; an empty list still writes an
            // empty DSKTNhap.
            foreach (var item in productInvs)
            {
                sb.Append("<KTNhap>");
                sb.AppendFormat("<Ten>{0}</Ten>", Utilities.processXmlChar((string)item["Name"]));
                sb.AppendFormat("<STien>{0}</STien>", formatNumber(ConvertToDecimal(item["Amount"])));
                sb.Append("</KTNhap>");
            }
            sb.Append("</DSKTNhap>");
            // The totals are taken from the model's Total and VATAmount, not summed from the rows
            // above.
            sb.AppendFormat("<TTNCThue>{0}</TTNCThue>", formatNumber(ConvertToDecimal(model["Total"])));
            sb.AppendFormat("<SThue>{0}</SThue>", formatNumber(ConvertToDecimal(model["VATAmount"])));
            sb.Append("</TTNCNKTru>");
            // A row count of zero or less falls back to ROW_PER_PAGE_DEFAULT: 0 or -5 writes the
            // default, while 12 writes 12.
            sb.AppendFormat("<RowPerPage>{0}</RowPerPage>", rowPerPage <= 0 ? ROW_PER_PAGE_DEFAULT : rowPerPage);
            sb.Append("</NDCTu></DLCTu>");
            sb.Append("<DSCKS><TCTTNhap /></DSCKS>");
            sb.Append("</CTu>");

            var doc = new XmlDocument { PreserveWhitespace = true };
            // LoadXml throws if the built text is not well-formed; with PreserveWhitespace set,
            // OuterXml returns it unformatted, with the stylesheet instruction first.
            doc.LoadXml(sb.ToString());
            return doc.OuterXml;
        }
    }
}
