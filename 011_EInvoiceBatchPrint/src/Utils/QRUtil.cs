/*
 * Builds maps from '$'-prefixed tokens to invoice strings and computes a CRC-16 checksum over a
 * string. CreateDic and CreateDicC78 pair the token constants with caller values. GetDicValue
 * reads one value back and gives null for a missing key. Crc16Ccitt returns a four-hex-digit check
 * value. No method writes any field, so calls don't affect each other.
 */
using QRCoder;
using RestSharp;
using System.Collections.Generic;
using System.Text;
using System.Text.Json;

namespace EInvoiceBatchPrint.Utils
{
    public class QRUtil
    {
        public static string DEFAULT_QRGENERATOR_SERVICE = "EInvoice.Core.QRPay.Service.Impl.DefaultQRGeneratorImpl";
        public static string VIETQR_QRGENERATOR_SERVICE = "EInvoice.Core.QRPay.Service.Impl.VietQRGeneratorImpl";
        public static string VNPAYQR_QRGENERATOR_SERVICE = "EInvoice.Core.QRPay.Service.Impl.VNPayQRGeneratorImpl";


        public static string QR_SERVICE_CONFIGKEY = "QRService";
        public static string QR_TEMPLATE_CONFIGKEY = "QRTemplate";
        /// <summary>
        /// Token keys for the dictionaries below. Each is a distinct string, so the collection
        /// initializers never add a key twice, which would throw.
        /// </summary>
        public static string PORTALLINK = "$PORTALLINK";
        public static string COMNAME = "$COMNAME";
        public static string FKEY = "$FKEY";
        public static string PATTERN = "$PATTERN";
        public static string SERIAL = "$SERIAL";
        public static string COM_TAXCODE = "$COMTAXCODE";
        public static string CUS_TAXCODE = "$CUSTAXCODE";
        public static string CUS_CODE = "$CUSCODE";
        public static string NO = "$NO";
        public static string AMOUNT = "$AMOUNT";
        public static string VAT_AMOUNT = "$VATAMOUNT";
        public static string ARISING_DATE = "$ARISINGDATE";
        public static string COM_ID = "$COMID";
        public static string ACCOUNT_NO = "$ACCOUNT_NO";
        public static string ACCOUNT_NAME = "$ACCOUNT_NAME";
        public static string BANK_CODE = "$BANK_CODE";
        public static string GUID = "$GUID";
        public static string SHOP_CODE = "$SHOPCODE";
        public static string SELLER_CODE = "$SELLERCODE";


        /// <summary>
        /// Returns a new dictionary of thirteen tokens on each call. Values are stored exactly as
        /// passed, nulls included, and no account, bank, shop, seller or GUID tokens are added.
        /// </summary>
        public static Dictionary<string,string> CreateDic(string portalllink , string comname , string fkey , string pattern , string serial , string comTaxCode , string cusTaxCode, string invNo , string amount , string vatAmount , string arisingDate , string comId , string cusCode)
        {
            return new Dictionary<string, string>()
            {
                {PORTALLINK , portalllink},
                {COMNAME , comname},
                {FKEY , fkey},
                {PATTERN , pattern},
                {SERIAL , serial},
                {COM_TAXCODE , comTaxCode},
                {CUS_TAXCODE , cusTaxCode},
                {NO , invNo},
                {AMOUNT , amount},
                {VAT_AMOUNT , vatAmount},
                {ARISING_DATE , arisingDate},
                {COM_ID , comId },
                {CUS_CODE , cusCode },
            };
        }

        /// <summary>
        /// Twelve entries. Unlike CreateDic, it has account number, account name, bank code, shop
        /// and seller codes. It leaves out portal link, company name, customer fields, VAT amount
        /// and company id.
        /// </summary>
        public static Dictionary<string, string> CreateDicC78(string pattern, string serial, string comTaxCode, string invNo, string amount, string arisingDate,string accountNo, string accountName, string bankCode, string shopCode, string sellerCode, string fKey)
        {
            return new Dictionary<string, string>()
            {

                {PATTERN , pattern},
                {SERIAL , serial},
                {COM_TAXCODE , comTaxCode},
                {NO , invNo},
                {AMOUNT , amount},
                {ARISING_DATE , arisingDate},
                {ACCOUNT_NO , accountNo },
                {ACCOUNT_NAME , accountName },
                {BANK_CODE , bankCode },
                {SHOP_CODE , shopCode },
                {SELLER_CODE , sellerCode },
                {FKEY , fKey }

            };
        }

        /// <summary>
        /// Returns null for an absent key, so a caller can't tell a missing token from one stored
        /// with a null value. A null dictionary throws on ContainsKey.
        /// </summary>
        public static string GetDicValue(IDictionary<string, string> _params, string key)
        {
            if (!_params.ContainsKey(key)) return null;
            return _params[key];
        }

        /// <summary>
        /// CRC-16 with polynomial 4129 (0x1021) and initial value 0xFFFF, processed most
        /// significant bit first with no final XOR. The 256-entry lookup table is rebuilt on every
        /// call.
        /// </summary>
        public static string Crc16Ccitt(string s)
        {
            // Characters outside ASCII encode as '?' (0x3F), so different non-ASCII strings can
            // give the same checksum.
            byte[] bytes = Encoding.ASCII.GetBytes(s);
            ushort[] table = new ushort[256];
            ushort poly = 4129;
            ushort temp, a;
            ushort crc = 0xFFFF;

            // table[i] is the CRC of byte i alone, starting from zero: i is moved to the top of a
            // 16-bit word and run through eight feedback steps. For i = 1, seven plain shifts
            // bring the bit to 0x8000, and the eighth step yields 0x1021.
            for (int i = 0; i < table.Length; ++i)
            {
                temp = 0;
                a = (ushort)(i << 8);
                for (int j = 0; j < 8; ++j)
                {
                    if (((temp ^ a) & 0x8000) != 0)
                    {
                        temp = (ushort)((temp << 1) ^ poly);
                    }
                    else
                    {
                        temp <<= 1;
                    }
                    a <<= 1;
                }
                table[i] = temp;
            }
            for (int i = 0; i < bytes.Length; ++i)
            {
                // Each byte is XORed into crc's high byte to pick a table entry, which is XORed
                // with the low byte shifted up; the ushort cast drops bits above 16. For an empty
                // string the loop never runs and the result is "FFFF".
                crc = (ushort)((crc << 8) ^ table[(crc >> 8) ^ (0xFF & bytes[i])]);
            }

            return crc.ToString("X4");
        }

    }
}
