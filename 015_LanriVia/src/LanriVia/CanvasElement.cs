/*
 * Models a page element that is both a PDF dictionary and a form field. Its setters only hold
 * values in fields; the dictionary entries are written later, when the element is loaded.
 * AttachLayer adds a wrapper for the element to the parent's children and registers LoadElement as
 * a callback on a PdfContext, and DetachLayer undoes both. When the callback fires, LoadElement
 * fills in a missing type name, sizes the cursor child, lets the subclass draw, copies the
 * cursor's entries in and writes the element's own entries. It then registers the element with the
 * page builder if it is ready. The drawing helpers paint a background rectangle and a two-tone
 * frame, shrinking the rectangle as each edge pass is drawn.
 */
using System;
using System.Collections;
using System.Drawing;

namespace LanriVia
{
    // base class for the interactive elements placed on a page
    internal abstract class CanvasElement : PdfDictionary, NativeFormField
    {
        // the assigned name
        private string name;

        // the element type name
        private string typeName;

        /// <summary>
        /// Name object cached by GetHeaderKey from GetHeaderText and stored in the dictionary by
        /// the constructor.
        /// </summary>
        private TextElement headerKey;

        /// <summary>
        /// Supplies the fill color (Header), stroke color (Footer) and border kind (Parent) used by
        /// the drawing helpers; created lazily by GetCurrentState.
        /// </summary>
        private ElementBase state;

        // the visual state of the element
        private ElementFlags flags;

        // the drawing rectangle
        private RectangleF bounds;

        /// <summary>
        /// Required non-null by the constructor; AttachLayer and DetachLayer cast it to
        /// RepeatingCanvas5 to reach its children.
        /// </summary>
        private AnnotationParent parent;

        /// <summary>
        /// A null value is reported as an empty string by GetDescription.
        /// </summary>
        private string description;

        /// <summary>
        /// When true, IsReady returns true whatever ready holds.
        /// </summary>
        private bool prepared;

        /// <summary>
        /// Set only by MarkReady and never cleared in this class.
        /// </summary>
        private bool ready;

        /// <summary>
        /// Created on first access; AddActionEntry writes its action only when one is set.
        /// </summary>
        private ActionHolder pageState;

        /// <summary>
        /// String value that the NativeFormField GetValue and SetValue members read and write.
        /// </summary>
        private string content;

        /// <summary>
        /// Wrapper created once in AttachLayer and reused, so DetachLayer removes the same object
        /// that was added.
        /// </summary>
        private ContentElement reference;

        /// <summary>
        /// Cursor list; GetCursor treats the last item as the current cursor and creates the first
        /// one on demand.
        /// </summary>
        private ArrayList children = new ArrayList();

        /// <summary>
        /// GetCursor uses this as the cursor's source only when parent is null.
        /// </summary>
        protected PdfContext Renderer;

        protected PageBuilder Host;

        /// <summary>
        /// Order matters: Initialize calls the abstract GetHeaderText, so the subclass override
        /// runs before the subclass constructor body. Flags are reset to Default last, after the
        /// header entry has been written.
        /// </summary>
        public CanvasElement(AnnotationParent parent, RectangleF bounds)
        {
            if (parent == null)
            {
                throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 17));
            }
            SetBounds(bounds);
            this.parent = parent;
            Initialize();
            SetFlags(ElementFlags.Default);
        }

        /// <summary>
        /// Gives the text of the header name; it is read once, through GetHeaderKey, while the base
        /// constructor runs.
        /// </summary>
        protected internal abstract string GetHeaderText();

        /// <summary>
        /// LoadElement calls this after the cursor bounds are set and before any entries are built.
        /// </summary>
        protected abstract void DrawWith(PdfContext context);

        public bool IsVisible()
        {
            return (flags & ElementFlags.Visible) != 0;
        }

        public void SetVisible(bool value)
        {
            if (value)
            {
                flags |= ElementFlags.Visible;
                return;
            }
            flags &= ~ElementFlags.Visible;
        }

        public bool IsPrintable()
        {
            return (flags & ElementFlags.Printable) != 0;
        }

        public void SetPrintable(bool value)
        {
            if (value)
            {
                flags |= ElementFlags.Printable;
                return;
            }
            flags &= ~ElementFlags.Printable;
        }

        /// <summary>
        /// Reports the inverse of the Locked flag, so SetUnlocked(false) sets Locked and
        /// SetUnlocked(true) clears it.
        /// </summary>
        public bool IsUnlocked()
        {
            return (flags & ElementFlags.Locked) == 0;
        }

        public void SetUnlocked(bool value)
        {
            if (!value)
            {
                flags |= ElementFlags.Locked;
                return;
            }
            flags &= ~ElementFlags.Locked;
        }

        public string GetTypeName()
        {
            return typeName;
        }

        /// <summary>
        /// Rejects null with an exception. An equal value leaves the field as it is.
        /// </summary>
        public void SetTypeName(string value)
        {
            if (value == null)
            {
                throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 10));
            }
            if (typeName != value)
            {
                typeName = value;
            }
        }

        /// <summary>
        /// The first call creates a default state and keeps it, so later callers share and change
        /// the same object.
        /// </summary>
        public ElementBase GetCurrentState()
        {
            if (state == null)
            {
                state = ItemOptions.Create();
            }
            return state;
        }

        public void SetCurrentState(ElementBase value)
        {
            if (value == null)
            {
                throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 3));
            }
            if (state != value)
            {
                state = value;
            }
        }

        public string GetContent()
        {
            return content;
        }

        /// <summary>
        /// Accepts null; AddContentEntry then writes no content entry.
        /// </summary>
        public void SetContent(string value)
        {
            if (content != value)
            {
                content = value;
            }
        }

        /// <summary>
        /// Accepts only strings. Null throws Exception and any other type throws
        /// NotSupportedException.
        /// </summary>
        void NativeFormField.SetValue(object value)
        {
            if (value == null)
            {
                throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 12));
            }
            if (!(value is string))
            {
                throw new NotSupportedException(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 12));
            }
            SetContent(value as string);
        }

        object NativeFormField.GetValue()
        {
            return GetContent();
        }

        public string GetName()
        {
            return name;
        }

        /// <summary>
        /// Accepts null here, unlike the field-interface setter below, which throws on null.
        /// </summary>
        public void SetName(string value)
        {
            if (name != value)
            {
                name = value;
            }
        }

        object NativeFormField.GetFieldName()
        {
            return name;
        }

        /// <summary>
        /// Follows the same rules as SetValue: null throws Exception and any non-string throws
        /// NotSupportedException.
        /// </summary>
        void NativeFormField.SetFieldName(object value)
        {
            if (value == null)
            {
                throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 2));
            }
            if (!(value is string))
            {
                throw new NotSupportedException(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 2));
            }
            SetName(value as string);
        }

        public virtual RectangleF GetBounds()
        {
            return bounds;
        }

        public virtual void SetBounds(RectangleF value)
        {
            bounds = value;
        }

        /// <summary>
        /// Builds the name on the first call and caches it, so GetHeaderText is consulted only
        /// once.
        /// </summary>
        private TextElement GetHeaderKey()
        {
            if (TextElement.ValueEquals(headerKey, null))
            {
                headerKey = CreateName(GetHeaderText());
            }
            return headerKey;
        }

        protected ElementFlags GetFlags()
        {
            return flags;
        }

        protected void SetFlags(ElementFlags value)
        {
            flags = value;
        }

        /// <summary>
        /// Reads from the current cursor and creates one if the list is empty.
        /// </summary>
        public ActionSpec GetRenderInfo()
        {
            return GetCursor().Content;
        }

        public string GetDescription()
        {
            if (description == null)
            {
                return string.Empty;
            }
            return description;
        }

        public void SetDescription(string value)
        {
            description = value;
        }

        protected ArrayList GetChildren()
        {
            return children;
        }

        public AnnotationParent GetCanvas()
        {
            return parent;
        }

        /// <summary>
        /// Returns the last child. If there are none, it creates a RepeatingCanvas6 over the parent
        /// (or over Renderer when parent is null) with the current bounds, marks it as a Widget and
        /// stores it so later calls return the same object. Bounds are copied at creation, so a
        /// later SetBounds does not reach an existing cursor. The as cast yields null if the last
        /// child is of another type.
        /// </summary>
        internal RepeatingCanvas6 GetCursor()
        {
            object cursor;
            if (children.Count > 0)
            {
                cursor = children[children.Count - 1];
            }
            else
            {
                RepeatingCanvas6 created;
                if (parent != null)
                {
                    created = new RepeatingCanvas6(GetCanvas(), bounds);
                }
                else
                {
                    created = new RepeatingCanvas6(Renderer, bounds);
                }
                created.Flags = FieldSource.Widget;
                children.Add(created);
                cursor = created;
            }
            return cursor as RepeatingCanvas6;
        }

        /// <summary>
        /// prepared overrides ready; either one being true makes the element ready.
        /// </summary>
        public bool IsReady()
        {
            if (!prepared)
            {
                return ready;
            }
            return true;
        }

        public void SetPrepared(bool value)
        {
            prepared = value;
        }

        public ActionHolder GetPageState()
        {
            if (pageState == null)
            {
                pageState = new ActionHolder();
            }
            return pageState;
        }

        public void SetPageState(ActionHolder value)
        {
            if (pageState != value)
            {
                pageState = value;
            }
        }

        /// <summary>
        /// When not ready, the rectangle moves to the origin and keeps its size. For example,
        /// (10,20,100,30) becomes (0,0,100,30).
        /// </summary>
        protected virtual RectangleF NormalizeBounds(RectangleF rect)
        {
            if (!IsReady())
            {
                rect.Location = PointF.Empty;
            }
            return rect;
        }

        internal void MarkReady()
        {
            ready = true;
        }

        /// <summary>
        /// Removes the wrapper only if AttachLayer created one. The new delegate has the same
        /// target and method as the one added, so it compares equal to it.
        /// </summary>
        public virtual void DetachLayer(PdfContext context)
        {
            if (ContentElement.NotEquals(reference, null))
            {
                (parent as RepeatingCanvas5).Children().Remove(reference);
            }
            context.RemoveCallback(new ElementCallback(LoadElement));
        }

        /// <summary>
        /// The wrapper is created on the first attach and reused by later calls.
        /// </summary>
        public virtual void AttachLayer(PdfContext context)
        {
            if (ContentElement.ValueEquals(reference, null))
            {
                reference = new ContentElement(this);
            }
            (parent as RepeatingCanvas5).Children().Add(reference);
            context.AddCallback(new ElementCallback(LoadElement));
        }

        /// <summary>
        /// Writes the flags as they stand when this runs, so flag changes after BuildLayout are not
        /// written.
        /// </summary>
        protected void AddFlagsEntry()
        {
            IntegerElement value = new IntegerElement((long)flags);
            Add(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 15), value);
        }

        // draws a raised or sunken frame inside the rectangle
        protected void DrawFrame(BezierDrawer drawer, RenderContext context, ref RectangleF rect, bool pressed)
        {
            if (drawer == null)
            {
                throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 14));
            }
            if (context == null)
            {
                throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 14));
            }
            // With a 0.5 line width and each 0.5 inset moving an edge in by 0.25, every stroke
            // covers a half-unit band just inside the previous one.
            context.SetLineWidth(0.5f);
            // Each DrawEdges pass moves every side in by 0.5, so the two passes leave rect one
            // unit smaller on each side.
            if (pressed)
            {
                DrawEdges(drawer, context, ref rect, Color.DarkGray, Color.DimGray);
                DrawEdges(drawer, context, ref rect, Color.White, Color.Gray);
                return;
            }
            DrawEdges(drawer, context, ref rect, Color.Gray, Color.LightGray);
            DrawEdges(drawer, context, ref rect, Color.DimGray, Color.DarkGray);
        }

        protected void InsetBounds(ref RectangleF rect, float width)
        {
            // Moves the origin by half the width and shrinks the size by the full width, so each
            // side moves in by width/2. For example, width 1 turns (0,0,10,10) into (0.5,0.5,9,9).
            rect.X += width / 2f;
            rect.Y += width / 2f;
            rect.Height -= width;
            rect.Width -= width;
        }

        // draws the left and top edges in one color and the bottom and right edges in the other
        protected void DrawEdges(BezierDrawer drawer, RenderContext context, ref RectangleF rect, Color topLeftColor, Color bottomRightColor)
        {
            // The first inset keeps this pass's stroke inside the incoming rectangle; the inset at
            // the end steps inward for the next pass.
            InsetBounds(ref rect, 0.5f);
            // Both polylines start at (X, Y+Height). This one runs to (X,Y) and then to
            // (X+Width,Y), while the next one runs to (X+Width,Y+Height) and then to (X+Width,Y).
            PathSegment[] topLeft = new PathSegment[]
            {
                new PathSegment(rect.X, rect.Y),
                new PathSegment(rect.Width + rect.X, rect.Y)
            };
            PathSegment[] bottomRight = new PathSegment[]
            {
                new PathSegment(rect.Width + rect.X, rect.Height + rect.Y),
                new PathSegment(rect.Width + rect.X, rect.Y)
            };
            context.SetStrokeColor(PdfColor2.FromColor(topLeftColor));
            drawer.DrawLines(rect.X, rect.Height + rect.Y, topLeft, context);
            context.SetStrokeColor(PdfColor2.FromColor(bottomRightColor));
            drawer.DrawLines(rect.X, rect.Height + rect.Y, bottomRight, context);
            InsetBounds(ref rect, 0.5f);
        }

        protected void DrawContent(BezierDrawer drawer)
        {
            if (drawer == null)
            {
                throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 3));
            }
            // Uses a fresh Canvas context rather than one created by the drawer.
            RenderContext context = new Canvas();
            context.SetFillColor(GetCurrentState().Header);
            context.SetStrokeColor(GetCurrentState().Footer);
            context.SetDrawFlags(DrawFlags.FillStroke);
            context.SetLineWidth(1f);
            RectangleF rect = GetBounds();
            // With no border, stroking is switched off and the full rectangle is filled. Otherwise
            // the rectangle is inset by the 1-unit line width so the stroke stays inside the
            // bounds.
            if (GetCurrentState().Parent == BorderStyleKind.None)
            {
                context.SetStrokeColor(PdfColor2.Empty());
            }
            else
            {
                InsetBounds(ref rect, context.GetLineWidth());
            }
            PdfColor2 color = context.GetFillColor();
            // Nothing is drawn when both fill and stroke are empty.
            if (color.IsEmpty())
            {
                color = context.GetStrokeColor();
                if (color.IsEmpty())
                {
                    return;
                }
            }
            drawer.DrawRectangle(rect, context);
        }

        protected void DrawOutline(BezierDrawer drawer)
        {
            DrawElement(drawer, false);
        }

        protected void DrawElement(BezierDrawer drawer, bool pressed)
        {
            if (drawer == null)
            {
                throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 13));
            }
            RenderContext context = drawer.CreateContext();
            context.SetFillColor(GetCurrentState().Header);
            context.SetLineCap(LineCapKind.Square);
            context.SetDrawFlags(DrawFlags.FillStroke);
            RectangleF rect = GetBounds();
            PdfColor2 fillColor;
            // A pressed element with no fill color falls back to the system Control color, so it
            // always gets a background.
            if (pressed)
            {
                fillColor = context.GetFillColor();
                if (fillColor.IsEmpty())
                {
                    context.SetFillColor(PdfColor2.FromColor(SystemColors.Control));
                }
            }
            fillColor = context.GetFillColor();
            // The background is filled without a stroke, inset by 0.5 first. When nothing is
            // filled, the frame starts from the full bounds instead.
            if (!fillColor.IsEmpty())
            {
                context.SetStrokeColor(PdfColor2.Empty());
                InsetBounds(ref rect, 0.5f);
                drawer.DrawRectangle(rect, context);
            }
            // Clears the fill so that DrawFrame only strokes.
            context.SetFillColor(PdfColor2.Empty());
            DrawFrame(drawer, context, ref rect, pressed);
        }

        protected internal virtual void ApplyRenderer(PdfContext context)
        {
            // SetTypeName throws if the context returns null.
            SetTypeName(context.GetTypeName());
        }

        protected virtual void AddBoundsToCursor(RepeatingCanvas6 cursor)
        {
            RectangleF rect = GetBounds();
            // Moves each side in by 1.5; for example, (0,0,100,20) becomes (1.5,1.5,97,17).
            InsetBounds(ref rect, 3f);
            cursor.Bounds = rect;
        }

        /// <summary>
        /// Transforms and renders the cursor, then copies every cursor entry except one excluded
        /// key into this dictionary before attaching the cursor.
        /// </summary>
        protected virtual void BuildEntries()
        {
            RepeatingCanvas6 cursor = GetCursor();
            RectangleF rect = cursor.Bounds;
            cursor.Bounds = cursor.TransformBounds(rect);
            cursor.Render();
            foreach (ContentEntry entry in cursor)
            {
                if (entry.GetKey().GetText() != DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 2))
                {
                    Add(entry.GetKey(), entry.GetValue());
                }
            }
            cursor.Attach();
        }

        /// <summary>
        /// Each entry reflects the field values at load time, not at the time the setters ran.
        /// </summary>
        protected virtual void BuildLayout()
        {
            AddContentEntry();
            AddNameEntry();
            AddTypeNameEntry();
            AddFlagsEntry();
            AddDescriptionEntry();
            AddActionEntry();
        }

        private void AddActionEntry()
        {
            // Adds an entry only when an action is set; an action that is not a PdfElementBase is
            // added as null.
            if (GetPageState().GetAction() != null)
            {
                TextElement key = CreateName(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 17));
                object action = GetPageState().GetAction();
                Add(key, action as PdfElementBase);
            }
        }

        private void AddHeaderEntry()
        {
            TextElement key = CreateName(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 11));
            Add(key, GetHeaderKey());
        }

        private void AddTypeNameEntry()
        {
            if (typeName != null)
            {
                PdfString value = new PdfString(GetTypeName());
                Add(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 9), value);
            }
        }

        private void AddContentEntry()
        {
            if (GetContent() != null)
            {
                PdfString value = new PdfString(GetContent());
                Add(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 6), value);
            }
        }

        private void AddNameEntry()
        {
            if (name != null)
            {
                PdfString value = new PdfString(GetName());
                Add(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 9), value);
            }
        }

        private void AddDescriptionEntry()
        {
            // Always written, and empty when no description is set.
            Add(CreateName(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 4)), new PdfString(GetDescription()));
        }

        private void Initialize()
        {
            AddHeaderEntry();
        }

        /// <summary>
        /// Callback registered by AttachLayer. A type name set before the callback is kept.
        /// Registration with the page builder happens only if MarkReady or SetPrepared(true) ran
        /// before the callback fired.
        /// </summary>
        protected void LoadElement(object sender, ActionEventArgs args)
        {
            PdfContext context = args.GetAction().GetContext();
            if (GetTypeName() == null)
            {
                SetTypeName(context.GetTypeName());
            }
            AddBoundsToCursor(GetCursor());
            DrawWith(context);
            BuildEntries();
            BuildLayout();
            if (IsReady())
            {
                context.GetPageBuilder().Elements().Register(this);
            }
        }
    }
}
