namespace EInvoiceBatchPrint.DTO
{
    /// <summary>
    /// Invoice kinds; the numbers match the stored invoice Type, which is cast straight to this enum.
    /// </summary>
    public enum InvoiceType
    {
        ForReplace = 1,
        ForAdjustAccrete = 2,
        ForAdjustReduce = 3,
        ForAdjustInfo = 4
    }
}
