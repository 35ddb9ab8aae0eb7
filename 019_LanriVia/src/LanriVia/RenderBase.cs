/*
 * Declares a drawing surface as abstract members that mirror System.Drawing.Graphics. The members
 * cover setup and teardown, saving and restoring state, nested containers, the world and page
 * transform, the clip, and the fill, stroke, image and text calls. The class holds no state and no
 * drawing logic of its own. The state that a sequence of calls builds up lives entirely in the
 * subclass that implements these members.
 */
using System.Drawing;
using System.Drawing.Drawing2D;

namespace LanriVia
{
    /// <summary>
    /// The surface the metafile players draw on, with the calls of a Graphics; BrushedImagePainter writes them to a PDF page
    /// </summary>
    internal abstract class RenderBase
    {
        public abstract void Initialize();
        public abstract void ReleaseResources();
        public abstract void HandleFailure(System.Exception exception);

        /// <summary>
        /// The GraphicsState returned by SaveState is what RestoreState takes, and the
        /// GraphicsContainer from either begin call is what CloseContainer takes, matching the
        /// pairs on Graphics.
        /// </summary>
        public abstract GraphicsState SaveState();
        public abstract void RestoreState(GraphicsState state);
        public abstract GraphicsContainer BeginContainer2();
        /// <summary>
        /// Takes a destination rectangle, a source rectangle and the unit of the source, the same
        /// shape as the Graphics.BeginContainer overload that maps one rectangle onto the other.
        /// </summary>
        public abstract GraphicsContainer BeginContainerWithRect(RectangleF destination, RectangleF source, GraphicsUnit unit);
        public abstract void CloseContainer(GraphicsContainer container);

        public abstract void SetTransform(Matrix transform);
        /// <summary>
        /// MatrixOrder chooses whether the change is applied before or after the current transform,
        /// as it does on Graphics.
        /// </summary>
        public abstract void MultiplyTransform2(Matrix matrix, MatrixOrder order);
        public abstract void Translate(float dx, float dy, MatrixOrder order);
        public abstract void RotateClip(float angle, MatrixOrder order);
        public abstract void ScaleClip(float sx, float sy, MatrixOrder order);
        public abstract void ResetClipTransform();
        public abstract void SetPageUnit(GraphicsUnit unit);
        public abstract void SetPageScale(float scale);
        public abstract void SetRenderingOrigin(Point origin);

        /// <summary>
        /// CombineMode chooses how the new area merges with the current clip, as it does in
        /// Graphics.SetClip.
        /// </summary>
        public abstract void ClipToPath(GraphicsPath path, CombineMode mode);
        public abstract void ClipToRectangle(RectangleF rect, CombineMode mode);
        public abstract void ClipToRegion(Region region, CombineMode mode);
        public abstract void ExcludeRectangle(Rectangle rect);
        public abstract void IntersectRectangle(RectangleF rect);
        public abstract void TranslateClip(float dx, float dy);
        public abstract void SetInfiniteClip();

        public abstract void ClearPage(Color color);
        public abstract void FillPath(Brush brush, GraphicsPath path);
        public abstract void FillRectangle(Brush brush, RectangleF rect);
        public abstract void FillRectangles(Brush brush, RectangleF[] rects);
        public abstract void FillRegion(Brush brush, Region region);
        public abstract void FillPolygon(Brush brush, PointF[] points, FillMode fillMode, float tension);
        public abstract void FillPathElements(Brush brush, PointF[] points);
        public abstract void DrawPathOutline(Pen pen, GraphicsPath path);
        public abstract void DrawPolyline(Pen pen, PointF[] points);
        public abstract void DrawPolygon(Pen pen, PointF[] points, float tension, FillMode fillMode);
        public abstract void DrawRectangle(Pen pen, RectangleF rect);
        public abstract void DrawArc(Pen pen, RectangleF rect, float startAngle, float sweepAngle);
        /// <summary>
        /// srcRect is measured in srcUnit and mapped onto destRect, matching the Graphics.DrawImage
        /// overload with the same parameters.
        /// </summary>
        public abstract void DrawImage(Image image, RectangleF destRect, RectangleF srcRect, GraphicsUnit srcUnit);
        /// <summary>
        /// points holds the destination corners, matching the Graphics.DrawImage overload that
        /// takes a point array, a source rectangle and a unit.
        /// </summary>
        public abstract void DrawImageOnQuad(Image image, PointF[] points, RectangleF srcRect, GraphicsUnit srcUnit);
        public abstract void DrawImageWithBrush(Image image, Brush brush, RectangleF destRect, RectangleF srcRect, uint rasterOperation, bool masked, Bitmap mask, bool flipMask);
        public abstract void FillPie(Brush brush, float x, float y, float width, float height, float startAngle, float sweepAngle);
        public abstract void FillEllipse(Brush brush, RectangleF rect);
        public abstract void DrawPie(Pen pen, RectangleF rect, float startAngle, float sweepAngle);
        public abstract void DrawEllipse(Pen pen, RectangleF rect);
        public abstract void DrawBeziers(Pen pen, PointF[] points);
        public abstract void DrawRectangles(Pen pen, RectangleF[] rects);
        /// <summary>
        /// The text is laid out inside the layout rectangle according to format, matching the
        /// Graphics.DrawString overload with the same parameters.
        /// </summary>
        public abstract void DrawString(string text, Font font, Brush brush, RectangleF layout, StringFormat format);
    }
}
