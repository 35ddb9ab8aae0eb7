/*
 * Declares an empty class with no fields, properties or methods.
 */
namespace EInvoiceBatchPrint.Utils
{
    public class PurchaseInvHelper
    {
       
    }
}
