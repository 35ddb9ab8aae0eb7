/*
 * Provides the drawing and conversion helpers that the other parts of the renderer build on. Unit
 * helpers move numbers between the current unit reported by Phase() and PDF points. The Resolve
 * helpers read alignment, padding, border, page section and flag mode from a render context,
 * returning defaults when it is null. RenderElement and RenderPageContent draw a context's element
 * or background, and three placement helpers tile, center or stretch a box over the inner canvas
 * area. LayoutLine takes padding and border out of the available width before handing text to
 * WrapLines.
 */
using System;
using System.Drawing;

namespace LanriVia
{
    internal partial class RepeatingCanvasRenderer : BezierDrawer, IRenderable
    {
        // Draws the element of the render context onto the specified canvas rectangle
        private void RenderElement(RenderContext context, RectangleF canvasRect)
        {
            if ( context == null )
                return;

            if ( context.Element() == null )
                return;

            // The element is drawn either as a proxy or as a gradient; an element of any other
            // type draws nothing.
            ProxyElement proxyElement = context.Element() as ProxyElement;
            GradientElement gradientElement = context.Element() as GradientElement;

            if ( proxyElement == null )
            {
                if ( gradientElement == null )
                    return;

                // The gradient takes the whole canvas rectangle as its bounds before the fill is
                // written.
                gradientElement.SetBounds(canvasRect);
                this.ApplyGradientFill(context, canvasRect);
                return;
            }

            // The location of canvasRect is kept in both cases below; only its size may be
            // replaced.
            RectangleF elementBounds = proxyElement.Bounds();

            // when the element has its own bounds, use the element size
            if ( !elementBounds.IsEmpty )
                canvasRect.Size = context.Element().Size();
            else
                proxyElement.SetBounds(canvasRect);

            IDumpable elementCanvas = this.CreateElementCanvas(proxyElement, canvasRect);
            PointF location = new PointF(canvasRect.Location.X, canvasRect.Location.Y);
            location = this.ComputeElementPosition(location, canvasRect, proxyElement);
            elementCanvas.SetLocation(location);

            // The canvas origin is switched to absolute alignment only for the layout call and
            // restored after it, so the earlier mode is back in place when the canvas is dumped.
            Mode savedMode = elementCanvas.Origin().Alignment();
            elementCanvas.Origin().Alignment(Mode.Absolute);

            // Layout starts from the element's lower edge, and the draw box gets a negative height
            // so it reaches back up over the element. With a location Y of 50 and a height of 100
            // for both, the box starts at 150 with height -100.
            location.Y = location.Y + proxyElement.Size().Height;

            RectangleF drawBox = RectangleF.Empty;
            drawBox.Width = canvasRect.Size.Width;
            drawBox.Height = canvasRect.Size.Height * -1f;
            drawBox.Location = location;

            (elementCanvas.Origin() as RepeatingCanvasRenderer).LayoutElementAt(location, canvasRect.Size, (ElementCloneResult)proxyElement.Inner(), this.CreatePageOptions(), drawBox);

            elementCanvas.Origin().Alignment(savedMode);
            this.DumpElement(elementCanvas);
        }

        // fills the specified rectangle with the background color of the render context
        private void RenderPageContent(RectangleF rect, RenderContext context)
        {
            if ( context == null )
                return;

            // Nothing is drawn without a context or with an empty background color.
            PdfColor2 backgroundColor = context.BackgroundColor();
            if ( backgroundColor.IsEmpty() )
                return;

            // if no rectangle was specified, throw an exception.
            if ( rect == RectangleF.Empty )
            {
                throw new Exception( "Rectangle is null in method drawElement" );
            }

            // The rectangle is converted to points before the rect operator is written.
            rect = this.TransformRectangle(rect);
            this.RenderCanvasContent(context);
            this.WriteRectOperator(rect);

            // The fill color is swapped to the background only around the footer writes and
            // restored before the page is finished, so later drawing uses the previous fill color.
            PdfColor2 previousColor = context.FillColor();
            context.SetFillColor(context.BackgroundColor());
            this.WriteSpacing();
            this.RenderFooterElements(context, context.FillColor());
            this.WriteFooter(context);
            context.SetFillColor(previousColor);
            WriteLastLine();
            FinishPage();
        }

        // Tiles the box over the whole canvas, row by row
        private SizeF MeasureElement(FrameSequence box)
        {
            float x;
            float y;

            if ( null == box )
                throw new Exception("");

            x = 0;
            y = 0;

            // A tile is placed whenever x is at most the inner width, so the last tile in a row
            // may overhang the right edge. With an inner width of 100 and a box width of 30, tiles
            // go at 0, 30, 60 and 90, then x = 120 starts the next row.
            while ( y < InnerHeight() )
            {
                this.AddElement(new PointF(x, y), box);
                x += box.Width();

                if ( x > InnerWidth() )
                {
                    x = 0;
                    y += box.Height();
                }
            }

            // The full inner size is returned however many tiles were placed.
            return new SizeF(InnerWidth(), InnerHeight());
        }

        // Places the box in the middle of the canvas
        private SizeF CenterElement(FrameSequence box)
        {
            if ( null == box )
                throw new Exception("");

            // An inner size of 500 by 700 and a box of 100 by 50 give (200, 325); a box larger
            // than the canvas gets negative coordinates.
            float x = ( InnerWidth() - box.Width() ) / 2f;
            float y = ( InnerHeight() - box.Height() ) / 2f;

            this.AddElementInSize(new PointF(x, y), box, new SizeF(box.Width(), box.Height()));

            return new SizeF(box.Width(), box.Height());
        }

        // Places the box at the canvas origin, stretched over the whole canvas
        private SizeF PlaceAtOrigin(FrameSequence box)
        {
            if ( null == box )
                throw new Exception("");

            SizeF canvasSize = new SizeF(InnerWidth(), InnerHeight());
            this.AddElementInSize(new PointF(0f, 0f), box, canvasSize);

            // Returns the canvas size, not the box's own size.
            return canvasSize;
        }

        internal static string StripTags(string s)
        {
            if ( null == s )
                throw new Exception( "s string is null" );

            // The lazy pattern stops at the first closing quote, so each class attribute is
            // removed on its own and other attributes stay: class="a" id="b" becomes  id="b".
            return System.Text.RegularExpressions.Regex.Replace(s, "class=\".*?\"", string.Empty);
        }

        // converts the specified point to PDF points
        private PointF TransformPoint2(PointF posVal)
        {
            // PointF, SizeF and RectangleF are structs, so these helpers convert a copy, and the
            // caller's value changes only when the result is assigned back.
            posVal.X = this.TransformUnit(posVal.X);
            posVal.Y = this.TransformUnit(posVal.Y);

            return posVal;
        }

        // converts the specified width and height to PDF points
        private SizeF TransformSize(SizeF whVal)
        {
            whVal.Width = this.TransformUnit(whVal.Width);
            whVal.Height = this.TransformUnit(whVal.Height);

            return whVal;
        }

        // converts the RectangleF object properties to PDF points
        private RectangleF TransformRectangle2(RectangleF rect)
        {
            rect.X = this.TransformUnit(rect.X);
            rect.Y = this.TransformUnit(rect.Y);
            rect.Width = this.TransformUnit(rect.Width);
            rect.Height = this.TransformUnit(rect.Height);

            return rect;
        }

        // converts a number from the current unit to PDF points
        private float TransformUnit(float valueFloat)
        {
            // No conversion is made when the current unit is already points. The measuring methods
            // convert to points with this and back with TransformUnitInverse.
            if ( Phase() != LayoutSettings.Point )
                return PdfUtilities.ConvertUnits(valueFloat, Phase(), LayoutSettings.Point);
            else
                return valueFloat;
        }

        // converts a number from PDF points to the current unit
        private float TransformUnitInverse(float valueFloat)
        {
            if ( Phase() != LayoutSettings.Point )
                return PdfUtilities.ConvertUnits(valueFloat, LayoutSettings.Point, Phase());
            else
                return valueFloat;
        }

        // gets the text alignment of the context, falling back to the writing direction
        protected TextAlignment ResolveDimension(RenderContext context)
        {
            if ( context == null )
                return TextAlignment.Left;

            TextAlignment alignment = context.GetTextAlignment();
            if ( alignment != TextAlignment.NotSet )
                return alignment;

            return context.IsRightToLeft() ? TextAlignment.Right : TextAlignment.Left;
        }

        protected FlagMode ResolveAlignment(RenderContext context)
        {
            if ( context == null )
                return FlagMode.None;

            return context.GetFlagMode();
        }

        // gets the border of the context or an empty border
        protected ElementStyle ResolveLength(RenderContext context)
        {
            ElementStyle border = ElementStyle.Empty();

            if ( context == null )
                return border;

            // A fresh empty style is returned both for a null context and for one whose border
            // compares equal to an empty style.
            return ElementStyle.AreEqual(context.Border(), ElementStyle.Empty()) ? border : context.Border();
        }

        private PageSection ResolveSpacing(RenderContext context)
        {
            if ( context == null )
                return PageSection.Default();

            // A null context yields PageSection.Default().
            return context.GetPageSection();
        }

        // gets the padding of the context or an empty padding
        protected ElementStyle ResolveMargin(RenderContext context)
        {
            ElementStyle padding = ElementStyle.Empty();

            if ( context == null )
                return padding;

            // Follows the same rule as ResolveLength, applied to the padding.
            return ElementStyle.AreEqual(context.Padding(), ElementStyle.Empty()) ? padding : context.Padding();
        }

        // gets the line height from the context or else from the font
        protected float ComputeDimension(TextFont font, RenderContext context)
        {
            if ( null == font )
                throw new Exception("");

            // The font's line height is first brought into the current unit to match the context's
            // line height, which replaces it unless it equals Canvas.AutoLineHeight(). The result
            // is returned in points.
            float lineHeight = this.TransformUnitInverse(font.LineHeight());

            if ( context != null && context.LineHeight() != LanriVia.Canvas.AutoLineHeight() )
                lineHeight = context.LineHeight();

            return this.TransformUnit(lineHeight);
        }

        // Lays out a text line inside the padding and border of the context
        private int LayoutLine(float canvasWidth, string text, TextFont font, RenderContext context, out float x)
        {
            ElementStyle padding;
            ElementStyle border;
            float xPos;
            float yPos;

            if ( null == text )
                throw new Exception("No font available - text layout: ");

            if ( null == font )
                throw new Exception("No font available - text layout: ");

            x = 0;
            padding = ResolveMargin(context);
            border = ResolveLength(context);
            xPos = 0;
            yPos = 0;

            // With a full border, the text is inset by the whole left and top border; otherwise by
            // half of it. Padding 4 and border 2 on each side give an x inset of 6 and a width cut
            // of 12 with a full border, or 5 and 10 without.
            if ( null != context )
            {
                if ( context.HasFullBorder() )
                {
                    xPos += padding.Left() + border.Left();
                    yPos += padding.Top() + border.Top();
                    canvasWidth -= padding.Left() + padding.Right() + border.Left() + border.Right();
                }
                else
                {
                    xPos += padding.Left() + border.Left() / 2f;
                    yPos += padding.Top() + border.Top() / 2f;
                    canvasWidth -= padding.Left() + padding.Right() + border.Right() / 2f + border.Left() / 2f;
                }
            }

            // The insets and width are summed in the current unit and converted to points only
            // here, before wrapping.
            xPos = this.TransformUnit(xPos);
            yPos = this.TransformUnit(yPos);
            canvasWidth = this.TransformUnit(canvasWidth);

            // WrapLines returns the line count and sets x, which MeasureWrappedText converts and
            // reports as the laid-out width.
            return this.WrapLines(xPos, yPos, canvasWidth, text, font, context, out x);
        }
    }
}
