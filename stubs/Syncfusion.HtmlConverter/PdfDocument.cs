// Stand-in for Syncfusion's PdfDocument: the converted PDF, written out by Save.
using System.IO;

namespace Syncfusion.Pdf
{
    public class PdfDocument
    {
        private readonly byte[] data;

        public PdfDocument(byte[] data)
        {
            this.data = data;
        }

        public void Save(Stream stream)
        {
            stream.Write(data, 0, data.Length);
        }

        // Holds no native resource: the converted PDF is a managed array.
        public void Close(bool completely)
        {
        }
    }
}
