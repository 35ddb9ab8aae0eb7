namespace EInvoiceBatchPrint.DTO
{
    /// <summary>
    /// One invoice waiting for its PDF: the paginated HTML and the values its file is named by.
    /// </summary>
    public class QueueItem
    {
        public string html { get; set; }
        public string baseUrl { get; set; }
        public string invNo { get; set; }
        public string invId { get; set; }
        public string fileName { get; set; }
        /// <summary>
        /// The template sizes its rows itself, so the page is fitted to the content's height too.
        /// </summary>
        public bool autoRow { get; set; }
    }
}
