using DradaVexPdf;
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

#nullable enable
namespace LanriVia;

internal partial class ElementPainter : IDrawable
{
	public void DrawOutline(Pen? pen, RectangleF[]? rectangles)
	{
		if (pen == null)
		{
			throw new Exception(PdfDocumentControl.DecryptString("", 15));
		}
		if (rectangles == null)
		{
			throw new Exception(PdfDocumentControl.DecryptString("", 15));
		}
		if (PdfPaintWriter.IsPenVisible(this, pen))
		{
			return;
		}
		DrawContext drawing = PdfPaintWriter.CreatePenDrawing(this, pen);
		if (drawing != null && drawing.ᦣ() != null && drawing.ᦣ().ᦲ() == 0)
		{
			return;
		}
		this.DrawElements();
		for (int i = 0; i < rectangles.Length; i++)
		{
			RectangleF rectangleF = rectangles[i];
			if (!this.hasStartDecoration)
			{
				this.ᜑ().ᡗ(rectangleF, drawing, this.ᜏ());
			}
			else if (this.leadSegments != null && this.leadSegments.Length != 0)
			{
				LayoutSegment[] segments = this.leadSegments;
				foreach (LayoutSegment segment in segments)
				{
					segment.Element().ᡗ(rectangleF, drawing, this.ᜏ());
				}
			}
			if (this.fallbackRuns != null)
			{
				PageBox[] pageBoxes = this.fallbackRuns;
				foreach (PageBox pageBox in pageBoxes)
				{
					pageBox.CurrentPage().ᡗ(rectangleF, drawing, this.ᜏ());
				}
			}
			if (this.endCaps != null)
			{
				PageFrame[] pageFrames = this.endCaps;
				foreach (PageFrame pageFrame in pageFrames)
				{
					pageFrame.CurrentPage().ᡗ(rectangleF, drawing, this.ᜏ());
				}
			}
		}
	}

	public void DrawTextLine(string? text, Font? font, Brush? brush, RectangleF bounds)
	{
		if (text == null)
		{
			throw new Exception(PdfDocumentControl.DecryptString("", 9));
		}
		if (font == null)
		{
			throw new Exception(PdfDocumentControl.DecryptString("", 9));
		}
		if (brush == null)
		{
			throw new Exception(PdfDocumentControl.DecryptString("", 9));
		}
		DrawContext drawing = PdfPaintWriter.CreateBrushDrawing(this, brush);
		IFont textFont = this.CreateTextOutline(text, font);
		if (!this.hasStartDecoration)
		{
			textFont.ឬ(this.ᜑ().ᢪ(textFont.ឫ(), this.ᜑ().aly(), LayoutMode.ᜅ));
		}
		else if (this.leadSegments != null && this.leadSegments.Length != 0)
		{
			LayoutSegment[] segments = this.leadSegments;
			textFont.ឬ(segments[0].Element().ᢪ(textFont.ឫ(), segments[0].Element().aly(), LayoutMode.ᜅ));
		}
		this.DrawText(text, textFont, bounds, drawing);
		bounds.Width = int.MaxValue;
		PdfPoint fill = drawing.ᦕ();
		if (!fill.ᜊ())
		{
			drawing.ᦚ(drawing.ᦕ());
			drawing.ᦖ(PdfPoint.ᜀ());
		}
		this.DrawElements();
		if (bounds.Width == 0f || bounds.Height == 0f)
		{
			if (!this.hasStartDecoration)
			{
				bounds.Size = this.ᜑ().ᢣ(text, textFont, null);
			}
			else if (this.leadSegments != null && this.leadSegments.Length != 0)
			{
				LayoutSegment[] segments = this.leadSegments;
				bounds.Size = segments[0].Element().ᢣ(text, textFont, null);
			}
		}
		if (!this.hasStartDecoration)
		{
			this.ᜑ().ᠺ(bounds, text, textFont, drawing, this.ᜏ());
		}
		else if (this.leadSegments != null && this.leadSegments.Length != 0)
		{
			LayoutSegment[] segments = this.leadSegments;
			foreach (LayoutSegment segment in segments)
			{
				segment.Element().ᠺ(bounds, text, textFont, drawing, this.ᜏ());
			}
		}
		if (this.fallbackRuns != null)
		{
			PageBox[] pageBoxes = this.fallbackRuns;
			foreach (PageBox pageBox in pageBoxes)
			{
				pageBox.CurrentPage().ᠺ(bounds, text, textFont, drawing, this.ᜏ());
			}
		}
		if (this.endCaps != null)
		{
			PageFrame[] pageFrames = this.endCaps;
			foreach (PageFrame pageFrame in pageFrames)
			{
				pageFrame.CurrentPage().ᠺ(bounds, text, textFont, drawing, this.ᜏ());
			}
		}
	}

	public void DrawFormattedText(string? text, Font? font, Brush? brush, RectangleF bounds, StringFormat? format)
	{
		this.RenderText(text, null, useGlyphs: false, font, null, useFontHandle: false, brush, bounds, format, 0f, wrap: true, RectangleF.Empty);
	}

	public void RenderText(string? text, ushort[]? glyphs, bool useGlyphs, Font? font, FontHandle? fontHandle, bool useFontHandle, Brush? brush, RectangleF bounds, StringFormat? format, float offset, bool wrap, RectangleF clipBounds)
	{
		if (!useGlyphs && text == null)
		{
			throw new Exception(PdfDocumentControl.DecryptString("", 6));
		}
		if (useGlyphs && glyphs == null)
		{
			throw new Exception(PdfDocumentControl.DecryptString("", 6));
		}
		if (!useFontHandle && font == null)
		{
			throw new Exception(PdfDocumentControl.DecryptString("", 6));
		}
		if (useFontHandle && fontHandle == null)
		{
			throw new Exception(PdfDocumentControl.DecryptString("", 6));
		}
		if (brush == null)
		{
			throw new Exception(PdfDocumentControl.DecryptString("", 6));
		}
		if (format == null)
		{
			throw new Exception(PdfDocumentControl.DecryptString("", 6));
		}
		DrawContext drawing = PdfPaintWriter.CreateTextDrawing(this, brush, format);
		PdfPoint fill = drawing.ᦕ();
		if (!fill.ᜊ())
		{
			drawing.ᦚ(drawing.ᦕ());
			drawing.ᦖ(PdfPoint.ᜀ());
		}
		drawing.ᦐ(drawing.ᦏ() + offset);
		IFont textFont;
		if (useFontHandle)
		{
			textFont = this.CreateDefaultOutline(fontHandle);
		}
		else if (useGlyphs)
		{
			textFont = this.CreateGlyphOutline(glyphs, font);
		}
		else
		{
			textFont = this.CreateTextOutline(text, font);
		}
		if (!this.hasStartDecoration)
		{
			textFont.ឬ(this.ᜑ().ᢪ(textFont.ឫ(), this.ᜑ().aly(), LayoutMode.ᜅ));
		}
		else if (this.leadSegments != null && this.leadSegments.Length != 0)
		{
			LayoutSegment[] segments = this.leadSegments;
			textFont.ឬ(segments[0].Element().ᢪ(textFont.ឫ(), segments[0].Element().aly(), LayoutMode.ᜅ));
		}
		this.DrawElements();
		bounds.Width = int.MaxValue;
		if (!this.hasStartDecoration)
		{
			this.ᜑ().ᜅ(bounds, text, glyphs, useGlyphs, textFont, drawing, clipBounds, wrap);
		}
		else if (this.leadSegments != null && this.leadSegments.Length != 0)
		{
			LayoutSegment[] segments = this.leadSegments;
			foreach (LayoutSegment segment in segments)
			{
				segment.Element().ᜅ(bounds, text, glyphs, useGlyphs, textFont, drawing, clipBounds, wrap);
			}
		}
		if (this.fallbackRuns != null)
		{
			PageBox[] pageBoxes = this.fallbackRuns;
			foreach (PageBox pageBox in pageBoxes)
			{
				pageBox.CurrentPage().ᜅ(bounds, text, glyphs, useGlyphs, textFont, drawing, clipBounds, wrap);
			}
		}
		if (this.endCaps != null)
		{
			PageFrame[] pageFrames = this.endCaps;
			foreach (PageFrame pageFrame in pageFrames)
			{
				pageFrame.CurrentPage().ᜅ(bounds, text, glyphs, useGlyphs, textFont, drawing, clipBounds, wrap);
			}
		}
	}

	public void RenderContainer(GraphicsContainer? container)
	{
		if (container == null)
		{
			throw new Exception(PdfDocumentControl.DecryptString("", 8));
		}
		if (!this.containerStarted)
		{
			this.RenderRunsWithOutline();
			this.containerStarted = true;
		}
		this.RenderRunsWithOutline();
		zf().EndContainer(container);
		this.containerEnded = true;
	}

	public void FillPolygon(Brush? brush, PointF[]? points, FillMode fillMode, float tension)
	{
	}
}
