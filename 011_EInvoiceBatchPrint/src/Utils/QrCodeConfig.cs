/*
 * Holds the QR rendering settings read by QrCodeUtils.GetBase64: pixels per module (default 2) and
 * error-correction level (default Q). The two-argument constructor replaces both.
 */
using QRCoder;

namespace EInvoiceBatchPrint.Utils
{
    /// <summary>
    /// QrCodeConfig
    /// </summary>
    public class QrCodeConfig
    {
        public int PixelPerMode { get; set; } = 2;
        public QRCodeGenerator.ECCLevel ECC { get; set; } = QRCodeGenerator.ECCLevel.Q;

        public QrCodeConfig()
        {
        }
        public QrCodeConfig(int pixelPerMode, QRCodeGenerator.ECCLevel ecc)
        {
            PixelPerMode = pixelPerMode;
            ECC = ecc;
        }
    }
}
