namespace EInvoiceBatchPrint.DTO
{
    /// <summary>
    /// Print settings of the running batch, set once before the invoices are rendered and read by
    /// the XML builders and the PDF conversion.
    /// </summary>
    public static class PrintingInfo
    {
        public static bool addLookupCode;
        public static bool paperLandscape;
        public static string convertBy;
        public static string paperSize;
        public static string pattern;
        public static string protocol;
        public static string taxCode;
        public static string uriSurfix;
        /// <summary>
        /// 1 for published invoices, which are then named by number instead of id.
        /// </summary>
        public static int publishStatus;
        public static string tabSelected;
    }
}
