// Stand-in for AutoUpdater.NET's UpdateInfoEventArgs: the item of an update feed that
// EInvoiceBatchPrint.DTO.UpdateInfo deserializes; no member of it is read.
namespace AutoUpdaterDotNET
{
    public class UpdateInfoEventArgs
    {
    }
}
