/*
 * Pairs a Playwright page with an id and a use counter, which the constructor starts at zero.
 */
using Microsoft.Playwright;

namespace EInvoiceBatchPrint.Models
{
    public class PageWrapper
    {
        public string PageId { get; set; }
        public IPage Page { get; set; }
        public int UseCount { get; set; }

        public PageWrapper(IPage page, string pageId)
        {
            Page = page;
            UseCount = 0;
            PageId = pageId;
        }
    }
}
