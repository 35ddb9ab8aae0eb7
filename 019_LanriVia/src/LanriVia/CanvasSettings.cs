using System;
using System.Collections;
using System.Drawing;

namespace LanriVia {
    internal class CanvasSettings : RenderContext {
        public struct LabelInfo
        {
            private string text;
            private bool isOptional;

            public string GetText()
            {
                if (this.text == null)
                {
                    return string.Empty;
                }
                return this.text;
            }

            public void SetText(string value)
            {
                if (value == null)
                {
                    throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 14));
                }
                this.text = value;
            }

            public bool GetIsOptional()
            {
                return this.isOptional;
            }

            public void SetIsOptional(bool value)
            {
                this.isOptional = value;
            }

            public LabelInfo(string A_0, bool A_1)
            {
                if (A_0 == null)
                {
                    throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 10));
                }
                this.isOptional = A_1;
                this.text = A_0;
            }
        }

        private bool isEnabled;
        private bool showBorders = true;
        private bool showHeader;
        private bool showFooter;
        private bool keepRatio;
        private bool showPageNumber = true;
        private bool autoFit;
        private bool visible = true;
        private bool rotated = true;
        private Hashtable attributes;
        private Hashtable cache = new Hashtable();
        private PdfCanvas2 header;
        private PathStream footer;
        private PageEventHub background;
        private ItemCollection2 overlay;
        private ChildCollection watermark;
        private LayerCollection border;
        private ElementCollection margins;
        private int pageCount;
        private int currentPage = -1;
        private RectangleF pageBounds = RectangleF.Empty;
        private bool isDrawn = true;
        private bool isPrinted;
        private bool isCropped;
        private bool isSelected;
        private bool isHidden = true;
        private float opacity = 0.5f;
        private float width;
        private bool isInline = true;
        private bool isBold;
        private bool isItalic = true;
        private int columns = 50;
        private int rows = 50;
        private bool isFixed = true;
        private bool isLocal = true;
        private float height;
        private float spacing;
        private bool isUnderlined = true;
        private bool isCentered = true;
        private bool isReadOnly;
        private bool isEditable;
        private bool isVertical = true;
        private bool isTransparent;
        private bool isClipped;
        private RenderMode stroke;
        private GradientBrush elementFrame;
        private IBaseStyle tiling;
        private ColorSpaceKind textStyle;
        private bool isAnimated;
        private Thickness startShade = Thickness.Zero;
        private Thickness endShade = Thickness.Zero;
        private Alignment2 anchorPoint;
        private Direction justify;
        private PdfLineCap direction = PdfLineCap.Butt;
        private PdfLineJoin placement = PdfLineJoin.Miter;
        private DashPattern itemAlignment;
        private StrokeDefaults divider;
        private float scale = -1f;
        private float gap = -1f;
        private float ratio = -1f;
        private float inset;
        private float offset;
        private int limit = -1;
        private float zoom = -1f;
        private PdfColor2 shadow = PdfColor2.Empty;
        private BorderColors shape;
        private PdfColor2 glow = PdfColor2.Empty;
        private Thickness tint = Thickness.Unit;
        private TransformMatrix transform = new TransformMatrix();
        private PdfOpacity contentPadding;
        private Cell cellContent;
        private FillKind image;
        private float thickness;
        private CanvasSettings.LabelInfo label;

        public CanvasSettings()
        {
        }

        public bool GetIsEnabled()
        {
            return this.isEnabled;
        }

        public void SetIsEnabled(bool value)
        {
            if (this.isEnabled != value)
            {
                this.isEnabled = value;
            }
        }

        public override bool GetShowBorders()
        {
            return this.showBorders;
        }

        public void SetShowBorders(bool value)
        {
            this.showBorders = value;
        }

        public bool GetShowHeader()
        {
            return this.showHeader;
        }

        public void SetShowHeader(bool value)
        {
            this.showHeader = value;
        }

        public bool GetShowFooter()
        {
            return this.showFooter;
        }

        public void SetShowFooter(bool value)
        {
            this.showFooter = value;
        }

        public bool GetKeepRatio()
        {
            return this.keepRatio;
        }

        public void SetKeepRatio(bool value)
        {
            this.keepRatio = value;
        }

        public bool GetShowPageNumber()
        {
            return this.showPageNumber;
        }

        public void SetShowPageNumber(bool value)
        {
            this.showPageNumber = value;
        }

        public bool GetAutoFit()
        {
            return this.autoFit;
        }

        public void SetAutoFit(bool value)
        {
            this.autoFit = value;
        }

        public bool GetVisible()
        {
            return this.visible;
        }

        public void SetVisible(bool value)
        {
            this.visible = value;
        }

        public bool GetRotated()
        {
            return this.rotated;
        }

        public void SetRotated(bool value)
        {
            this.rotated = value;
        }

        public Hashtable GetAttributes()
        {
            return this.attributes;
        }

        public override void SetAttributes(Hashtable value)
        {
            this.attributes = value;
        }

        public Hashtable GetCache()
        {
            return this.cache;
        }

        public override void SetCache(Hashtable value)
        {
            this.cache = value;
        }

        public override PdfCanvas2 GetHeader()
        {
            return this.header;
        }

        public override void SetHeader(PdfCanvas2 value)
        {
            this.header = value;
        }

        public override PathStream GetFooter()
        {
            return this.footer;
        }

        public override void SetFooter(PathStream value)
        {
            this.footer = value;
        }

        public override PageEventHub GetBackground()
        {
            return this.background;
        }

        public override void SetBackground(PageEventHub value)
        {
            this.background = value;
        }

        public override ItemCollection2 GetOverlay()
        {
            if (this.overlay == null)
            {
                this.overlay = new ItemCollection2();
            }
            return this.overlay;
        }

        public void SetOverlay(ItemCollection2 value)
        {
            this.overlay = value;
        }

        public override ChildCollection GetWatermark()
        {
            if (this.watermark == null)
            {
                this.watermark = new ChildCollection();
            }
            return this.watermark;
        }

        public void SetWatermark(ChildCollection value)
        {
            this.watermark = value;
        }

        public override LayerCollection GetBorder()
        {
            if (this.border == null)
            {
                this.border = new LayerCollection();
            }
            return this.border;
        }

        public void SetBorder(LayerCollection value)
        {
            this.border = value;
        }

        public override ElementCollection GetMargins()
        {
            if (this.margins == null)
            {
                this.margins = new ElementCollection();
            }
            return this.margins;
        }

        public void SetMargins(ElementCollection value)
        {
            this.margins = value;
        }

        public int GetPageCount()
        {
            return this.pageCount;
        }

        public void SetPageCount(int value)
        {
            this.pageCount = value;
        }

        public override int GetCurrentPage()
        {
            return this.currentPage;
        }

        public override void SetCurrentPage(int value)
        {
            this.currentPage = value;
        }

        public override RectangleF GetPageBounds()
        {
            return this.pageBounds;
        }

        public override void SetPageBounds(RectangleF value)
        {
            this.pageBounds = value;
        }

        public override bool GetIsDrawn()
        {
            return this.isDrawn;
        }

        public override void SetIsDrawn(bool value)
        {
            this.isDrawn = value;
        }

        public override bool GetIsPrinted()
        {
            return this.isPrinted;
        }

        public void SetIsPrinted(bool value)
        {
            this.isPrinted = value;
        }

        public override bool GetIsCropped()
        {
            return this.isCropped;
        }

        public override void SetIsCropped(bool value)
        {
            this.isCropped = value;
        }

        public override bool GetIsSelected()
        {
            return this.isSelected;
        }

        public void SetIsSelected(bool value)
        {
            this.isSelected = value;
        }

        public override bool GetIsHidden()
        {
            return this.isHidden;
        }

        public void SetIsHidden(bool value)
        {
            this.isHidden = value;
        }

        public float GetOpacity()
        {
            return this.opacity;
        }

        public void SetOpacity(float value)
        {
            this.opacity = value;
        }

        public override float GetWidth()
        {
            return this.width;
        }

        public void SetWidth(float value)
        {
            this.width = value;
        }

        public bool GetIsInline()
        {
            return this.isInline;
        }

        public void SetIsInline(bool value)
        {
            this.isInline = value;
        }

        public bool GetIsBold()
        {
            return this.isBold;
        }

        public void SetIsBold(bool value)
        {
            this.isBold = value;
        }

        public bool GetIsItalic()
        {
            return this.isItalic;
        }

        public void SetIsItalic(bool value)
        {
            this.isItalic = value;
        }

        public int GetColumns()
        {
            return this.columns;
        }

        public void SetColumns(int value)
        {
            this.columns = value;
        }

        public int GetRows()
        {
            return this.rows;
        }

        public void SetRows(int value)
        {
            this.rows = value;
        }

        public override bool GetIsFixed()
        {
            return this.isFixed;
        }

        public void SetIsFixed(bool value)
        {
            this.isFixed = value;
        }

        public bool GetIsLocal()
        {
            return this.isLocal;
        }

        public void SetIsLocal(bool value)
        {
            this.isLocal = value;
        }

        public float GetHeight()
        {
            return this.height;
        }

        public void SetHeight(float value)
        {
            this.height = value;
        }

        public float GetSpacing()
        {
            return this.spacing;
        }

        public void SetSpacing(float value)
        {
            this.spacing = value;
        }

        public bool GetIsUnderlined()
        {
            return this.isUnderlined;
        }

        public void SetIsUnderlined(bool value)
        {
            this.isUnderlined = value;
        }

        public bool GetIsCentered()
        {
            return this.isCentered;
        }

        public void SetIsCentered(bool value)
        {
            this.isCentered = value;
        }

        public static int GetNoIndex()
        {
            return -1;
        }

        public override bool GetIsReadOnly()
        {
            return this.isReadOnly;
        }

        public void SetIsReadOnly(bool value)
        {
            this.isReadOnly = value;
        }

        public override bool GetIsEditable()
        {
            return this.isEditable;
        }

        public override void SetIsEditable(bool value)
        {
            if (this.isEditable != value)
            {
                this.isEditable = value;
            }
        }

        public override bool GetIsVertical()
        {
            return this.isVertical;
        }

        public void SetIsVertical(bool value)
        {
            if (this.isVertical != value)
            {
                this.isVertical = value;
            }
        }

        public bool GetIsTransparent()
        {
            return this.isTransparent;
        }

        public void SetIsTransparent(bool value)
        {
            if (this.isTransparent != value)
            {
                this.isTransparent = value;
            }
        }

        public override bool GetIsClipped()
        {
            return this.isClipped;
        }

        public void SetIsClipped(bool value)
        {
            if (this.isClipped != value)
            {
                this.isClipped = value;
            }
        }

        public override RenderMode GetStroke()
        {
            return this.stroke;
        }

        public override void SetStroke(RenderMode value)
        {
            if (this.stroke != value)
            {
                this.stroke = value;
            }
        }

        public IGradientStyle GetElementFrame()
        {
            return this.elementFrame;
        }

        public void SetElementFrame(IGradientStyle value)
        {
            if (!object.ReferenceEquals(this.elementFrame, value))
            {
                this.elementFrame = value as GradientBrush;
                this.SetTiling(value);
            }
        }

        public override IBaseStyle GetTiling()
        {
            return this.tiling;
        }

        public override void SetTiling(IBaseStyle value)
        {
            if (!object.ReferenceEquals(this.tiling, value))
            {
                this.tiling = value;
            }
        }

        public override ColorSpaceKind GetTextStyle()
        {
            return this.textStyle;
        }

        public override void SetTextStyle(ColorSpaceKind value)
        {
            if (this.textStyle != value)
            {
                this.textStyle = value;
            }
        }

        public override bool GetIsAnimated()
        {
            return this.isAnimated;
        }

        public void SetIsAnimated(bool value)
        {
            if (this.isAnimated != value)
            {
                this.isAnimated = value;
            }
        }

        public override Thickness GetStartShade()
        {
            return this.startShade;
        }

        public void SetStartShade(Thickness value)
        {
            if (this.startShade != value)
            {
                this.startShade = value;
            }
        }

        public override Thickness GetEndShade()
        {
            return this.endShade;
        }

        public void SetEndShade(Thickness value)
        {
            if (this.endShade != value)
            {
                this.endShade = value;
            }
        }

        public override Alignment2 GetAnchorPoint()
        {
            return this.anchorPoint;
        }

        public override void SetAnchorPoint(Alignment2 value)
        {
            if (this.anchorPoint != value)
            {
                this.anchorPoint = value;
            }
        }

        public override Direction GetJustify()
        {
            return this.justify;
        }

        public override void SetJustify(Direction value)
        {
            if (this.justify != value)
            {
                this.justify = value;
            }
        }

        public override PdfLineCap GetDirection()
        {
            return this.direction;
        }

        public override void SetDirection(PdfLineCap value)
        {
            if (this.direction != value)
            {
                this.direction = value;
            }
        }

        public override PdfLineJoin GetPlacement()
        {
            return this.placement;
        }

        public override void SetPlacement(PdfLineJoin value)
        {
            if (this.placement != value)
            {
                this.placement = value;
            }
        }

        public override DashPattern GetItemAlignment()
        {
            return this.itemAlignment;
        }

        public override void SetItemAlignment(DashPattern value)
        {
            if (!object.ReferenceEquals(this.itemAlignment, value))
            {
                this.itemAlignment = value;
            }
        }

        public override StrokeDefaults GetDivider()
        {
            return this.divider;
        }

        public override void SetDivider(StrokeDefaults value)
        {
            if (this.divider != value)
            {
                this.divider = value;
            }
        }

        public override float GetScale()
        {
            return this.scale;
        }

        public override void SetScale(float value)
        {
            if (this.scale != value)
            {
                this.scale = value;
            }
        }

        public override float GetGap()
        {
            return this.gap;
        }

        public override void SetGap(float value)
        {
            if (this.gap != value)
            {
                this.gap = value;
            }
        }

        public override float GetRatio()
        {
            return this.ratio;
        }

        public override void SetRatio(float value)
        {
            if (this.ratio != value)
            {
                this.ratio = value;
            }
        }

        public override float GetInset()
        {
            return this.inset;
        }

        public override void SetInset(float value)
        {
            if (this.inset != value)
            {
                this.inset = value;
            }
        }

        public override float GetOffset()
        {
            return this.offset;
        }

        public override void SetOffset(float value)
        {
            if (this.offset != value)
            {
                this.offset = value;
            }
        }

        public override int GetLimit()
        {
            return this.limit;
        }

        public void ValidateIndex(int value)
        {
            if ((value < 0 || value > 100) && value != -1)
            {
                throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 12));
            }
            if (this.limit != value)
            {
                this.limit = value;
            }
        }

        public override float GetZoom()
        {
            return this.zoom;
        }

        public override void SetZoom(float value)
        {
            if (this.zoom != value)
            {
                this.zoom = value;
            }
        }

        public override PdfColor2 GetShadow()
        {
            return this.shadow;
        }

        public override void SetShadow(PdfColor2 value)
        {
            this.shadow = value;
        }

        public override BorderColors GetShape()
        {
            if (this.shape == null)
            {
                this.shape = new BorderColors(PdfColor2.ToColor(this.GetGlow()));
            }
            return this.shape;
        }

        public void SetShape(BorderColors value)
        {
            if (value == null)
            {
                throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 16));
            }
            this.shape = value;
        }

        public override PdfColor2 GetGlow()
        {
            return this.glow;
        }

        public override void SetGlow(PdfColor2 value)
        {
            this.glow = value;
        }

        public override Thickness GetTint()
        {
            return this.tint;
        }

        public float GetCanvasWidth()
        {
            return this.transform.OffsetX();
        }

        public float GetCanvasHeight()
        {
            return this.transform.OffsetY();
        }

        public float GetCanvasX()
        {
            return this.transform.ScaleX();
        }

        public float GetCanvasY()
        {
            return this.transform.ScaleY();
        }

        public override float GetCanvasDepth()
        {
            return this.transform.Rotation();
        }

        public float GetCanvasScale()
        {
            return this.transform.SkewX();
        }

        public float GetCanvasRotation()
        {
            return this.transform.SkewY();
        }

        public override PdfOpacity GetContentPadding()
        {
            return this.contentPadding;
        }

        public override void SetContentPadding(PdfOpacity value)
        {
            if (!object.ReferenceEquals(this.contentPadding, value))
            {
                this.contentPadding = value;
            }
        }

        public Cell GetCellContent()
        {
            return this.cellContent;
        }

        public void SetCellContent(Cell value)
        {
            this.cellContent = value;
        }

        public override FillKind GetImage()
        {
            return this.image;
        }

        public override void SetImage(FillKind value)
        {
            if (value != this.image)
            {
                this.image = value;
            }
        }

        public override TransformMatrix GetTransform()
        {
            return this.transform;
        }

        public float GetThickness()
        {
            return this.thickness;
        }

        public void SetThickness(float value)
        {
            if (this.thickness != value)
            {
                this.thickness = value;
            }
        }

        internal CanvasSettings.LabelInfo GetLabel()
        {
            return this.label;
        }

        internal void SetLabel(CanvasSettings.LabelInfo value)
        {
            this.label = value;
        }

        public override void MoveCanvas(float A_0, float A_1)
        {
            this.transform.Translate(A_0, A_1);
        }

        public void ResizeCanvas(SizeF A_0)
        {
            this.transform.Translate(A_0);
        }

        public override void ScaleCanvas(float A_0, float A_1)
        {
            this.transform.Scale(A_0, A_1);
        }

        public void ScaleCanvasTo(SizeF A_0)
        {
            this.transform.Scale(A_0);
        }

        public override void ScaleCanvasUniform(float A_0)
        {
            this.transform.Rotate(A_0);
        }

        public override void SetCanvasDepth(float A_0, float A_1)
        {
            this.transform.Skew(A_0, A_1);
        }

        public void SkewCanvas(SizeF A_0)
        {
            this.transform.Skew(A_0);
        }
    }
}
