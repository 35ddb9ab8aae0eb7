/*
 * Helpers for the element layouter: they write records to the primary output, lay out a context's
 * fill as a gradient shading or as a nested repeating canvas, and fill a rectangle. Others draw a
 * node tiled, centred or stretched across the available area, convert lengths between the
 * layouter's ScaleMode and points, and read context settings with fallbacks for null.
 * ArrangeElement is the entry point for fills: a GradientBrush goes through ArrangeBlock and
 * WriteTrace, while an ElementProxy is laid out into a template that WriteNode writes and
 * registers.
 */
using System;
using System.Drawing;
using System.Text.RegularExpressions;

namespace LanriVia
{
    internal partial class ElementLayouter : CanvasContent, IRenderable
    {
        #region Output

        /// <summary>
        /// Write the given styled text object to the primary output
        /// </summary>
        /// <param name="styledText"></param>
        private void WriteTrace(StyledText styledText)
        {
            // A null styled text throws; otherwise the text is written between fixed strings, each
            // produced by DecodeString.
            if (styledText == null)
            {
                throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 18));
            }

            TextValue textValue = new TextValue(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 18));
            this.AppendToPrimary(textValue.ToString());
            this.AppendToPrimary(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 18));
            this.AppendToPrimary(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 18).ToString());
            this.AppendToPrimary(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 18));
            this.AppendToPrimary(styledText.GetText().ToString());
            this.AppendToPrimary(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 18));
            this.AppendToPrimary(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 18).ToString());
            this.AppendToPrimary(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 18));
        }

        /// <summary>
        /// Write the given repeating canvas and register it with the layout state
        /// </summary>
        /// <param name="template"></param>
        private void WriteNode(PdfTemplate template)
        {
            // A null template writes nothing and registers nothing.
            if (template == null)
            {
                return;
            }

            this.AppendToPrimary(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 13));
            this.AppendToPrimary(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 13));
            this.AppendToPrimary(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 13));
            this.AppendToPrimary(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 13));
            this.AppendToPrimary(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 13));
            this.AppendToPrimary(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 13));
            // The canvas's TitleText is written among the fixed strings. This line and the
            // registration below both read the template as a RepeatingPageCanvas.
            this.AppendToPrimary((template as RepeatingPageCanvas).TitleText);
            this.AppendToPrimary(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 13));
            this.AppendToPrimary(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 13));
            this.AppendToPrimary(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 13));

            // The template is registered after it is written, through TryAddKeyed on the child
            // layout.
            this.layoutState.GetChildLayout().TryAddKeyed(template as RepeatingPageCanvas);
        }

        #endregion

        #region Layout

        /// <summary>
        /// Fill the given area with the gradient of the context
        /// </summary>
        /// <param name="context"></param>
        /// <param name="area"></param>
        private void ArrangeBlock(RenderContext context, RectangleF area)
        {
            // Runs only when the context has a tiling, which is read as a GradientBrush whose two
            // colours define the colour function.
            if (context == null || context.GetTiling() == null)
            {
                return;
            }

            GradientBrush brush = context.GetTiling() as GradientBrush;
            PdfRepeatingContent colorFunction = this.CreateColorFunction(brush.GetPrimaryColor(), brush.GetSecondaryColor());
            // The shading covers the area passed in, which ArrangeElement has already stored as
            // the brush's bounds.
            CanvasElementCollection shading = this.CreateShadingPattern(colorFunction, (IGradientStyle)brush, area, context);

            // The shading is set on a layer taken from a default text encoder, wrapped as an
            // XObject and written by WriteTrace.
            PageLayerCanvas layer = pageState.CreateTextEncoder(EncodingKind.Default) as PageLayerCanvas;
            layer.SetLayer(shading);

            StyledText styledText = this.CreateXObject(layer);
            this.WriteTrace(styledText);
        }

        /// <summary>
        /// Arrange the fill of the context in the given area
        /// </summary>
        /// <param name="context"></param>
        /// <param name="bounds"></param>
        private void ArrangeElement(RenderContext context, RectangleF bounds)
        {
            // Nothing happens without a context or a tiling, or when the tiling is neither an
            // ElementProxy nor a GradientBrush.
            if (context == null || context.GetTiling() == null)
            {
                return;
            }

            ElementProxy proxy = context.GetTiling() as ElementProxy;
            GradientBrush brush = context.GetTiling() as GradientBrush;

            // A proxy takes precedence; otherwise a gradient brush records the bounds and
            // ArrangeBlock fills them.
            if (proxy == null)
            {
                if (brush == null)
                {
                    return;
                }

                brush.SetBounds(bounds);
                this.ArrangeBlock(context, bounds);
                return;
            }

            RectangleF proxyBounds = proxy.Bounds();
            // The first arrangement stores its bounds on the proxy. Later ones keep the location
            // given but take the proxy's stored size, so the proxy renders at the same size each
            // time.
            if (!proxyBounds.IsEmpty)
            {
                bounds.Size = proxy.Size();
            }
            else
            {
                proxy.SetBounds(bounds);
            }

            PdfTemplate template = this.CreatePageCanvas(proxy, bounds);

            PointF location = new PointF(bounds.Location.X, bounds.Location.Y);
            // The template is placed at the rectangle's corner after OffsetPointToPage shifts that
            // point for the proxy.
            location = this.OffsetPointToPage(location, bounds, proxy);
            template.Location = location;

            RenderMode savedMode = template.PageRenderer.RenderingMode;
            // Rendering mode is Template only while the child elements are laid out, and it is
            // restored before WriteNode.
            template.PageRenderer.RenderingMode = RenderMode.Template;

            // Location moves down by the proxy height, and the clip starts there with a negative
            // height: at Y 100 with both heights 50 it starts at 150 and spans back to 100.
            location.Y = location.Y + proxy.Size().Height;

            RectangleF clipArea = RectangleF.Empty;
            clipArea.Width = bounds.Size.Width;
            clipArea.Height = bounds.Size.Height * -1f;
            clipArea.Location = location;

            (template.PageRenderer as ElementLayouter).LayoutChildElements(location, bounds.Size, (ElementGroup)proxy.Layout(), CreateDefaultOptions(), clipArea);

            template.PageRenderer.RenderingMode = savedMode;
            this.WriteNode(template);
        }

        /// <summary>
        /// Fill and stroke the given rectangle with the colors of the context
        /// </summary>
        /// <param name="rect"></param>
        /// <param name="context"></param>
        private void RenderElement(RectangleF rect, RenderContext context)
        {
            // Nothing is drawn without a context or a fill (shadow) colour; an empty rectangle
            // with a fill colour throws.
            if (context == null)
            {
                return;
            }

            PdfColor2 fillColor = context.GetShadow();
            if (fillColor.IsEmpty)
            {
                return;
            }

            if (rect == RectangleF.Empty)
            {
                throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 9));
            }

            rect = this.ToAbsoluteRectangle(rect);
            this.RenderElement(context);
            this.WriteRectangleBounds(rect);

            // The glow colour passed to RenderBorder is set to the fill colour, so border and fill
            // match, and is restored afterwards so the caller's options keep their value.
            PdfColor2 savedStrokeColor = context.GetGlow();
            context.SetGlow(context.GetShadow());
            this.WriteFillOperator(context);
            this.RenderBorder(context, context.GetGlow());
            this.ProcessElement(context);
            context.SetGlow(savedStrokeColor);

            // After the rectangle, WriteError and CommitRepeatingPage finish the output.
            WriteError();
            CommitRepeatingPage();
        }

        /// <summary>
        /// Tile the node over the whole available area
        /// </summary>
        /// <param name="node"></param>
        /// <returns></returns>
        private SizeF MeasureContent(INode node)
        {
            if (node == null)
            {
                throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 9));
            }

            // Tiles run left to right from the top-left; x goes back to 0 and y moves down a row
            // only once x passes the available width.
            float x = 0f;
            float y = 0f;

            while (y < AvailableHeight)
            {
                this.Draw(new PointF(x, y), node);
                // The width test comes after the step, so a tile starting at or before the right
                // edge is still drawn: a width of 100 with 40-wide tiles draws at 0, 40 and 80,
                // then wraps at 120.
                x += node.GetPixelWidth();

                if (x > AvailableWidth)
                {
                    x = 0f;
                    y += node.GetPixelHeight();
                }
            }

            // Returns the whole available area, whatever the tiles covered.
            return new SizeF(AvailableWidth, AvailableHeight);
        }

        /// <summary>
        /// Draw the node centered in the available area
        /// </summary>
        /// <param name="node"></param>
        /// <returns></returns>
        private SizeF CenterContent(INode node)
        {
            if (node == null)
            {
                throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 16));
            }

            // The node is centred: an area of 200 by 100 with a 50 by 20 node gives offsets 75 and
            // 40, and a node larger than the area gets negative offsets.
            float x = (AvailableWidth - node.GetPixelWidth()) / 2f;
            float y = (AvailableHeight - node.GetPixelHeight()) / 2f;

            this.Draw(new PointF(x, y), node, new SizeF((float)node.GetPixelWidth(), (float)node.GetPixelHeight()));
            return new SizeF((float)node.GetPixelWidth(), (float)node.GetPixelHeight());
        }

        /// <summary>
        /// Draw the node stretched over the whole available area
        /// </summary>
        /// <param name="node"></param>
        /// <returns></returns>
        private SizeF GetContentSize(INode node)
        {
            if (node == null)
            {
                throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 14));
            }

            // The node is drawn at the origin sized to the whole area, whatever its own pixel
            // size.
            SizeF size = new SizeF(AvailableWidth, AvailableHeight);
            this.Draw(new PointF(0f, 0f), node, size);
            return size;
        }

        /// <summary>
        ///  Remove the pattern from string using Regex
        /// </summary>
        /// <param name="inputStr"></param>
        /// <returns></returns>
        internal static String StripPattern(String inputStr)
        {
            // Null input throws; otherwise each match of the decoded pattern is removed and the
            // rest of the string is returned.
            if (inputStr == null)
            {
                throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("23A55B2A4CF126681CA4AB0BCB03F930734C7AB30DED1195456BFDC615934DFD1BE0CF594B3DD313C98C670379A0705FFE4336A1EDA8E73B315286C7ED323364", 5));
            }

            return System.Text.RegularExpressions.Regex.Replace(inputStr, DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("C7082BEA193ED6AAFBC61F2438FF71DE", 5), String.Empty);
        }

        #endregion

        #region Units

        /// <summary>
        /// Convert the specified point to page units
        /// </summary>
        /// <param name="point"></param>
        /// <returns></returns>
        private PointF ToPagePoint2(PointF point)
        {
            // Each coordinate goes through ToPageUnit; the point arrives as a copy, so the
            // caller's value is unchanged.
            point.X = this.ToPageUnit(point.X);
            point.Y = this.ToPageUnit(point.Y);

            return point;
        }

        /// <summary>
        /// Convert the specified size to page units
        /// </summary>
        /// <param name="sz"></param>
        /// <returns></returns>
        private SizeF ToPageSize(SizeF sz)
        {
            sz.Width = this.ToPageUnit(sz.Width);
            sz.Height = this.ToPageUnit(sz.Height);

            return sz;
        }

        /// <summary>
        /// Convert the specified rectangle to page units
        /// </summary>
        /// <param name="rc"></param>
        /// <returns></returns>
        private RectangleF ToPageRect(RectangleF rc)
        {
            // Location and size are both converted, so unless ScaleMode is Point the rectangle
            // moves as well as resizes.
            rc.X = this.ToPageUnit(rc.X);
            rc.Y = this.ToPageUnit(rc.Y);
            rc.Width = this.ToPageUnit(rc.Width);
            rc.Height = this.ToPageUnit(rc.Height);

            return rc;
        }

        /// <summary>
        /// Convert the specified coordinate to page units
        /// </summary>
        /// <param name="a"></param>
        /// <returns></returns>
        private float ToPageUnit(float a)
        {
            // Point needs no conversion; every other mode, Default and Auto included, goes through
            // ConvertUnits from ScaleMode to points.
            if (this.ScaleMode != DpiSettings.Point)
            {
                return PdfHelper.ConvertUnits(a, this.ScaleMode, DpiSettings.Point);
            }

            return a;
        }

        /// <summary>
        /// Convert the specified coordinate from page units
        /// </summary>
        /// <param name="a"></param>
        /// <returns></returns>
        private float FromPageUnit(float a)
        {
            // The inverse of ToPageUnit: points go back to ScaleMode, and values stay unchanged
            // when ScaleMode is Point.
            if (this.ScaleMode != DpiSettings.Point)
            {
                return PdfHelper.ConvertUnits(a, DpiSettings.Point, this.ScaleMode);
            }

            return a;
        }

        #endregion

        #region Context

        /// <summary>
        /// Get the text alignment of the given context
        /// </summary>
        /// <param name="context"></param>
        /// <returns></returns>
        protected Alignment2 GetMargin(RenderContext context)
        {
            // Null options align left. Auto resolves to Right for editable contexts and Left
            // otherwise, and any other anchor value is used as given.
            if (context == null)
            {
                return Alignment2.Left;
            }

            Alignment2 alignment = (Alignment2)context.GetAnchorPoint();
            if (alignment != Alignment2.Auto)
            {
                return alignment;
            }

            return context.GetIsEditable() ? Alignment2.Right : Alignment2.Left;
        }

        /// <summary>
        /// Get the direction of the given context
        /// </summary>
        /// <param name="context"></param>
        /// <returns></returns>
        protected Direction GetDisplayMode(RenderContext context)
        {
            if (context != null)
            {
                // Without options the direction is LeftToRight, which has the same value as Top.
                return context.GetJustify();
            }

            return Direction.LeftToRight;
        }

        /// <summary>
        /// Get the padding of the given context
        /// </summary>
        /// <param name="context"></param>
        /// <returns></returns>
        protected Thickness FindParent(RenderContext context)
        {
            // Padding is Zero without options; otherwise it is the context's start shade, and when
            // that equals Zero the result is the same.
            Thickness padding = Thickness.Zero;

            if (context == null)
            {
                return padding;
            }

            if (context.GetStartShade() == Thickness.Zero)
            {
                return padding;
            }

            return context.GetStartShade();
        }

        /// <summary>
        /// Get the border colors of the given context
        /// </summary>
        /// <param name="context"></param>
        /// <returns></returns>
        private BorderColors GetContainer(RenderContext context)
        {
            // Without options an empty set of border colours is returned.
            if (context != null)
            {
                return context.GetShape();
            }

            return BorderColors.CreateEmpty();
        }

        #endregion
    }
}
