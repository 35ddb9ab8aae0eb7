/*
 * Draws one reusable template (an ElementCloneResult created from the PdfContext) onto pages and
 * keeps its size in step with a stored rectangle that can be docked, anchored or placed relative
 * to a page. When the template is first created, OnTextCommand is hooked into its renderer, so
 * each point or rectangle text command whose text matches a page number pattern is kept as a
 * CanvasItem. DrawOnPage computes the page rectangle through ComputePageBounds and draws the
 * template there. When asked, RenderItems then redraws each kept text command, shifted by that
 * rectangle and with the current page and total page numbers filled in. Setters for width, height,
 * docking and alignment interact with the placement, and size changes notify the Host or the
 * Entries pages.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Collections;
using System.Threading;
using System.Xml.Serialization;
using System.Text.RegularExpressions;
using System.Runtime.CompilerServices;
using System.IO.Compression;
using DradaVexPdf;

namespace LanriVia
{
    /// <summary>
    /// Holds the geometry, page visibility flags and page number offsets for one template, and
    /// lazily creates the template itself; most setters compare against the stored value first, so
    /// assigning an unchanged value has no effect.
    /// </summary>
    internal class RepeatingCanvas2
    {
        #region RepeatingCanvas: private member variables

        /// <summary>
        /// Stores the collection that owns this element
        /// </summary>
        internal NativeCanvasCollection Host;

        /// <summary>
        /// Stores the value of ShowOnFirstPage property
        /// </summary>
        private bool showOnFirstPage;

        /// <summary>
        /// Stores the value of ShowOnLastPage property
        /// </summary>
        private bool showOnLastPage;

        /// <summary>
        /// Stores the zero based page indexes for which the canvas can be displayed
        /// </summary>
        private int[] pageIndexes;

        /// <summary>
        /// Stores the template that this element draws
        /// </summary>
        private ElementCloneResult element;

        /// <summary>
        /// Stores the document that creates the element template
        /// </summary>
        private PdfContext document;

        /// <summary>
        /// Stores the anchoring of the element within the page
        /// </summary>
        private AnchoringModeKind alignment;

        /// <summary>
        /// Stores the negated value of IsVisible property
        /// </summary>
        private bool isHidden;

        /// <summary>
        /// Stores the position of the element within the page
        /// </summary>
        private RectangleF bounds;

        /// <summary>
        /// Stores the docking of the element within the page
        /// </summary>
        private DockingModeKind corner;

        /// <summary>
        /// Stores the text commands with placeholders collected from the element content
        /// </summary>
        private ArrayList items;

        /// <summary>
        /// Stores the placement of the element
        /// </summary>
        private ChangeKind placement;

        /// <summary>
        /// Stores the value added to the current page number
        /// </summary>
        private int horizontalOffset;

        /// <summary>
        /// Stores the value added to the total pages count
        /// </summary>
        private int verticalOffset;

        /// <summary>
        /// Stores the handlers of the page rendering event
        /// </summary>
        private CanvasCallback pageRendering;

        /// <summary>
        /// Mixed list; RenderItems draws only the entries that are
        /// DradaVexPdf.PdfHtmlWithPlaceHolders and passes over any other object.
        /// </summary>
        internal ArrayList Placeholders = new ArrayList();

        internal ArrayList Overlays = new ArrayList();

        /// <summary>
        /// Pages that SetWidth and SetHeight ask to recalculate their content size when there is a
        /// placement and no Host; null entries are skipped.
        /// </summary>
        internal ArrayList Entries = new ArrayList();

        /// <summary>
        /// Stores the value of IsEnabled property
        /// </summary>
        private bool isEnabled = true;

        #endregion

        #region RepeatingCanvas: public event handlers

        /// <summary>
        /// Adds a handler to the page rendering event
        /// </summary>
        public void AddPageRendering(CanvasCallback value)
        {
            // Lock-free subscribe: combine the handler into the value read, then publish with
            // CompareExchange only if no other thread changed the field meanwhile; otherwise retry
            // with the newer value.
            CanvasCallback current = pageRendering;
            CanvasCallback previous;
            do
            {
                previous = current;
                CanvasCallback combined = (CanvasCallback)Delegate.Combine(previous, value);
                current = Interlocked.CompareExchange(ref pageRendering, combined, previous);
            }
            while (current != previous);
        }

        /// <summary>
        /// Removes a handler from the page rendering event
        /// </summary>
        public void RemovePageRendering(CanvasCallback value)
        {
            // Same compare-and-retry loop as AddPageRendering, using Delegate.Remove, so
            // concurrent add and remove calls do not lose handlers.
            CanvasCallback current = pageRendering;
            CanvasCallback previous;
            do
            {
                previous = current;
                CanvasCallback remaining = (CanvasCallback)Delegate.Remove(previous, value);
                current = Interlocked.CompareExchange(ref pageRendering, remaining, previous);
            }
            while (current != previous);
        }

        #endregion

        #region RepeatingCanvas: public methods

        /// <summary>
        /// Triggers the page rendering event
        /// </summary>
        public void RaisePageRendering(CanvasEnumerationState args)
        {
            // Runs every subscribed handler in subscription order with the same args object; with
            // no subscribers nothing happens.
            if (pageRendering != null)
            {
                pageRendering(args);
            }
        }

        public DockingModeKind Corner()
        {
            return corner;
        }

        /// <summary>
        /// While a placement is set, docking is controlled by ApplyPlacement, so direct changes are
        /// ignored; for example, with placement Top, SetCorner(Bottom) leaves the corner at Top.
        /// </summary>
        public void SetCorner(DockingModeKind value)
        {
            if (corner == value)
            {
                return;
            }

            if (Placement() != ChangeKind.None)
            {
                return;
            }

            corner = value;
        }

        public RectangleF Bounds()
        {
            return bounds;
        }

        /// <summary>
        /// Besides storing the rectangle, UpdateElementSize resizes the template and creates it
        /// first if it does not exist yet.
        /// </summary>
        public void SetBounds(RectangleF value)
        {
            if (bounds != value)
            {
                bounds = value;
                UpdateElementSize();
            }
        }

        public void SetHidden(bool value)
        {
            if (isHidden != value)
            {
                isHidden = value;
            }
        }

        public bool IsVisible()
        {
            return !isHidden;
        }

        public void SetIsVisible(bool value)
        {
            isHidden = !value;
        }

        public SizeF Size()
        {
            return bounds.Size;
        }

        public float Width()
        {
            RectangleF current = Bounds();
            return current.Width;
        }

        /// <summary>
        /// Resizes the template, then, only when a placement is set, tells the Host that it changed
        /// or, with no Host, has each entry page recalculate its content size.
        /// </summary>
        public void SetWidth(float value)
        {
            RectangleF current = Bounds();
            if (current.Width == value)
            {
                return;
            }

            bounds.Width = value;
            UpdateElementSize();

            if (Placement() == ChangeKind.None)
            {
                return;
            }

            // A Host takes precedence: once it is notified, the Entries pages are not touched by
            // this method.
            if (Host != null)
            {
                Host.OnChanged(EventArgs.Empty);
                return;
            }

            if (Entries.Count <= 0)
            {
                return;
            }

            foreach (RepeatingCanvas5 page in Entries)
            {
                if (page == null)
                {
                    continue;
                }

                // A failure in one page's recalculation is swallowed so that the remaining pages
                // are still recalculated.
                try
                {
                    page.RecalculateContentSize();
                }
                catch
                {
                }
            }
        }

        public float Height()
        {
            RectangleF current = Bounds();
            return current.Height;
        }

        /// <summary>
        /// Mirrors SetWidth for the height: template resize, then Host notification or per-page
        /// recalculation when a placement is set.
        /// </summary>
        public void SetHeight(float value)
        {
            RectangleF current = Bounds();
            if (current.Height == value)
            {
                return;
            }

            bounds.Height = value;
            UpdateElementSize();

            if (Placement() == ChangeKind.None)
            {
                return;
            }

            if (Host != null)
            {
                Host.OnChanged(EventArgs.Empty);
                return;
            }

            if (Entries.Count <= 0)
            {
                return;
            }

            foreach (RepeatingCanvas5 page in Entries)
            {
                if (page == null)
                {
                    continue;
                }

                try
                {
                    page.RecalculateContentSize();
                }
                catch
                {
                }
            }
        }

        /// <summary>
        /// Creates the template on first use and returns its renderer, so drawing into the content
        /// goes through the template that OnTextCommand watches.
        /// </summary>
        public BezierDrawer Content()
        {
            if (element == null)
            {
                element = CreateElement();
            }

            return element.Renderer();
        }

        public bool ShowOnFirstPage()
        {
            return showOnFirstPage;
        }

        public void SetShowOnFirstPage(bool value)
        {
            if (showOnFirstPage != value)
            {
                showOnFirstPage = value;
            }
        }

        public bool ShowOnLastPage()
        {
            return showOnLastPage;
        }

        public void SetShowOnLastPage(bool value)
        {
            if (showOnLastPage != value)
            {
                showOnLastPage = value;
            }
        }

        public bool IsEnabled()
        {
            return isEnabled;
        }

        public void SetIsEnabled(bool value)
        {
            if (isEnabled != value)
            {
                isEnabled = value;
            }
        }

        public AnchoringModeKind Alignment()
        {
            return alignment;
        }

        /// <summary>
        /// Like SetCorner, anchoring cannot be changed directly while a placement is set;
        /// ApplyPlacement clears it to None when a placement is applied.
        /// </summary>
        public void SetAlignment(AnchoringModeKind value)
        {
            if (alignment == value)
            {
                return;
            }

            if (Placement() != ChangeKind.None)
            {
                return;
            }

            alignment = value;
        }

        /// <summary>
        /// Lazy access shared by DrawOnPage and UpdateElementSize; the template is created at the
        /// current bounds size.
        /// </summary>
        internal ElementCloneResult Element()
        {
            if (element == null)
            {
                element = CreateElement();
            }

            return element;
        }

        internal ChangeKind Placement()
        {
            return placement;
        }

        /// <summary>
        /// ApplyPlacement runs before the field is updated, so while the old placement is still
        /// None the SetCorner and SetAlignment calls it makes pass their placement checks.
        /// </summary>
        internal void SetPlacement(ChangeKind value)
        {
            if (placement != value)
            {
                ApplyPlacement(value);
                placement = value;
            }
        }

        public int HorizontalOffset()
        {
            return horizontalOffset;
        }

        /// <summary>
        /// Added to the one-based page number; for example, the third page with an offset of 10
        /// shows 13.
        /// </summary>
        public void SetHorizontalOffset(int value)
        {
            horizontalOffset = value;
        }

        public int VerticalOffset()
        {
            return verticalOffset;
        }

        /// <summary>
        /// Added to the document's page count; for example, 12 pages with an offset of -2 show a
        /// total of 10.
        /// </summary>
        public void SetVerticalOffset(int value)
        {
            verticalOffset = value;
        }

        #endregion

        #region RepeatingCanvas: internal methods

        /// <summary>
        /// Gets the list of text commands with placeholders, creating it when needed
        /// </summary>
        private ArrayList Items()
        {
            // Created on first request; RenderItems checks the field directly so that drawing does
            // not create an empty list.
            if (items == null)
            {
                items = new ArrayList();
            }

            return items;
        }

        /// <summary>
        /// Size-only form: the rectangle starts at the origin, and the document is required because
        /// the template is created from it.
        /// </summary>
        internal RepeatingCanvas2(PdfContext A_0, SizeF A_1)
        {
            if (A_0 == null)
            {
                throw new System.Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("202f330b294c1e331a261a210d3f4822281f38460f3f4b33014120150f2c1f4b1643170c", 4));
            }

            document = A_0;

            bounds = new RectangleF(0, 0, 0, 0);
            bounds.Size = A_1;

            // New elements show on first and last pages and are enabled, but they start hidden
            // until SetIsVisible(true) or SetHidden(false) is called.
            showOnFirstPage = true;
            showOnLastPage = true;
            isEnabled = true;
            isHidden = true;
        }

        /// <summary>
        /// Rectangle form: keeps both the location and the size given, with the same defaults as
        /// the size-only constructor.
        /// </summary>
        internal RepeatingCanvas2(PdfContext A_0, RectangleF A_1)
        {
            if (A_0 == null)
            {
                throw new System.Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("202f330b294c1e331a261a210d3f4822281f38460f3f4b33014120150f2c1f4b1643170c", 9));
            }

            document = A_0;
            bounds = A_1;

            showOnFirstPage = true;
            showOnLastPage = true;
            isEnabled = true;
            isHidden = true;
        }

        /// <summary>
        /// Draws the element on a page and, when requested, its text with placeholders
        /// </summary>
        internal void DrawOnPage(RepeatingCanvas5 A_0, bool A_1)
        {
            if (A_0 == null)
            {
                throw new System.Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("202f321f392c14371b2744253b634c2f1e23244263442f335c04222503255f261f43615227200f2c1f4b1643170c", 16));
            }

            // The template is drawn scaled into the page rectangle, so the same template lands in
            // a different place on each page depending on docking, anchoring or placement.
            RectangleF _Local_0_ = ComputePageBounds(A_0);
            A_0.Renderer().DrawPageSized(_Local_0_.Location, _Local_0_.Size, Element());

            // The kept text commands are redrawn only on request; without the flag the page shows
            // just the template content.
            if (A_1)
            {
                RenderItems(A_0, _Local_0_, A_1);
            }
        }

        /// <summary>
        /// Gets the rectangle occupied by the element on a page
        /// </summary>
        internal RectangleF ComputePageBounds(RepeatingCanvas5 A_0)
        {
            if (A_0 == null)
            {
                throw new System.Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("202f321f392c14371b2744253b634c2f1e23244263442f335c04222503255f261f43615227200f2c1f4b1643170c", 15));
            }

            RectangleF _Local_0_ = bounds;

            // Docking takes precedence over anchoring; a docked element ignores alignment and the
            // stored location.
            if (corner != DockingModeKind.None)
            {
                return GetDockedBounds(A_0);
            }

            // Anchoring is measured against the page content size; with neither docking nor
            // anchoring, the stored bounds are used as they are.
            if (alignment != AnchoringModeKind.None)
            {
                _Local_0_ = GetAnchoredBounds(A_0.GetContentSize());
            }

            return _Local_0_;
        }

        /// <summary>
        /// Tests if this element is shown on a page
        /// </summary>
        /// <param name="A_0">the page</param>
        /// <returns>true if this element is shown on the page, false if not</returns>
        internal bool IsShownOnPage(AnnotationParent A_0)
        {
            if (A_0 == null)
            {
                throw new System.Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("202f331f20340c080b661b20110f39231b22073b42", 8));
            }

            // Position of the page in the document, where 0 is the first page.
            int _Local_0_ = document.GetPages().IndexOf(A_0);

            // Only the first page consults IsEnabled: a disabled element is hidden there, and
            // otherwise ShowOnFirstPage decides.
            if (_Local_0_ == 0)
            {
                if (!IsEnabled())
                {
                    return false;
                }

                return ShowOnFirstPage();
            }

            if (ShowOnLastPage() && _Local_0_ % 2 != 0)
            {
                return true;
            }

            if (ShowOnFirstPage() && _Local_0_ % 2 == 0)
            {
                return true;
            }

            if (pageIndexes == null)
            {
                return false;
            }

            return Array.BinarySearch(pageIndexes, _Local_0_, Comparer.Default) >= 0;
        }

        /// <summary>
        /// Gets the location for the element based on a size and the anchoring
        /// </summary>
        /// <param name="A_0">the size of the area</param>
        /// <returns>a rectangle having the element size and placed according to the anchoring</returns>
        private RectangleF GetAnchoredBounds(SizeF A_0)
        {
            // The result keeps the element size; only the location moves within the given area,
            // and an alignment with no matching case leaves it at (0, 0).
            RectangleF _Local_0_ = new RectangleF(0, 0, Size().Width, Size().Height);

            switch (alignment)
            {
                // For example, a 100x50 element in a 600x800 area gets (600/2 - 100/2, 800/2 -
                // 50/2) = (250, 375).
                case AnchoringModeKind.Center:
                    _Local_0_.Location = new PointF(A_0.Width / 2f - Size().Width / 2f, A_0.Height / 2f - Size().Height / 2f);
                    break;

                case AnchoringModeKind.TopLeft:
                    _Local_0_.Location = new PointF(0, 0);
                    break;

                case AnchoringModeKind.TopRight:
                    _Local_0_.Location = new PointF(A_0.Width - Size().Width, 0);
                    break;

                case AnchoringModeKind.BottomLeft:
                    _Local_0_.Location = new PointF(0, A_0.Height - Size().Height);
                    break;

                case AnchoringModeKind.BottomRight:
                    // Same area and element: (600 - 100, 800 - 50) = (500, 750), so the right and
                    // bottom edges meet the area's edges.
                    _Local_0_.Location = new PointF(A_0.Width - Size().Width, A_0.Height - Size().Height);
                    break;

                case AnchoringModeKind.TopCenter:
                    _Local_0_.Location = new PointF(A_0.Width / 2f - Size().Width / 2f, 0);
                    break;

                case AnchoringModeKind.BottomCenter:
                    _Local_0_.Location = new PointF(A_0.Width / 2f - Size().Width / 2f, A_0.Height - Size().Height);
                    break;

                case AnchoringModeKind.MiddleLeft:
                    _Local_0_.Location = new PointF(0, A_0.Height / 2f - Size().Height / 2f);
                    break;

                case AnchoringModeKind.MiddleRight:
                    _Local_0_.Location = new PointF(A_0.Width - Size().Width, A_0.Height / 2f - Size().Height / 2f);
                    break;
            }

            return _Local_0_;
        }

        /// <summary>
        /// Gets the location for a docked element relative to a page
        /// </summary>
        /// <param name="A_0">the page</param>
        /// <returns>a rectangle containing the placement information</returns>
        private RectangleF GetDockedBounds(RepeatingCanvas5 A_0)
        {
            if (A_0 == null)
            {
                throw new System.Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("202f321f392c14371b2344394262005d1c0f362817242c254c2a203731296b2a25310e24212c170075423f2603301f2f05031764251f2c461c3d1d2d2f221b7b2b270d48174117382713280c0e01274e0b23150a006b0f19130c4a2230283c5c065e0d191f17372d21280a341f200c284d372d2d071f0c2d0a1819104d0f10263e5314003c1b3d040d1a4025053a290c4e4020002800270a1f1b13381b151d1e480b312b4c192c4b202c273324471c334022305a1f3d0b142d1d2a023f2b0a331536004c15373c463c5f005b33051f202b5b2a223a040b594e01322c1c28201a7b4038342d6b014b0c01550f", 19));
            }

            RectangleF _Local_0_ = new RectangleF(0, 0, Size().Width, Size().Height);

            // With a placement, the element sits outside the content area using the page's
            // background and header sizes; without one, it sits inside the content area.
            if (Placement() != ChangeKind.None)
            {
                _Local_0_ = GetPlacedBounds(A_0);
            }
            else
            {
                _Local_0_ = GetCornerBounds(A_0);
            }

            return _Local_0_;
        }

        /// <summary>
        /// Gets the location for a docked element relative to the page content area
        /// </summary>
        /// <param name="A_0">the page</param>
        /// <returns>a rectangle containing the placement information</returns>
        private RectangleF GetCornerBounds(RepeatingCanvas5 A_0)
        {
            if (A_0 == null)
            {
                throw new System.Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("202f321f392c14371b2a383e050e080f462b3d39383138320f3f484221045f362c38320809125c3a292e2a063523214655205c4908280d0820210b250b4c3b20260b37166530302a261b5a222c3c0e280f1762252f300433362c0a01133f10010c08360b6519000f25062a37070b2d3b3c414d213414201d27330b241c3b170222041a40120f2a36450d2f3c16440b080d781d256b4518684714501d22171b750d1e39183917471807452f361c2b330f0f3710483b2a2335092f19292c2b44030b002502380711262412111e4e2a290f24190344055f265a2e1e212a1808210201683f2b000f230b5652393321211d19131c0b002303306217320b30273c2e322b3364232c206b362d43163c262c271d31123950032f4050291c15793f572e1e2d0902250e1e6b2a1b2c223a3e333a39331b3a5304071911292b1b3d102d2046290c2133183131451f490407", 14));
            }

            // Positions are relative to the content area, and the size stays the element size even
            // for Fill, which only moves it to the origin.
            SizeF _Local_0_ = A_0.GetContentSize();
            RectangleF _Local_1_ = new RectangleF(0, 0, Size().Width, Size().Height);
            DockingModeKind _Local_2_ = corner;

            switch (_Local_2_)
            {
                case DockingModeKind.Bottom:
                    // For example, a content height of 800 and an element height of 50 put the
                    // element at y = 750, touching the bottom of the content.
                    _Local_1_.Location = new PointF(0, _Local_0_.Height - Size().Height);
                    break;

                case DockingModeKind.Top:
                    _Local_1_.Location = new PointF(0, 0);
                    break;

                case DockingModeKind.Left:
                    _Local_1_.Location = new PointF(0, 0);
                    break;

                case DockingModeKind.Right:
                    _Local_1_.Location = new PointF(_Local_0_.Width - Size().Width, 0);
                    break;

                case DockingModeKind.Fill:
                    _Local_1_.Location = new PointF(0, 0);
                    break;
            }

            return _Local_1_;
        }

        /// <summary>
        /// Gets the location for a placed element relative to the page including its margins
        /// </summary>
        /// <param name="A_0">the page</param>
        /// <returns>a rectangle containing the placement information</returns>
        private RectangleF GetPlacedBounds(RepeatingCanvas5 A_0)
        {
            if (A_0 == null)
            {
                throw new System.Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("202f321f392c14371b2a383e050e080f462b3d39383138320f3f484221045f362c38320809125c3a292e2a063523214655205c4908280d0820210b250b4c3b20260b37166530302a261b5a222c3c0e280f1762252f300433362c0a01133f10010c08360b6519000f25062a37070b2d3b3c414d213414201d27330b241c3b170222041a40120f2a36450d2f3c16440b080d781d256b4518684714501d22171b750d1e39183917471807452f361c2b330f0f3710483b2a2335092f19292c2b44030b002502380711262412111e4e2a290f24190344055f265a2e1e212a1808210201683f2b000f230b5652393321211d19131c0b002303306217320b30273c2e322b3364232c206b362d43163c262c271d31123950032f4050291c15793f572e1e2d0902250e1e6b2a1b2c223a3e333a39331b3a5304071911292b1b3d102d2046290c2133183131451f490407", 4));
            }

            // Negative coordinates move the element left of and above the content origin, into the
            // page margins.
            SizeF _Local_0_ = A_0.GetContentSize();
            RectangleF _Local_1_ = new RectangleF(0, 0, Size().Width, Size().Height);
            DockingModeKind _Local_2_ = corner;

            switch (_Local_2_)
            {
                case DockingModeKind.Bottom:
                    // Bottom placement starts exactly at the content height, just below the
                    // content area, shifted left by the background width.
                    _Local_1_.Location = new PointF(-A_0.BackgroundWidth(), _Local_0_.Height);
                    break;

                case DockingModeKind.Top:
                    _Local_1_.Location = new PointF(-A_0.BackgroundWidth(), -A_0.HeaderHeight());
                    break;

                case DockingModeKind.Left:
                    _Local_1_.Location = new PointF(-A_0.BackgroundWidth(), 0);
                    break;

                case DockingModeKind.Right:
                    // Right placement starts at the content width, just right of the content area,
                    // at the top of the content.
                    _Local_1_.Location = new PointF(_Local_0_.Width, 0);
                    break;
            }

            return _Local_1_;
        }

        /// <summary>
        /// Creates the template drawn by this element
        /// </summary>
        /// <returns>the element template</returns>
        private ElementCloneResult CreateElement()
        {
            // The renderer is cast to RepeatingCanvasRenderer so that OnTextCommand is registered
            // once, when the template is created; text drawn before that registration cannot be
            // seen by this element.
            ElementCloneResult _Local_0_ = document.CreateTemplate(bounds.Size);
            (_Local_0_.Renderer() as RepeatingCanvasRenderer).AddPainted(new PdfPageLayout2(OnTextCommand));
            return _Local_0_;
        }

        /// <summary>
        /// Docks the element according to a placement
        /// </summary>
        /// <param name="A_0">the new placement</param>
        private void ApplyPlacement(ChangeKind A_0)
        {
            // None leaves docking and alignment unchanged; each other value docks the element to
            // the matching side.
            if (A_0 == ChangeKind.None)
            {
                return;
            }

            switch (A_0)
            {
                case ChangeKind.Top:
                    this.SetCorner(DockingModeKind.Top);
                    break;

                case ChangeKind.Bottom:
                    this.SetCorner(DockingModeKind.Bottom);
                    break;

                case ChangeKind.Left:
                    this.SetCorner(DockingModeKind.Left);
                    break;

                case ChangeKind.Right:
                    this.SetCorner(DockingModeKind.Right);
                    break;
            }

            // Anchoring is cleared so ComputePageBounds relies on the docking set above.
            this.SetAlignment(AnchoringModeKind.None);
        }

        /// <summary>
        /// Updates the template size to the element size
        /// </summary>
        private void UpdateElementSize()
        {
            // Keeps the template's box size equal to the element size; the template is created on
            // first use.
            ElementCloneResult _Local_0_ = Element();
            RectangleF _Local_1_ = Bounds();
            _Local_0_.SetBoxSize(_Local_1_.Size);
        }

        /// <summary>
        /// Handles a text command painted in the element template
        /// </summary>
        private void OnTextCommand(object A_0, ParameterSet A_1)
        {
            // Only text drawn at a point or inside a rectangle is inspected; other paint
            // notifications are ignored.
            TextCommandTarget _Local_0_ = A_1.GetOwner();
            if (_Local_0_ != TextCommandTarget.Rectangle && _Local_0_ != TextCommandTarget.Point)
            {
                return;
            }

            CollectTextCommand(A_1);
        }

        /// <summary>
        /// Keeps a text command when its text holds page number placeholders
        /// </summary>
        private void CollectTextCommand(ParameterSet A_0)
        {
            // A command is kept only if it has at least two values and its second value, the text,
            // matches a current page or total pages pattern; a non-string second value throws on
            // the cast.
            if (A_0.GetOwner() != TextCommandTarget.Point && A_0.GetOwner() != TextCommandTarget.Rectangle)
            {
                return;
            }

            if (A_0.GetValues() == null)
            {
                return;
            }

            if (A_0.GetValues().Length <= 1)
            {
                return;
            }

            // IsPlaceholder throws when the text is null, so a command with a null text value
            // stops here with an exception.
            if (!PlaceholderFormatter.IsPlaceholder((string)A_0.GetValues()[1]))
            {
                return;
            }

            // The command is flagged as locked before its values and kind are kept for redrawing
            // on every page.
            A_0.SetIsLocked(true);
            CanvasItem _Local_0_ = new CanvasItem(A_0.GetValues(), A_0.GetOwner());
            Items().Add(_Local_0_);
        }

        /// <summary>
        /// Draws the kept text commands and the placeholder HTML with the page numbers of a page
        /// </summary>
        private void RenderItems(RepeatingCanvas5 A_0, RectangleF A_1, bool A_2)
        {
            if (A_0 == null)
            {
                throw new System.Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("", 10));
            }

            // Each kept command is redrawn with page-specific text on top of the template drawn by
            // DrawOnPage.
            if (items != null && items.Count > 0)
            {
                int _Local_1_ = Items().Count;

                for (int _Local_0_ = 0; _Local_0_ < _Local_1_; _Local_0_++)
                {
                    CanvasItem _Local_2_ = Items()[_Local_0_] as CanvasItem;

                    if (_Local_2_.Kind() != TextCommandTarget.Point && _Local_2_.Kind() != TextCommandTarget.Rectangle)
                    {
                        continue;
                    }

                    // Works on a copy, so the kept arguments still hold the placeholder text for
                    // the next page.
                    object[] _Local_3_ = new object[_Local_2_.Arguments().Length];
                    _Local_2_.Arguments().CopyTo(_Local_3_, 0);
                    string _Local_5_ = (string)_Local_3_[1];

                    PageNumbers _Local_6_ = new PageNumbers();
                    // For example, the page at index 2 with a horizontal offset of 0 gets
                    // CurrentPage 3; ten pages with a vertical offset of 0 give TotalPages 10.
                    _Local_6_.CurrentPage = document.GetPages().IndexOf(A_0) + 1 + horizontalOffset;
                    _Local_6_.TotalPages = document.GetPages().Count + verticalOffset;

                    if (A_2)
                    {
                        // Called from DrawOnPage, this flag is always true, so the placeholders
                        // are replaced there.
                        _Local_5_ = PlaceholderFormatter.FormatPlaceholders(_Local_5_, _Local_6_);
                    }

                    _Local_3_[1] = _Local_5_;
                    RenderContext _Local_8_ = null;
                    DrawFlags _Local_9_ = DrawFlags.None;
                    // The second-to-last argument, when it is a RenderContext, has its draw flags
                    // set to NoLinks for this call and restored afterwards.
                    int _Local_13_ = _Local_3_.Length - 2;

                    if (_Local_13_ >= 0)
                    {
                        _Local_8_ = _Local_3_[_Local_13_] as RenderContext;
                        if (_Local_8_ != null)
                        {
                            _Local_9_ = _Local_8_.GetDrawFlags();
                            _Local_8_.SetDrawFlags(DrawFlags.NoLinks);
                        }
                    }

                    System.Delegate _Local_7_;

                    // Rectangle commands and point commands have different argument layouts, so
                    // each is bound to RenderText through its own delegate type.
                    if (_Local_2_.Kind() != TextCommandTarget.Point)
                    {
                        RectangleF _Local_4_ = (RectangleF)_Local_3_[0];
                        // Template coordinates are relative to the element, so they are moved by
                        // its page location; for example, text at (5, 5) in an element at (20, 30)
                        // lands at (25, 35).
                        _Local_4_.X += A_1.X;
                        _Local_4_.Y += A_1.Y;
                        _Local_3_[0] = _Local_4_;

                        OffsetTargetRectangle(_Local_3_, A_1);

                        _Local_7_ = new HorizontalOffsetCallback(A_0.Renderer().RenderText);
                    }
                    else
                    {
                        PointF _Local_4_ = (PointF)_Local_3_[0];
                        _Local_4_.X += A_1.X;
                        _Local_4_.Y += A_1.Y;
                        _Local_3_[0] = _Local_4_;

                        OffsetTargetRectangle(_Local_3_, A_1);

                        _Local_7_ = new VerticalOffsetCallback(A_0.Renderer().RenderText);
                    }

                    // DynamicInvoke needs the argument array to match the RenderText parameters in
                    // count and type, or it throws.
                    _Local_7_.DynamicInvoke(_Local_3_);

                    // Restores the draw flags saved before the call so that the kept RenderContext
                    // keeps its own flags for later pages.
                    if (_Local_8_ != null)
                    {
                        _Local_8_.SetDrawFlags(_Local_9_);
                    }
                }
            }

            if (!A_2)
            {
                return;
            }

            // Same page numbers as for the text commands, computed once for all the HTML
            // placeholder entries.
            int _Local_11_ = document.GetPages().IndexOf(A_0) + 1 + horizontalOffset;
            int _Local_12_ = document.GetPages().Count + verticalOffset;

            for (int _Local_10_ = 0; _Local_10_ < Placeholders.Count; _Local_10_++)
            {
                DradaVexPdf.PdfHtmlWithPlaceHolders _Local_15_ = Placeholders[_Local_10_] as DradaVexPdf.PdfHtmlWithPlaceHolders;
                if (_Local_15_ != null)
                {
                    // Each HTML entry draws itself within the element rectangle on this page,
                    // using the computed page numbers.
                    _Local_15_.Draw(A_0, A_1, _Local_11_, _Local_12_);
                }
            }
        }

        /// <summary>
        /// Moves the target rectangle of a text command by the element location
        /// </summary>
        private void OffsetTargetRectangle(object[] A_0, RectangleF A_1)
        {
            // Only commands with more than four arguments carry a target rectangle at index 4; an
            // empty rectangle is left as it is, and anything else is moved by the element
            // location.
            if (A_0.Length <= 4)
            {
                return;
            }

            RectangleF _Local_0_ = (RectangleF)A_0[4];
            if (_Local_0_ != RectangleF.Empty)
            {
                _Local_0_.X += A_1.X;
                _Local_0_.Y += A_1.Y;
                A_0[4] = _Local_0_;
            }
        }

        #endregion

        /// <summary>
        /// Finds and replaces the page number placeholders in a text
        /// </summary>
        private class PlaceholderFormatter
        {
            /// <summary>
            /// Built once, in the static constructor, and shared by every element; one regex finds
            /// current page placeholders and the other total page placeholders.
            /// </summary>
            private static System.Text.RegularExpressions.Regex currentPageRegex;
            private static System.Text.RegularExpressions.Regex totalPagesRegex;

            static PlaceholderFormatter()
            {
                currentPageRegex = new System.Text.RegularExpressions.Regex(RepeatingCanvasInPdfPageEventParams.DecodeString("", 13), System.Text.RegularExpressions.RegexOptions.Compiled);
                totalPagesRegex = new System.Text.RegularExpressions.Regex(RepeatingCanvasInPdfPageEventParams.DecodeString("", 13), System.Text.RegularExpressions.RegexOptions.Compiled);
            }

            /// <summary>
            /// True when either pattern matches anywhere in the text; the total pages pattern is
            /// tried only if the current page pattern fails.
            /// </summary>
            public static bool IsPlaceholder(string A_0)
            {
                if (A_0 == null)
                {
                    throw new System.Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("203209140914170c420d3d013921030d390542001f42150802422a0a4358091b5c26151b17221c27195920150a1a0d", 17));
                }

                bool _Local_0_ = currentPageRegex.Match(A_0).Success;
                if (_Local_0_)
                {
                    return _Local_0_;
                }

                _Local_0_ = totalPagesRegex.Match(A_0).Success;
                return _Local_0_;
            }

            /// <summary>
            /// Replaces every current page match first, then every total pages match, with the
            /// numbers written as integers; text with no matches comes back unchanged.
            /// </summary>
            public static string FormatPlaceholders(string A_0, PageNumbers A_1)
            {
                if (A_0 == null)
                {
                    throw new System.Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("202f330b294c1e331a261a210d3f4822281f38460f3f4b33014120150f2c1f4b1643170c", 2));
                }

                A_0 = currentPageRegex.Replace(A_0, A_1.CurrentPage.ToString());
                A_0 = totalPagesRegex.Replace(A_0, A_1.TotalPages.ToString());

                return A_0;
            }
        }

        #region RepeatingCanvas: private types

        /// <summary>
        /// Text command kept with its drawing arguments
        /// </summary>
        private class CanvasItem
        {
            /// <summary>
            /// The drawing arguments of the text command, with the text at index 1 and the location
            /// at index 0.
            /// </summary>
            private object[] arguments;

            /// <summary>
            /// Point or Rectangle, which decides how RenderItems reads index 0 and which RenderText
            /// delegate it uses.
            /// </summary>
            private TextCommandTarget kind;

            public object[] Arguments()
            {
                return this.arguments;
            }

            public TextCommandTarget Kind()
            {
                return this.kind;
            }

            /// <summary>
            /// Constructor
            /// </summary>
            /// <param name="A_0">drawing arguments</param>
            /// <param name="A_1">kind of the text command</param>
            public CanvasItem(object[] A_0, TextCommandTarget A_1)
            {
                // A null argument array is rejected, since RenderItems copies and indexes it on
                // every page.
                if (A_0 == null)
                {
                    throw new System.Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("203f3208041f6b4c2435321d180a32072867292f2c2135", 7));
                }

                this.arguments = A_0;
                this.kind = A_1;
            }
        }

        /// <summary>
        /// Values for the page number placeholders
        /// </summary>
        private struct PageNumbers
        {
            /// <summary>
            /// Current page number
            /// </summary>
            public int CurrentPage;

            /// <summary>
            /// Total pages count
            /// </summary>
            public int TotalPages;
        }

        #endregion
    }
}
