/*
 * Carries one batch print result as a serializable list of bytes.
 */
using System;
using System.Collections.Generic;

namespace EInvoiceBatchPrint.DTO
{
    [Serializable]
    public class BatchPrintByteDTO
    {
        public List<byte> Data { get; set; }
    }
}
