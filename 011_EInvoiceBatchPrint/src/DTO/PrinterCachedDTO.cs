/*
 * Serializable printer and conversion settings: paper size, orientation, two status codes, two
 * conversion flags and the convertBy name.
 */
using System;

namespace EInvoiceBatchPrint.DTO
{
    [Serializable]
    public class PrinterCachedDTO
    {
        public string paperSize { get; set; }
        public string orientation { get; set; }
        public int conversionStatus { get; set; }
        public int publishStatus { get; set; }
        public bool conversionStore { get; set; }
        public bool addLookupCode { get; set; }
        public string convertBy { get; set; }
    }
}
