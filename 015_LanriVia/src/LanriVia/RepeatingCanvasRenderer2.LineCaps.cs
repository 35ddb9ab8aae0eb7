/*
 * Sends the canvas's graphics transform, line end caps and text measurements to its targets: the
 * page when the canvas is not visible, otherwise the clip or header regions. Band runs and
 * decoration runs receive transforms and caps in both cases. RenderPathSegments reads its targets
 * from renderContext, works only once after containerClosed is set, and clears that flag at the
 * end. DrawCappedLine and FitTextToRectangle read the headerElements, curveSegments and
 * imageLayers fields instead.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace LanriVia
{
  /// <summary>
  /// Renderer for a canvas repeated on the pages of a PDF document
  /// </summary>
  internal partial class RepeatingCanvasRenderer2 : CanvasRendererBase
  {
    /// <summary>
    /// Applies the current graphics transform to the page, the clip regions, the bands and the decorations
    /// </summary>
    private void RenderPathSegments()
    {
      // Because the flag is cleared at the end, later calls return at once until it is set again.
      if (!this.containerClosed)
        return;

      // A set dirty flag is cleared without reloading; LoadSegments runs only when the flag was
      // already clear.
      if (this.isDirty)
        this.isDirty = false;
      else
        this.LoadSegments();

      this.RefreshElements();
      // One Transform built from the graphics matrix is passed to every target below, so all of
      // them receive the same matrix.
      Transform transform = new Transform();
      transform.SetMatrix(GetGraphics().Transform);

      // A visible canvas passes the transform to each clip region and never to the page; a null or
      // empty region list leaves this group with no target.
      if (this.isVisible)
      {
        ClipRegion[] regions = renderContext.ᣇ().ᜁ();
        if (regions != null && regions.Length != 0)
        {
          for (int i = 0; i < regions.Length; i++)
            regions[i].ᜇ().ᜈ(transform);
        }
      }
      else
      {
        this.Page().ᜈ(transform);
      }

      // Bands and decorations get the transform whatever the visibility; the second pass below
      // reuses the arrays fetched here.
      BandRun[] bands = renderContext.ᣉ().ᜂ();
      if (bands != null)
      {
        for (int i = 0; i < bands.Length; i++)
          bands[i].ᜍ().ᜈ(transform);
      }

      DecorationRun[] decorations = renderContext.ᣋ().ᜂ();
      if (decorations != null)
      {
        for (int i = 0; i < decorations.Length; i++)
          decorations[i].ᜍ().ᜈ(transform);
      }

      // ApplyClip runs only when the graphics transform is the identity, between the two passes
      // over the targets.
      if (GetGraphics().Transform.IsIdentity)
        ApplyClip();

      // This second pass calls aly on the same targets in the same order; the region list is
      // fetched again, while bands and decorations reuse the earlier arrays.
      if (this.isVisible)
      {
        ClipRegion[] regions = renderContext.ᣇ().ᜁ();
        if (regions != null && regions.Length != 0)
        {
          for (int i = 0; i < regions.Length; i++)
            regions[i].ᜇ().aly();
        }
      }
      else
      {
        this.Page().aly();
      }

      if (bands != null)
      {
        for (int i = 0; i < bands.Length; i++)
          bands[i].ᜍ().aly();
      }

      if (decorations != null)
      {
        for (int i = 0; i < decorations.Length; i++)
          decorations[i].ᜍ().aly();
      }

      this.containerClosed = false;
    }

    /// <summary>
    /// Draws the cap at the end point of a line
    /// </summary>
    private void DrawCappedLine(LineCap A_0, PointF[] A_1, int A_2, int A_3, float A_4, RenderContext A_5)
    {
      // Round caps pass the end point A_1[A_3] and A_4 to each target with two zero arguments; the
      // start index A_2 is unused here.
      if (A_0 == LineCap.Round)
      {
        if (!this.isVisible)
        {
          this.Page().ᠾ(A_1[A_3], A_4, 0f, 0f, A_5);
        }
        else if (this.headerElements != null && this.headerElements.Length != 0)
        {
          ClipRegion[] regions = this.headerElements;
          for (int i = 0; i < regions.Length; i++)
            regions[i].ᜇ().ᠾ(A_1[A_3], A_4, 0f, 0f, A_5);
        }

        if (this.curveSegments != null)
        {
          BandRun[] bands = this.curveSegments;
          for (int i = 0; i < bands.Length; i++)
            bands[i].ᜍ().ᠾ(A_1[A_3], A_4, 0f, 0f, A_5);
        }

        if (this.imageLayers != null)
        {
          DecorationRun[] decorations = this.imageLayers;
          for (int i = 0; i < decorations.Length; i++)
            decorations[i].ᜍ().ᠾ(A_1[A_3], A_4, 0f, 0f, A_5);
        }
        return;
      }

      // Any cap other than Round or Triangle draws nothing.
      if (A_0 != LineCap.Triangle)
        return;

      PointF endPoint = A_1[A_3];
      PointF startPoint = A_1[A_2];
      float endX = endPoint.X;
      float endY = endPoint.Y;
      float deltaX = endX - startPoint.X;
      float deltaY = endY - startPoint.Y;
      // Example: start (0,0), end (10,0) and A_4 2 give length 10, offsetX 2 and offsetY 0, so
      // left is (10,2), right (10,-2) and tip (12,0). The base is perpendicular to the line at the
      // end point, and the tip lies A_4 beyond it. Coinciding points make length 0, which makes
      // the float coordinates non-finite.
      float length = (float)Math.Sqrt((double)(deltaX * deltaX + deltaY * deltaY));
      float unitX = deltaX / length;
      float offsetY = deltaY / length * A_4;
      float offsetX = unitX * A_4;
      float leftX = endX - offsetY;
      float leftY = endY + offsetX;
      float rightX = endX + offsetY;
      float rightY = endY - offsetX;
      float tipX = endX + offsetX;
      float tipY = endY + offsetY;
      PointF right = new PointF(rightX, rightY);
      PointF left = new PointF(leftX, leftY);
      PointF tip = new PointF(tipX, tipY);
      PointF[] triangle = new PointF[] { right, tip, left };

      if (!this.isVisible)
      {
        this.Page().ᠤ(triangle, A_5);
      }
      else if (this.headerElements != null && this.headerElements.Length != 0)
      {
        ClipRegion[] regions = this.headerElements;
        for (int i = 0; i < regions.Length; i++)
          regions[i].ᜇ().ᠤ(triangle, A_5);
      }

      if (this.curveSegments != null)
      {
        BandRun[] bands = this.curveSegments;
        for (int i = 0; i < bands.Length; i++)
          bands[i].ᜍ().ᠤ(triangle, A_5);
      }

      if (this.imageLayers != null)
      {
        DecorationRun[] decorations = this.imageLayers;
        for (int i = 0; i < decorations.Length; i++)
          decorations[i].ᜍ().ᠤ(triangle, A_5);
      }
    }

    /// <summary>
    /// Scales the text down so that it fits the width of the rectangle
    /// </summary>
    private void FitTextToRectangle(string A_0, TextFont A_1, RectangleF A_2, RenderContext A_3)
    {
      int key = 6;

      // A null text, font or context throws before any measuring.
      if (A_0 == null)
        throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", key));
      if (A_1 == null)
        throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", key));
      if (A_3 == null)
        throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", key));

      // The size stays empty when the canvas is visible but has no header elements, so the width
      // test below leaves the text unscaled.
      SizeF textSize = SizeF.Empty;
      if (!this.isVisible)
      {
        textSize = this.Page().qk(A_0, A_1, A_3);
      }
      else if (this.headerElements != null && this.headerElements.Length != 0)
      {
        textSize = this.headerElements[0].ᜇ().qk(A_0, A_1, A_3);
      }

      // Scaling happens only for a positive width below about 2.1e9 that the measured text
      // exceeds. For example, width 50 and text width 200 give 25, which is rounded by RoundTo3
      // and passed to A_3.rl.
      if (A_2.Width > 0f && A_2.Width < 2.1474836e+09f && textSize.Width > A_2.Width)
      {
        float scale = A_2.Width / textSize.Width * 100f;
        scale = PdfUtilities.RoundTo3(scale);
        A_3.rl(scale);
      }
    }
  }
}
