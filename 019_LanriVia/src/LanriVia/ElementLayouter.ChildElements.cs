using DradaVexPdf;

namespace LanriVia
{
    internal partial class ElementLayouter : CanvasContent, IRenderable
    {
        /// <summary>
        /// Get the content height left on a page after the page offsets
        /// </summary>
        /// <param name="page"></param>
        /// <returns></returns>
        private float GetUsablePageHeight(BitmapData2 page)
        {
            return ContentHeight - (layoutState.GetTopOffset() + layoutState.GetBottomOffset());
        }


        /// <summary>
        /// This method creates a page canvas for the rectangle using the numbering style of the element
        /// </summary>
        /// <param name="element"></param>
        /// <param name="rectangle"></param>
        /// <returns></returns>
        private RepeatingPageCanvas CreatePageCanvas(ElementProxy element, System.Drawing.RectangleF rectangle)
        {
            if (element == null)
                throw new System.Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("", 11));

            RepeatingPageCanvas pdfRectangle = pageState.CreateElementBox(rectangle);

            pdfRectangle.NumberingStyle = element.Anchor();

            return pdfRectangle;
        }

        /// <summary>
        /// Converts a base point to a pdf document point to be used as content starting point 
        /// in the document
        /// </summary>
        /// <param name="point">base point</param>
        /// <param name="area">content area</param>
        /// <param name="element">element giving the dimensions of the child template content</param>
        private System.Drawing.PointF OffsetPointToPage(System.Drawing.PointF point, System.Drawing.RectangleF area, ElementProxy element)
        {
            float relativeToPArent = ContentHeight - BottomMargin - area.Location.Y - ((int)((ContentHeight - BottomMargin -
                area.Location.Y) / element.Size().Height)) * element.Size().Height;

            // apply horizontal and vertical translations			
            point.Y = relativeToPArent - element.Location().Y;
            point.X = point.X - element.Location().X + OriginX;

            return point;
        }

        /// <summary>
        /// This method renders the element described by a list of path points.
        /// </summary>
        /// <param name="points">list of path points</param>
        /// <param name="pointTypes">point types corresponding to the points</param>
        /// <param name="context">render context</param>
        /// <param name="bounds">element bounds</param>
        /// <param name="clipRectangle">clip rectangle</param>
        internal void RenderPathElements(System.Drawing.PointF[] points, System.Drawing.Drawing2D.PathPointType[] pointTypes, RenderContext context,
            System.Drawing.RectangleF bounds, System.Drawing.RectangleF clipRectangle)
        {
            #region check parameters

            if (points == null)
                throw new System.Exception("ArgumentException: textLines");

            if (pointTypes == null)
                throw new System.Exception("ArgumentException: RenderBufferToPdf");

            if (points.Length != pointTypes.Length)
                throw new System.Exception("PointsAndTypesLengthMustBeEqual");

            #endregion

            RenderRectangleElement(context, clipRectangle);
            RenderCell(context, clipRectangle);
            ArrangeElement(context, bounds);
            DrawElement(context);

            WritePathPoints(points, pointTypes);
            DrawOutline(context);
            ProcessElement(context);

            // end current layout
            CommitRepeatingPage();
        }

        /// <summary>
        /// Writes the element color to the output buffer
        /// </summary>
        internal void RenderElement(RenderContext context, PdfColor2 color)
        {
            this.WriteElementContent(context, color, OutputBuffer);
        }

        internal void RenderBorder(RenderContext context, PdfColor2 color)
        {
            this.WriteElementMarkup(context, color, OutputBuffer);
        }

        internal void WriteElementContent(RenderContext context, PdfColor2 color, System.Text.StringBuilder output)
        {
            if (output == null)
                throw new System.Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("", 7));

            if (context == null || color.IsEmpty)
                return;

            // select the color space of the page
            if (pageState.RepeatMode() == ColorMode.Grayscale)
                context.SetTextStyle(ColorSpaceKind.Gray);
            else if (pageState.ColorSpace() != default(ColorSpaceKind))
                context.SetTextStyle(pageState.ColorSpace());

            string colorText = color.FormatAs(context.GetTextStyle(), true);
            AppendTo(colorText, output);
            AppendTo(RepeatingCanvasInPdfPageEventParams.DecodeString("", 7), output);
        }

        /// <summary>
        /// Appends the element color in the page color space to the output buffer.
        /// </summary>
        internal void WriteElementMarkup(RenderContext context, PdfColor2 color, System.Text.StringBuilder output)
        {
            if (output == null)
                throw new System.Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("", 12));

            if (context == null || color.IsEmpty)
                return;

            // select the color space of the page
            if (pageState.RepeatMode() == ColorMode.Grayscale)
                context.SetTextStyle(ColorSpaceKind.Gray);
            else if (pageState.ColorSpace() != default(ColorSpaceKind))
                context.SetTextStyle(pageState.ColorSpace());

            color.AppendTo(output, context.GetTextStyle(), false);
            AppendTo(RepeatingCanvasInPdfPageEventParams.DecodeString("", 12), output);
        }

        /// <summary>
        /// Places the content of a group at the given location, scaled from the group size 
        /// to the given size
        /// </summary>
        /// <param name="location"></param>
        /// <param name="size"></param>
        /// <param name="group"></param>
        /// <param name="context"></param>
        /// <param name="clipRectangle"></param>
        private void LayoutChildElements(System.Drawing.PointF location, System.Drawing.SizeF size, ElementGroup group, RenderContext context, System.Drawing.RectangleF clipRectangle)
        {
            RepeatingCanvas buffer;

            #region parameters validate

            if (group == null)
                throw new System.Exception("Arg_ParamName_Name, ContentTemplate");
            else
            {
                buffer = group as RepeatingCanvas;

                layoutState.GetChildLayout().TryAddReferenced(buffer);
                ToPageSize(buffer.Size());

                location = ToPagePoint2(location);
                size = ToPageSize(size);

                // set the content 
                location = ToPagePoint(location);
                location.Y -= size.Height;
            }

            #endregion

            // use the default options when no render context is given
            if (context == null)
                context = CreateDefaultOptions();
            RenderRectangleElement(context, clipRectangle);

            // add group matrix
            TransformMatrix matrix = new TransformMatrix();
            matrix.Translate(location.X, location.Y);
            matrix.Scale(size.Width / buffer.Size().Width,
                size.Height / buffer.Size().Height);
            WriteValue(matrix);

            // write the canvas content
            LogValue(buffer.GetContent());

            ProcessElement(context);

            // end current layout
            CommitRepeatingPage();
        }

        // Get the element height or the default height when the element has none
        private float MeasureElementHeight(RenderContext context)
        {
            float templateHeight = CanvasSettings.GetNoIndex();

            if (context != null && context.GetGap() != CanvasSettings.GetNoIndex())
            {
                templateHeight = context.GetGap() / 100f;
            }

            return templateHeight;
        }

        #region Protected methods


        /// <summary>
        /// Lays out the text in the given rectangle and continues on the next pages 
        /// while text or height is left.
        /// </summary>
        /// <returns>true if the text was laid out</returns>
        protected bool TryLayoutText(System.Drawing.RectangleF rectangle, string text, FontHandle font, RenderContext context, System.Drawing.RectangleF clipRectangle)
        {
            int id = 9;

            if (font == null)
                throw new System.Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("", id));

            if (text == null)
                throw new System.Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("", id));

            if (context == null || text == string.Empty)
                return false;

            bool result = false;

            if (IsImageElement(context))
                return result;

            bool fits = FitsRectangle(rectangle);

            if (!IsVectorElement(context) && !IsTextElement(context))
            {
                if (fits)
                    result = true;

                return result;
            }

            if (!fits)
                return result;

            BitmapData2 page;
            float remainingHeight = rectangle.Height;

            if (IsVectorElement(context))
            {
                page = GetCurrentPage();
                rectangle.Y = 0f;
                rectangle.Height = GetUsablePageHeight(page);
            }
            else
            {
                page = layoutState;
                rectangle.Height = GetAvailableWidth(rectangle.Y);
            }

            RenderMode stroke = context.GetStroke();
            context.SetStroke(RenderMode.Stroke);

            do
            {
                remainingHeight -= rectangle.Height;
                text = page.GetPainter().DrawTextCore(rectangle, text, font, context, clipRectangle);

                if (text.Length == 0 && !(remainingHeight > 0f))
                    break;

                // continue on the next page
                page = WrapPage(page);
                rectangle.Y = 0f;
                text = text.TrimStart(RepeatingCanvasInPdfPageEventParams.DecodeString("", id).ToCharArray());

                System.Drawing.SizeF computedSize = MeasureWrappedText(text, font, rectangle.Width, context);
                remainingHeight = System.Math.Max(remainingHeight, computedSize.Height);
                rectangle.Height = System.Math.Min(remainingHeight, GetUsablePageHeight(page));
            }
            while (text.Length != 0 || remainingHeight > 0f);

            result = true;
            context.SetStroke(stroke);

            return result;
        }

        #endregion
    }
}
