/*
 * Turns one stock-out ticket, its detail rows and the company data into printable HTML.
 * ProcessProductOS looks up the ticket's rows by id and builds XML, using GetXMLData when
 * isPattern78 is set and the inherited ParseInvToXml otherwise. It renders that XML through
 * C78Viewer or DsigViewer, then hands both the XML bytes and the HTML to PaginateInvoicePage.
 * GetXMLData maps ticket, company and row dictionaries field by field onto a C78PXK.HDon object
 * and serializes it with XmlConverter. The only outside state read is the static
 * PrintingInfo.convertBy, used when a conversion label is given.
 */
using EInvoiceBatchPrint.Utils;
using DradaVexPdf;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Text;
using System.Xml.Xsl;

namespace EInvoiceBatchPrint.Utils
{
    public class XmlHelperOutStock : XmlHelper
    {
        /// <summary>
        /// Two stock-out kinds; GetXMLData picks one from the pattern prefix and fills different
        /// NBan fields for each.
        /// </summary>
        public class OUTSTOCK_TYPE
        {
            public const string OUTSTOCK_NB = "NB";
            public const string OUTSTOCK_DL = "HGDL";
        }
        /// <summary>
        /// GetXMLData unboxes ticket["Type"] straight to this enum, so the stored value must be a
        /// boxed int or a value of this enum.
        /// </summary>
        public enum OutStockTicketType
        {
            Null = -1,

            [Description("Phiếu xuất kho thông thường")]
            Nomal = 0,

            [Description("Phiếu xuất kho thay thế")]
            ForReplace = 1,

            [Description("Phiếu xuất kho điều chỉnh tăng")]
            ForAdjustAccrete = 2,

            [Description("Phiếu xuất kho điều chỉnh giảm")]
            ForAdjustReduce = 3,

            [Description("Phiếu xuất kho điều chỉnh thông tin")]
            ForAdjustInfo = 4,

            [Description("Phiếu xuất kho gửi đi phát hành")]
            SendForPublish = 5,
        }

        /// <summary>
        /// Produces the HTML for one ticket followed by a page-break paragraph, so results for many
        /// tickets can be joined into one document that starts each ticket on a new page. The
        /// ticket dictionary must hold id as a boxed int, and PublishDate and ArisingDate as boxed
        /// DateTime values. These are unboxed directly, and any other type throws
        /// InvalidCastException.
        /// </summary>
        public static string ProcessProductOS(Dictionary<int, List<Dictionary<string, object>>> ProductOS, Dictionary<string, object> ticket,
                                              Dictionary<string, object> com, Dictionary<string, object> comInfo, Dictionary<string, object> templateByPattern,
                                              string pattern, string publishDomain, XslCompiledTransform compiledTransform, string xsltUri,
                                              string conversionLabel, int rowPerPage, bool isPattern78)
        {
            // A ticket with no entry in ProductOS gets an empty row list, so it still renders,
            // just with no product lines.
            var details = ProductOS.ContainsKey((int)ticket["id"]) ? ProductOS[(int)ticket["id"]] : new List<Dictionary<string, object>>();
            var inv_html = "";
            // Encoding.GetBytes never writes a byte order mark, so data starts directly with the
            // XML text.
            var utf8WithoutBom = new UTF8Encoding();
            byte[] data;
            var dateFormatStr = "dd/MM/yyyy";
            // isPattern78 decides both the XML builder and the viewer: GetXMLData goes with
            // C78Viewer, and ParseInvToXml goes with DsigViewer.
            if (isPattern78)
            {
                data = utf8WithoutBom.GetBytes(GetXMLData(com, pattern, templateByPattern, publishDomain, ticket, details, xsltUri, rowPerPage));
                // With a blank label the viewer gets only the XML; otherwise it also gets the
                // conversion fragment built below.
                if (string.IsNullOrWhiteSpace(conversionLabel))
                {
                    inv_html = C78Viewer.GetHtml(data, publishDomain, compiledTransform);
                }
                else
                {
                    // The fragment is three sibling elements with no enclosing root: the label,
                    // PrintingInfo.convertBy and today's date as dd/MM/yyyy.
                    StringBuilder signatureData = new StringBuilder();
                    signatureData.Append("<convert>" + conversionLabel + "</convert>");
                    signatureData.Append("<ConvertBy>" + EInvoiceBatchPrint.DTO.PrintingInfo.convertBy + "</ConvertBy>");
                    signatureData.Append("<ConvertDate>" + DateTime.Now.ToString("dd/MM/yyyy") + "</ConvertDate>");
                    inv_html = C78Viewer.GetHtml(data, signatureData.ToString(), publishDomain, compiledTransform);
                }
            }
            else
            {
                data = utf8WithoutBom.GetBytes(ParseInvToXml(com, pattern, templateByPattern, publishDomain, ticket, details, xsltUri, rowPerPage));
                if (string.IsNullOrWhiteSpace(conversionLabel))
                {
                    inv_html = DsigViewer.GetHtml(data, publishDomain, compiledTransform);
                }
                else
                {
                    // Same fragment as in the other branch, with the date written through
                    // dateFormatStr, which holds the same format.
                    StringBuilder signatureData = new StringBuilder();
                    signatureData.Append("<convert>" + conversionLabel + "</convert>");
                    signatureData.Append("<ConvertBy>" + EInvoiceBatchPrint.DTO.PrintingInfo.convertBy + "</ConvertBy>");
                    signatureData.Append("<ConvertDate>" + DateTime.Now.ToString(dateFormatStr) + "</ConvertDate>");
                    inv_html = DsigViewer.GetHtml(data, signatureData.ToString(), publishDomain, compiledTransform);
                }
            }
            // State is parsed from its string form and counts as published from 1 up: "0" gives
            // false and "2" gives true, while a non-numeric state throws FormatException.
            var hasPublish = int.Parse(ticket["State"].ToString()) >= 1;
            // PaginateInvoicePage receives both the raw XML bytes and the rendered HTML, with
            // PublishDate and ArisingDate formatted as dd/MM/yyyy.
            return PaginateInvoicePage(data, inv_html, ((DateTime)ticket["PublishDate"]).ToString(dateFormatStr), ((DateTime)ticket["ArisingDate"]).ToString(dateFormatStr), com, rowPerPage, hasPublish) + "<p style='page-break-before: always'/>";
        }
        /// <summary>
        /// Builds the C78PXK.HDon tree for one ticket and returns it as an XML string. Keys of
        /// ticket and companyInfo that are read with the plain indexer, unlike those guarded by
        /// ContainsKey, must be present even when their value is null; otherwise
        /// KeyNotFoundException is thrown.
        /// </summary>
        public static string GetXMLData(
            Dictionary<string, object> companyInfo,
            string pattern, Dictionary<string, object> templateByPattern, string appSetting, Dictionary<string, object> ticket, List<Dictionary<string, object>> productInvs, string xsltUri, int rowPerPage)
        {
            // FKey and PortalLink are optional: a missing key or a null value becomes an empty
            // string.
            var fkey = ticket.ContainsKey("FKey") && ticket["FKey"] != null ? (string)ticket["FKey"] : "";
            var portalLink = companyInfo.ContainsKey("<PortalLink>k__BackingField") && companyInfo["<PortalLink>k__BackingField"] != null ? (string)companyInfo["<PortalLink>k__BackingField"] : "";

            XmlHelperOutStock.OutStockTicketType ticketType = (XmlHelperOutStock.OutStockTicketType)ticket["Type"];
            // OUTSTOCK_NB is the default, and it is also the result for any pattern matching
            // neither rule. Patterns starting with 6 are classified by their fifth character:
            // "6C24NAB" has N at index 4 and gives OUTSTOCK_NB, while B there gives OUTSTOCK_DL. A
            // 6-pattern shorter than five characters makes Substring throw
            // ArgumentOutOfRangeException.
            var outstockType = XmlHelperOutStock.OUTSTOCK_TYPE.OUTSTOCK_NB;
            if (pattern.StartsWith("03XKNB") || (pattern.StartsWith("6") && pattern.Substring(4, 1) == "N"))
            {
                outstockType = XmlHelperOutStock.OUTSTOCK_TYPE.OUTSTOCK_NB;
            }
            else if (pattern.StartsWith("04HGDL") || (pattern.StartsWith("6") && pattern.Substring(4, 1) == "B"))
            {
                outstockType = XmlHelperOutStock.OUTSTOCK_TYPE.OUTSTOCK_DL;
            }
            switch (ticketType)
            {
                case XmlHelperOutStock.OutStockTicketType.ForAdjustAccrete:
                case XmlHelperOutStock.OutStockTicketType.ForAdjustInfo:
                    break;
            }
            var hdon = new C78PXK.HDon();
            hdon.DLHDon = new C78PXK.HDonDLHDon();
            // The pattern splits after its first character: "6C24NAB" gives "6" for KHMSHDon and
            // the QR code, and "C24NAB" for KHHDon.
            string sKyHieu = pattern.Substring(0, 1);
            string sKyHieuIDNumber = pattern.Substring(1);
            //Thông tin chung
            hdon.DLHDon.TTChung = new C78PXK.HDonDLHDonTTChung();
            hdon.DLHDon.TTChung.PBan = "2.0.0";
            hdon.DLHDon.TTChung.THDon = (string)ticket["Name"];
            hdon.DLHDon.TTChung.KHMSHDon = pattern.Substring(0, 1);
            hdon.DLHDon.TTChung.KHHDon = pattern.Substring(1);
            // The ticket number goes through ConvertToDecimal and is then truncated to int.
            hdon.DLHDon.TTChung.SHDon = (int)ConvertToDecimal(ticket["No"]);
            // A fixed sentinel ArisingDate means no date, so NLap is left empty; any other date is
            // written as yyyy-MM-dd.
            var arisingDate = ((DateTime)ticket["ArisingDate"] != new System.DateTime(1957, 1, 1))
                ? ((DateTime)ticket["ArisingDate"]).ToString("yyyy-MM-dd") : string.Empty;
            hdon.DLHDon.TTChung.NLap = arisingDate;
            hdon.DLHDon.TTChung.DVTTe = ticket.ContainsKey("CurrencyCode") && ticket["CurrencyCode"] != null ? (string)ticket["CurrencyCode"] : "";
            // A null or zero exchange rate is written as 1, while 25.5 stays 25.5.
            hdon.DLHDon.TTChung.TGia = ticket["ExchangeRate"] == null || ConvertToDecimal(ticket["ExchangeRate"]) == decimal.Zero ? decimal.One : ConvertToDecimal(ticket["ExchangeRate"]);
            // XmlSerializer writes a value-type element only when its matching Specified flag is
            // true, so each of these flags must be set for the value to appear.
            hdon.DLHDon.TTChung.TGiaSpecified = true;
            hdon.DLHDon.TTChung.MSTTCGP = "0105987432";
            hdon.DLHDon.TTChung.TTKhac = new C78PXK.HDonDLHDonTTChungTTKhac();
            // Entries keep insertion order: PortalLink when companyInfo is non-null, Fkey always,
            // and ProcessTicketNote only when it is not blank.
            var TTinTTChungs = new List<C78PXK.HDonDLHDonTTChungTTKhacTTin>();
            if (companyInfo != null)
            {
                var TTinTTChung = new C78PXK.HDonDLHDonTTChungTTKhacTTin();
                TTinTTChung.TTruong = "PortalLink";
                TTinTTChung.KDLieu = "string";
                TTinTTChung.DLieu = portalLink;
                TTinTTChungs.Add(TTinTTChung);
            }
            var TTinTTChung2 = new C78PXK.HDonDLHDonTTChungTTKhacTTin();
            TTinTTChung2.TTruong = "Fkey";
            TTinTTChung2.KDLieu = "string";
            TTinTTChung2.DLieu = fkey;
            TTinTTChungs.Add(TTinTTChung2);

            string processTicketNote = ticket.ContainsKey("ProcessTicketNote") && ticket["ProcessTicketNote"] != null ? (string)ticket["ProcessTicketNote"] : "";
            if (!String.IsNullOrWhiteSpace(processTicketNote))
            {
                var TTinTTChung3 = new C78PXK.HDonDLHDonTTChungTTKhacTTin();
                TTinTTChung3.TTruong = "ProcessTicketNote";
                TTinTTChung3.KDLieu = "string";
                TTinTTChung3.DLieu = processTicketNote;
                TTinTTChungs.Add(TTinTTChung3);
            }

            hdon.DLHDon.TTChung.TTKhac.TTin = TTinTTChungs.ToArray();
            //Nội dung hóa đơn
            hdon.DLHDon.NDHDon = new C78PXK.HDonDLHDonNDHDon();
            hdon.DLHDon.NDHDon.NBan = new C78PXK.HDonDLHDonNDHDonNBan();
            // Casting a null value to string gives null, which ?? turns into an empty string; a
            // missing key still throws from the indexer.
            hdon.DLHDon.NDHDon.NBan.Ten = (string)companyInfo["_Name"] ?? "";
            hdon.DLHDon.NDHDon.NBan.MST = (string)companyInfo["_TaxCode"] ?? "";
            hdon.DLHDon.NDHDon.NBan.DChi = (string)ticket["OutWareHouse"] ?? "";
            hdon.DLHDon.NDHDon.NBan.HDSo = (string)ticket["ContractNo"] ?? "";
            hdon.DLHDon.NDHDon.NBan.HVTNXHang = (string)ticket["GoodExporter"] ?? "";
            hdon.DLHDon.NDHDon.NBan.TNVChuyen = (string)ticket["Shipper"] ?? "";
            hdon.DLHDon.NDHDon.NBan.PTVChuyen = (string)ticket["Vehicle"] ?? "";
            // NB tickets fill LDDNBo from ShiftingOrderCode. The other kind fills HDKTSo and
            // HDKTNgay instead, and HDKTNgay is empty when MShiftingOrderDate holds the sentinel
            // date.
            if (outstockType == XmlHelperOutStock.OUTSTOCK_TYPE.OUTSTOCK_NB)
            {
                hdon.DLHDon.NDHDon.NBan.LDDNBo = (string)ticket["ShiftingOrderCode"] ?? "";
            }
            else
            {
                hdon.DLHDon.NDHDon.NBan.HDKTSo = (string)ticket["EconomicContractsNo"] ?? "";
                var mShiftingOrderDate = ((DateTime)ticket["MShiftingOrderDate"] != new System.DateTime(1957, 1, 1))
                ? ((DateTime)ticket["MShiftingOrderDate"]).ToString("yyyy-MM-dd") : string.Empty;
                string date = mShiftingOrderDate;
                hdon.DLHDon.NDHDon.NBan.HDKTNgay = !string.IsNullOrWhiteSpace(date) ? date : "";
            }
            hdon.DLHDon.NDHDon.NBan.TTKhac = new C78PXK.HDonDLHDonNDHDonNBanTTKhac();
            // Six entries are always added in this fixed order; Website is appended only when
            // _Website is not blank.
            var TTinNBans = new List<C78PXK.HDonDLHDonNDHDonNBanTTKhacTTin>();
            var TTinNBan2 = new C78PXK.HDonDLHDonNDHDonNBanTTKhacTTin();
            TTinNBan2.TTruong = "SoDienThoai";
            TTinNBan2.KDLieu = "string";
            TTinNBan2.DLieu = (string)companyInfo["_Phone"] ?? "";
            TTinNBans.Add(TTinNBan2);
            var TTinNBan3 = new C78PXK.HDonDLHDonNDHDonNBanTTKhacTTin();
            TTinNBan3.TTruong = "Email";
            TTinNBan3.KDLieu = "string";
            TTinNBan3.DLieu = (string)companyInfo["_Email"] ?? "";
            TTinNBans.Add(TTinNBan3);
            var TTinNBan4 = new C78PXK.HDonDLHDonNDHDonNBanTTKhacTTin();
            TTinNBan4.TTruong = "TenNganHang";
            TTinNBan4.KDLieu = "string";
            TTinNBan4.DLieu = (string)companyInfo["_BankName"] ?? "";
            TTinNBans.Add(TTinNBan4);
            var TTinNBan5 = new C78PXK.HDonDLHDonNDHDonNBanTTKhacTTin();
            TTinNBan5.TTruong = "SoTaiKhoan";
            TTinNBan5.KDLieu = "string";
            TTinNBan5.DLieu = (string)companyInfo["_BankNumber"] ?? "";
            TTinNBans.Add(TTinNBan5);
            var TTinNBan6 = new C78PXK.HDonDLHDonNDHDonNBanTTKhacTTin();
            TTinNBan6.TTruong = "Fax";
            TTinNBan6.KDLieu = "string";
            TTinNBan6.DLieu = (string)companyInfo["_Fax"] ?? "";
            TTinNBans.Add(TTinNBan6);
            var TTinNBan7 = new C78PXK.HDonDLHDonNDHDonNBanTTKhacTTin();
            TTinNBan7.TTruong = "DiaChiCongTy";
            TTinNBan7.KDLieu = "string";
            TTinNBan7.DLieu = (string)companyInfo["_Address"] ?? "";
            TTinNBans.Add(TTinNBan7);
            string NBAN_WEB = (string)companyInfo["_Website"] ?? "";
            if (!String.IsNullOrWhiteSpace(NBAN_WEB))
            {
                var TTinNBan8 = new C78PXK.HDonDLHDonNDHDonNBanTTKhacTTin();
                TTinNBan8.TTruong = "Website";
                TTinNBan8.KDLieu = "string";
                TTinNBan8.DLieu = NBAN_WEB;
                TTinNBans.Add(TTinNBan8);
            }
            hdon.DLHDon.NDHDon.NBan.TTKhac.TTin = TTinNBans.ToArray();
            hdon.DLHDon.NDHDon.NMua = new C78PXK.HDonDLHDonNDHDonNMua();
            hdon.DLHDon.NDHDon.NMua.Ten = (string)ticket["CusName"] ?? "";
            hdon.DLHDon.NDHDon.NMua.MST = (string)ticket["CusTaxCode"] ?? "";
            hdon.DLHDon.NDHDon.NMua.DChi = (string)ticket["InWareHouse"] ?? "";
            hdon.DLHDon.NDHDon.NMua.HVTNNHang = (string)ticket["GoodReceiver"] ?? "";
            hdon.DLHDon.NDHDon.NMua.TTKhac = new C78PXK.HDonDLHDonNDHDonNMuaTTKhac();
            // The array is sized to the row count, and each row fills the slot of the same index;
            // with no rows, DSHHDVu holds an empty array.
            int fLen = productInvs.Count();
            hdon.DLHDon.NDHDon.DSHHDVu = new C78PXK.HDonDLHDonNDHDonDSHHDVu();
            hdon.DLHDon.NDHDon.DSHHDVu.HHDVu = new C78PXK.HDonDLHDonNDHDonDSHHDVuHHDVu[fLen];
            for (int i = 0; i < fLen; i++)
            {
                var product_item = productInvs[i];
                // A row's Extra text becomes its own TTKhac entries; when GetDicFromExtra returns
                // null, TTKhac stays without TTin.
                var dicExtra = XmlHelper.GetDicFromExtra<Dictionary<string, object>>((string)product_item["Extra"]);
                // Rows without a Feature key count as GOODS_SERVICES.
                var Feature = product_item.ContainsKey("Feature") ? ((int)product_item["Feature"]) : EInvoiceBatchPrint.DTO.PROD_TYPE.GOODS_SERVICES;
                hdon.DLHDon.NDHDon.DSHHDVu.HHDVu[i] = new C78PXK.HDonDLHDonNDHDonDSHHDVuHHDVu();
                hdon.DLHDon.NDHDon.DSHHDVu.HHDVu[i].TChat = Feature;
                // No is cast to string, so it must be a string or null; STT is emitted only when
                // that string is not blank.
                if (product_item.ContainsKey("No") && !String.IsNullOrWhiteSpace((string)product_item["No"]))
                {
                    hdon.DLHDon.NDHDon.DSHHDVu.HHDVu[i].STT = (int)Convert.ToDecimal(product_item["No"]);
                    hdon.DLHDon.NDHDon.DSHHDVu.HHDVu[i].STTSpecified = true;
                }
                hdon.DLHDon.NDHDon.DSHHDVu.HHDVu[i].MHHDVu = product_item.ContainsKey("Code") && product_item["Code"] != null ? (string)product_item["Code"] : "";
                hdon.DLHDon.NDHDon.DSHHDVu.HHDVu[i].THHDVu = product_item.ContainsKey("Name") && product_item["Name"] != null ? (string)product_item["Name"] : "";
                hdon.DLHDon.NDHDon.DSHHDVu.HHDVu[i].DVTinh = product_item.ContainsKey("Unit") && product_item["Unit"] != null ? (string)product_item["Unit"] : "";
                // A missing or null OutQuantity becomes 0.
                hdon.DLHDon.NDHDon.DSHHDVu.HHDVu[i].SLuong = product_item.ContainsKey("OutQuantity") && product_item["OutQuantity"] != null ? Convert.ToDecimal(product_item["OutQuantity"]) : decimal.Zero;
                hdon.DLHDon.NDHDon.DSHHDVu.HHDVu[i].SLuongSpecified = true;
                // Price is unboxed directly and must be a boxed decimal; unlike the other numeric
                // fields, it has no fallback for a missing or null value.
                hdon.DLHDon.NDHDon.DSHHDVu.HHDVu[i].DGia = (decimal)product_item["Price"];
                hdon.DLHDon.NDHDon.DSHHDVu.HHDVu[i].DGiaSpecified = true;

                decimal thTien = product_item.ContainsKey("Total") && product_item["Total"] != null ? Convert.ToDecimal(product_item["Total"]) : decimal.Zero;
                // Only GOODS_SERVICES rows keep the sign of Total; other kinds store its absolute
                // value, so a DISCOUNT row with Total -50000 gives 50000.
                hdon.DLHDon.NDHDon.DSHHDVu.HHDVu[i].ThTien = Feature == EInvoiceBatchPrint.DTO.PROD_TYPE.GOODS_SERVICES ? thTien : Math.Abs(thTien);

                hdon.DLHDon.NDHDon.DSHHDVu.HHDVu[i].ThTienSpecified = true;
                hdon.DLHDon.NDHDon.DSHHDVu.HHDVu[i].TTKhac = new C78PXK.HDonDLHDonNDHDonDSHHDVuHHDVuTTKhac();
                if (dicExtra != null)
                {
                    IList<C78PXK.HDonDLHDonNDHDonDSHHDVuHHDVuTTKhacTTin> TTinAdjusts = new List<C78PXK.HDonDLHDonNDHDonDSHHDVuHHDVuTTKhacTTin>();
                    foreach (KeyValuePair<string, object> kvAdj in dicExtra)
                    {
                        // The Pos key is never copied into the row's TTKhac.
                        if (kvAdj.Key != "Pos")
                        {
                            C78PXK.HDonDLHDonNDHDonDSHHDVuHHDVuTTKhacTTin TTinAdjust = new C78PXK.HDonDLHDonNDHDonDSHHDVuHHDVuTTKhacTTin();
                            TTinAdjust.TTruong = kvAdj.Key;
                            TTinAdjust.DLieu = kvAdj.Value?.ToString() ?? string.Empty;
                            // Null values are written as empty DLieu and typed by DetermineType as
                            // an empty string.
                            TTinAdjust.KDLieu = XmlHelper.DetermineType(kvAdj.Value ?? string.Empty);
                            TTinAdjusts.Add(TTinAdjust);
                        }
                    }
                    hdon.DLHDon.NDHDon.DSHHDVu.HHDVu[i].TTKhac.TTin = TTinAdjusts.ToArray();
                }
            }
            // The QR data is built from the first pattern character, the rest of the pattern, the
            // company tax code and the ticket number. It also takes the absolute VNDAmount
            // formatted by formatNumber and the arising date-time, which is the current time when
            // ArisingDate is the sentinel. The bank number, account name and bank code complete
            // it.
            var qrDic = QrCodeUtils.CreateDicC78(sKyHieu, sKyHieuIDNumber, (string)companyInfo["_TaxCode"], ConvertToDecimal(ticket["No"]).ToString(),
                                                XmlHelper.formatNumber(Math.Abs(ConvertToDecimal(ticket["VNDAmount"]))).ToString(),
                                                XmlHelper.GetArisingDateTime(((DateTime)ticket["ArisingDate"] != new System.DateTime(1957, 1, 1)) ? (DateTime)ticket["ArisingDate"] : System.DateTime.Now, System.DateTime.Now), (string)(companyInfo["_BankNumber"] ?? ""),
                                                (string)(companyInfo["_BankAccountName"] ?? ""), (string)(companyInfo["_BankCode"] ?? ""));
            hdon.DLQRCode = VietQRGeneratorImpl.Generate(qrDic);

            // Every key of the ticket's Extra, Pos included, becomes a document-level TTKhac
            // entry.
            Dictionary<string, object> dic = XmlHelper.GetDicFromExtra<Dictionary<string, object>>((string)ticket["Extra"]);
            var ttkhaccps = new List<C78PXK.HDonDLHDonTTKhacTTin>();
            if (dic != null)
            {
                hdon.DLHDon.TTKhac = new C78PXK.HDonDLHDonTTKhac();
                foreach (KeyValuePair<string, object> kv in dic)
                {
                    C78PXK.HDonDLHDonTTKhacTTin ttin = new C78PXK.HDonDLHDonTTKhacTTin();
                    ttin.TTruong = kv.Key;
                    ttin.DLieu = kv.Value?.ToString() ?? string.Empty;
                    ttin.KDLieu = XmlHelper.DetermineType(kv.Value ?? string.Empty);
                    ttkhaccps.Add(ttin);
                }
            }
            // TTKhac is created only when the Extra dictionary is non-null, and the list can be
            // non-empty only in that case, so this assignment never meets a null TTKhac.
            if (ttkhaccps.Any())
            {
                hdon.DLHDon.TTKhac.TTin = ttkhaccps.ToArray();
            }
            // MCCQT is set only when TaxAuthorityCode is present and non-null.
            if (ticket.ContainsKey("TaxAuthorityCode") && ticket["TaxAuthorityCode"] != null)
            {
                hdon.MCCQT = ticket["TaxAuthorityCode"].ToString();
            }
            // The three DSCKS values are empty strings, so the serializer writes these elements
            // with no content.
            hdon.DSCKS = new C78PXK.HDonDSCKS();
            hdon.DSCKS.NBan = "";
            hdon.DSCKS.NMua = "";
            hdon.DSCKS.CCKSKhac = "";
            // XmlConverter serializes with an empty namespace map, removes one occurrence of each
            // UTF-8 preamble byte value from the output, and strips carriage returns and tabs.
            return XmlConverter.Serialize<C78PXK.HDon>(hdon);
        }
    }
}
