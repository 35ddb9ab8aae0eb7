/*
 * Renders text as a base64 QR image and builds token-to-value maps, with a CRC-16 helper.
 * GetBase64 encodes the text with QRCoder at the error-correction level from a QrCodeConfig and
 * draws it at that config's pixels per module. CreateDicC78, GetDicValue and Crc16Ccitt work like
 * QRUtil's same-named members. The difference is that this CreateDicC78 has no FKEY entry and
 * defaults the shop and seller codes to null.
 */
using System.Collections.Generic;
using System.Text;
using QRCoder;

namespace EInvoiceBatchPrint.Utils
{
    public class QrCodeUtils
    {
        public static string PORTALLINK = "$PORTALLINK";
        public static string COMNAME = "$COMNAME";
        public static string FKEY = "$FKEY";
        public static string PATTERN = "$PATTERN";
        public static string SERIAL = "$SERIAL";
        public static string COM_TAXCODE = "$COMTAXCODE";
        public static string CUS_TAXCODE = "$CUSTAXCODE";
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
        /// A null config means 2 pixels per module and level Q. A larger pixel count scales the
        /// image up without changing the encoded data.
        /// </summary>
        public static string GetBase64(string text , QrCodeConfig config = null)
        {
            config = config ??  new QrCodeConfig();
            var qrGenerator = new QRCodeGenerator();
            // Higher ECC levels add redundancy, so the same text needs a larger symbol at level H
            // than at L.
            var qrCodeData = qrGenerator.CreateQrCode( text , config.ECC);
            Base64QRCode qrCode = new Base64QRCode(qrCodeData);
            return qrCode.GetGraphic(config.PixelPerMode);
        }
      

        /// <summary>
        /// Eleven entries. When shopCode and sellerCode are omitted their keys are still added with
        /// null values, so GetDicValue returns null for them whether present or not.
        /// </summary>
        public static Dictionary<string, string> CreateDicC78(string pattern, string serial, string comTaxCode, string invNo, string amount, string arisingDate,string accountNo, string accountName, string bankCode, string shopCode = null, string sellerCode = null)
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
                {SELLER_CODE , sellerCode }
            };
        }

        public static string GetDicValue(IDictionary<string, string> _params, string key)
        {
            if (!_params.ContainsKey(key)) return null;
            return _params[key];
        }

        /// <summary>
        /// Same table build and byte loop as QRUtil.Crc16Ccitt, so both return identical strings
        /// for any input, e.g. "FFFF" for the empty string.
        /// </summary>
        public static string Crc16Ccitt(string s)
        {
            byte[] bytes = Encoding.ASCII.GetBytes(s);
            ushort[] table = new ushort[256];
            ushort poly = 4129;
            ushort temp, a;
            ushort crc = 0xFFFF;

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
                crc = (ushort)((crc << 8) ^ table[((crc >> 8) ^ (0xFF & bytes[i]))]);
            }

            return crc.ToString("X4");
        }

    }
}
