/*
 * Builds PDF dictionary objects whose entries are refreshed just before they are written.
 * RepeatingCanvasEvent keeps a page collection and a handler. It registers itself with the handler
 * when constructed and rebuilds its content list and count from the pages at each write.
 * TextAnnotation stores a hidden flag and an icon kind and adds both as entries when written.
 * TextItemCollection seeds itself with default text items, adding each one only if an equal string
 * is not already present.
 */
namespace LanriVia
{
    using System;
    using System.Drawing;

    using DradaVexPdf;

    internal class RepeatingCanvasEvent : PdfDictionary
    {
        private PageCollection pages;
        private RepeatingCanvasHandler handler;

        /// <summary>
        /// Rebuilt from pages on every read, so each caller gets a new list that reflects the
        /// current pages rather than a cached one.
        /// </summary>
        public ElementList Content
        {
            get
            {
                return BuildContent(pages);
            }
        }

        public int ItemCount
        {
            get
            {
                return pages.Count;
            }
        }

        public RepeatingCanvasEvent(PageCollection A_0, RepeatingCanvasHandler A_1)
        {
            // Both fields are assigned before Initialize because Initialize reads handler to
            // register this object.
            pages = A_0;
            handler = A_1;
            Initialize();
        }

        public RepeatingCanvasEvent(PdfDictionary A_0, PageCollection A_1, RepeatingCanvasHandler A_2) : base(A_0)
        {
            pages = A_1;
            handler = A_2;
            Initialize();
        }

        public override void WriteObject(FilteredStreamWriter A_0)
        {
            if (A_0 == null)
            {
                throw new System.Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("", 12));
            }
            // Entries are refreshed immediately before base.WriteObject, so the output reflects
            // the pages at write time rather than at construction; a null writer throws before
            // anything is written.
            UpdateEntries();
            base.WriteObject(A_0);
        }

        private ElementList BuildContent(PageCollection A_0)
        {
            if (A_0 == null)
            {
                throw new System.Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("", 2));
            }
            ElementList list = new ElementList();
            // An empty collection yields an empty list; a null collection has already thrown
            // above.
            for (int i = 0, count = A_0.Count; i < count; i++)
            {
                // The page is cast with as, so a page that is not a RepeatingCanvas5 is wrapped as
                // null instead of causing a cast exception.
                list.Add(new ContentElement(A_0.GetPageAt(i) as RepeatingCanvas5));
            }
            return list;
        }

        private void Initialize()
        {
            // AttachTo ignores a null handler, so construction without a handler still succeeds.
            AttachTo(handler);
            // The text element is created and added only when jt returns false for this key.
            if (!jt(RepeatingCanvasInPdfPageEventParams.DecodeString("", 19)))
            {
                TextElement element = jy(RepeatingCanvasInPdfPageEventParams.DecodeString("", 19));
                Add(RepeatingCanvasInPdfPageEventParams.DecodeString("", 19), element);
            }
        }

        private void UpdateEntries()
        {
            jp(RepeatingCanvasInPdfPageEventParams.DecodeString("", 3), Content);
            // The count comes from pages.Count, so a collection of three pages gives an
            // IntegerElement holding 3.
            IntegerElement count = new IntegerElement(ItemCount);
            jp(RepeatingCanvasInPdfPageEventParams.DecodeString("", 3), count);
        }

        internal void AttachTo(RepeatingCanvasHandler A_0)
        {
            if (A_0 != null)
            {
                // The handler is given a ContentElement that wraps this object, stored under a
                // fixed key through the handler's jp.
                ContentElement reference = new ContentElement(this);
                A_0.jp(RepeatingCanvasInPdfPageEventParams.DecodeString("", 15), reference);
            }
        }
    }

    internal class TextAnnotation : RepeatingCanvas3, IAnnotation, IDrawable
    {
        private bool isHidden;
        private NoteIconKind icon;

        public override ElementKind GetDefaultKind()
        {
            return ElementKind.Text;
        }

        public bool IsHidden
        {
            get
            {
                return isHidden;
            }
            set
            {
                // The field is assigned only when the value differs; the setter does no other
                // work.
                if (isHidden != value)
                {
                    isHidden = value;
                }
            }
        }

        public NoteIconKind Icon
        {
            get
            {
                return icon;
            }
            set
            {
                if (icon != value)
                {
                    icon = value;
                }
            }
        }

        public TextAnnotation(RectangleF A_0, AnnotationParent A_1, string A_2) : base(A_1, A_0, A_2)
        {
            // Initialize sets the icon to Note, so an annotation that is written without setting
            // Icon uses that kind.
            Initialize();
        }

        public override void WriteObject(FilteredStreamWriter A_0)
        {
            if (A_0 == null)
            {
                throw new System.Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("", 10));
            }
            UpdateEntries();
            base.WriteObject(A_0);
        }

        private void Initialize()
        {
            icon = NoteIconKind.Note;
        }

        private void UpdateEntries()
        {
            RepeatingCanvas hidden = new RepeatingCanvas(IsHidden);
            Add(RepeatingCanvasInPdfPageEventParams.DecodeString("", 1), hidden);
            NoteIconKind kind = Icon;
            // The enum member name is written as text, so NoteIconKind.Note becomes "Note".
            TextElement iconName = new TextElement(kind.ToString());
            Add(RepeatingCanvasInPdfPageEventParams.DecodeString("", 1), iconName);
        }
    }

    internal class TextItemCollection : ElementList
    {
        public void AddPendingText()
        {
            // Each of these three public methods checks ContainsItem first, so calling one
            // repeatedly never adds a second equal item.
            if (!ContainsItem(RepeatingCanvasInPdfPageEventParams.DecodeString("", 3)))
            {
                AddItem(RepeatingCanvasInPdfPageEventParams.DecodeString("", 3));
            }
        }

        public void AddNamedItems()
        {
            if (!ContainsItem(RepeatingCanvasInPdfPageEventParams.DecodeString("", 3)))
            {
                AddItem(RepeatingCanvasInPdfPageEventParams.DecodeString("", 3));
            }
        }

        public void Populate()
        {
            if (!ContainsItem(RepeatingCanvasInPdfPageEventParams.DecodeString("", 3)))
            {
                AddItem(RepeatingCanvasInPdfPageEventParams.DecodeString("", 3));
            }
        }

        public TextItemCollection()
        {
            // Only the parameterless constructor seeds defaults; the constructor taking an
            // ElementList does not.
            AddDefaults();
        }

        internal TextItemCollection(ElementList A_0) : base(A_0)
        {
        }

        private void AddItem(string A_0)
        {
            if (A_0 == null)
            {
                // Null text throws before any element is created or added.
                throw new System.Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("", 17));
            }
            TextElement element = new TextElement(A_0);
            base.Add(element);
        }

        private bool ContainsItem(string A_0)
        {
            if (A_0 == null)
            {
                throw new System.Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("", 5));
            }
            // The scan is linear. Items that are not TextElement are skipped, and matching uses
            // string ==, an ordinal, case-sensitive comparison against the result of ᜄ().
            for (int i = 0, count = Count; i < count; i++)
            {
                TextElement item = ElementAt(i) as TextElement;
                if (item != null && item.ᜄ() == A_0)
                {
                    return true;
                }
            }
            return false;
        }

        private void AddDefaults()
        {
            // The three calls run in this order, and each adds its item only if it is absent at
            // that point.
            AddPendingText();
            AddNamedItems();
            Populate();
        }
    }
}
