using System;
using System.Collections;
using System.Drawing;
using System.Text.RegularExpressions;
using System.Threading;

namespace LanriVia
{
    internal class RepeatingCanvas2
    {
        private class PlaceholderMatcher
        {
            private static readonly string[] placeholderNames = new string[2]
            {
            DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 1),
            DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 1),
            };

            private static Regex pageNumberRegex = new Regex(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 1), System.Text.RegularExpressions.RegexOptions.Compiled);

            private static Regex pageCountRegex = new Regex(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 1), System.Text.RegularExpressions.RegexOptions.Compiled);

            public static bool IsPlaceholderMatch(string text)
            {
                var flag = default(bool);

                if (text == null)
                {
                    throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 11));
                }

                flag = pageNumberRegex.Match(text).Success;

                if (flag)
                {
                    return flag;
                }

                flag = pageCountRegex.Match(text).Success;
                return flag;
            }

            public static string ReplacePlaceholders(string text, PageInfo pageInfo)
            {
                if (text == null)
                {
                    throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 12));
                }

                text = pageNumberRegex.Replace(text, pageInfo.PageNumber.ToString());

                text = pageCountRegex.Replace(text, pageInfo.PageCount.ToString());

                return text;
            }
        }

        private class PlaceholderInvocation
        {
            private object[] arguments;

            private PlaceholderKind kind;

            public object[] GetArguments()
            {
                return this.arguments;
            }

            public PlaceholderKind GetKind()
            {
                return this.kind;
            }

            public PlaceholderInvocation(object[] arguments, PlaceholderKind kind)
            {
                if (arguments == null)
                {
                    throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 17));
                }

                this.arguments = arguments;
                this.kind = kind;
            }
        }

        private struct PageInfo
        {
            public int PageNumber;

            public int PageCount;
        }

        internal CanvasGroup changeNotifier;

        private bool showOnOddPages;

        private bool showOnEvenPages;

        private int[] selectedPages;

        private ElementGroup canvas;

        private ElementWalker owner;

        private PlacementAnchor anchor;

        private bool hidden;

        private RectangleF bounds;

        private LayoutMode layoutMode;

        private ArrayList invocations;

        private CanvasAction scope;

        private int pageNumberOffset;

        private int pageCountOffset;

        private RenderingHandler rendering;

        public void AddRenderingHandler(RenderingHandler handler)
        {
            var previous = default(RenderingHandler);
            var current = rendering;
            RenderingHandler combined;
            do
            {
                previous = current;
                combined = (RenderingHandler)Delegate.Combine(previous, handler);
                current = Interlocked.CompareExchange(ref rendering, combined, previous);
            }
            while (!ReferenceEquals(current, previous));
        }

        public void RemoveRenderingHandler(RenderingHandler handler)
        {
            var previous = default(RenderingHandler);
            var current = rendering;
            RenderingHandler remaining;
            do
            {
                previous = current;
                remaining = (RenderingHandler)Delegate.Remove(previous, handler);
                current = Interlocked.CompareExchange(ref rendering, remaining, previous);
            }
            while (!ReferenceEquals(current, previous));
        }

        public void RaiseRendering(PdfState state)
        {
            if (rendering != null)
            {
                rendering(state);
            }
        }

        public LayoutMode LayoutMode
        {
            get
            {
                return this.layoutMode;
            }
            set
            {
                if (this.layoutMode != value && this.Scope == CanvasAction.None)
                {
                    this.layoutMode = value;
                }
            }
        }

        public RectangleF Bounds
        {
            get
            {
                return this.bounds;
            }
            set
            {
                if (this.bounds != value)
                {
                    this.bounds = value;
                    this.UpdateCanvasSize();
                }
            }
        }

        public void SetHidden(bool value)
        {
            if (this.hidden != value)
            {
                this.hidden = value;
            }
        }

        public bool IsVisible
        {
            get
            {
                return !this.hidden;
            }
            set
            {
                this.hidden = !value;
            }
        }

        public SizeF Size
        {
            get
            {
                return this.bounds.Size;
            }
        }

        public float Width
        {
            get
            {
                return this.Bounds.Width;
            }
            set
            {
                if (this.Bounds.Width == value)
                {
                    return;
                }

                this.bounds.Width = value;

                this.UpdateCanvasSize();

                if (this.Scope == CanvasAction.None)
                {
                    return;
                }

                if (changeNotifier != null)
                {
                    changeNotifier.OnChanged(EventArgs.Empty);
                    return;
                }

                if (this.pages.Count <= 0)
                {
                    return;
                }

                foreach (RepeatingCanvas6 current in this.pages)
                {
                    if (current == null)
                    {
                        continue;
                    }

                    try
                    {
                        current.RecalculateSize();
                    }
                    catch
                    {
                    }
                }
            }
        }

        public float Height
        {
            get
            {
                return this.Bounds.Height;
            }
            set
            {
                if (this.Bounds.Height == value)
                {
                    return;
                }

                this.bounds.Height = value;

                this.UpdateCanvasSize();

                if (this.Scope == CanvasAction.None)
                {
                    return;
                }

                if (changeNotifier != null)
                {
                    changeNotifier.OnChanged(EventArgs.Empty);
                    return;
                }

                if (this.pages.Count <= 0)
                {
                    return;
                }

                foreach (RepeatingCanvas6 current in this.pages)
                {
                    if (current == null)
                    {
                        continue;
                    }

                    try
                    {
                        current.RecalculateSize();
                    }
                    catch
                    {
                    }
                }
            }
        }

        public CanvasContent GetCanvasContent()
        {
            if (this.canvas == null)
            {
                this.canvas = this.CreateCanvas();
            }

            return (this.canvas as RepeatingCanvas).Layout();
        }

        public bool ShowOnOddPages
        {
            get
            {
                return this.showOnOddPages;
            }
            set
            {
                if (this.showOnOddPages != value)
                {
                    this.showOnOddPages = value;
                }
            }
        }

        public bool ShowOnEvenPages
        {
            get
            {
                return this.showOnEvenPages;
            }
            set
            {
                if (this.showOnEvenPages != value)
                {
                    this.showOnEvenPages = value;
                }
            }
        }

        public bool ShowOnFirstPage
        {
            get
            {
                return this.showOnFirstPage;
            }
            set
            {
                if (this.showOnFirstPage != value)
                {
                    this.showOnFirstPage = value;
                }
            }
        }

        public PlacementAnchor Anchor
        {
            get
            {
                return this.anchor;
            }
            set
            {
                if (this.anchor != value && this.Scope == CanvasAction.None)
                {
                    this.anchor = value;
                }
            }
        }

        internal ElementGroup GetCanvas()
        {
            if (this.canvas == null)
            {
                this.canvas = this.CreateCanvas();
            }

            return this.canvas;
        }

        internal CanvasAction Scope
        {
            get
            {
                return this.scope;
            }
            set
            {
                if (!(this.scope == value))
                {
                    this.ApplyScope(value);
                    this.scope = value;
                }
            }
        }

        public int PageNumberOffset
        {
            get
            {
                return this.pageNumberOffset;
            }
            set
            {
                this.pageNumberOffset = value;
            }
        }

        public int PageCountOffset
        {
            get
            {
                return this.pageCountOffset;
            }
            set
            {
                this.pageCountOffset = value;
            }
        }

        private ArrayList Invocations
        {
            get
            {
                if (this.invocations == null)
                {
                    this.invocations = new ArrayList();
                }

                return this.invocations;
            }
        }

        internal ArrayList htmlElements = new ArrayList();

        internal ArrayList pendingElements = new ArrayList();

        internal ArrayList pages = new ArrayList();

        private bool showOnFirstPage = true;

        internal RepeatingCanvas2(ElementWalker owner, SizeF size)
        {
            if (owner == null)
            {
                throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 5));
            }

            this.owner = owner;
            this.bounds = new RectangleF(0f, 0f, 0f, 0f);
            this.bounds.Size = size;
            this.showOnOddPages = true;
            this.showOnEvenPages = true;
            this.showOnFirstPage = true;
            this.hidden = true;
        }

        internal RepeatingCanvas2(ElementWalker owner, RectangleF bounds)
        {
            if (owner == null)
            {
                throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 15));
            }

            this.owner = owner;
            this.bounds = bounds;
            this.showOnOddPages = true;
            this.showOnEvenPages = true;
            this.showOnFirstPage = true;
            this.hidden = true;
        }

        internal void DrawRepeatingCanvas(RepeatingCanvas6 page, bool drawPlaceholders)
        {
            var placement = default(RectangleF);

            if (page == null)
            {
                throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 10));
            }

            placement = this.GetPlacement(page);

            page.GetPainter().DrawSized(placement.Location, placement.Size, this.GetCanvas());

            if (!drawPlaceholders)
            {
                return;
            }

            this.DrawPlaceholders(page, placement, drawPlaceholders);
        }

        internal RectangleF GetPlacement(RepeatingCanvas6 page)
        {
            if (page == null)
            {
                throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 4));
            }

            var result = this.bounds;

            if (this.layoutMode != LayoutMode.None)
            {
                result = this.GetDockedBounds(page);
            }
            else if (this.anchor != PlacementAnchor.None)
            {
                result = this.GetAnchoredBounds(page.GetContentSize());
            }

            return result;
        }

        internal bool ShouldRenderOnPage(CanvasContext page)
        {
            if (page == null)
            {
                throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 18));
            }

            var index = this.owner.Pages.IndexOf(page);

            var flag = false;

            if (index == 0)
            {
                if (!this.ShowOnFirstPage)
                {
                    return false;
                }

                return this.ShowOnOddPages;
            }

            if (this.ShowOnEvenPages)
            {
                flag = this.ShowOnEvenPages == (index % 2 != 0);

                if (flag)
                {
                    return flag;
                }
            }

            if (this.ShowOnOddPages)
            {
                flag = this.ShowOnOddPages == (index % 2 == 0);
            }

            if (flag || this.selectedPages == null)
            {
                return flag;
            }

            flag = Array.BinarySearch(this.selectedPages, index, Comparer.Default) >= 0;

            return flag;
        }

        private RectangleF GetAnchoredBounds(SizeF pageSize)
        {
            var result = default(RectangleF);

            result = new RectangleF(0f, 0f, this.Size.Width, this.Size.Height);

            switch (this.anchor)
            {
                case PlacementAnchor.Center:
                    result.Location = new PointF(pageSize.Width / 2f - this.Size.Width / 2f, pageSize.Height / 2f - this.Size.Height / 2f);
                    break;

                case PlacementAnchor.TopLeft:
                    result.Location = new PointF(0f, 0f);
                    break;

                case PlacementAnchor.TopRight:
                    result.Location = new PointF(pageSize.Width - this.Size.Width, 0f);
                    break;

                case PlacementAnchor.BottomLeft:
                    result.Location = new PointF(0f, pageSize.Height - this.Size.Height);
                    break;

                case PlacementAnchor.BottomRight:
                    result.Location = new PointF(pageSize.Width - this.Size.Width, pageSize.Height - this.Size.Height);
                    break;

                case PlacementAnchor.TopCenter:
                    result.Location = new PointF(pageSize.Width / 2f - this.Size.Width / 2f, 0f);
                    break;

                case PlacementAnchor.BottomCenter:
                    result.Location = new PointF(pageSize.Width / 2f - this.Size.Width / 2f, pageSize.Height - this.Size.Height);
                    break;

                case PlacementAnchor.MiddleLeft:
                    result.Location = new PointF(0f, pageSize.Height / 2f - this.Size.Height / 2f);
                    break;

                case PlacementAnchor.MiddleRight:
                    result.Location = new PointF(pageSize.Width - this.Size.Width, pageSize.Height / 2f - this.Size.Height / 2f);
                    break;
            }

            return result;
        }

        private RectangleF GetDockedBounds(RepeatingCanvas6 page)
        {
            var result = default(RectangleF);

            if (page == null)
            {
                throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 17));
            }

            result = new RectangleF(0f, 0f, this.Size.Width, this.Size.Height);

            if (this.Scope != CanvasAction.None)
            {
                result = this.GetMarginDockedBounds(page);
            }
            else
            {
                result = this.GetInnerDockedBounds(page);
            }

            return result;
        }

        private RectangleF GetInnerDockedBounds(RepeatingCanvas6 page)
        {
            var size = default(SizeF);

            var result = default(RectangleF);

            if (page == null)
            {
                throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 14));
            }

            size = page.GetContentSize();

            result = new RectangleF(0f, 0f, this.Size.Width, this.Size.Height);

            switch (this.layoutMode)
            {
                case LayoutMode.Bottom:
                    result.Location = new PointF(0f, size.Height - this.Size.Height);
                    break;
                case LayoutMode.Top:
                    result.Location = new PointF(0f, 0f);
                    break;
                case LayoutMode.Left:
                    result.Location = new PointF(0f, 0f);
                    break;
                case LayoutMode.Right:
                    result.Location = new PointF(size.Width - this.Size.Width, 0f);
                    break;
                case LayoutMode.Fill:
                    result.Location = new PointF(0f, 0f);
                    break;
            }

            return result;
        }

        private RectangleF GetMarginDockedBounds(RepeatingCanvas6 page)
        {
            var size = default(SizeF);

            var result = default(RectangleF);

            if (page == null)
            {
                throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 5));
            }

            size = page.GetContentSize();

            result = new RectangleF(0f, 0f, this.Size.Width, this.Size.Height);

            switch (this.layoutMode)
            {
                case LayoutMode.Bottom:
                    result.Location = new PointF(-page.GetLeftAnchorWidth(), size.Height);
                    break;
                case LayoutMode.Top:
                    result.Location = new PointF(-page.GetLeftAnchorWidth(), -page.GetTopAnchorHeight());
                    break;
                case LayoutMode.Left:
                    result.Location = new PointF(-page.GetLeftAnchorWidth(), 0f);
                    break;
                case LayoutMode.Right:
                    result.Location = new PointF(size.Width, 0f);
                    break;
            }

            return result;
        }

        private ElementGroup CreateCanvas()
        {
            var template = this.owner.WrapSizeBox(this.bounds.Size);

            ((template as RepeatingCanvas).Layout() as ElementLayouter).AddChangedHandler(new PageEventHandler(this.OnElementChanged));

            return template;
        }

        private void ApplyScope(CanvasAction value)
        {
            if (value == CanvasAction.None)
            {
                return;
            }

            switch (value)
            {
                case CanvasAction.Header:
                    this.LayoutMode = LayoutMode.Top;
                    break;
                case CanvasAction.Footer:
                    this.LayoutMode = LayoutMode.Bottom;
                    break;
                case CanvasAction.Left:
                    this.LayoutMode = LayoutMode.Left;
                    break;
                case CanvasAction.Right:
                    this.LayoutMode = LayoutMode.Right;
                    break;
            }

            this.Anchor = PlacementAnchor.None;
        }

        private void UpdateCanvasSize()
        {
            var template = this.GetCanvas();

            var rectangleF = this.Bounds;

            (template as RepeatingCanvas).Size(rectangleF.Size);
        }

        private void OnElementChanged(object sender, ArgumentSet arguments)
        {
            var kind = arguments.GetOwner();

            if (kind == PlaceholderKind.TextInRectangle || kind == PlaceholderKind.TextAtPoint)
            {
                this.RecordPlaceholder(arguments);
            }
        }

        private void RecordPlaceholder(ArgumentSet arguments)
        {
            if (arguments.GetOwner() != PlaceholderKind.TextAtPoint && arguments.GetOwner() != PlaceholderKind.TextInRectangle)
            {
                return;
            }

            if (arguments.GetArguments() == null || arguments.GetArguments().Length <= 1)
            {
                return;
            }

            if (!PlaceholderMatcher.IsPlaceholderMatch((string)arguments.GetArguments()[1]))
            {
                return;
            }

            arguments.SetChanged(true);

            var invocation = new PlaceholderInvocation(arguments.GetArguments(), arguments.GetOwner());

            this.Invocations.Add(invocation);
        }

        private void DrawPlaceholders(RepeatingCanvas6 page, RectangleF placement, bool replacePlaceholders)
        {
            if (page == null)
            {
                throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 15));
            }

            if (this.invocations != null && this.invocations.Count > 0)
            {
                var count = this.Invocations.Count;

                for (var i = 0; i < count; i++)
                {
                    var invocation = this.Invocations[i] as PlaceholderInvocation;

                    if (invocation.GetKind() != PlaceholderKind.TextAtPoint && invocation.GetKind() != PlaceholderKind.TextInRectangle)
                    {
                        continue;
                    }

                    var args = new object[invocation.GetArguments().Length];

                    invocation.GetArguments().CopyTo(args, 0);

                    var text = (string)args[1];

                    var pageInfo = default(PageInfo);

                    pageInfo.PageNumber = this.owner.Pages.IndexOf(page) + 1 + this.pageNumberOffset;

                    pageInfo.PageCount = this.owner.Pages.Count + this.pageCountOffset;

                    if (replacePlaceholders)
                    {
                        text = PlaceholderMatcher.ReplacePlaceholders(text, pageInfo);
                    }

                    args[1] = text;

                    RenderContext context = null;

                    var previousMode = RenderMode.Default;

                    var contextIndex = args.Length - 2;

                    if (contextIndex >= 0)
                    {
                        context = args[contextIndex] as RenderContext;

                        if (context != null)
                        {
                            previousMode = context.GetStroke();

                            context.SetStroke(RenderMode.Replay);
                        }
                    }

                    Delegate writer;

                    if (invocation.GetKind() != PlaceholderKind.TextAtPoint)
                    {
                        var location = (RectangleF)args[0];

                        location.X += placement.X;

                        location.Y += placement.Y;

                        args[0] = location;

                        this.OffsetClipRectangle(args, placement);

                        writer = new ContentWriterA(page.GetPainter().DrawTextCore);
                    }
                    else
                    {
                        var point = (PointF)args[0];

                        point.X += placement.X;
                        point.Y += placement.Y;

                        args[0] = point;

                        this.OffsetClipRectangle(args, placement);

                        writer = new ContentWriterB(page.GetPainter().DrawTextInBounds);
                    }

                    writer.DynamicInvoke(args);

                    if (context != null)
                    {
                        context.SetStroke(previousMode);
                    }
                }
            }

            if (!replacePlaceholders)
            {
                return;
            }

            var pageNumber = this.owner.Pages.IndexOf(page) + 1 + this.pageNumberOffset;

            var pageCount = this.owner.Pages.Count + this.pageCountOffset;

            for (var j = 0; j < this.htmlElements.Count; j++)
            {
                var pdfHtmlWithPlaceHolders = this.htmlElements[j] as DradaVexPdf.PdfHtmlWithPlaceHolders;

                if (pdfHtmlWithPlaceHolders != null)
                {
                    pdfHtmlWithPlaceHolders.LayoutWithPlaceHolders(page, placement, pageNumber, pageCount);
                }
            }
        }

        private void OffsetClipRectangle(object[] args, RectangleF placement)
        {
            var rectangleF = default(RectangleF);

            if (args.Length <= 4)
            {
                return;
            }

            rectangleF = (RectangleF)args[4];

            if (!(rectangleF != RectangleF.Empty))
            {
                return;
            }

            rectangleF.X += placement.X;
            rectangleF.Y += placement.Y;
            args[4] = rectangleF;
        }
    }
}
