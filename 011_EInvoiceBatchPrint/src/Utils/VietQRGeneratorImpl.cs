/*
 * Builds the text payload of a VietQR bank-transfer code for an invoice, and can render any
 * payload as a base64 JPEG QR image. Generate looks up the bank's BIN in a process-wide cache.
 * That cache is filled first from a local JSON file and otherwise from the remote bank list.
 * Generate then assembles the tag-length-value payload locally and calls the remote generate
 * endpoint only when that yields an empty string. Finally it replaces the checksum field, appends
 * a field 62 carrying the invoice pattern, serial and number, and recomputes the CRC. Generate
 * catches and logs any exception and returns an empty string.
 */
using Newtonsoft.Json;
using QRCoder;
using RestSharp;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text.RegularExpressions;

namespace EInvoiceBatchPrint.Utils
{
    public class VietQRGeneratorImpl
    {
        private static readonly string COM_DOMAIN = Utilities.GetConfigValue("VietQRClientId");
        private static readonly string VIETQR_API_KEY = Utilities.GetConfigValue("VietQRApiKey");
        private const string BANKINFO_CACHE_KEY = "BANKINFO_CACHE";
        private const string BANK_INFO_PATH = @"Files\vietqr_banks.json";
        private const string INDENTIFICATION_GUID = "A000000727";
        private const string SERVICE_CODE = "QRIBFTTA";
        private const string TRANSACTION_CURRENCY = "704";
        private const string COUNTRY_CODE = "VN";

        private const int BANKINFO_CACHE_EXPRIED_TIME = 12 * 60 * 60; //seconds
        private static readonly log4net.ILog _log = log4net.LogManager.GetLogger(typeof(VietQRGeneratorImpl));

        /// <summary>
        /// Holds at most the one bank list under BANKINFO_CACHE_KEY, and only non-empty lists are
        /// added. Nothing in this class removes it, so a list loaded once is reused for the rest of
        /// the process.
        /// </summary>
        private static Dictionary<string, List<BankInfo>> _caching = new Dictionary<string, List<BankInfo>>();

        /// <summary>
        /// Needs the account number, name and bank code in _params. If any is missing, no bank
        /// payload is built, and the result holds only field 62 followed by the checksum field.
        /// </summary>
        public static string Generate(Dictionary<string, string> _params, string extra = null)
        {
            try
            {
                string accountNo = QRUtil.GetDicValue(_params, QRUtil.ACCOUNT_NO);
                string accountName = QRUtil.GetDicValue(_params, QRUtil.ACCOUNT_NAME);
                string bankCode = QRUtil.GetDicValue(_params, QRUtil.BANK_CODE);
                string amount = QRUtil.GetDicValue(_params, QRUtil.AMOUNT);

                string paymentCode = "";
                if (!string.IsNullOrEmpty(accountName) && !string.IsNullOrEmpty(accountNo) && !string.IsNullOrEmpty(bankCode))
                {
                    var bankAccCode = GetBankAccountCode(bankCode);
                    paymentCode = GetDefaultPaymentCodeInternal(accountNo, accountName, bankAccCode, amount);
                    // The local builder returns empty only when it throws, so the remote endpoint
                    // is reached only in that case.
                    if (string.IsNullOrEmpty(paymentCode)) //internal generate fail
                    {
                        paymentCode = GetDefaultPaymentCode(accountNo, accountName, bankAccCode, amount);
                    }
                }

                string purpose = "";

                // Each value is cut to 25 characters and then filtered, so no invoice value
                // exceeds 25 characters.
                string extraInfo  = GenExtraInfo(StandardizedInput(QRUtil.GetDicValue(_params, QRUtil.NO), 25, true), 
                    StandardizedInput(QRUtil.GetDicValue(_params, QRUtil.SHOP_CODE), 25, true), StandardizedInput(QRUtil.GetDicValue(_params, QRUtil.SELLER_CODE), 25, true),
                    StandardizedInput(QRUtil.GetDicValue(_params, QRUtil.PATTERN), 25, true), StandardizedInput(QRUtil.GetDicValue(_params, QRUtil.SERIAL), 25, true));
                // purpose is empty, so it adds nothing between field 62 and the checksum.
                return GenPaymentCode(paymentCode, new string[] { extraInfo, purpose});
            } catch (Exception ex)
            {
                _log.Error("Generate", ex);
            }
            return string.Empty;
        }

        /// <summary>
        /// Truncation runs before filtering, so a 30-character input with two rejected characters
        /// in its first 25 ends up 23 characters long. The regex keeps space and printable ASCII;
        /// the ",-." part is a range covering comma, hyphen and full stop. Null or empty input is
        /// returned unchanged.
        /// </summary>
        private static string StandardizedInput(string input, int maxLength = 25, bool isAns = true)
        {
            if (!string.IsNullOrEmpty(input))
            {
                if (input.Length > maxLength)
                {
                    input = input.Substring(0, maxLength);
                }
                if (isAns)
                {
                    input = Regex.Replace(input, @"[^ !""#$%&'()*+,-.\/0-9:;<=>?@A-Z[\]^_`a-z{|}~]", "");
                }
            }
            return input;
        }
        /// <summary>
        /// Returns the Bin of the first bank whose Code equals bankCode exactly (case-sensitive),
        /// or null when none matches. Only a null or empty file list falls through to the remote
        /// list; an exception from either load propagates to the caller.
        /// </summary>
        private static string GetBankAccountCode(string bankCode)
        {
            List<BankInfo> bankInfos = null;
            if (_caching.ContainsKey(BANKINFO_CACHE_KEY))
                bankInfos = _caching[BANKINFO_CACHE_KEY];
            if (bankInfos == null)
            {
                bankInfos = GetBankInfoInternal();
                if (bankInfos != null && bankInfos.Count > 0)
                {
                    _caching.Add(BANKINFO_CACHE_KEY, bankInfos);
                }
                else
                {
                    bankInfos = GetBankInfo();
                    if (bankInfos != null && bankInfos.Count > 0)
                    {
                        _caching.Add(BANKINFO_CACHE_KEY, bankInfos);
                    }
                }
            }
            var bankInfo = bankInfos?.FirstOrDefault(m => m.Code == bankCode);
            // A null BIN makes the local builder leave out sub-field 00 of field 38, since
            // GenSubCode drops empty values.
            if (bankInfo == null) return null;
            return bankInfo.Bin;
        }
        /// <summary>
        /// BANK_INFO_PATH is relative, so it resolves against the process's current directory. A
        /// missing file or a null data array throws.
        /// </summary>
        public static List<BankInfo> GetBankInfoInternal()
        {
            string json = System.IO.File.ReadAllText(BANK_INFO_PATH);
            var vietQRResponse = JsonConvert.DeserializeObject<VietQRBankInfoResponse>(json);
            return vietQRResponse.Data.ToList();
        }
        /// <summary>
        /// For pattern AB, serial C and invNo 12, the value "HD ABC.12" has length 9, giving
        /// "0809HD ABC.12" (13 characters), which becomes 6213 followed by it. Even with all inputs
        /// empty the value is "HD .", so field 62 is always produced.
        /// </summary>
        private static string GenExtraInfo(string invNo, string shopCode, string sellerCode, string pattern, string serial)
        {
            string extra = "";
            extra += GenSubCode("08", $"HD {pattern}{serial}.{invNo}");
            return GenSubCode("62", extra);
        }
        /// <summary>
        /// Encodes one tag-length-value field: GenSubCode("58", "VN") gives 5802VN. An empty or
        /// null value yields an empty string, so the field is left out. D2 only sets a minimum of
        /// two digits, so a value of 100 or more characters gets a three-digit length.
        /// </summary>
        public static string GenSubCode(string subId, string value)
        {
            string subCode = string.Empty;
            if (!string.IsNullOrEmpty(value))
            {
                subCode += subId;
                subCode += value.Length.ToString("D2");
                subCode += value;
            }
            return subCode;
        }
        /// <summary>
        /// Error correction level H is the highest QR level, which makes the image larger but more
        /// tolerant of damage. The string holds only the base64 JPEG bytes, with no data URI
        /// prefix.
        /// </summary>
        public static string GenBase64QrCodeImage(string code)
        {
            string base64 = "";
            using (QRCoder.QRCodeGenerator qrGenerator = new QRCoder.QRCodeGenerator())
            using (QRCoder.QRCodeData qrCodeData = qrGenerator.CreateQrCode(code, QRCoder.QRCodeGenerator.ECCLevel.H))
            using (QRCoder.QRCode qrCode = new QRCoder.QRCode(qrCodeData))
            // 20 pixels per module; the bitmap is disposed after encoding.
            using (var cropedBmp = qrCode.GetGraphic(20))
            using (MemoryStream ms = new MemoryStream())
            {
                cropedBmp.Save(ms, System.Drawing.Imaging.ImageFormat.Jpeg);
                base64 = Convert.ToBase64String(ms.ToArray());
            }
            return base64;
        }
        /// <summary>
        /// Drops the last 8 characters of src; for a payload ending in the 63 field with a
        /// four-character checksum, that removes exactly the old checksum field. A src shorter than
        /// 8 characters contributes nothing. Each addInfo string is then appended in order,
        /// followed by 6304 and a CRC computed over everything before it, 6304 included.
        /// </summary>
        public static string GenPaymentCode(string src, params string[] addInfo)
        {
            string result = "";
            if (!string.IsNullOrEmpty(src) && src.Length >= 8)
            {
                result = src.Substring(0, src.Length - 8);
            }
            foreach (var item in addInfo)
            {
                result += item;
            }
            result += "6304";
            result += QRUtil.Crc16Ccitt(result);
            return result;
        }
        /// <summary>
        /// Posts the account details as JSON to the configured generate endpoint; the anonymous
        /// object's property names become the JSON keys. Returns empty on a non-200 status, on a
        /// response code other than 00, or on any exception, logging each case.
        /// </summary>
        public static string GetDefaultPaymentCode(string accountNo, string accountName, string acqId, string amount)
        {
            try
            {
                // These ServicePointManager settings are process-wide, so they also apply to every
                // later HTTP call in the application.
                System.Net.ServicePointManager.Expect100Continue = true;
                System.Net.ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12;
                string vietQRData = "";
                //set url
                RestClient client = new RestClient(Utilities.GetConfigValue("VietQRGenerateUrl"));
                // RestSharp's Timeout is in milliseconds, so the request gives up after 30
                // seconds.
                client.Timeout = 30000;

                //init request
                RestRequest request = new RestRequest(Method.POST);
                request.AddHeader("x-client-id", COM_DOMAIN);
                request.AddHeader("x-api-key", VIETQR_API_KEY);
                request.AddHeader("Content-Type", "application/json");

                //add body
                var payload = new { accountNo, accountName, acqId, amount, format = "text" };
                string jsonBody = JsonConvert.SerializeObject(payload);
                request.AddParameter("application/json", jsonBody, ParameterType.RequestBody);
                IRestResponse response = client.Execute(request);
                if (response.StatusCode == System.Net.HttpStatusCode.OK)
                {
                    var vietQRResponse = JsonConvert.DeserializeObject<VietQRResponse>(response.Content);
                    // Code 00 marks success, and Data is read only in that case.
                    if (vietQRResponse.Code == "00")
                    {
                        vietQRData = vietQRResponse.Data.QrCode;
                    }
                    else
                    {
                        _log.Info(vietQRResponse.Desc);
                    }
                }
                else
                {
                    _log.Info("Can't connect to VietQR");
                }                
                return vietQRData;
            }
            catch (Exception ex)
            {
                _log.Error("GetDefaultPaymentCode", ex);
            }
            return string.Empty;
        }
        public static string GetDefaultPaymentCodeInternal(string accountNo, string accountName, string acqId, string amount)
        {
            try
            {
                // Fields are joined in ascending tag order 00, 01, 38, 53, 54, 58 and finally 63.
                string paymentCode = GenSubCode("00", "01"); //payload version 
                string inmethod = GenSubCode("01", "12"); // static 

                string identification = GenSubCode("00", INDENTIFICATION_GUID);
                // For acqId 123456 and accountNo 789 this gives 0006123456 and 0103789, which
                // field 01 wraps as 0117 followed by their 17 characters.
                string bankCode = GenSubCode("00", acqId);
                string bankAccNo = GenSubCode("01", accountNo);
                string merchantInfo = GenSubCode("01", bankCode + bankAccNo);
                string merchantService = GenSubCode("02", SERVICE_CODE);
                string merchantData = GenSubCode("38", identification + merchantInfo + merchantService);
                string transCurrency = GenSubCode("53", TRANSACTION_CURRENCY);
                // An empty amount makes GenSubCode return an empty string, so field 54 is left
                // out.
                string transAmount = GenSubCode("54", amount);
                string countryCode = GenSubCode("58", COUNTRY_CODE);
                // The CRC covers all preceding fields plus the literal 6304, which is the tag and
                // length of the CRC field itself. GenPaymentCode later recomputes it the same way.
                string crc = GenSubCode("63", QRUtil.Crc16Ccitt(paymentCode + inmethod + merchantData + transCurrency + transAmount + countryCode + "6304"));
                paymentCode = paymentCode + inmethod + merchantData + transCurrency + transAmount + countryCode + crc;
                return paymentCode;
            }
            catch (Exception ex)
            {
                _log.Error("Error get paymentCode internal: ", ex);
            }
            return string.Empty;
        }
        /// <summary>
        /// Unlike GetDefaultPaymentCode, this has no try/catch, and it sends no headers. A non-200
        /// status or a response code other than 00 throws, carrying the service's Desc as the
        /// message where one is given. The exception travels through GetBankAccountCode into
        /// Generate's catch.
        /// </summary>
        public static List<BankInfo> GetBankInfo()
        {
            System.Net.ServicePointManager.Expect100Continue = true;
            System.Net.ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12;
            List<BankInfo> bankInfos = new List<BankInfo>();

            RestClient client = new RestClient(Utilities.GetConfigValue("VietQRBanksUrl"));
            client.Timeout = 30000;

            RestRequest request = new RestRequest(Method.GET);
            IRestResponse response = client.Execute(request);
            if (response.StatusCode == System.Net.HttpStatusCode.OK)
            {
                var vietQRResponse = JsonConvert.DeserializeObject<VietQRBankInfoResponse>(response.Content);
                if (vietQRResponse.Code == "00")
                {
                    bankInfos = vietQRResponse.Data.ToList();
                } else
                {
                    throw new Exception(vietQRResponse.Desc);
                }
            } else
            {
                throw new Exception("Can't connect to VietQR");
            }
            return bankInfos;
        }
    }    
    /// <summary>
    /// Shape of the generate endpoint's JSON reply. Newtonsoft matches the code, desc and data keys
    /// to these properties case-insensitively by default.
    /// </summary>
    public class VietQRResponse
    {
        public string Code { get; set; }
        public string Desc { get; set; }
        public VietQRData Data { get; set; }
    }
    /// <summary>
    /// Only QrCode is read; QrDataURL is typed object, so any JSON value deserializes into it.
    /// </summary>
    public class VietQRData
    {
        public object QrDataURL { get; set; }
        public string QrCode { get; set; }
    }
    /// <summary>
    /// One bank entry: GetBankAccountCode matches Code against the caller's bank code and passes
    /// Bin on as the acquirer id. The JsonProperty attributes map the isTransfer and short_name
    /// keys.
    /// </summary>
    public class BankInfo
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public string Code { get; set; }
        public string Bin { get; set; }
        [JsonProperty("isTransfer")]
        public int IsTransfer { get; set; }
        [JsonProperty("short_name")]
        public string ShortName { get; set; }
        public string Logo { get; set; }
        public int Vietqr { get; set; }
    }
    /// <summary>
    /// Used both for the local bank file and for the remote bank list, so the file needs a data
    /// array in this layout. For the file, Code is never checked.
    /// </summary>
    public class VietQRBankInfoResponse
    {
        public string Code { get; set; }
        public string Desc { get; set; }
        public BankInfo[] Data { get; set; }        
    }
}
