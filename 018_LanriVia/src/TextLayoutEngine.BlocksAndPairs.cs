/*
 * Exposes two groups of public entry points: one draws an ArrangeMode layout and one combines two
 * pictures into an ElementBox. The drawing overloads fill in a default size, context or bounds and
 * all reach LayoutContent. LayoutContent draws the content in height slices and can move on
 * through successive settings objects. The combining overloads take file paths, Image objects or
 * existing ElementBox values, and reach LayoutElements or LayoutImages. Each method checks its
 * arguments first and throws a plain Exception on a null layout, a null image or element, or a
 * null or empty path, before any drawing or loading starts.
 */
using DradaVexPdf;
using System;
using System.Drawing;

namespace LanriVia
{

    internal partial class TextLayoutEngine : LayoutBase, IImageLayout
    {

        /// <summary>
        /// Uses layout.abt() as the size, and DrawSizedPage then creates the context from ᢥ().
        /// </summary>
        public void DrawPage(System.Drawing.PointF location, ArrangeMode layout)
        {
            if (layout == null) throw new Exception(DradaVexPdf.PdfDocumentControl.DecryptString("", 15));
            this.DrawSizedPage(location, layout.abt(), layout);
        }

        /// <summary>
        /// Passes layout.abt() as the size and an empty bounds, so LayoutContent takes the width
        /// from contentSource.
        /// </summary>
        public void DrawBlock(System.Drawing.PointF location, ArrangeMode layout, DrawContext context)
        {
            if (layout == null) throw new Exception(DradaVexPdf.PdfDocumentControl.DecryptString("", 4));
            this.DrawSizedBlock(location, layout.abt(), layout, context);
        }

        /// <summary>
        /// Of the caller's bounds only the width can survive, because LayoutContent always
        /// overwrites its height and location.
        /// </summary>
        public void DrawClippedBlock(System.Drawing.PointF location, ArrangeMode layout, DrawContext context, System.Drawing.RectangleF bounds)
        {
            if (layout == null) throw new Exception(DradaVexPdf.PdfDocumentControl.DecryptString("", 12));
            this.LayoutContent(location, layout.abt(), layout, context, bounds);
        }

        public void DrawSizedPage(System.Drawing.PointF location, System.Drawing.SizeF size, ArrangeMode layout)
        {
            DrawContext context;
            if (layout == null) throw new Exception(DradaVexPdf.PdfDocumentControl.DecryptString("", 17));
            // The context comes from ᢥ(), so page drawing never needs one from the caller.
            context = this.ᢥ();
            this.DrawSizedBlock(location, size, layout, context);
        }

        public void DrawSizedBlock(System.Drawing.PointF location, System.Drawing.SizeF size, ArrangeMode layout, DrawContext context)
        {
            System.Drawing.RectangleF rectangleF;
            if (layout == null) throw new Exception(DradaVexPdf.PdfDocumentControl.DecryptString("", 7));
            // RectangleF.Empty has zero width, so LayoutContent replaces the width with the
            // contentSource width.
            rectangleF = System.Drawing.RectangleF.Empty;
            this.LayoutContent(location, size, layout, context, rectangleF);
        }

        /// <summary>
        /// Draws one slice of height, adds it to consumed, and repeats while consumed is below
        /// totalHeight. It moves to the next slice only when the context allows continuation;
        /// otherwise it draws just the first slice.
        /// </summary>
        public void LayoutContent(System.Drawing.PointF location, System.Drawing.SizeF size, ArrangeMode layout, DrawContext context, System.Drawing.RectangleF bounds)
        {
            bool flag;
            float height;
            float width;
            LayoutBase current;
            if (layout == null) throw new Exception(DradaVexPdf.PdfDocumentControl.DecryptString("", 14));
            // Continuation needs a non-null context whose ᥩ() returns true; a null context always
            // means a single slice.
            flag = context != null ? context.ᥩ() : false;
            height = this.ᢡ(location.Y, context);
            System.Drawing.SizeF sizeF = this.contentSource.abt();
            width = sizeF.Width;
            current = this;
            DocumentSettings settings = this.contentSource;
            float consumed = 0f;
            float totalHeight = size.Height;
            // A size with zero or negative height falls back to the layout's own height.
            if (size.Height <= 0f)
            {
                totalHeight = layout.abt().Height;
            }
            // The first slice never exceeds the total; for example, ᢡ giving 1200 with a total of
            // 1000 leaves height 1000.
            height = Math.Min(height, totalHeight);
            // IsEmpty is true when the width or height is zero or less, and it is tested before
            // the height is replaced below, so a caller's zero-height bounds also loses its width.
            bounds.Width = (bounds.IsEmpty ? width : bounds.Width);
            bounds.Height = height;
            // The caller's X and Y are discarded; the slice always starts at location.
            bounds.Location = location;
            while (consumed < totalHeight)
            {
                // Each settings.acd() result must be a TextLayoutEngine for this cast to yield an
                // engine to draw with.
                TextLayoutEngine engine = current as TextLayoutEngine;
                engine.ᜅ(location, size, layout, context, bounds);
                consumed = consumed + height;
                // Stops after one slice without continuation, or once the slices cover the total
                // height.
                if (!flag || !(consumed < totalHeight))
                {
                    break;
                }
                // Moves on to the next settings object through ᜆ, and its acd() result draws the
                // next slice.
                settings = this.ᜆ(settings);
                current = settings.acd();
                // Shifts the content up by the height already drawn; for example, a first slice of
                // 400 makes the next one draw from Y -400 at bounds.Y 0.
                location.Y = -consumed;
                // Later slices ask ᢡ from offset 0; for example, a total of 1000 with slices of
                // 400 and 700 ends after two passes at consumed 1100.
                height = settings.acd().ᢡ(0f, context);
                bounds.Height = height;
                bounds.Y = 0f;
            }
        }

        public ElementBox CreateText(System.Drawing.PointF location, string firstPath, string secondPath)
        {
            if (firstPath == null) throw new Exception(DradaVexPdf.PdfDocumentControl.DecryptString("", 8));
            if (secondPath == null) throw new Exception(DradaVexPdf.PdfDocumentControl.DecryptString("", 8));
            if (firstPath == string.Empty) throw new Exception(DradaVexPdf.PdfDocumentControl.DecryptString("", 8));
            if (secondPath == string.Empty) throw new Exception(DradaVexPdf.PdfDocumentControl.DecryptString("", 8));
            // Passes no size and no context; BuildText repeats the same path checks.
            return this.BuildText(location, System.Drawing.SizeF.Empty, firstPath, secondPath, (DrawContext)null);
        }

        public ElementBox CreateTextWithState(System.Drawing.PointF location, string firstPath, string secondPath, DrawContext context)
        {
            if (firstPath == null) throw new Exception(DradaVexPdf.PdfDocumentControl.DecryptString("", 11));
            if (secondPath == null) throw new Exception(DradaVexPdf.PdfDocumentControl.DecryptString("", 11));
            if (firstPath == string.Empty) throw new Exception(DradaVexPdf.PdfDocumentControl.DecryptString("", 11));
            if (secondPath == string.Empty) throw new Exception(DradaVexPdf.PdfDocumentControl.DecryptString("", 11));
            return this.BuildText(location, System.Drawing.SizeF.Empty, firstPath, secondPath, context);
        }

        public ElementBox CreateSizedText(System.Drawing.PointF location, System.Drawing.SizeF size, string firstPath, string secondPath)
        {
            if (firstPath == null) throw new Exception(DradaVexPdf.PdfDocumentControl.DecryptString("", 10));
            if (secondPath == null) throw new Exception(DradaVexPdf.PdfDocumentControl.DecryptString("", 10));
            if (firstPath == string.Empty) throw new Exception(DradaVexPdf.PdfDocumentControl.DecryptString("", 10));
            if (secondPath == string.Empty) throw new Exception(DradaVexPdf.PdfDocumentControl.DecryptString("", 10));
            return this.BuildText(location, size, firstPath, secondPath, (DrawContext)null);
        }

        /// <summary>
        /// Loads both files through ImageFactory.FromFile before any layout, so a failure while
        /// loading the second file happens after the first has already been loaded.
        /// </summary>
        public ElementBox BuildText(System.Drawing.PointF location, System.Drawing.SizeF size, string firstPath, string secondPath, DrawContext context)
        {
            if (firstPath == null) throw new Exception(DradaVexPdf.PdfDocumentControl.DecryptString("", 1));
            if (secondPath == null) throw new Exception(DradaVexPdf.PdfDocumentControl.DecryptString("", 1));
            if (firstPath == string.Empty) throw new Exception(DradaVexPdf.PdfDocumentControl.DecryptString("", 1));
            if (secondPath == string.Empty) throw new Exception(DradaVexPdf.PdfDocumentControl.DecryptString("", 1));
            ElementBox first = ImageFactory.FromFile(firstPath);
            ElementBox second = ImageFactory.FromFile(secondPath);
            // Both loaded elements keep their argument order when passed to LayoutElements.
            return this.LayoutElements(location, size, first, second, context);
        }

        /// <summary>
        /// Image overloads skip file loading and send the Image objects to LayoutImages, using an
        /// empty size unless one is given.
        /// </summary>
        public ElementBox CreateImage(System.Drawing.PointF location, System.Drawing.Image firstImage, System.Drawing.Image secondImage)
        {
            if (firstImage == null) throw new Exception(DradaVexPdf.PdfDocumentControl.DecryptString("", 15));
            if (secondImage == null) throw new Exception(DradaVexPdf.PdfDocumentControl.DecryptString("", 15));
            return this.LayoutImages(location, System.Drawing.SizeF.Empty, firstImage, secondImage, (DrawContext)null);
        }

        public ElementBox CreateImageWithState(System.Drawing.PointF location, System.Drawing.Image firstImage, System.Drawing.Image secondImage, DrawContext context)
        {
            if (firstImage == null) throw new Exception(DradaVexPdf.PdfDocumentControl.DecryptString("", 11));
            if (secondImage == null) throw new Exception(DradaVexPdf.PdfDocumentControl.DecryptString("", 11));
            return this.LayoutImages(location, System.Drawing.SizeF.Empty, firstImage, secondImage, context);
        }

        public ElementBox CreateSizedImage(System.Drawing.PointF location, System.Drawing.SizeF size, System.Drawing.Image firstImage, System.Drawing.Image secondImage)
        {
            if (firstImage == null) throw new Exception(DradaVexPdf.PdfDocumentControl.DecryptString("", 12));
            if (secondImage == null) throw new Exception(DradaVexPdf.PdfDocumentControl.DecryptString("", 12));
            return this.LayoutImages(location, size, firstImage, secondImage, (DrawContext)null);
        }

        /// <summary>
        /// Combines two existing ElementBox values through the same LayoutElements path as the
        /// file-based overloads, with no context.
        /// </summary>
        public ElementBox CombineResults(System.Drawing.PointF location, ElementBox first, ElementBox second)
        {
            if (first == null) throw new Exception(DradaVexPdf.PdfDocumentControl.DecryptString("", 19));
            if (second == null) throw new Exception(DradaVexPdf.PdfDocumentControl.DecryptString("", 19));
            return this.LayoutElements(location, System.Drawing.SizeF.Empty, first, second, (DrawContext)null);
        }

        public ElementBox CombineSizedResults(System.Drawing.PointF location, System.Drawing.SizeF size, ElementBox first, ElementBox second)
        {
            if (first == null) throw new Exception(DradaVexPdf.PdfDocumentControl.DecryptString("", 12));
            if (second == null) throw new Exception(DradaVexPdf.PdfDocumentControl.DecryptString("", 12));
            return this.LayoutElements(location, size, first, second, (DrawContext)null);
        }
    }
}
