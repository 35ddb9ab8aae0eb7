namespace EInvoiceBatchPrint.Utils
{
    /// <summary>
    /// The tabs of the batch window; PrintingInfo.tabSelected holds the one in use.
    /// </summary>
    public static class TabDefinition
    {
        public const string Tab_PurchaseInv = "PurchaseInv";
    }
}
