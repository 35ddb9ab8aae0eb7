namespace EInvoiceBatchPrint.Utils
{
    public static class Constants
    {
        /// <summary>
        /// Serial number of the DradaVexPdf licence; a placeholder until a licensed one is set.
        /// </summary>
        public const string DradaVex_KEY = "YOUR_SERIAL_NUMBER";

        /// <summary>
        /// Folder under the program's folder that collects the PDF of each invoice of a batch.
        /// </summary>
        public const string TEMP_PDF_FILES_PATH = "TempPdfFiles";

        public static class PaperSize
        {
            public const string A4 = "A4";
        }
    }
}
