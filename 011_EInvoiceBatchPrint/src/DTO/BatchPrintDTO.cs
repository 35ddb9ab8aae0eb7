/*
 * Holds the invoices of one print batch as field dictionaries, alongside a list of HTML strings.
 */
using System;
using System.Collections.Generic;

namespace EInvoiceBatchPrint.DTO
{
    /// <summary>
    /// DTO cho Batch Print
    /// </summary>
    [Serializable]
    public class BatchPrintDTO
    {
        public List<Dictionary<string,object>> Invoices { get; set; }

        public List<string> InvoicesHtml { get; set; }
    }
}
