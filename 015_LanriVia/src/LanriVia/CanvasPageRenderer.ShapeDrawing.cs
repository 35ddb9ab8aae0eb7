using System;
using System.Drawing;

namespace LanriVia
{
    internal partial class CanvasPageRenderer : ICanvasLayout, IDrawableBlock
    {
        // Methods

        protected bool DrawRectangle(RectangleF rectangle, float radiusX, float radiusY, IRenderContext context, RectangleF bounds)
        {
            if (context == null)
            {
                return false;
            }
            if (IsRenderingSuppressed(context))
            {
                return false;
            }
            bool visible = this.IsVisible(rectangle);
            if (IsDrawingEnabled(context) && visible)
            {
                ElementNode node = this.GetElementNode();
                CanvasState state = context.GetState();
                context.SetState(CanvasState.Drawing);
                rectangle = this.TransformRectangle(rectangle);
                node.GetRenderer().DrawRectangleCore(rectangle, radiusX, radiusY, context, bounds);
                context.SetState(state);
            }
            return visible;
        }

        protected bool DrawQuad(PointF point1, PointF point2, PointF point3, PointF point4, IRenderContext context, RectangleF bounds)
        {
            if (context == null)
            {
                return false;
            }
            if (IsRenderingSuppressed(context))
            {
                return false;
            }
            bool visible = this.IsVisible(point1, point2, point3, point4);
            if (IsDrawingEnabled(context) && visible)
            {
                ElementNode node = this.GetElementNode();
                CanvasState state = context.GetState();
                context.SetState(CanvasState.Drawing);
                this.TransformPoints(ref point1, ref point2, ref point3, ref point4);
                node.GetRenderer().DrawQuadInBounds(point1, point2, point3, point4, context, bounds);
                context.SetState(state);
            }
            return visible;
        }

        protected bool DrawSizedItem(PointF location, SizeF size, ICanvasElement element, ICanvasElement secondElement, IRenderContext context, RectangleF bounds)
        {
            if (element == null)
            {
                throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 14));
            }
            if (secondElement == null)
            {
                throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 14));
            }
            if (context == null)
            {
                return false;
            }
            if (IsRenderingSuppressed(context))
            {
                return false;
            }
            bool visible = this.IsVisible(location, size);
            if (IsDrawingEnabled(context) && visible)
            {
                ElementNode node = this.GetElementNode();
                CanvasState state = context.GetState();
                context.SetState(CanvasState.Drawing);
                location = this.TransformPoint(location);
                node.GetRenderer().PlaceInBounds(location, size, element, secondElement, context, bounds);
                context.SetState(state);
            }
            return visible;
        }

        protected bool DrawOffsetItem(PointF location, ICanvasElement element, SizeF size, IRenderContext context, RectangleF bounds)
        {
            if (element == null)
            {
                throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 7));
            }
            if (context == null)
            {
                return false;
            }
            if (context.IsDisabled())
            {
                return false;
            }
            if (IsRenderingSuppressed(context))
            {
                return false;
            }
            bool visible = this.IsVisible(location, size);
            if (IsDrawingEnabled(context) && visible)
            {
                ElementNode node = this.GetElementNode();
                CanvasState state = context.GetState();
                context.SetState(CanvasState.Drawing);
                location = this.TransformPoint(location);
                node.GetRenderer().RenderCore(location, element, size, context, bounds);
                context.SetState(state);
            }
            return visible;
        }

        protected bool DrawPointArea(PointF center, float radiusX, float rotation, float radiusY, IRenderContext context, RectangleF bounds)
        {
            if (context == null)
            {
                return false;
            }
            if (IsRenderingSuppressed(context))
            {
                return false;
            }
            bool visible = this.IsVisible(center, radiusX, radiusY);
            if (IsDrawingEnabled(context) && visible)
            {
                ElementNode node = this.GetElementNode();
                CanvasState state = context.GetState();
                context.SetState(CanvasState.Drawing);
                center = this.TransformCenter(center, radiusX, radiusY);
                node.GetRenderer().DrawPointAreaCore(center, radiusX, rotation, radiusY, context, bounds);
                context.SetState(state);
            }
            return visible;
        }

        protected bool DrawRectangleInBounds(RectangleF rectangle, IRenderContext context, RectangleF bounds)
        {
            if (context == null)
            {
                return false;
            }
            if (IsRenderingSuppressed(context))
            {
                return false;
            }
            bool visible = this.IsVisible(rectangle);
            if (IsDrawingEnabled(context) && visible)
            {
                ElementNode node = this.GetElementNode();
                CanvasState state = context.GetState();
                context.SetState(CanvasState.Drawing);
                rectangle = this.TransformRectangle(rectangle);
                node.GetRenderer().DrawRectangleInBoundsCore(rectangle, context, bounds);
                context.SetState(state);
            }
            return visible;
        }

        protected bool DrawLine(PointF start, PointF end, IRenderContext context, RectangleF bounds)
        {
            if (context == null)
            {
                return false;
            }
            if (IsRenderingSuppressed(context))
            {
                return false;
            }
            bool visible = this.IsVisible(start, end);
            if (IsDrawingEnabled(context) && visible)
            {
                ElementNode node = this.GetElementNode();
                CanvasState state = context.GetState();
                context.SetState(CanvasState.Drawing);
                this.TransformPoints(ref start, ref end);
                node.GetRenderer().DrawLineCore(start, end, context, bounds);
                context.SetState(state);
            }
            return visible;
        }

        protected bool DrawPolygon(PointF origin, PathSegment[] segments, IRenderContext context, RectangleF bounds)
        {
            if (segments == null)
            {
                throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 9));
            }
            if (context == null)
            {
                return false;
            }
            if (IsRenderingSuppressed(context))
            {
                return false;
            }
            bool visible = this.IsVisible(origin, segments);
            if (IsDrawingEnabled(context) && visible)
            {
                ElementNode node = this.GetElementNode();
                CanvasState state = context.GetState();
                context.SetState(CanvasState.Drawing);
                origin = this.TransformOrigin(origin, segments);
                node.GetRenderer().DrawPolygonCore(origin, segments, context, bounds);
                context.SetState(state);
            }
            return visible;
        }

        protected bool DrawPoints(PointF[] points, IRenderContext context, RectangleF bounds)
        {
            if (points == null)
            {
                throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 19));
            }
            if (context == null)
            {
                return false;
            }
            if (IsRenderingSuppressed(context))
            {
                return false;
            }
            bool visible = this.IsVisible(points);
            if (IsDrawingEnabled(context) && visible)
            {
                ElementNode node = this.GetElementNode();
                CanvasState state = context.GetState();
                context.SetState(CanvasState.Drawing);
                points = this.TransformPoints(points);
                node.GetRenderer().DrawPointsCore(points, context, bounds);
                context.SetState(state);
            }
            return visible;
        }
    }
}
