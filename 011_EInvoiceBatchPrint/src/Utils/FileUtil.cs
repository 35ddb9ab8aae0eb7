using System;
using System.IO;

namespace EInvoiceBatchPrint.Utils
{
    public static class FileUtil
    {
        /// <summary>
        /// Writes the PDF at a path relative to the program's folder, where the temp folder is made.
        /// </summary>
        public static void CreatePDFFile(string path, byte[] data)
        {
            File.WriteAllBytes(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, path), data);
        }
    }
}
