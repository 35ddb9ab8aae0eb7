/*
 * String constants naming invoice kinds; each value equals its constant's name, so the code and
 * its text never differ.
 */
namespace EInvoiceBatchPrint.Utils
{
    public class INV_TYPE
    {
        public const string VAT = "VAT";
        public const string SALE = "SALE";
        public const string SALE_PUBLIC_PROPERTY = "SALE_PUBLIC_PROPERTY";
        public const string SALE_NATIONAL_RESERVE = "SALE_NATIONAL_RESERVE";
        public const string OTHER = "OTHER";
        public const string OUTSTOCK = "OUTSTOCK";
    }
}
