using System.Security.Cryptography;

namespace LanriVia
{
    internal class Labels
    {
        public static LicenseValidator Create(string real_class)
        {
            int library_number = 12;

            return new LicenseValidator(real_class, DradaVexPdf.PdfDocumentControl.DecryptString("BCAMwHYXFJLb/f1mAOHGcrEpOOwFDmIs", library_number), Names,
                DradaVexPdf.PdfDocumentControl.DecryptString("h6KdS6dO2UOrFu26WgjwIRjUWygRZTQc", library_number), DradaVexPdf.PdfDocumentControl.DecryptString("CHNfiHLuelQ=", library_number));
        }

        public static string[] Names = new string[] { DradaVexPdf.PdfDocumentControl.DecryptString("MjJLVmz78kAIeLqxqiZr/1g0GEgH/wrRUEFmIXp1bw==", 13),
            DradaVexPdf.PdfDocumentControl.DecryptString("yChJN57IW3cxaJ6TFPcVN2j4BUq8J400aOzyhBW+omRiVvWYR7GHmzC4oMdiUsJWFtPQ57LfhJcptCFOcZwVXVLxAPdtY96o", 13), 
            DradaVexPdf.PdfDocumentControl.DecryptString("sFQyy+zE/EQRsVoAMFQf4i/XPupYXvKZAkZT6U0psTA=", 13),
            DradaVexPdf.PdfDocumentControl.DecryptString("Qg3US8AVhVIPa1H5StJFdBKN1Y2jzCJQYXxnncJ4R+45bNgDyciGcdpBN76vPloB", 13)};
    }
}
