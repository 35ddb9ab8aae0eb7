using System;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace LanriVia
{
	/// <summary>
	/// Paints the clipped element shapes and text outlines into the PDF page content
	/// </summary>
	internal partial class ElementPainter : IDrawable
	{
		/// <summary>
		/// Runs the style commands of the element, its lead segments, page boxes and page frames
		/// </summary>
		private void RenderRunsWithStyle()
		{
			if (this.hasStartDecoration)
			{
				LayoutSegment[] segments = context.asj().ᜁ();
				if (segments != null && segments.Length > 0)
				{
					for (int i = 0; i < segments.Length; i++)
					{
						LayoutSegment segment = segments[i];
						segment.Element().ann();
						segment.Element().anp();
					}
				}
			}
			else
			{
				this.ᜑ().ann();
				this.ᜑ().anp();
			}

			PageBox[] pageBoxes = context.asl().ᜂ();
			if (pageBoxes != null)
			{
				for (int i = 0; i < pageBoxes.Length; i++)
				{
					PageBox pageBox = pageBoxes[i];
					pageBox.CurrentPage().ann();
					pageBox.CurrentPage().anp();
				}
			}

			PageFrame[] pageFrames = context.asn().ᜂ();
			if (pageFrames != null)
			{
				for (int i = 0; i < pageFrames.Length; i++)
				{
					PageFrame pageFrame = pageFrames[i];
					pageFrame.CurrentPage().ann();
					pageFrame.CurrentPage().anp();
				}
			}
		}

		/// <summary>
		/// Runs the outline commands of the element, its lead segments, page boxes and page frames
		/// </summary>
		private void RenderRunsWithOutline()
		{
			if (this.hasStartDecoration)
			{
				LayoutSegment[] segments = context.asj().ᜁ();
				if (segments != null && segments.Length > 0)
				{
					for (int i = 0; i < segments.Length; i++)
					{
						LayoutSegment segment = segments[i];
						segment.Element().ano();
						segment.Element().anp();
					}
				}
			}
			else
			{
				this.ᜑ().ano();
				this.ᜑ().anp();
			}

			PageBox[] pageBoxes = context.asl().ᜂ();
			if (pageBoxes != null)
			{
				for (int i = 0; i < pageBoxes.Length; i++)
				{
					PageBox pageBox = pageBoxes[i];
					pageBox.CurrentPage().ano();
					pageBox.CurrentPage().anp();
				}
			}

			PageFrame[] pageFrames = context.asn().ᜂ();
			if (pageFrames != null)
			{
				for (int i = 0; i < pageFrames.Length; i++)
				{
					PageFrame pageFrame = pageFrames[i];
					pageFrame.CurrentPage().ano();
					pageFrame.CurrentPage().anp();
				}
			}
		}

		private void MarkDirty()
		{
			this.containerEnded = true;
		}

		private void ResetDirtyState()
		{
			this.containerEnded = true;
		}

		/// <summary>
		/// Draws each clip path of the element with the element, its lead segments, page boxes and page frames
		/// </summary>
		public void DrawPath()
		{
			GraphicsPath[] paths = this.BuildClipPaths();

			for (int pathIndex = 0; pathIndex < paths.Length; pathIndex++)
			{
				GraphicsPath path = paths[pathIndex];
				if (path == null)
					continue;

				DrawContext pathContext = this.ᜐ().ajr();
				PointF[] pathPoints = path.PathPoints;
				PathPointType[] pathPointTypes = this.GetPathPointTypes(path);
				pathContext.ᦨ(this.GetFillRule(path));

				if (this.hasStartDecoration)
				{
					LayoutSegment[] segments = context.asj().ᜁ();
					if (segments != null && segments.Length > 0)
					{
						for (int i = 0; i < segments.Length; i++)
						{
							LayoutSegment segment = segments[i];
							segment.Element().ᜅ(pathPoints, pathPointTypes, pathContext);
						}
					}
				}
				else
				{
					this.ᜑ().ᜅ(pathPoints, pathPointTypes, pathContext);
				}

				PageBox[] pageBoxes = context.asl().ᜂ();
				if (pageBoxes != null)
				{
					for (int i = 0; i < pageBoxes.Length; i++)
					{
						PageBox pageBox = pageBoxes[i];
						pageBox.CurrentPage().ᜅ(pathPoints, pathPointTypes, pathContext);
					}
				}

				PageFrame[] pageFrames = context.asn().ᜂ();
				if (pageFrames != null)
				{
					for (int i = 0; i < pageFrames.Length; i++)
					{
						PageFrame pageFrame = pageFrames[i];
						pageFrame.CurrentPage().ᜅ(pathPoints, pathPointTypes, pathContext);
					}
				}
			}
		}

		/// <summary>
		/// Gets the point types of a graphics path
		/// </summary>
		private PathPointType[] GetPathPointTypes(GraphicsPath path)
		{
			if (path == null)
				throw new Exception(DradaVexPdf.PdfDocumentControl.DecryptString("", 5));

			byte[] pathTypes = path.PathTypes;
			PathPointType[] pointTypes = new PathPointType[pathTypes.Length];
			for (int i = 0; i < pathTypes.Length; i++)
			{
				pointTypes[i] = (PathPointType)pathTypes[i];
			}

			return pointTypes;
		}

		/// <summary>
		/// Gets the PDF fill rule of a graphics path
		/// </summary>
		private FillRule GetFillRule(GraphicsPath path)
		{
			if (path == null)
				throw new Exception(DradaVexPdf.PdfDocumentControl.DecryptString("", 10));

			if (path.FillMode == FillMode.Winding)
				return FillRule.NonZero;
			else
				return FillRule.EvenOdd;
		}

		/// <summary>
		/// Builds the clip paths from the element region and, when the element has an outline, its clip path
		/// </summary>
		private GraphicsPath[] BuildClipPaths()
		{
			GraphicsPath[] paths = null;
			GraphicsPath regionPath = null;
			Region region = null;

			if (this.hasOutline)
				region = this.clipRegion;
			else
				region = this.boundsRegion;

			RectangleF[] regionScans = null;
			if (!region.IsEmpty(zf()))
			{
				regionScans = region.GetRegionScans(new Matrix());
			}
			else
			{
				// an empty region is replaced by a rectangle outside of the page
				regionScans = new RectangleF[1];
				regionScans[0] = new RectangleF(-1048576f, -1048576f, 1f, 1f);
			}

			if (regionScans != null && regionScans.Length > 0)
			{
				regionPath = new GraphicsPath(FillMode.Winding);
				regionPath.AddRectangles(regionScans);
			}

			if (this.hasOutline)
				paths = new GraphicsPath[] { regionPath, this.clipPath };
			else
				paths = new GraphicsPath[] { regionPath };

			return paths;
		}

		/// <summary>
		/// Creates the PDF font used to draw the given text with the given font
		/// </summary>
		public IFont CreateTextOutline(string text, Font font)
		{
			if (text == null)
				throw new Exception(DradaVexPdf.PdfDocumentControl.DecryptString("", 16));
			if (font == null)
				throw new Exception(DradaVexPdf.PdfDocumentControl.DecryptString("", 16));

			bool forceEmbedding = PdfNumberFormatter.ᜄ(text);
			font = font.Clone() as Font;

			bool embedFont;
			if (forceEmbedding)
				embedFont = true;
			else if (context == null)
				embedFont = false;
			else
				embedFont = context.ᤝ();

			return this.ᜐ().ajf().ᣂ(font, null, false, embedFont);
		}

		/// <summary>
		/// Creates the PDF font used to draw the given glyphs with the given font
		/// </summary>
		public IFont CreateGlyphOutline(ushort[] glyphs, Font font)
		{
			if (glyphs == null)
				throw new Exception(DradaVexPdf.PdfDocumentControl.DecryptString("", 3));
			if (font == null)
				throw new Exception(DradaVexPdf.PdfDocumentControl.DecryptString("", 3));

			font = font.Clone() as Font;
			return this.ᜐ().ajf().ᣂ(font, null, false, true);
		}

		/// <summary>
		/// Creates the PDF font from the given font handle
		/// </summary>
		public IFont CreateDefaultOutline(FontHandle fontHandle)
		{
			if (fontHandle == null)
				throw new Exception(DradaVexPdf.PdfDocumentControl.DecryptString("", 18));

			return this.ᜐ().ajf().ᣂ(null, fontHandle, true, true);
		}
	}
}
