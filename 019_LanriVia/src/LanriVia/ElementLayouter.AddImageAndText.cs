using System;

namespace LanriVia
{
  internal partial class ElementLayouter : CanvasContent, IRenderable
  {
    /// <summary>
    /// Draws a rectangle at the specified point with the specified size.
    /// </summary>
    /// <param name="location">The location of the rectangle.</param>
    /// <param name="size">The size of the rectangle.</param>
    /// <param name="pen">The pen used to draw the rectangle, or null.</param>
    /// <param name="viewportRectangle">The bounds of the view port on the canvas. RectangleF.Empty means the entire canvas.</param>
    public void DrawRectangle(System.Drawing.PointF location, System.Drawing.SizeF size, RenderContext pen, System.Drawing.RectangleF viewportRectangle)
    {
      DrawRectCore(new System.Drawing.RectangleF(location, size), pen, viewportRectangle);
    }

    /// <summary>
    /// Draws an ellipse around the specified center.
    /// </summary>
    /// <param name="center">The center of the ellipse.</param>
    /// <param name="radius">The base radius.</param>
    /// <param name="startAngle">The amount added to the radius horizontally.</param>
    /// <param name="sweepAngle">The amount added to the radius vertically.</param>
    public void DrawCircle(System.Drawing.PointF center, float radius, float startAngle, float sweepAngle)
    {
      DrawEllipse(center, radius, startAngle, sweepAngle, null, System.Drawing.RectangleF.Empty);
    }

    /// <summary>
    /// Draws an ellipse around the specified center.
    /// </summary>
    /// <param name="center">The center of the ellipse.</param>
    /// <param name="radius">The base radius.</param>
    /// <param name="startAngle">The amount added to the radius horizontally.</param>
    /// <param name="sweepAngle">The amount added to the radius vertically.</param>
    /// <param name="pen">The pen used to draw the ellipse.</param>
    public void DrawCircleWithPen(System.Drawing.PointF center, float radius, float startAngle, float sweepAngle, RenderContext pen)
    {
      DrawEllipse(center, radius, startAngle, sweepAngle, pen, System.Drawing.RectangleF.Empty);
    }

    /// <summary>
    /// Draws an ellipse around the specified center.
    /// </summary>
    /// <param name="center">The center of the ellipse.</param>
    /// <param name="radius">The base radius.</param>
    /// <param name="startAngle">The amount added to the radius horizontally.</param>
    /// <param name="sweepAngle">The amount added to the radius vertically.</param>
    /// <param name="pen">The pen used to draw the ellipse.</param>
    /// <param name="viewportRectangle">The bounds of the view port on the canvas. RectangleF.Empty means the entire canvas.</param>
    public void DrawEllipse(System.Drawing.PointF center, float radius, float startAngle, float sweepAngle, RenderContext pen, System.Drawing.RectangleF viewportRectangle)
    {
      if (this.RenderCircle(center, radius, startAngle, sweepAngle, pen, viewportRectangle))
      {
        return;
      }
      System.Drawing.RectangleF rectangleF = System.Drawing.RectangleF.Empty;
      rectangleF.X = center.X - radius - startAngle;
      rectangleF.Y = center.Y - radius - sweepAngle;
      rectangleF.Width = 2f * (radius + startAngle);
      rectangleF.Height = 2f * (radius + sweepAngle);
      this.LayoutAndDrawLines(rectangleF, 0f, 360f, pen, viewportRectangle);
    }

    /// <summary>
    /// Draws an ellipse around the specified center.
    /// </summary>
    /// <param name="centerX">The X-axis coordinate of the center.</param>
    /// <param name="centerY">The Y-axis coordinate of the center.</param>
    /// <param name="radius">The base radius.</param>
    /// <param name="startAngle">The amount added to the radius horizontally.</param>
    /// <param name="sweepAngle">The amount added to the radius vertically.</param>
    public void DrawEllipseAt(float centerX, float centerY, float radius, float startAngle, float sweepAngle)
    {
      System.Drawing.PointF point = new System.Drawing.PointF(centerX, centerY);
      DrawEllipse(point, radius, startAngle, sweepAngle, null, System.Drawing.RectangleF.Empty);
    }

    /// <summary>
    /// Draws an ellipse around the specified center.
    /// </summary>
    /// <param name="centerX">The X-axis coordinate of the center.</param>
    /// <param name="centerY">The Y-axis coordinate of the center.</param>
    /// <param name="radius">The base radius.</param>
    /// <param name="startAngle">The amount added to the radius horizontally.</param>
    /// <param name="sweepAngle">The amount added to the radius vertically.</param>
    /// <param name="pen">The pen used to draw the ellipse.</param>
    public void DrawEllipseWithPen(float centerX, float centerY, float radius, float startAngle, float sweepAngle, RenderContext pen)
    {
      System.Drawing.PointF point = new System.Drawing.PointF(centerX, centerY);
      DrawEllipse(point, radius, startAngle, sweepAngle, pen, System.Drawing.RectangleF.Empty);
    }

    /// <summary>
    /// Draws an ellipse around the specified center.
    /// </summary>
    /// <param name="centerX">The X-axis coordinate of the center.</param>
    /// <param name="centerY">The Y-axis coordinate of the center.</param>
    /// <param name="radius">The base radius.</param>
    /// <param name="startAngle">The amount added to the radius horizontally.</param>
    /// <param name="sweepAngle">The amount added to the radius vertically.</param>
    /// <param name="pen">The pen used to draw the ellipse.</param>
    /// <param name="viewportRectangle">The bounds of the view port on the canvas. RectangleF.Empty means the entire canvas.</param>
    public void DrawEllipseClipped(float centerX, float centerY, float radius, float startAngle, float sweepAngle, RenderContext pen, System.Drawing.RectangleF viewportRectangle)
    {
      System.Drawing.PointF point = new System.Drawing.PointF(centerX, centerY);
      DrawEllipse(point, radius, startAngle, sweepAngle, pen, viewportRectangle);
    }

    /// <summary>
    /// Draws a circle with the specified center and radius.
    /// </summary>
    /// <param name="center">The center of the circle.</param>
    /// <param name="radius">The radius of the circle.</param>
    public void FillCircle(System.Drawing.PointF center, float radius)
    {
      this.FillCircleAt(center.X, center.Y, radius);
    }

    /// <summary>
    /// Draws a circle with the specified center and radius.
    /// </summary>
    /// <param name="center">The center of the circle.</param>
    /// <param name="radius">The radius of the circle.</param>
    /// <param name="pen">The pen used to draw the circle.</param>
    public void DrawCircleAt(System.Drawing.PointF center, float radius, RenderContext pen)
    {
      this.DrawCircleClipped(center, radius, pen, System.Drawing.RectangleF.Empty);
    }

    /// <summary>
    /// Draws a circle with the specified center and radius.
    /// </summary>
    /// <param name="center">The center of the circle.</param>
    /// <param name="radius">The radius of the circle.</param>
    /// <param name="pen">The pen used to draw the circle.</param>
    /// <param name="viewportRectangle">The bounds of the view port on the canvas. RectangleF.Empty means the entire canvas.</param>
    public void DrawCircleClipped(System.Drawing.PointF center, float radius, RenderContext pen, System.Drawing.RectangleF viewportRectangle)
    {
      this.DrawEllipseClipped(center.X, center.Y, radius, 0f, 0f, pen, viewportRectangle);
    }

    /// <summary>
    /// Draws a circle with the specified center and radius.
    /// </summary>
    /// <param name="centerX">The X-axis coordinate of the center of the circle.</param>
    /// <param name="centerY">The Y-axis coordinate of the center of the circle.</param>
    /// <param name="radius">The radius of the circle.</param>
    public void FillCircleAt(float centerX, float centerY, float radius)
    {
      System.Drawing.PointF center = new System.Drawing.PointF(centerX, centerY);
      this.DrawCircleClipped(center, radius, null, System.Drawing.RectangleF.Empty);
    }

    /// <summary>
    /// Draws a circle with the specified center and radius.
    /// </summary>
    /// <param name="centerX">The X-axis coordinate of the center of the circle.</param>
    /// <param name="centerY">The Y-axis coordinate of the center of the circle.</param>
    /// <param name="radius">The radius of the circle.</param>
    /// <param name="pen">The pen used to draw the circle.</param>
    public void StrokeCircle(float centerX, float centerY, float radius, RenderContext pen)
    {
      System.Drawing.PointF center = new System.Drawing.PointF(centerX, centerY);
      this.DrawCircleClipped(center, radius, pen, System.Drawing.RectangleF.Empty);
    }

    /// <summary>
    /// Draws a circle with the specified center and radius.
    /// </summary>
    /// <param name="centerX">The X-axis coordinate of the center of the circle.</param>
    /// <param name="centerY">The Y-axis coordinate of the center of the circle.</param>
    /// <param name="radius">The radius of the circle.</param>
    /// <param name="pen">The pen used to draw the circle.</param>
    /// <param name="viewportRectangle">The bounds of the view port on the canvas. RectangleF.Empty means the entire canvas.</param>
    public void StrokeCircleClipped(float centerX, float centerY, float radius, RenderContext pen, System.Drawing.RectangleF viewportRectangle)
    {
      System.Drawing.PointF center = new System.Drawing.PointF(centerX, centerY);
      this.DrawCircleClipped(center, radius, pen, viewportRectangle);
    }

    /// <summary>
    /// Adds a text at the specified location.
    /// </summary>
    /// <param name="location">The location of the text.</param>
    /// <param name="text">The text to add. It must not be null or empty.</param>
    public INode AddText(System.Drawing.PointF location, string text)
    {
      if (text == null || text == String.Empty)
      {
        throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("\u0012ɏࣼ誟噌䨂䲠ᗒᘌᠦ\u18b8౪ᵬﬧ自駬㙮呰彲㼴\ue67cꐾ똀၂激ͧͅ࡫\u08ed辯噱丳ꙵ᜷᜹\u1a7b⟽❿Ᵹ\ue4c1\ufb03", 9));
      }
      return this.AddTextCore(location, text, System.Drawing.SizeF.Empty, null, System.Drawing.RectangleF.Empty);
    }

    /// <summary>
    /// Adds a text at the specified location.
    /// </summary>
    /// <param name="location">The location of the text.</param>
    /// <param name="text">The text to add. It must not be null or empty.</param>
    /// <param name="maxSize">The maximum size of the text element.</param>
    public INode AddTextSized(System.Drawing.PointF location, string text, System.Drawing.SizeF maxSize)
    {
      if (text == null || text == String.Empty)
      {
        throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("\u0012ɏࣼ誟噌䨂䲠ᗒᘌᠦ\u18b8౪ᵬﬧ自駬㙮呰彲㼴\ue67cꐾ똀၂激ͧͅ࡫\u08ed辯噱丳ꙵ᜷᜹\u1a7b⟽❿Ᵹ\ue4c1\ufb03", 13));
      }
      return this.AddTextCore(location, text, maxSize, null, System.Drawing.RectangleF.Empty);
    }

    /// <summary>
    /// Adds a text at the specified location.
    /// </summary>
    /// <param name="location">The location of the text.</param>
    /// <param name="text">The text to add. It must not be null or empty.</param>
    /// <param name="maxSize">The maximum size of the text element.</param>
    /// <param name="viewportRectangle">The bounds of the view port on the canvas. RectangleF.Empty means the entire canvas.</param>
    public INode AddTextSizedClipped(System.Drawing.PointF location, string text, System.Drawing.SizeF maxSize, System.Drawing.RectangleF viewportRectangle)
    {
      if (text == null || text == String.Empty)
      {
        throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("\u0012ɏࣼ誟噌䨂䲠ᗒᘌᠦ\u18b8౪ᵬﬧ自駬㙮呰彲㼴\ue67cꐾ똀၂激ͧͅ࡫\u08ed辯噱丳ꙵ᜷᜹\u1a7b⟽❿Ᵹ\ue4c1\ufb03", 2));
      }
      return this.AddTextCore(location, text, maxSize, null, viewportRectangle);
    }

    /// <summary>
    /// Adds a text at the specified location.
    /// </summary>
    /// <param name="location">The location of the text.</param>
    /// <param name="text">The text to add. It must not be null or empty.</param>
    /// <param name="maxSize">The maximum size of the text element.</param>
    /// <param name="pen">The pen used to draw the text.</param>
    public INode AddTextStyled(System.Drawing.PointF location, string text, System.Drawing.SizeF maxSize, RenderContext pen)
    {
      if (text == null || text == String.Empty)
      {
        throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("\u0012ɏࣼ誟噌䨂䲠ᗒᘌᠦ\u18b8౪ᵬﬧ自駬㙮呰彲㼴\ue67cꐾ똀၂激ͧͅ࡫\u08ed辯噱丳ꙵ᜷᜹\u1a7b⟽❿Ᵹ\ue4c1\ufb03", 18));
      }
      return this.AddTextCore(location, text, maxSize, pen, System.Drawing.RectangleF.Empty);
    }

    /// <summary>
    /// Adds a text at the specified location.
    /// </summary>
    /// <param name="location">The location of the text.</param>
    /// <param name="text">The text to add. It must not be null or empty.</param>
    /// <param name="maxSize">The maximum size of the text element.</param>
    /// <param name="pen">The pen used to draw the text.</param>
    /// <param name="viewportRectangle">The bounds of the view port on the canvas. RectangleF.Empty means the entire canvas.</param>
    public INode AddTextCore(System.Drawing.PointF location, string text, System.Drawing.SizeF maxSize, RenderContext pen, System.Drawing.RectangleF viewportRectangle)
    {
      if (text == null || text == String.Empty)
      {
        throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("\u0012ɏࣼ誟噌䨂䲠ᗒᘌᠦ\u18b8౪ᵬﬧ自駬㙮呰彲㼴\ue67cꐾ똀၂激ͧͅ࡫\u08ed辯噱丳ꙵ᜷᜹\u1a7b⟽❿Ᵹ\ue4c1\ufb03", 19));
      }
      INode elementFace = ImageNodeFactory.CreateFromPath(text);
      return this.Render(location, elementFace, maxSize, pen, viewportRectangle);
    }

    /// <summary>
    /// Adds a text at the specified location.
    /// </summary>
    /// <param name="location">The location of the text.</param>
    /// <param name="text">The text to add. It must not be null or empty.</param>
    /// <param name="pen">The pen used to draw the text.</param>
    public INode AddTextWithStyle(System.Drawing.PointF location, string text, RenderContext pen)
    {
      if (text == null || text == String.Empty)
      {
        throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("\u0012ɏࣼ誟噌䨂䲠ᗒᘌᠦ\u18b8౪ᵬﬧ自駬㙮呰彲㼴\ue67cꐾ똀၂激ͧͅ࡫\u08ed辯噱丳ꙵ᜷᜹\u1a7b⟽❿Ᵹ\ue4c1\ufb03", 18));
      }
      return this.AddTextCore(location, text, System.Drawing.SizeF.Empty, pen, System.Drawing.RectangleF.Empty);
    }

    /// <summary>
    /// Adds a text at the specified location.
    /// </summary>
    /// <param name="location">The location of the text.</param>
    /// <param name="text">The text to add. It must not be null or empty.</param>
    /// <param name="pen">The pen used to draw the text.</param>
    /// <param name="viewportRectangle">The bounds of the view port on the canvas. RectangleF.Empty means the entire canvas.</param>
    public INode AddTextClipped(System.Drawing.PointF location, string text, RenderContext pen, System.Drawing.RectangleF viewportRectangle)
    {
      if (text == null || text == String.Empty)
      {
        throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("\u0012ɏࣼ誟噌䨂䲠ᗒᘌᠦ\u18b8౪ᵬﬧ自駬㙮呰彲㼴\ue67cꐾ똀၂激ͧͅ࡫\u08ed辯噱丳ꙵ᜷᜹\u1a7b⟽❿Ᵹ\ue4c1\ufb03", 9));
      }
      return this.AddTextCore(location, text, System.Drawing.SizeF.Empty, pen, viewportRectangle);
    }

    /// <summary>
    /// Adds an image at the specified location.
    /// </summary>
    /// <param name="location">The location of the image.</param>
    /// <param name="img">The image. It must not be null.</param>
    public INode AddImage(System.Drawing.PointF location, System.Drawing.Image img)
    {
      if (img == null)
      {
        throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("\u0012ɏࣼ誟噌䨂䲠ᗒᘌᠦ\u18b8౪ᵬﬧ自駬㙮呰彲㼴\ue67cꐾ똀၂激ͧͅ࡫\u08ed辯噱丳ꙵ᜷᜹\u1a7b⟽❿Ᵹ\ue4c1\ufb03", 18));
      }
      return this.AddImageCore(location, img, System.Drawing.SizeF.Empty, null, System.Drawing.RectangleF.Empty);
    }

    /// <summary>
    /// Adds an image at the specified location.
    /// </summary>
    /// <param name="location">The location of the image.</param>
    /// <param name="img">The image. It must not be null.</param>
    /// <param name="maxSize">The maximum size of the image.</param>
    public INode AddImageSized(System.Drawing.PointF location, System.Drawing.Image img, System.Drawing.SizeF maxSize)
    {
      if (img == null)
      {
        throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("\u0012ɏࣼ誟噌䨂䲠ᗒᘌᠦ\u18b8౪ᵬﬧ自駬㙮呰彲㼴\ue67cꐾ똀၂激ͧͅ࡫\u08ed辯噱丳ꙵ᜷᜹\u1a7b⟽❿Ᵹ\ue4c1\ufb03", 2));
      }
      return this.AddImageCore(location, img, maxSize, null, System.Drawing.RectangleF.Empty);
    }

    /// <summary>
    /// Adds an image at the specified location.
    /// </summary>
    /// <param name="location">The location of the image.</param>
    /// <param name="img">The image. It must not be null.</param>
    /// <param name="maxSize">The maximum size of the image.</param>
    /// <param name="viewportRectangle">The bounds of the view port on the canvas. RectangleF.Empty means the entire canvas.</param>
    public INode AddImageSizedClipped(System.Drawing.PointF location, System.Drawing.Image img, System.Drawing.SizeF maxSize, System.Drawing.RectangleF viewportRectangle)
    {
      if (img == null)
      {
        throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("\u0012ɏࣼ誟噌䨂䲠ᗒᘌᠦ\u18b8౪ᵬﬧ自駬㙮呰彲㼴\ue67cꐾ똀၂激ͧͅ࡫\u08ed辯噱丳ꙵ᜷᜹\u1a7b⟽❿Ᵹ\ue4c1\ufb03", 13));
      }
      return this.AddImageCore(location, img, maxSize, null, viewportRectangle);
    }

    /// <summary>
    /// Adds an image at the specified location.
    /// </summary>
    /// <param name="location">The location of the image.</param>
    /// <param name="img">The image. It must not be null.</param>
    /// <param name="maxSize">The maximum size of the image.</param>
    /// <param name="pen">The pen used to draw the image.</param>
    public INode AddImageStyled(System.Drawing.PointF location, System.Drawing.Image img, System.Drawing.SizeF maxSize, RenderContext pen)
    {
      if (img == null)
      {
        throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("\u0012ɏࣼ誟噌䨂䲠ᗒᘌᠦ\u18b8౪ᵬﬧ自駬㙮呰彲㼴\ue67cꐾ똀၂激ͧͅ࡫\u08ed辯噱丳ꙵ᜷᜹\u1a7b⟽❿Ᵹ\ue4c1\ufb03", 10));
      }
      return this.AddImageCore(location, img, maxSize, pen, System.Drawing.RectangleF.Empty);
    }

    /// <summary>
    /// Adds a copy of an image at the specified location.
    /// </summary>
    /// <param name="location">The location of the image.</param>
    /// <param name="img">The image. It must not be null.</param>
    /// <param name="maxSize">The maximum size of the image.</param>
    /// <param name="pen">The pen used to draw the image.</param>
    /// <param name="viewportRectangle">The bounds of the view port on the canvas. RectangleF.Empty means the entire canvas.</param>
    public INode AddImageCore(System.Drawing.PointF location, System.Drawing.Image img, System.Drawing.SizeF maxSize, RenderContext pen, System.Drawing.RectangleF viewportRectangle)
    {
      if (img == null)
      {
        throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("\u0012ɏࣼ誟噌䨂䲠ᗒᘌᠦ\u18b8౪ᵬﬧ自駬㙮呰彲㼴\ue67cꐾ똀၂激ͧͅ࡫\u08ed辯噱丳ꙵ᜷᜹\u1a7b⟽❿Ᵹ\ue4c1\ufb03", 1));
      }
      INode elementFace = ImageNodeFactory.CreateFromImage(img.Clone() as System.Drawing.Image);
      return this.Render(location, elementFace, maxSize, pen, viewportRectangle);
    }

  }
}
