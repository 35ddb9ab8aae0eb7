/*
 * Wraps a page dictionary as a read-only canvas, resolving each referenced value through the
 * PdfWriter it was built with. The constructor sets things up in a fixed order: owner, contents,
 * page box, body, orientation, children, then the list entry whose resolved items become the
 * repeating objects, and finally ContentSize. Reading or replacing the contents, or asking for a
 * renderer, queues the page or its contents stream on the writer. RenderChild uses the repeating
 * objects to decide which children to draw. Clone3 copies the page into a PageCanvasElement whose
 * data is the re-encoded bytes of every child stream joined in order.
 */
using System;
using System.Collections;
using System.Drawing;
using System.IO;

namespace LanriVia
{
    internal class PdfPageObject : RepeatingCanvas5
    {
        /// <summary>
        /// Resolves and queues every referenced value; the constructor throws when it is null, so
        /// the other members can use it.
        /// </summary>
        private PdfWriter _writer;

        /// <summary>
        /// Holds each item from the constructor's list entry, resolved and wrapped in a
        /// ContentElement; ShouldRender checks children against it.
        /// </summary>
        private ArrayList _repeatingObjects = new ArrayList();

        public PdfPageObject(PdfContext context, PdfWriter writer, PdfDictionary dictionary, int position)
            : base(context, dictionary)
        {
            if (writer == null)
                throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 17));

            IsPreview = true;
            _writer = writer;
            Owner = writer.WriteObjectCore(GetItem(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 17)), false, position);

            // InitializeContents reads through _writer, so it must run after _writer is assigned.
            InitializeContents();

            // The box is taken from the page itself first, then from the nearest ancestor through
            // FindInheritedValue.
            IPdfObject box = GetItem(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 17));
            if (box == null)
                box = FindInheritedValue(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 17));

            // A scalar is resolved through the writer so that what reaches GetRectangle can be the
            // list itself.
            if (box is ScalarElement)
                box = _writer.WriteObjectWithFlag(box, false);

            try
            {
                // A null box, a box that is not a list or one with fewer than four entries throws
                // inside GetRectangle, and the page falls back to A4.
                Body = new ElementBox(GetRectangle(box as ElementList));
            }
            catch
            {
                Body = new ElementBox(PageSizes.A4);
            }

            // GetOrientation reads BoxSize, so this runs after Body is set.
            Position2 = GetOrientation();
            SetChildren(writer.WriteObjectWithFlag(GetItem(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 17)), false) as ElementList);

            IPdfObject items = GetItem(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 17));
            // With no entry present, the page box is stored under this key; otherwise a single
            // resolved value is wrapped into a one-item list before it is stored.
            if (items == null)
            {
                SetItem(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 17), box);
            }
            else
            {
                IPdfObject resolvedItems = _writer.WriteObjectWithFlag(items, false);
                if (!(resolvedItems is ElementList))
                {
                    ElementList list = new ElementList();
                    list.Add(new ContentElement(resolvedItems));
                    resolvedItems = list;
                }

                SetItem(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 17), resolvedItems);

                try
                {
                    // An exception while resolving ends the loop, and the items added so far stay
                    // in _repeatingObjects.
                    foreach (IPdfObject item in resolvedItems as ElementList)
                    {
                        IPdfObject resolvedItem = _writer.WriteObject(item);
                        _repeatingObjects.Add(new ContentElement(resolvedItem));
                    }
                }
                catch
                { }
            }

            ContentSize = BoxSize();
        }

        public override ContentElement2 Contents()
        {
            // Registration runs on every read, so the writer and queue are set before the caller
            // gets the contents.
            RegisterContents();
            return base.Contents();
        }

        public override void SetContents(ContentElement2 contents)
        {
            base.SetContents(contents);
            RegisterContents();
        }

        public override RepeatingCanvas2 Header()
        {
            return null;
        }

        public override void SetHeader(RepeatingCanvas2 header)
        {
        }

        public override RepeatingCanvas2 Footer()
        {
            return null;
        }

        public override void SetFooter(RepeatingCanvas2 footer)
        {
        }

        public override RepeatingCanvas2 Background()
        {
            return null;
        }

        public override void SetBackground(RepeatingCanvas2 background)
        {
        }

        public override RepeatingCanvas2 Overlay()
        {
            return null;
        }

        public override void SetOverlay(RepeatingCanvas2 overlay)
        {
        }

        public override bool IsVisible()
        {
            return true;
        }

        public override void SetVisible(bool visible)
        {
        }

        public override bool HasTopBorder()
        {
            return true;
        }

        public override void SetTopBorder(bool value)
        {
        }

        public override bool HasBottomBorder()
        {
            return true;
        }

        public override void SetBottomBorder(bool value)
        {
        }

        public override bool IsFirstPageOnly()
        {
            return true;
        }

        public override void SetFirstPageOnly(bool value)
        {
        }

        /// <summary>
        /// The clone gets its own copy of the contents plus the page's children as one concatenated
        /// byte stream.
        /// </summary>
        public override ElementCloneResult Clone3()
        {
            PageCanvasElement clone = new PageCanvasElement(GetDocument(), BoxSize());
            clone.SetContents(Contents().Clone() as ContentElement2);

            ElementList children = CreateChildren();
            MemoryStream contentStream = new MemoryStream();
            foreach (IPdfObject child in children)
            {
                ContentBase childStream = _writer.WriteObject(child) as ContentBase;
                // Each child's filters are replaced by a single decoded filter name before its
                // encoded bytes are appended.
                childStream.RemoveFilters();
                childStream.AddFilter(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 16));
                byte[] childBytes = childStream.GetEncodedBytes();
                contentStream.Write(childBytes, 0, childBytes.Length);
            }

            byte[] content = contentStream.ToArray();
            clone.SetData(content);
            // A fresh GUID gives every clone distinct text.
            clone.SetText(Guid.NewGuid().ToString());
            return clone;
        }

        public override BezierDrawer Renderer()
        {
            // The page is queued on the writer each time a renderer is requested.
            _writer.QueueObject(this);
            return base.Renderer();
        }

        protected override void RenderChild(IPdfObject child, FilteredStreamWriter output)
        {
            if (!ShouldRender(child))
                return;

            base.RenderChild(child, output);
        }

        protected override void UpdateRenderer()
        {
        }

        /// <summary>
        /// Reads four numbers as two corners in any order, e.g. [612 792 0 0] gives x 0, y 0, width
        /// 612, height 792, the same as [0 0 612 792].
        /// </summary>
        private RectangleF GetRectangle(ElementList array)
        {
            object value;

            value = _writer.WriteObject(array.ElementAt(0));
            double left = ToNumber(value);
            value = _writer.WriteObject(array.ElementAt(1));
            double bottom = ToNumber(value);
            value = _writer.WriteObject(array.ElementAt(2));
            double right = ToNumber(value);
            value = _writer.WriteObject(array.ElementAt(3));
            double top = ToNumber(value);

            return new RectangleF(Math.Min((float)left, (float)right), Math.Min((float)bottom, (float)top),
                Math.Abs((float)(right - left)), Math.Abs((float)(top - bottom)));
        }

        private double ToNumber(object value)
        {
            return PdfUtilities.ToDouble(value);
        }

        private Alignment GetOrientation()
        {
            // A 612 by 792 box is Portrait; equal sides, e.g. 500 by 500, give Landscape.
            if (BoxSize().Height > BoxSize().Width)
                return Alignment.Portrait;

            return Alignment.Landscape;
        }

        private bool ShouldRender(IPdfObject child)
        {
            // Membership is checked on the child as passed, before a ContentElement is unwrapped
            // to its target.
            bool notRepeated = !_repeatingObjects.Contains(child);
            bool created = false;

            if (child is ContentElement)
                child = (child as ContentElement).GetTarget();

            // A reference is looked up or created for every child; a newly created one makes the
            // child render even when it repeats.
            _writer.GetOrCreateReference(child, out created);

            return notRepeated | created;
        }

        /// <summary>
        /// Starts at this page's parent, not the page itself, and returns the resolved value from
        /// the first ancestor holding the key, or null once an ancestor has no parent entry.
        /// </summary>
        private IPdfObject FindInheritedValue(string key)
        {
            PdfDictionary current = this;
            while (true)
            {
                IPdfObject parent = current.GetItem(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 9));
                if (parent == null)
                    return null;

                current = _writer.WriteObjectWithFlag(parent, false) as PdfDictionary;
                if (current.ContainsKey(key))
                    return _writer.WriteObject(current.GetItem(key));
            }
        }

        private void RegisterContents()
        {
            // The writer is attached to the current contents before anything is queued.
            if (_writer != null && base.Contents() != null)
                base.Contents().SetWriter(_writer);

            // When the contents entry is a scalar or a wrapped element, it is resolved and the
            // contents object is queued on its own; otherwise the whole page is queued.
            if (GetItem(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 6)) is ScalarElement
                || GetItem(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 6)) is ContentElement)
            {
                _writer.WriteObjectWithFlag(GetItem(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 6)), false);
                _writer.QueueObject(base.Contents());
                return;
            }

            _writer.QueueObject(this);
        }

        /// <summary>
        /// Uses the page's own contents dictionary, else an inherited one, else an empty
        /// ContentElement2, and stores it through base.SetContents, bypassing this class's
        /// RegisterContents.
        /// </summary>
        private void InitializeContents()
        {
            IPdfObject contentsValue = GetItem(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 14));
            PdfDictionary contentsDictionary = _writer.WriteObjectWithFlag(contentsValue, false) as PdfDictionary;
            ContentElement2 contents = null;

            if (contentsDictionary != null)
            {
                contents = new ContentElement2(contentsDictionary, _writer);
            }
            else
            {
                contentsValue = FindInheritedValue(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 14));
                if (contentsValue != null)
                {
                    contentsDictionary = _writer.WriteObjectWithFlag(contentsValue, false) as PdfDictionary;
                    contents = new ContentElement2(contentsDictionary, _writer);
                }
            }

            if (contents == null)
                contents = new ContentElement2();

            base.SetContents(contents);

            // A reference or wrapper value is linked to the new contents and stored wrapped in a
            // ContentElement, so the entry keeps that form; a direct value is replaced by the
            // contents object itself.
            if (contentsValue is ContentElement || contentsValue is ScalarElement)
            {
                _writer.LinkObjects(contentsDictionary, contents);
                SetEntry(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 14), new ContentElement(contents));
                return;
            }

            SetEntry(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 14), contents);
        }
    }
}
