/*
 * Draws onto the canvas through thin overloads that funnel into four cores. DrawRotatedText
 * stretches text along the diagonal of the available area, LayoutAndDrawLines draws an arc of
 * Bézier segments inside a rectangle, and LayoutAlignedLines draws the same arc as a closed wedge
 * from the rectangle's centre. The DrawString methods build a rectangle for DrawTextCore. Both arc
 * cores take the same steps: set the context's page bounds and current page, arrange its fill,
 * convert the rectangle to page units, compute the segments, write the path, then outline and
 * commit.
 */
using System;
using System.Collections;
using System.Drawing;

namespace LanriVia
{
    internal partial class ElementLayouter : CanvasContent, IRenderable
    {

        #region Methods

        public SizeF DrawRotatedText(string A_0, FontHandle A_1)
        {
            PointF origin;
            SizeF textSize;
            float width, height, diagonal, angle;
            RenderContext context;



            if(A_0 == null)
                throw new Exception("textHtml");
            if(A_1 == null)
                throw new Exception("textFont");


            //origin of the text in canvas
            origin = new PointF(0, 0);



            //measure the width of the text
            textSize = MeasureTextBlock(A_0, A_1, null);



            //get the length of the line
            width = AvailableWidth;
            // The text runs along the diagonal of the available area, so an area 300 wide and 400
            // high gives a diagonal of 500.
            height = AvailableHeight;
            diagonal = (float)Math.Sqrt((width * width) + (height * height));

            //calc the angle off line and text
            //cosine = cathethus adjacent / hypothenuse
            angle = (float)Math.Acos(width / diagonal);
            // Acos of 300/500 is about 0.927 radians, which is 53.13 degrees, and it is negated to
            // -53.13 before it is applied to the canvas.
            angle = (float)-PdfHelper.RadiansToDegrees(angle);


            //set the font size
            A_1.SetLineWidth(24f);
            // Fresh options get gray as their shadow colour, which serves as the fill colour, and
            // then the rotation and a horizontal stretch.
            context = this.CreateDefaultOptions();
            context.SetShadow(PdfColor2.FromColor(Color.Gray));
            context.ScaleCanvasUniform(angle);
            // Stretching by the diagonal over the measured width makes the text span the diagonal:
            // text 250 wide on a 500 diagonal is scaled by 2, and its height is unchanged.
            context.ScaleCanvas(diagonal / textSize.Width, 1);


            this.DrawTextOnCanvas(origin, A_0, A_1, context);

            // Returns the size of the available area, not the measured text size.
            return new SizeF(width, height);
        }



        /// <summary>
        /// Builds the rectangle from x, y, width and height and forwards the two angles and the
        /// options; the Default overloads pass null options.
        /// </summary>
        public void DrawTextInBounds(float A_0, float A_1, float A_2, float A_3, float A_4, float A_5, RenderContext A_6)
        {
            DrawTextInRectTarget(new RectangleF(A_0, A_1, A_2, A_3), A_4, A_5, A_6);
        }



        public void DrawTextInBoundsDefault(float A_0, float A_1, float A_2, float A_3, float A_4, float A_5)
        {
            DrawTextInBounds(A_0, A_1, A_2, A_3, A_4, A_5, null);
        }



        public void DrawTextInRectDefault(RectangleF A_0, float A_1, float A_2)
        {
            DrawTextInRectTarget(A_0, A_1, A_2, null);
        }



        public void DrawTextInRectTarget(RectangleF A_0, float A_1, float A_2, RenderContext A_3)
        {
            // The core gets an empty second rectangle here.
            LayoutAndDrawLines(A_0, A_1, A_2, A_3, RectangleF.Empty);
        }



        public void LayoutAndDrawLines(RectangleF A_0, float A_1, float A_2, RenderContext A_3, RectangleF A_4)
        {
            ArrayList segments;
            float[] segment;
            CanvasContext canvas;
            int index;
            PdfColor2 fillColor;



            // When RenderBox returns true the method stops here, so none of the steps below run,
            // not even CommitRepeatingPage.
            if(RenderBox(A_0, A_1, A_2, A_3, A_4))
                return;


            if(A_3 != null)
            {
                // The options get the rectangle as page bounds, with the height capped by
                // GetAvailableWidth at its top edge. When the layout is a CanvasContext, its index
                // in pageState.Pages becomes the current page.
                A_3.SetPageBounds(new RectangleF(A_0.X, A_0.Y, A_0.Width, Math.Min(A_0.Height, GetAvailableWidth(A_0.Y))));

                canvas = Layout as CanvasContext;
                if(canvas != null)
                    A_3.SetCurrentPage(pageState.Pages.IndexOf(canvas));
            }


            // The fill is arranged on the rectangle in caller units, before the rectangle is
            // converted to page units and then to absolute coordinates for the path.
            ArrangeElement(A_3, A_0);
            A_0 = ToPageRect(A_0);
            A_0 = ToAbsoluteRectangle(A_0);

            //find the segments of the arc
            segments = ComputeArcSegments(A_0.X, A_0.Y + A_0.Height, A_0.X + A_0.Width, A_0.Y, A_1, A_2);
            // With no segments nothing is written and the page is not committed.
            if(segments.Count == 0)
                return;

            segment = (float[])segments[0];


            // With a rectangle target, RenderRectangleElement and RenderCell run before the path
            // and ProcessElement runs after it, so they bracket the figure.
            if(HasRectangleTarget(A_4, A_3))
            {
                RenderRectangleElement(A_3, A_4);
                RenderCell(A_3, A_4);
            }

            // Style becomes null when the content padding is not an IPdfElement.
            if(A_3 != null)
                Style = A_3.GetContentPadding() as IPdfElement;


            //start drawing
            DrawElement(A_3);
            // The path starts at the first segment's start point, and each segment then
            // contributes only its three curve points.
            EmitCoordinates(segment[0], segment[1]);

            index = 0;
            while(index < segments.Count)
            {
                segment = (float[])segments[index];
                WriteCurveOperands(segment[2], segment[3], segment[4], segment[5], segment[6], segment[7]);

                index++;
            }


            // The path is closed only when there is a fill colour or a tiling, so an arc with only
            // an outline stays open before DrawOutline paints it.
            if(A_3 != null)
            {
                fillColor = A_3.GetShadow();
                if(!fillColor.IsEmpty || A_3.GetTiling() != null)
                    this.ClosePath();
            }

            DrawOutline(A_3);

            if(HasRectangleTarget(A_4, A_3))
                ProcessElement(A_3);

            // Once the figure is written, the repeating page is committed.
            CommitRepeatingPage();
        }



        public void DrawTextAligned(float A_0, float A_1, float A_2, float A_3, float A_4, float A_5, RenderContext A_6)
        {
            // Same set of overloads as above, forwarding to LayoutAlignedLines instead.
            DrawTextAlignedInRect(new RectangleF(A_0, A_1, A_2, A_3), A_4, A_5, A_6);
        }



        public void DrawTextAlignedDefault(float A_0, float A_1, float A_2, float A_3, float A_4, float A_5)
        {
            DrawTextAligned(A_0, A_1, A_2, A_3, A_4, A_5, null);
        }



        public void DrawTextAlignedRectDefault(RectangleF A_0, float A_1, float A_2)
        {
            DrawTextAlignedInRect(A_0, A_1, A_2, null);
        }



        public void DrawTextAlignedInRect(RectangleF A_0, float A_1, float A_2, RenderContext A_3)
        {
            LayoutAlignedLines(A_0, A_1, A_2, A_3, RectangleF.Empty);
        }



        public void LayoutAlignedLines(RectangleF A_0, float A_1, float A_2, RenderContext A_3, RectangleF A_4)
        {
            ArrayList segments;
            float[] segment;
            CanvasContext canvas;
            int index;



            if(RenderBox(A_0, A_1, A_2, A_3, A_4))
                return;


            if(A_3 != null)
            {
                A_3.SetPageBounds(new RectangleF(A_0.X, A_0.Y, A_0.Width, Math.Min(A_0.Height, GetAvailableWidth(A_0.Y))));

                canvas = Layout as CanvasContext;
                if(canvas != null)
                    A_3.SetCurrentPage(pageState.Pages.IndexOf(canvas));
            }


            ArrangeElement(A_3, A_0);
            A_0 = ToPageRect(A_0);
            A_0 = ToAbsoluteRectangle(A_0);

            //find the segments of the arc
            segments = ComputeArcSegments(A_0.X, A_0.Y + A_0.Height, A_0.X + A_0.Width, A_0.Y, A_1, A_2);
            if(segments.Count == 0)
                return;

            segment = (float[])segments[0];


            if(HasRectangleTarget(A_4, A_3))
            {
                RenderRectangleElement(A_3, A_4);
                RenderCell(A_3, A_4);
            }

            if(A_3 != null)
                Style = A_3.GetContentPadding() as IPdfElement;


            //start drawing from the center
            DrawElement(A_3);
            // The wedge starts at the rectangle centre and runs straight to the arc start; for a
            // 100 by 60 rectangle at 0,0 the centre is 50,30.
            EmitCoordinates(A_0.X + A_0.Width / 2f, A_0.Y + A_0.Height / 2f);
            WritePathPoint(segment[0], segment[1]);

            index = 0;
            while(index < segments.Count)
            {
                segment = (float[])segments[index];
                WriteCurveOperands(segment[2], segment[3], segment[4], segment[5], segment[6], segment[7]);

                index++;
            }


            // Closed in every case, unlike LayoutAndDrawLines, so the last curve joins back to the
            // centre.
            this.ClosePath();
            DrawOutline(A_3);

            if(HasRectangleTarget(A_4, A_3))
                ProcessElement(A_3);

            CommitRepeatingPage();
        }
        

        /// <summary>
        /// Checks both text and font, builds the rectangle and hands everything to DrawTextCore
        /// with an empty second rectangle; the string DrawTextCore returns is passed back
        /// unchanged.
        /// </summary>
        public string DrawStringInRect(float A_0, float A_1, float A_2, float A_3, string A_4, FontHandle A_5, RenderContext A_6)
        {
            RectangleF bounds;


            if(A_4 == null)
                throw new Exception("textHtml");
            if(A_5 == null)
                throw new Exception("textFont");

            bounds = new RectangleF(A_0, A_1, A_2, A_3);

            return this.DrawTextCore(bounds, A_4, A_5, A_6, RectangleF.Empty);
        }

        public string DrawStringSimple(float A_0, float A_1, float A_2, float A_3, string A_4, FontHandle A_5)
        {
            RectangleF bounds;


            bounds = new RectangleF(A_0, A_1, A_2, A_3);

            // This overload forwards without the null checks and with no options.
            return this.DrawTextCore(bounds, A_4, A_5, null, RectangleF.Empty);
        }

        public string DrawStringWithinRect(float A_0, float A_1, float A_2, float A_3, string A_4, FontHandle A_5, RectangleF A_6)
        {
            RectangleF bounds;


            if(A_4 == null)
                throw new Exception("textHtml");
            if(A_5 == null)
                throw new Exception("textFont");


            bounds = new RectangleF(A_0, A_1, A_2, A_3);

            // A_6 reaches DrawTextCore as its last rectangle with null options;
            // DrawStringInClipRect below passes both options and that rectangle.
            return this.DrawTextCore(bounds, A_4, A_5, null, A_6);
        }
        
        public string DrawStringInClipRect(float A_0, float A_1, float A_2, float A_3, string A_4, FontHandle A_5, RenderContext A_6, RectangleF A_7)
        {
            RectangleF bounds;


            if(A_4 == null)
                throw new Exception("textHtml");
            if(A_5 == null)
                throw new Exception("textFont");


            bounds = new RectangleF(A_0, A_1, A_2, A_3);

            return this.DrawTextCore(bounds, A_4, A_5, A_6, A_7);
        }
        
        public string DrawStringWithMeasuredHeight(float A_0, float A_1, float A_2, string A_3, FontHandle A_4, RenderContext A_5, RectangleF A_6)
        {
            SizeF textSize;
            RectangleF bounds;



            if(A_3 == null)
                throw new Exception("textHtml");
            if(A_4 == null)
                throw new Exception("textFont");


            // The height is measured by wrapping the text at width A_2 under the options, so the
            // rectangle is as tall as the wrapped text.
            textSize = MeasureWrappedText(A_3, A_4, A_2, A_5);
            bounds = new RectangleF(A_0, A_1, A_2, textSize.Height);
            return this.DrawTextCore(bounds, A_3, A_4, A_5, A_6);
        }
        

        #endregion


    }
}
