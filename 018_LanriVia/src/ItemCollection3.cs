using System.Collections;
using System.Reflection;

namespace LanriVia
{
    [DefaultMember("Item")]
    internal class ItemCollection3 : IEnumerable
    {
        private PdfContext context;

        internal ElementCollection elements;

        internal ItemCollection3(PdfContext context)
        {
            this.context = context;
            elements = context.Content.GetElements();
        }

        public IEnumerator GetEnumerator()
        {
            return new ItemCollection3.Enumerator(this);
        }

        public PdfContext Document
        {
            get { return context; }
        }

        private class Enumerator : IEnumerator
        {
            private ItemCollection3 collection;

            private IEnumerator inner;

            public Enumerator(ItemCollection3 collection)
            {
                int crypt_number = 16;
                this.collection = collection;
                try
                {
                    this.inner = collection.elements.GetEnumerator();
                }
                catch
                {
                    throw new DradaVexPdf.DradaVexPdfException(DradaVexPdf.PdfDocumentControl.DecryptString("", crypt_number));
                }
            }

            public bool MoveNext()
            {
                int crypt_number = 0;
                try
                {
                    return this.inner.MoveNext();
                }
                catch
                {
                    throw new DradaVexPdf.DradaVexPdfException(DradaVexPdf.PdfDocumentControl.DecryptString("", crypt_number));
                }
            }

            public void Reset()
            {
                int crypt_number = 7;
                try
                {
                    this.inner.Reset();
                }
                catch
                {
                    throw new DradaVexPdf.DradaVexPdfException(DradaVexPdf.PdfDocumentControl.DecryptString("", crypt_number));
                }
            }

            public object Current
            {
                get
                {
                    int crypt_number = 8;
                    try
                    {
                        return ProcessorContext.Create(collection.Document, (Owner)this.inner.Current);
                    }
                    catch
                    {
                        throw new DradaVexPdf.DradaVexPdfException(DradaVexPdf.PdfDocumentControl.DecryptString("", crypt_number));
                    }
                }
            }
        }
    }
}
