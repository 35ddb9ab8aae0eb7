/*
 * Checks the payment QR made from the invoice and the bank list. The rendered HTML holds an
 * embedded JPEG, and the code built from the same invoice values carries the account, amount,
 * country and invoice reference as tag-length-value fields, ending in a CRC over the rest.
 */
using EInvoiceBatchPrint.Utils;
using System;
using System.Linq;
using Xunit;

namespace EInvoiceBatchPrint.Tests
{
    public class VietQRTests
    {
        [Fact]
        public void InvoiceCarriesTheVietQRPaymentCodeFromTheBankList()
        {
            string html = Program.Render(Batches.Load("1C25TAA", true, false, false, "Files/Views/C78VAT.xslt")).Single().html;
            string code = VietQRGeneratorImpl.Generate(QrCodeUtils.CreateDicC78("1", "C25TAA", "0100109106", "21", "710000", "2025-03-10T10:00:00",
                "0011004123456", "Vietcombank", "VCB"));

            Assert.Contains("data:image/jpeg;base64,", html);
            Assert.StartsWith("000201010212", code);
            Assert.Contains("0006970436011300110041234560208QRIBFTTA", code);
            Assert.Contains("5303704540671000058" + "02VN", code);
            Assert.Contains("0813HD 1C25TAA.21", code);
            Assert.EndsWith("6304" + QRUtil.Crc16Ccitt(code.Substring(0, code.Length - 4)), code);
            byte[] image = Convert.FromBase64String(VietQRGeneratorImpl.GenBase64QrCodeImage(code));
            // FF D8 is the JPEG start-of-image marker.
            Assert.Equal(new byte[] { 0xFF, 0xD8 }, image.Take(2));
        }
    }
}
