using System;
using System.IO.Compression;
using System.Xml.Schema;
using iTDrawing = System.Drawing;


namespace LanriVia {
 internal partial class CanvasPageRenderer: ICanvasLayout, IDrawableBlock {
  internal void RenderRegion(iTDrawing.RectangleF bounds, IRenderContext context)
  {
     bounds = this.TransformRectangle (bounds);
     if (bounds == iTDrawing.RectangleF.Empty)
         return;
     bounds = this.OffsetRectangle (bounds);
     bounds = this.ScaleRectangle (bounds);
     this.WriteRectangle (bounds);
     this.AppendPrimary (@"");
     this.AppendPrimary (@"");
     this.AppendPrimary (@"");
     this.AppendPrimary (@"");
     FinishPage ();
  }

  internal void DrawPathPoints(iTDrawing.PointF[] points, iTDrawing.Drawing2D.PathPointType[] types, IRenderContext context)
  {
     if (points == null)
         throw new Exception (@"");
     
     if (types == null)
         throw new Exception (@"");
     
     this.AppendPathPoints (points, types);
     
     if (context != null && context.GetFillMode () != 0)
         this.AppendPrimary (@"");
     else
         this.AppendPrimary (@"");
     
     this.AppendPrimary (@"");
     this.AppendPrimary (@"");
     this.AppendPrimary (@"");
     FinishPage ();
 }

  internal void PrepareHeaderLine() {
     this.AppendPrimary (@"");
  }

  internal void PrepareFooterLine() {
     this.AppendSecondary (@"");
  }

  internal void WriteDiagnostic(ContentTemplate template) {
     if (ContentTemplate.AreEqual (template, null))
         throw new Exception (@"");
     this.AppendSecondary (template.ToString ());
     this.AppendSecondary (@"");
     this.AppendSecondary (@"");
     this.AppendSecondary (@"");
  }

  internal void FinishPage() {
     PositionedText text = new PositionedText (GetContentText ().ToString (),
                           GetPageIndex (),
                           GetResourceName ().ToString ());
     this.GetPages ().Add (text);
     this.Reset ();
  }

  private void LayoutText (float x, float y, string text, StyleInfo style, IRenderContext context) {
     if (text == null)
         throw new Exception (@"");
     if (style == null)
         throw new Exception (@"");
     
     ContentElement element = style as ContentElement;
     if (element.GetParent () is BoxElement && text.Length > 0 &&
         context != null && context.IsFirstCharAdjusted ()) {
         x -= element.GetCharOffset (text[0]);
     }
     
     x = this.RoundCoordinate (x);
     y = this.RoundCoordinate (y);
     float lineHeight = this.GetLineHeight (style, context);
     
     bool useAscent = context == null || context.UseAscent ();
     float offset;
     if (useAscent)
         offset = this.ScaleValue (0f, element.GetAscent ());
     else
         offset = this.ScaleValue (0f, element.GetDescent ());
     
     bool stroked = this.PlaceTextSegment (x, y, true, context);
     if (stroked) {
         PrepareHeaderLine ();
         x = 0f;
         y = -2f * offset;
     }
     
     y += offset;
     x += element.GetIndent ();
     
     string[] lines = text.Split (@"".ToCharArray ());
     for (int i = 0; i < lines.Length; i++) {
         if (lines[i].Length == 0)
             continue;
         string line = lines[i];
         if (stroked) {
             this.RenderText (x, y, line, style, context, false);
             y -= lineHeight;
         } else {
             this.RenderText (x, y, line, style, context, true);
             y += lineHeight;
         }
     }
     
     if (stroked)
         PrepareFooterLine ();
  }

  private bool PlaceTextSegment(float x, float y, bool transform, IRenderContext context) {
     bool placed = false;
     
     if (context != null && context.GetStrokeWidth () != 0f) {
         iTDrawing.PointF point;
         if (transform)
             point = this.TransformPoint (x, y);
         else
             point = new iTDrawing.PointF (x, y);
         PathBuilder builder = new PathBuilder ();
         builder.MoveTo (point.X, point.Y);
         builder.SetLineWidth (context.GetStrokeWidth ());
         this.AddPath (builder);
         placed = true;
     }
     
     return placed;
  }
}
}
