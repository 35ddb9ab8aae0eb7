/*
 * Declares the drawing operations of a page or canvas surface: lines, rectangles, polygons,
 * circles, arcs, text, nested layouts and images, with every drawing call but DrawSized taking a
 * RenderContext and many a RectangleF clip. Besides drawing, it offers unit conversion, text
 * measuring, opacity objects and default render options. Several shapes come as overloads that
 * differ only in how the position is passed and whether a clip rectangle is given.
 */
using System.Drawing;

namespace LanriVia
{
	/// <summary>
	/// The drawing surface of a page or a canvas; ElementLayouter implements it.
	/// </summary>
	internal interface CanvasContent
	{
		RectangleF Bounds { get; }

		DpiSettings ScaleMode { get; }

		RenderMode RenderingMode { get; set; }

		bool IsVisible { get; set; }

		bool IsLocked { get; set; }

		RenderContext CreateDefaultOptions();

		/// <summary>
		/// By the units DpiSettings defines, 72 in Point and 96 in Pixel both stand for one inch,
		/// while Screen depends on the display resolution.
		/// </summary>
		float ConvertUnits(float value, DpiSettings fromUnit, DpiSettings toUnit);

		float ComputeAvailableWidth(float A_0, RenderContext A_1);

		SizeF MeasureTextSize(string A_0, FontHandle A_1);

		PdfOpacity CreateLayoutElement(int value, BlendMode blendMode);

		/// <summary>
		/// The only drawing call without a RenderContext: the ElementGroup gets just a position and
		/// a size.
		/// </summary>
		void DrawSized(PointF pos, SizeF size, ElementGroup canvas);

		void DrawLineCoordsFull(float x1, float y1, float x2, float y2, RenderContext context, RectangleF clipRectangle);

		/// <summary>
		/// This call and the next give the same rectangle whole or as location plus size, and
		/// neither takes a clip; DrawRectCoordsFull and DrawRectCore take a clip rectangle.
		/// </summary>
		void DrawRectWithWriter(RectangleF rectangle, RenderContext context);

		void DrawRectAtWithWriter(PointF location, SizeF size, RenderContext context);

		void DrawRectCoordsFull(float x, float y, float width, float height, RenderContext context, RectangleF clipRectangle);

		void DrawPolygonInBounds(PointF[] points, RenderContext context, RectangleF clipBounds);

		void DrawElementsAtWithWriter(float x, float y, PathSegment[] segments, RenderContext context);

		void RenderElements(PointF location, PathSegment[] segments, RenderContext context, RectangleF clipRectangle);

		void RenderQuad(PointF point1, PointF point2, PointF point3, PointF point4, RenderContext context, RectangleF clipRectangle);

		/// <summary>
		/// Of the circle calls, only DrawCircleAt takes no clip rectangle; the others pass the
		/// center either as a PointF or as two floats.
		/// </summary>
		void DrawCircleAt(PointF center, float radius, RenderContext pen);

		void DrawCircleClipped(PointF center, float radius, RenderContext pen, RectangleF viewportRectangle);

		void StrokeCircleClipped(float centerX, float centerY, float radius, RenderContext pen, RectangleF viewportRectangle);

		void DrawEllipse(PointF center, float radius, float startAngle, float sweepAngle, RenderContext pen, RectangleF viewportRectangle);

		void DrawEllipseClipped(float centerX, float centerY, float radius, float startAngle, float sweepAngle, RenderContext pen, RectangleF viewportRectangle);

		/// <summary>Draws an arc of the ellipse in the rectangle from the start angle over the sweep angle.</summary>
		void LayoutAndDrawLines(RectangleF A_0, float A_1, float A_2, RenderContext A_3, RectangleF A_4);

		/// <summary>Draws a slice of the ellipse in the rectangle from the start angle over the sweep angle.</summary>
		void LayoutAlignedLines(RectangleF A_0, float A_1, float A_2, RenderContext A_3, RectangleF A_4);

		void DrawTextAtOnCanvas(float x, float y, string text, FontHandle font, RenderContext context);

		void DrawTextAtInBounds(float x, float y, string text, FontHandle font, RenderContext context, RectangleF clipBounds);

		void DrawTextInBounds(PointF location, string text, FontHandle font, RenderContext context, RectangleF clipBounds);

		string DrawTextCore(RectangleF bounds, string text, FontHandle font, RenderContext context, RectangleF clip);

		string DrawStringInClipRect(float A_0, float A_1, float A_2, float A_3, string A_4, FontHandle A_5, RenderContext A_6, RectangleF A_7);

		string DrawStringWithMeasuredHeight(float A_0, float A_1, float A_2, string A_3, FontHandle A_4, RenderContext A_5, RectangleF A_6);

		/// <summary>
		/// Takes one template for the first page and another for every later page, besides the text
		/// location, the bounds size and a bounds rectangle.
		/// </summary>
		INode LayoutCore(PointF textLocation, SizeF boundsSize, INode firstPageTemplate, INode otherPagesTemplate, RenderContext renderContext, RectangleF boundsRectangle);

		INode Render(PointF location, INode element, SizeF size, RenderContext context, RectangleF clipRect);

		void DrawRectCore(RectangleF rectangle, RenderContext context, RectangleF clipRectangle);

		void DrawLineCore(PointF start, PointF end, RenderContext context, RectangleF clipRectangle);

		INode RenderLayout(PointF location, INode element, SizeF size, float maxHeight, float width, RenderContext context, RectangleF clipRect);

		INode ComposeImages(PointF location, SizeF size, Image image, Image maskImage, RenderContext context, RectangleF clipRectangle, bool markMaskDirty);

		/// <summary>
		/// Takes the images with an array of sizes, an available width and horizontal and vertical
		/// spacing, and reports through three out parameters besides the returned INode.
		/// </summary>
		INode ComposeImages(PointF location, Image[] sourceImages, Size[] imageSizes, float availableWidth, float horizontalSpacing, float verticalSpacing, RenderContext renderContext, RectangleF clipRect, out int lastIndex, out RectangleF usedArea, out RectangleF[] imageAreas);
	}
}
