using System;
using System.Collections.Generic;
using System.Text;

using System.Drawing;

using System.Drawing.Imaging;
using System.Threading;


namespace LanriVia
{
    internal partial class ElementLayouter : CanvasContent, IRenderable
    {
        private RectangleF frameRect;
        private IPdfElement style;
        private BitmapData2 layoutState;
        private DpiSettings scaleMode;
        private RenderMode renderMode;
        private CanvasContext pageSource;
        private ElementWalker pageState;
        private bool isVisible;
        private bool isLocked;
        private PageEventHandler changeHandler;

        private StringBuilder contentBuffer = new StringBuilder();
        private StringBuilder textBuffer = new StringBuilder();

        private ElementLayouter(ElementWalker walker)
        {
            if (walker == null)
                throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 18));

            pageState = walker;
            scaleMode = DpiSettings.Auto;
        }

        internal ElementLayouter(ElementWalker walker, BitmapData2 state)
            : this(walker)
        {
            if (state == null)
                throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 10));

            layoutState = state;
            RenderingMode = RenderMode.Normal;
        }

        /// <summary>
        /// Gets the area available for content, placed at the left and top margins.
        /// </summary>
        public RectangleF Bounds
        {
            get
            {
                PointF origin = new PointF(layoutState.GetLeftOffset(), layoutState.GetTopOffset());
                SizeF size = new SizeF(AvailableWidth, AvailableHeight);

                return new RectangleF(origin, size);
            }
        }

        public RectangleF Frame
        {
            get { return frameRect; }
            set
            {
                if (value == frameRect)
                    return;

                frameRect = value;
            }
        }

        public RenderMode RenderingMode
        {
            get { return renderMode; }
            set
            {
                if (renderMode == value)
                    return;

                renderMode = value;
            }
        }

        public DpiSettings ScaleMode
        {
            get { return scaleMode; }
            set
            {
                if (scaleMode == value)
                    return;

                scaleMode = value;
            }
        }

        public RepeatingCanvasCollection LayoutSize
        {
            get { return layoutState.GetLayoutItems(); }
        }

        protected float OriginX
        {
            get { return layoutState.GetLeftOffset(); }
        }

        protected float OriginY
        {
            get { return layoutState.GetTopOffset(); }
        }

        protected float BottomMargin
        {
            get { return layoutState.GetBottomOffset(); }
        }

        protected float ContentHeight
        {
            get
            {
                SizeF size = layoutState.GetBoxSize();
                return size.Height;
            }
        }

        protected internal float AvailableHeight
        {
            get { return ContentHeight - (layoutState.GetTopOffset() + layoutState.GetBottomOffset()); }
        }

        protected internal float AvailableWidth
        {
            get { return ContentWidth - (layoutState.GetLeftOffset() + layoutState.GetRightOffset()); }
        }

        protected float ContentWidth
        {
            get
            {
                SizeF size = layoutState.GetBoxSize();
                return size.Width;
            }
        }

        public bool IsVisible
        {
            get { return isVisible; }
            set { isVisible = value; }
        }

        public bool IsLocked
        {
            get { return isLocked; }
            set { isLocked = value; }
        }

        protected IPdfElement Style
        {
            get { return style; }
            set
            {
                if ((object)style == (object)value)
                    return;

                style = value;
            }
        }

        protected StringBuilder ContentBuffer
        {
            get { return contentBuffer; }
        }

        protected StringBuilder OutputBuffer
        {
            get { return textBuffer; }
        }

        private bool HasParent
        {
            get { return pageSource != null; }
        }

        internal BitmapData2 Layout
        {
            get { return layoutState; }
        }

        internal void AddChangedHandler(PageEventHandler handler)
        {
            PageEventHandler current = changeHandler;
            PageEventHandler original;
            do
            {
                original = current;
                PageEventHandler combined = (PageEventHandler)Delegate.Combine(original, handler);
                current = Interlocked.CompareExchange(ref changeHandler, combined, original);
            }
            while ((object)current != (object)original);
        }

        internal void RemoveChangedHandler(PageEventHandler handler)
        {
            PageEventHandler current = changeHandler;
            PageEventHandler original;
            do
            {
                original = current;
                PageEventHandler remaining = (PageEventHandler)Delegate.Remove(original, handler);
                current = Interlocked.CompareExchange(ref changeHandler, remaining, original);
            }
            while ((object)current != (object)original);
        }

        /// <summary>
        /// Opens the specified image file with GDI and measures it in the given unit.
        /// </summary>
        /// <param name="fileName">The image file name</param>
        /// <param name="unit">The unit of the returned size</param>
        public SizeF MeasureFile(string fileName, ImageUnit unit)
        {
            if (fileName == null || fileName == string.Empty)
                throw new Exception("fileName parameter cannot be empty");

            return MeasureImage(System.Drawing.Image.FromFile(fileName), unit);
        }

        /// <summary>
        /// Measures the specified image in the given unit.
        /// NOTE: The image object is cloned internally, so the developer can release the passed image object after calling this method.
        /// </summary>
        /// <param name="image">The image object to measure</param>
        /// <param name="unit">The unit of the returned size</param>
        public SizeF MeasureImage(System.Drawing.Image image, ImageUnit unit)
        {
            if (image != null)
            {
                INode element = ImageNodeFactory.CreateFromImage(image.Clone() as System.Drawing.Image);
                return MeasureElement(element, unit);
            }
            else
                throw new Exception("image parameter cannot be null");
        }

        /// <summary>
        /// Measures the specified image element in the given unit.
        /// </summary>
        /// <param name="element">The image element to measure</param>
        /// <param name="unit">The unit of the returned size</param>
        public SizeF MeasureElement(INode element, ImageUnit unit)
        {
            if (element == null)
                throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 11));

            SizeF size = SizeF.Empty;
            switch (unit)
            {
                case ImageUnit.Pixel:
                    size = MeasureContent(element);
                    break;
                case ImageUnit.Point:
                    size = CenterContent(element);
                    break;
                case ImageUnit.Inch:
                    size = GetContentSize(element);
                    break;
            }

            return size;
        }
    }
}
