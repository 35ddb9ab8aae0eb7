/*
 * Draws the appearance of a list-box form field and stores the result on the field. DrawWith first
 * settles the font against the Host page builder. It then fills an empty content or name with the
 * first item, draws either a bevelled outline or the plain content, and writes each item one line
 * below the last. Last, it builds footer and font markup on the chosen drawer and adds it as a
 * string entry. Tags, Document (the font) and Host are shared with the base class.
 */
#pragma warning disable 1591

using System;
using System.Collections;
using System.Text;

namespace LanriVia
{
    internal class ListRenderer : CanvasElement2, ListBoxImpl, IPrintable, NativeFormField
    {
        /// <summary>
        /// pageBuilder becomes Host, and DrawWith uses it to resolve or register the font; a null
        /// builder skips that step entirely.
        /// </summary>
        public ListRenderer(AnnotationParent parent, System.Drawing.RectangleF rect, string[] items, TextFont font, PageBuilder pageBuilder)
            : base(parent, rect, items, font)
        {
            Host = pageBuilder;
        }

        protected override void DrawWith(PdfContext context)
        {
            string firstItem;
            BezierDrawer drawer;
            Canvas canvas;
            float x, y;
            StringBuilder markup;
            RepeatingCanvasRenderer renderer;
            RenderContext options;

            if (Host != null)
            {
                // A TextFont2 font is swapped for metrics over the host's default font, copying
                // size, bold, italic, underline and strikeout, so only the face changes; with no
                // default font the old one stays, and any other font is registered with the host
                // instead.
                if ((Document as FontMetrics2).GetFont() is TextFont2)
                {
                    FontBase defaultFont = Host.GetDefaultFont();
                    if (defaultFont != null)
                    {
                        FontMetrics2 metrics = new FontMetrics2(defaultFont);
                        metrics.SetSize(Document.Size());
                        metrics.SetBold(Document.IsBold());
                        metrics.SetItalic(Document.IsItalic());
                        metrics.SetUnderline(Document.IsUnderline());
                        metrics.SetStrikeout(Document.IsStrikeout());
                        Document = metrics;
                    }
                }
                else
                {
                    Host.RegisterFont(Document);
                }
            }

            // An empty Tags array gives an empty first item, so an empty content or name stays
            // empty.
            firstItem = Tags.Length == 0 ? string.Empty : Tags[0];

            if (GetContent() == null || GetContent().Length == 0)
            {
                SetContent(firstItem);
            }

            if (GetName() == null || GetName().Length == 0)
            {
                SetName(firstItem);
            }

            // A ready field draws on its own canvas; otherwise items and markup go to the render
            // target's drawer.
            if (IsReady())
            {
                drawer = GetCanvas().GetDrawer();
            }
            else
            {
                drawer = GetRenderInfo().GetTarget().GetDrawer();
            }

            if (GetCurrentState().GetBorderStyle() != BorderStyleKind.Beveled)
            {
                DrawContent(GetCanvas().GetDrawer());
            }
            else
            {
                DrawOutline(GetCanvas().GetDrawer());
            }

            canvas = new Canvas();
            // An empty fore color falls back to black for the item text.
            if (GetCurrentState().GetForeColor().IsEmpty())
            {
                canvas.SetStrokeColor(PdfColor2.FromColor(System.Drawing.Color.Black));
            }
            else
            {
                canvas.SetStrokeColor(GetCurrentState().GetForeColor());
            }
            canvas.SetCursor(new Canvas.Cursor(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 14), true));
            canvas.SetDrawFlags(DrawFlags.Normal);

            // Text starts 2 units in from the left edge; when ready, the cursor bounds' origin is
            // added, so bounds at (10, 5) put the first item at (12, 5).
            x = 2f;
            y = 0f;
            if (IsReady())
            {
                x += GetCursor().Bounds.X;
                y += GetCursor().Bounds.Y;
            }

            if (ShowFill)
            {
                // The sort works on Tags itself, so the new order persists after drawing, not only
                // in this output.
                Array.Sort(Tags, Comparer.Default);
            }

            if (IsReady())
            {
                string[] items = Tags;
                for (int i = 0; i < items.Length; i++)
                {
                    drawer.WriteTextInBounds(x, y, items[i], Document, canvas, NormalizeBounds(GetCursor().Bounds));
                    // Each item moves down by one line height: with y starting at 5 and a line
                    // height of 12, items land at 5, 17 and 29.
                    y += Document.GetLineHeight();
                }
            }

            // The markup takes footer content in the fore color and then the font container, and
            // is stored as a PDF string under the decoded key.
            markup = new StringBuilder();
            renderer = drawer as RepeatingCanvasRenderer;
            options = renderer.CreatePageOptions();
            renderer.AppendFooterMarkup(options, GetCurrentState().GetForeColor(), markup);
            renderer.WriteContainerTo(Document, markup);
            Add(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 14), new PdfString(markup.ToString()));
        }
    }
}
