using System.Collections;
using System.Drawing;

namespace LanriVia
{
	/// <summary>
	/// The state a drawing or a layout runs with: the graphics and text state of the content stream,
	/// the transform, the fill pattern, and the data of an HTML conversion placed on the pages.
	/// CanvasSettings holds the state; this class adds the conversion options and the offsets.
	/// </summary>
	internal abstract partial class RenderContext
	{
		private float verticalOffset;

		private float offsetX;

		private bool multiplePages = true;

		private float topPadding;

		private float bottomPadding;

		private bool validationEnabled;

		private bool textEnabled = true;

		private bool imagesEnabled = true;

		private bool avoidImageBreak;

		private bool fontEmbedding = true;

		private bool convertHttpLinks = true;

		private bool convertInternalLinks = true;

		private bool liveExcludedElements;

		private bool retrieveExcludedElements;

		private bool useXmlParser;

		private bool overridePageSize;

		private bool overridePageSettings;

		private bool customTagHandling;

		private int imageCompressionQuality = -1;

		private int imageSubsampling = -1;

		private bool imageResize;

		private bool imageAlwaysCenter;

		private bool scrollEnabled;

		private bool repeatTheadStacked;

		private bool repeatTfootStacked;

		private bool canBreak = true;

		private bool canSplit = true;

		private bool hasTransform;

		private bool singleFrame;

		private bool useLayout;

		private ValidationState validationState;

		// graphics state
		public abstract RenderMode GetStroke();

		public abstract void SetStroke(RenderMode value);

		/// <summary>Fill color.</summary>
		public abstract PdfColor2 GetShadow();

		public abstract void SetShadow(PdfColor2 value);

		/// <summary>Stroke color.</summary>
		public abstract PdfColor2 GetGlow();

		public abstract void SetGlow(PdfColor2 value);

		/// <summary>Line width.</summary>
		public abstract float GetZoom();

		public abstract void SetZoom(float value);

		/// <summary>Line cap.</summary>
		public abstract PdfLineCap GetDirection();

		public abstract void SetDirection(PdfLineCap value);

		/// <summary>Line join.</summary>
		public abstract PdfLineJoin GetPlacement();

		public abstract void SetPlacement(PdfLineJoin value);

		/// <summary>Dash pattern.</summary>
		public abstract DashPattern GetItemAlignment();

		public abstract void SetItemAlignment(DashPattern value);

		/// <summary>Opacity and blending (the extended graphics state).</summary>
		public abstract PdfOpacity GetContentPadding();

		public abstract void SetContentPadding(PdfOpacity value);

		/// <summary>Fill rule.</summary>
		public abstract FillKind GetImage();

		public abstract void SetImage(FillKind value);

		/// <summary>Fill pattern: a gradient or a tiling canvas.</summary>
		public abstract IBaseStyle GetTiling();

		public abstract void SetTiling(IBaseStyle value);

		public abstract ColorSpaceKind GetTextStyle();

		public abstract void SetTextStyle(ColorSpaceKind value);

		public abstract BorderColors GetShape();

		/// <summary>Border widths.</summary>
		public abstract Thickness GetTint();

		public abstract Thickness GetStartShade();

		public abstract Thickness GetEndShade();

		public abstract float GetWidth();

		// transform
		public abstract TransformMatrix GetTransform();

		public abstract float GetCanvasDepth();

		/// <summary>Translates.</summary>
		public abstract void MoveCanvas(float A_0, float A_1);

		public abstract void ScaleCanvas(float A_0, float A_1);

		/// <summary>Rotates by the angle in degrees.</summary>
		public abstract void ScaleCanvasUniform(float A_0);

		/// <summary>Skews by the two angles in degrees.</summary>
		public abstract void SetCanvasDepth(float A_0, float A_1);

		// text state
		/// <summary>Character spacing.</summary>
		public abstract float GetInset();

		public abstract void SetInset(float value);

		/// <summary>Word spacing.</summary>
		public abstract float GetOffset();

		public abstract void SetOffset(float value);

		/// <summary>Horizontal scaling in percent.</summary>
		public abstract float GetScale();

		public abstract void SetScale(float value);

		/// <summary>Leading in percent of the font size.</summary>
		public abstract float GetGap();

		public abstract void SetGap(float value);

		/// <summary>Text rise.</summary>
		public abstract float GetRatio();

		public abstract void SetRatio(float value);

		/// <summary>Text rendering mode.</summary>
		public abstract StrokeDefaults GetDivider();

		public abstract void SetDivider(StrokeDefaults value);

		public abstract int GetLimit();

		/// <summary>Horizontal alignment of text.</summary>
		public abstract Alignment2 GetAnchorPoint();

		public abstract void SetAnchorPoint(Alignment2 value);

		/// <summary>Vertical alignment of text.</summary>
		public abstract Direction GetJustify();

		public abstract void SetJustify(Direction value);

		/// <summary>Right to left text.</summary>
		public abstract bool GetIsEditable();

		public abstract void SetIsEditable(bool value);

		public abstract bool GetIsVertical();

		public abstract bool GetIsAnimated();

		public abstract bool GetIsSelected();

		public abstract bool GetIsHidden();

		public abstract bool GetShowBorders();

		/// <summary>Lays out without placing: the slices get empty bounds.</summary>
		public abstract bool GetIsPrinted();

		/// <summary>Places text lines on their ascent.</summary>
		public abstract bool GetIsFixed();

		/// <summary>Lets the first character of CJK text hang out of the line.</summary>
		public abstract bool GetIsReadOnly();

		/// <summary>Closes each path before painting it.</summary>
		public abstract bool GetIsCropped();

		public abstract void SetIsCropped(bool value);

		/// <summary>Clips each slice to its page.</summary>
		public abstract bool GetIsClipped();

		/// <summary>Renders images drawn by the layout.</summary>
		public abstract bool GetIsDrawn();

		public abstract void SetIsDrawn(bool value);

		// where the drawing ended
		public abstract int GetCurrentPage();

		public abstract void SetCurrentPage(int value);

		public abstract RectangleF GetPageBounds();

		public abstract void SetPageBounds(RectangleF value);

		// data of an HTML conversion
		/// <summary>The elements of the converted HTML document.</summary>
		public abstract PdfCanvas2 GetHeader();

		public abstract void SetHeader(PdfCanvas2 value);

		/// <summary>Page and text events raised while the layout runs.</summary>
		public abstract PageEventHub GetBackground();

		public abstract void SetBackground(PageEventHub value);

		/// <summary>Paging options.</summary>
		public abstract PathStream GetFooter();

		public abstract void SetFooter(PathStream value);

		/// <summary>HTTP response headers of the converted page.</summary>
		public abstract void SetAttributes(Hashtable value);

		public abstract void SetCache(Hashtable value);

		/// <summary>Text fragments of the converted document.</summary>
		public abstract ItemCollection2 GetOverlay();

		/// <summary>Table cells of the converted document.</summary>
		public abstract ChildCollection GetWatermark();

		/// <summary>Table columns of the converted document.</summary>
		public abstract LayerCollection GetBorder();

		/// <summary>Areas of the converted document left out of the output.</summary>
		public abstract ElementCollection GetMargins();

		public PdfOptions GetOptions() => GetHeader() == null ? null : GetHeader().Options;

		public PdfLayout GetPageLayout() => GetHeader() == null ? null : GetHeader().Layout;

		public ValidationState GetValidationState()
		{
			if (this.validationState == null)
			{
				this.validationState = new ValidationState();
			}
			return this.validationState;
		}

		public RenderContext Clone() => (RenderContext)this.MemberwiseClone();

		/// <summary>Vertical position of the current page in the whole layout.</summary>
		public float GetVerticalOffset() => this.verticalOffset;

		public void SetVerticalOffset(float value) => this.verticalOffset = value;

		public void SetOffsetX(float value) => this.offsetX = value;

		/// <summary>The layout goes on to new pages when the content does not fit.</summary>
		public bool GetMultiplePages() => this.multiplePages;

		public void SetMultiplePages(bool value) => this.multiplePages = value;

		public float GetTopPadding() => this.topPadding;

		public void SetTopPadding(float value) => this.topPadding = value;

		public float GetBottomPadding() => this.bottomPadding;

		public void SetBottomPadding(float value) => this.bottomPadding = value;

		/// <summary>Breaks pages between text lines rather than through them.</summary>
		public bool GetValidationEnabled() => this.validationEnabled;

		public void SetValidationEnabled(bool value) => this.validationEnabled = value;

		public bool GetTextEnabled() => this.textEnabled;

		public void SetTextEnabled(bool value) => this.textEnabled = value;

		public bool GetImagesEnabled() => this.imagesEnabled;

		public void SetImagesEnabled(bool value) => this.imagesEnabled = value;

		public bool GetAvoidImageBreak() => this.avoidImageBreak;

		public void SetAvoidImageBreak(bool value) => this.avoidImageBreak = value;

		public bool GetFontEmbedding() => this.fontEmbedding;

		public void SetFontEmbedding(bool value) => this.fontEmbedding = value;

		public bool GetConvertHttpLinks() => this.convertHttpLinks;

		public void SetConvertHttpLinks(bool value) => this.convertHttpLinks = value;

		public bool GetConvertInternalLinks() => this.convertInternalLinks;

		public void SetConvertInternalLinks(bool value) => this.convertInternalLinks = value;

		public bool GetLiveExcludedElements() => this.liveExcludedElements;

		public void SetLiveExcludedElements(bool value) => this.liveExcludedElements = value;

		public bool GetRetrieveExcludedElements() => this.retrieveExcludedElements;

		public void SetRetrieveExcludedElements(bool value) => this.retrieveExcludedElements = value;

		public void SetUseXmlParser(bool value) => this.useXmlParser = value;

		public void SetOverridePageSize(bool value) => this.overridePageSize = value;

		public void SetOverridePageSettings(bool value) => this.overridePageSettings = value;

		public void SetCustomTagHandling(bool value) => this.customTagHandling = value;

		public void SetImageCompressionQuality(int value) => this.imageCompressionQuality = value;

		public void SetImageSubsampling(int value) => this.imageSubsampling = value;

		public void SetImageResize(bool value) => this.imageResize = value;

		public void SetImageAlwaysCenter(bool value) => this.imageAlwaysCenter = value;

		public void SetScrollEnabled(bool value) => this.scrollEnabled = value;

		public void SetRepeatTheadStacked(bool value) => this.repeatTheadStacked = value;

		public void SetRepeatTfootStacked(bool value) => this.repeatTfootStacked = value;

		/// <summary>An image may break across pages.</summary>
		public bool GetCanBreak() => this.canBreak;

		public void SetCanBreak(bool value) => this.canBreak = value;

		public bool GetCanSplit() => this.canSplit;

		public void SetCanSplit(bool value) => this.canSplit = value;

		public void SetHasTransform(bool value) => this.hasTransform = value;

		public void SetUseLayout(bool value) => this.useLayout = value;

		// options of an HTML image placed on a page
		public bool ProtectSourceImage { get; set; }

		public bool SkipOutput { get; set; }

		public bool ImageExportMayBeEnabled { get; set; }

		public bool KeepOriginalImages { get; set; }

		public RenderMode Cropping { get; set; }

		public bool SingleHtmlConversion { get; set; }

		public bool RasterizeOutput { get; set; }

		public void SetSingleFrame(bool value) => this.singleFrame = value;
	}
}
