namespace LanriVia
{
	/// <summary>Handler of the page-start event of the page event hub</summary>
	internal delegate void HyperlinkFilter(SlotState A_0);

	/// <summary>Handler of the page-end event of the page event hub</summary>
	internal delegate void ImageBorderOperation(CanvasBand A_0);

	/// <summary>Handler of the text event of the page event hub</summary>
	internal delegate void ImageClipOperation(CanvasSlot A_0);

	/// <summary>Handler of the progress event of the page event hub</summary>
	internal delegate void ElementFilter(ValueHolder A_0);
}
