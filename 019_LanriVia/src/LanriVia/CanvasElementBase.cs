using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;

namespace LanriVia
{
    internal abstract class CanvasElementBase : PdfDictionary, FormFieldImpl
    {
        private string titleText;
        private string fieldName;
        private TextValue titleKey;
        private ElementStyle style;
        private ElementFlags flags;
        private RectangleF bounds;
        private CanvasContext context;
        private string appearanceText;
        private bool absolute;
        private bool enabled;
        private CanvasHolder settings;
        private string labelText;
        private PageWrapper pageWrapper;
        protected ElementWalker canvas;
        protected ElementFactory element;

        private ArrayList children = new ArrayList();

        public CanvasElementBase(CanvasContext context, RectangleF bounds)
        {
            if (context == null)
                throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("ᜀ", 14));
            this.Bounds = bounds;
            this.context = context;
            this.InitializeType();
            this.Flags = ElementFlags.None;
        }

        protected internal abstract string GetTitle();

        protected abstract void Bind(ElementWalker walker);

        public bool IsVisible
        {
            get
            {
                return (this.flags & ElementFlags.Visible) != 0;
            }
            set
            {
                if (value == true)
                    this.flags |= ElementFlags.Visible;
                else
                    this.flags &= ~ElementFlags.Visible;
            }
        }

        public bool IsLocked
        {
            get
            {
                return (this.flags & ElementFlags.Locked) != 0;
            }
            set
            {
                if (value == true)
                    this.flags |= ElementFlags.Locked;
                else
                    this.flags &= ~ElementFlags.Locked;
            }
        }

        public bool IsPrintable
        {
            get
            {
                return (this.flags & ElementFlags.NoPrint) == 0;
            }
            set
            {
                if (value != true)
                    this.flags |= ElementFlags.NoPrint;
                else
                    this.flags &= ~ElementFlags.NoPrint;
            }
        }

        public string FieldName
        {
            get
            {
                return this.fieldName;
            }
            set
            {
                if (value == null)
                    throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("\uf7bf", 11));
                if (this.fieldName != value)
                {
                    this.fieldName = value;
                }
            }
        }

        public ElementStyle Style
        {
            get
            {
                if (this.style == null)
                {
                    this.style = StyleSet.Create();
                }
                return this.style;
            }
            set
            {
                if (value == null)
                    throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 5));
                if (object.ReferenceEquals(this.style, value) == false)
                {
                    this.style = value;
                }
            }
        }

        public string LabelText
        {
            get
            {
                return this.labelText;
            }
            set
            {
                if (this.labelText != value)
                {
                    this.labelText = value;
                }
            }
        }

        object FormFieldImpl.Value
        {
            get
            {
                return this.LabelText;
            }
            set
            {
                if (value == null)
                    throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 18));
                if ((value is string) == false)
                    throw new NotSupportedException(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 18));
                this.LabelText = value as string;
            }
        }

        public string TitleText
        {
            get
            {
                return this.titleText;
            }
            set
            {
                if (this.titleText != value)
                {
                    this.titleText = value;
                }
            }
        }

        object FormFieldImpl.DefaultValue
        {
            get
            {
                return this.titleText;
            }
            set
            {
                if (value == null)
                    throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 0));
                if ((value is string) == false)
                    throw new NotSupportedException(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 0));
                this.TitleText = value as string;
            }
        }

        public virtual RectangleF Bounds
        {
            get
            {
                return this.bounds;
            }
            set
            {
                this.bounds = value;
            }
        }

        private TextValue GetTitleKey()
        {
            if (TextValue.SameValue(this.titleKey, null))
            {
                this.titleKey = MakeKey(this.GetTitle());
            }
            return this.titleKey;
        }

        protected ElementFlags Flags
        {
            get
            {
                return this.flags;
            }
            set
            {
                this.flags = value;
            }
        }

        public IBoundsAccessor GetSettings()
        {
            return this.CreateLayout().Content();
        }

        public string AppearanceText
        {
            get
            {
                if (this.appearanceText == null)
                    return string.Empty;
                return this.appearanceText;
            }
            set
            {
                this.appearanceText = value;
            }
        }

        protected ArrayList GetChildren()
        {
            return this.children;
        }

        public CanvasContext Context
        {
            get
            {
                return this.context;
            }
        }

        internal RepeatingCanvas8 CreateLayout()
        {
            if (this.children.Count > 0)
            {
                return this.children[this.children.Count - 1] as RepeatingCanvas8;
            }
            RepeatingCanvas8 layout;
            if (this.context != null)
                layout = new RepeatingCanvas8(this.Context, this.bounds);
            else
                layout = new RepeatingCanvas8(this.canvas, this.bounds);
            layout.SetOptions(FieldFlags.Bordered);
            this.children.Add(layout);
            return layout;
        }

        public bool IsAbsolute
        {
            get
            {
                if (this.absolute)
                    return true;
                return this.enabled;
            }
            set
            {
                this.absolute = value;
            }
        }

        public CanvasHolder Settings
        {
            get
            {
                if (this.settings == null)
                {
                    this.settings = new CanvasHolder();
                }
                return this.settings;
            }
            set
            {
                if (object.ReferenceEquals(this.settings, value) == false)
                {
                    this.settings = value;
                }
            }
        }

        protected virtual RectangleF AdjustLocation(RectangleF bounds)
        {
            if (this.IsAbsolute == false)
            {
                bounds.Location = PointF.Empty;
            }
            return bounds;
        }

        internal void Enable()
        {
            this.enabled = true;
        }

        public virtual void AttachHandler(ElementWalker walker)
        {
            if (this.pageWrapper != null)
            {
                ((object)this.context as RepeatingCanvas6).GetElements().RemoveElement(this.pageWrapper);
            }
            walker.RemovePageEnd(new LinkCollection(this.OnPageEvent));
        }

        public virtual void DetachHandler(ElementWalker walker)
        {
            if (this.pageWrapper == null)
            {
                this.pageWrapper = new PageWrapper(this);
            }
            ((object)this.context as RepeatingCanvas6).GetElements().AddElement(this.pageWrapper);
            walker.AddPageEnd(new LinkCollection(this.OnPageEvent));
        }

        protected void AddFlagsElement()
        {
            LongItem item = new LongItem((long)this.flags);
            this.Add(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 12), item);
        }

        protected void DrawBorder(CanvasContent content, RenderContext renderContext, ref RectangleF rect, bool pressed)
        {
            if (content == null)
                throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 1));
            if (renderContext == null)
                throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 1));
            renderContext.SetZoom(0.5f);
            if (pressed)
            {
                this.DrawBevel(content, renderContext, ref rect, Color.DarkGray, Color.DimGray);
                this.DrawBevel(content, renderContext, ref rect, Color.White, Color.Gray);
            }
            else
            {
                this.DrawBevel(content, renderContext, ref rect, Color.Gray, Color.LightGray);
                this.DrawBevel(content, renderContext, ref rect, Color.DimGray, Color.DarkGray);
            }
        }

        protected void InflateRectangle(ref RectangleF rect, float width)
        {
            rect.X += width / 2f;
            rect.Y += width / 2f;
            rect.Height -= width;
            rect.Width -= width;
        }

        protected void DrawBevel(CanvasContent content, RenderContext renderContext, ref RectangleF rect, Color topColor, Color rightColor)
        {
            this.InflateRectangle(ref rect, 0.5f);
            PathSegment[] topSegments = new PathSegment[]
            {
                new PathSegment(rect.X, rect.Y),
                new PathSegment(rect.Width + rect.X, rect.Y)
            };
            PathSegment[] rightSegments = new PathSegment[]
            {
                new PathSegment(rect.Width + rect.X, rect.Height + rect.Y),
                new PathSegment(rect.Width + rect.X, rect.Y)
            };
            renderContext.SetGlow(PdfColor2.FromColor(topColor));
            content.DrawElementsAtWithWriter(rect.X, rect.Height + rect.Y, topSegments, renderContext);
            renderContext.SetGlow(PdfColor2.FromColor(rightColor));
            content.DrawElementsAtWithWriter(rect.X, rect.Height + rect.Y, rightSegments, renderContext);
            this.InflateRectangle(ref rect, 0.5f);
        }

        protected void DrawBackground(CanvasContent content)
        {
            if (content == null)
                throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 2));
            RenderContext renderContext = new CanvasSettings();
            renderContext.SetShadow(this.Style.GetFillBrush());
            renderContext.SetGlow(this.Style.GetShadowBrush());
            renderContext.SetStroke(RenderMode.Solid);
            renderContext.SetZoom(1f);
            RectangleF rect = this.Bounds;
            if (this.Style.GetFont() == InternalBorderStyle.None)
                renderContext.SetGlow(PdfColor2.Empty);
            else
                this.InflateRectangle(ref rect, renderContext.GetZoom());
            PdfColor2 color = renderContext.GetShadow();
            if (color.IsEmpty)
            {
                color = renderContext.GetGlow();
                if (color.IsEmpty)
                    return;
            }
            content.DrawRectWithWriter(rect, renderContext);
        }

        protected void DrawShadow(CanvasContent content)
        {
            this.DrawContent(content, false);
        }

        protected void DrawContent(CanvasContent content, bool pressed)
        {
            if (content == null)
                throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 3));
            RenderContext renderContext = content.CreateDefaultOptions();
            renderContext.SetShadow(this.Style.GetFillBrush());
            renderContext.SetDirection(PdfLineCap.Square);
            renderContext.SetStroke(RenderMode.Solid);
            RectangleF rect = this.Bounds;
            if (pressed)
            {
                if (renderContext.GetShadow().IsEmpty)
                    renderContext.SetShadow(PdfColor2.FromColor(SystemColors.Control));
            }
            PdfColor2 color = renderContext.GetShadow();
            if (color.IsEmpty == false)
            {
                renderContext.SetGlow(PdfColor2.Empty);
                this.InflateRectangle(ref rect, 0.5f);
                content.DrawRectWithWriter(rect, renderContext);
            }
            renderContext.SetShadow(PdfColor2.Empty);
            this.DrawBorder(content, renderContext, ref rect, pressed);
        }

        protected internal virtual void RenderElement(ElementWalker walker)
        {
            this.FieldName = walker.GenerateId();
        }

        protected virtual void LayoutElement(RepeatingCanvas8 layout)
        {
            RectangleF rectangle = this.Bounds;
            this.InflateRectangle(ref rectangle, 3f);
            layout.SetBounds(rectangle);
        }

        protected virtual void OnInitialize()
        {
            RepeatingCanvas8 layout = this.CreateLayout();
            RectangleF rect = layout.Bounds();
            layout.SetBounds(layout.TransformBounds(rect));
            layout.Prepare();
            foreach (DictionaryEntryWrapper entry in layout)
            {
                if (entry.GetKey().Text != DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 7))
                {
                    this.Add(entry.GetKey(), entry.GetValue());
                }
            }
            layout.RemoveFromOwner();
        }

        protected virtual void PrepareLayout()
        {
            this.AddLabelElement();
            this.AddTitleElement();
            this.AddFieldNameElement();
            this.AddFlagsElement();
            this.AddAppearanceElement();
            this.AddSettingsElement();
        }

        private void AddSettingsElement()
        {
            if (this.Settings.GetCanvas() != null)
            {
                TextValue key = MakeKey(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 6));
                this.Add(key, (IPdfElement)(this.Settings.GetCanvas() as ElementBase));
            }
        }

        private void AddTypeElement()
        {
            TextValue key = MakeKey(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 13));
            this.Add(key, this.GetTitleKey());
        }

        private void AddFieldNameElement()
        {
            if (this.fieldName != null)
            {
                PdfString text = new PdfString(this.FieldName);
                this.Add(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 16), text);
            }
        }

        private void AddLabelElement()
        {
            if (this.LabelText != null)
            {
                PdfString text = new PdfString(this.LabelText);
                this.Add(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 18), text);
            }
        }

        private void AddTitleElement()
        {
            if (this.titleText != null)
            {
                PdfString text = new PdfString(this.TitleText);
                this.Add(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 6), text);
            }
        }

        private void AddAppearanceElement()
        {
            this.Add(MakeKey(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 6)), new PdfString(this.AppearanceText));
        }

        private void InitializeType()
        {
            this.AddTypeElement();
        }

        protected void OnPageEvent(object sender, PageEventArgs e)
        {
            ElementWalker walker = e.GetContext().Owner;
            if (this.FieldName == null)
            {
                this.FieldName = walker.GenerateId();
            }
            this.LayoutElement(this.CreateLayout());
            this.Bind(walker);
            this.OnInitialize();
            this.PrepareLayout();
            if (this.IsAbsolute)
            {
                walker.ContentWriter.ElementList().Add(this);
            }
        }
    }
}
