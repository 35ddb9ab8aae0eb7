using System;
using System.IO;

namespace EInvoiceBatchPrint.Utils
{
    public static class FileUtil
    {
        /// <summary>
        /// Writes the PDF at a path relative to the program's folder, joined the way the temp folder
        /// is.
        /// </summary>
        public static void CreatePDFFile(string path, byte[] data)
        {
            File.WriteAllBytes(AppDomain.CurrentDomain.BaseDirectory + path, data);
        }
    }
}
