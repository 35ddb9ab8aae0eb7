/*
 * Integer codes for kinds of invoice line; XmlHelperOutStock compares row Feature values against
 * GOODS_SERVICES.
 */
namespace EInvoiceBatchPrint.DTO
{
    public class PROD_TYPE
    {
        public const int GOODS_SERVICES = 1;
        public const int SALE_OFF = 2;
        public const int DISCOUNT = 3;
        public const int NOTE_DESCRIPTION = 4;
        public const int SPECIAL = 5;
    }
}
