using DradaVexPdf;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.IO;

namespace LanriVia
{
    class DocumentContextHolder
    {
        // private members
        PdfContext document;   // the document

        #region Properties

        internal DocumentContextHolder(PdfContext document)
        {
            if (document == null)
                throw new DradaVexPdfException(PdfDocumentControl.DecryptString("DradaVexPdf.s!+)Kf'<&(1c3$7&0#+^lY", 7));

            this.document = document;
        }
        #endregion
    }

    class DocumentContextWrapper
    {
        // private members
        PdfContext document;   // the document

        #region Properties

        internal DocumentContextWrapper(PdfContext document)
        {
            if (document == null)
                throw new DradaVexPdfException(PdfDocumentControl.DecryptString("DradaVexPdf.s!+)Kf'<&(1c3$7&0#+^lY", 6));

            this.document = document;
        }

        #endregion
    }

    class PointPlacement
    {
        // private members
        ContentElement element;  // the parent element

        internal CellBounds Handle;    // created at initialization

        // constructors
        public PointPlacement(ContentElement tb, PointF p)
        {
            element = tb;
            try
            {
                this.Handle = tb.ᜏ().ni.ajb(tb.ᜅ, p);
            }
            catch { throw new DradaVexPdfException(string.Format(PdfDocumentControl.DecryptString("4&;)7(4%Gg;f*<&(1c3$7&(3Mg0,.*.(+a\rc3$7&(!(%$63%)+4von=-:,2s!+)6(67\a~~nB*!(!!dv~niare;nF+(m57+:57<!,8iv~nE  LqnB45lv~nE  Lqf F+(m57+:57<!,8iv~nE  LqnB45lv~nivreF'L?Nla~~n>LQF0Mgkg3&'60,Mg<;7&;A-^lY", 8)));
            }
        }
    }

    // represents a collection of fonts
    class ElementCollection : IEnumerable
    {
        // private members
        PdfContext document;    // the document

        #region Properties

        internal ElementCollection(PdfContext document)
        {
            this.document = document;
        }

        #endregion

        #region IEnumerable Members

        public IEnumerator GetEnumerator()
        {
            return new ElementEnumerator(this);
        }

        // The enumerator for the collection
        private class ElementEnumerator : IEnumerator
        {
            // private members
            ElementCollection collection;     // the enumerated collection
            IEnumerator inner;  // the enumerator of collection of fonts cached inside the document

            public ElementEnumerator(ElementCollection fc)
            {
                collection = fc;
                try
                {
                    inner = fc.document.ni.ajf().ᣈ();
                }
                catch
                {
                    throw new DradaVexPdfException(PdfDocumentControl.DecryptString("4&;)7(4%Mg<;7&;A-^lY", 6));
                }
            }

            public bool MoveNext()
            {
                try
                {
                    bool b = inner.MoveNext();

                    return b;
                }
                catch
                {
                    throw new DradaVexPdfException(PdfDocumentControl.DecryptString("4&;)7(4%Mg<;7&;A-Q4\"$A-^lY", 11));
                }
            }

            public void Reset()
            {
                try
                {
                    inner.Reset();
                }
                catch
                {
                    throw new DradaVexPdfException(PdfDocumentControl.DecryptString("4&;)7(4%Mg<;7&;A-Q4\"$A-K)5#57*<&(1\\?+)<3573?Ie^lY", 18));
                }
            }



            public object Current
            {
                get
                {
                    try
                    {
                        object fnt = DocumentHandle.Create((IFont)inner.Current);

                        return fnt;
                    }
                    catch
                    {
                        throw new DradaVexPdfException(PdfDocumentControl.DecryptString("4&;)7(4%Mg<;7&;A-3&74*+?Q4\"$A-^lY", 5));
                    }
                }
            }

            #endregion
        }

        // get a font object for a system font
        public DocumentHandle ResolveElement(Font f, bool embed_font)
        {
            try
            {
                IFont fontinfo = document.ni.ajf().ᢾ(f, embed_font);

                DocumentHandle font = DocumentHandle.Create(fontinfo);

                return font;
            }
            catch
            {
                throw new DradaVexPdfException(string.Format(PdfDocumentControl.DecryptString("4&;)7(4%Mg;-7%int(a'+0!Q4\"$A-$7*8#^lY", 1)));
            }
        }

        // get a font object for a standard font
        public DocumentHandle ResolveElement(FontKind fd)
        {
            try
            {
                IFont fontinfo = document.ni.ajf().ᢿ(PdfEnumConverter.ToStandardFont(fd));

                DocumentHandle font = DocumentHandle.Create(fontinfo);

                return font;
            }
            catch
            {
                throw new DradaVexPdfException(string.Format(PdfDocumentControl.DecryptString("4&;)7(4%Mg+-5$4 '-(8+/bmlA-(/5a$$3bvvbA-^lY", 16)));
            }
        }

    }
}
