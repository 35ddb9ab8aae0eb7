using System;
using LanriVia;
using DradaVexPdf;
using System.Drawing.Drawing2D;
using System.Drawing;

namespace LanriVia
{
	internal partial class PathRenderer : PageElementBase
	{
		private bool containerOpen;

		private bool isClipEnabled;

		private bool isOutlineOnly;

		private bool hasClip;

		private GraphicsPath clipPath;

		private Region clipRegion;

		private BorderSegment[] segments;

		private IRenderContext canvasState;

		private Region boundsRegion;

		private bool hasOutline;

		private void LayoutSegments()
		{
			if (!this.isOutlineOnly)
			{
				CurrentSection().BeginLayout();
				CurrentSection().EndLayout();
				return;
			}
			BackgroundLayer[] array = null;
			Cell[] array2 = null;
			BorderSegment[] array3 = null;
			array3 = this.canvasState.GetBorders().Items();
			if (array3 != null && array3.Length != 0)
			{
				for (int num = 0; num < array3.Length; num++)
				{
					array3[num].Target().BeginLayout();
					array3[num].Target().EndLayout();
				}
			}
			array = this.canvasState.GetBackgrounds().ToArray();
			if (array != null)
			{
				for (int num = 0; num < array.Length; num++)
				{
					BackgroundLayer backgroundLayer = array[num];
					backgroundLayer.Target().BeginLayout();
					backgroundLayer.Target().EndLayout();
				}
			}
			array2 = this.canvasState.GetCells().ToArray();
			if (array2 != null)
			{
				for (int num = 0; num < array2.Length; num++)
				{
					Cell cell = array2[num];
					cell.Target().BeginLayout();
					cell.Target().EndLayout();
				}
			}
		}

		private void ResetLayoutState()
		{
			this.containerOpen = true;
		}

		private void ClearState()
		{
			this.containerOpen = true;
		}

		public void DrawPath()
		{
			GraphicsPath[] paths = this.BuildClipPaths();
			for (int i = 0; i < paths.Length; i++)
			{
				GraphicsPath graphicsPath = paths[i];
				if (graphicsPath == null)
				{
					continue;
				}
				IRenderContext context = this.Canvas().CreateContext();
				PointF[] path = graphicsPath.PathPoints;
				PathPointType[] pathTypes = this.GetPathPointTypes(graphicsPath);
				context.SetFillRule(this.GetFillRule(graphicsPath));
				if (!this.isOutlineOnly)
				{
					this.CurrentSection().AddPath(path, pathTypes, context);
					continue;
				}
				BorderSegment[] borders = this.canvasState.GetBorders().Items();
				if (borders != null && borders.Length != 0)
				{
					for (int j = 0; j < borders.Length; j++)
					{
						borders[j].Target().AddPath(path, pathTypes, context);
					}
				}
				BackgroundLayer[] backgrounds = this.canvasState.GetBackgrounds().ToArray();
				if (backgrounds != null)
				{
					for (int j = 0; j < backgrounds.Length; j++)
					{
						backgrounds[j].Target().AddPath(path, pathTypes, context);
					}
				}
				Cell[] cells = this.canvasState.GetCells().ToArray();
				if (cells != null)
				{
					for (int j = 0; j < cells.Length; j++)
					{
						cells[j].Target().AddPath(path, pathTypes, context);
					}
				}
			}
		}

		private PathPointType[] GetPathPointTypes(GraphicsPath A_0)
		{
			if (A_0 == null)
			{
				throw new Exception(RepeatingCanvasInPdfPageEventParams.b("伤收付坛垱刷强失损财扽失", 11));
			}
			byte[] pathTypes = A_0.PathTypes;
			PathPointType[] array = new PathPointType[pathTypes.Length];
			for (int i = 0; i < pathTypes.Length; i++)
			{
				array[i] = (PathPointType)pathTypes[i];
			}
			return array;
		}

		private FillRule GetFillRule(GraphicsPath A_0)
		{
			if (A_0 == null)
			{
				throw new Exception(RepeatingCanvasInPdfPageEventParams.b("挃扃扇坍比欂斎挍旒挂斕斏圁坑旔挍斐斈挂方斑旐旑挃文旙旚挄", 1));
			}
			if (A_0.FillMode == FillMode.Winding)
			{
				return FillRule.Winding;
			}
			return FillRule.Alternate;
		}

		private GraphicsPath[] BuildClipPaths()
		{
			GraphicsPath[] result = null;
			GraphicsPath graphicsPath = null;
			Region region = null;
			RectangleF[] scans = null;
			region = this.hasClip ? this.clipRegion : this.boundsRegion;
			if (!region.IsEmpty(TargetGraphics()))
			{
				scans = region.GetRegionScans(new Matrix());
			}
			if (scans == null || scans.Length == 0)
			{
				scans = new RectangleF[]
				{
					new RectangleF(-1048576f, -1048576f, 1f, 1f)
				};
			}
			graphicsPath = new GraphicsPath(FillMode.Winding);
			graphicsPath.AddRectangles(scans);
			if (!this.hasClip)
			{
				result = new GraphicsPath[]
				{
					graphicsPath
				};
			}
			else
			{
				result = new GraphicsPath[]
				{
					graphicsPath,
					this.clipPath
				};
			}
			return result;
		}

		public StyleInfo CreateFontFromText(string text, Font font)
		{
			if (text == null)
			{
				throw new Exception(RepeatingCanvasInPdfPageEventParams.b("", 4));
			}
			if (font == null)
			{
				throw new Exception(RepeatingCanvasInPdfPageEventParams.b("", 4));
			}
			bool isBlank = EnumHelper.IsBlank(text);
			font = font.Clone() as Font;
			if (isBlank)
			{
				throw new Exception(RepeatingCanvasInPdfPageEventParams.b("", 4));
			}
			bool dovar = this.canvasState != null && this.canvasState.EmbedFonts();
			return this.Canvas().FontFactory().CreateStyle(font, null, false, dovar);
		}

		public StyleInfo CreateFontFromGlyphs(ushort[] glyphs, Font font)
		{
			if (glyphs == null)
			{
				throw new Exception(RepeatingCanvasInPdfPageEventParams.b("", 15));
			}
			if (font == null)
			{
				throw new Exception(RepeatingCanvasInPdfPageEventParams.b("", 15));
			}
			font = font.Clone() as Font;
			return this.Canvas().FontFactory().CreateStyle(font, null, false, true);
		}

		public StyleInfo CreateFontFromItem(FontSpec fontSpec)
		{
			if (fontSpec == null)
			{
				throw new Exception(RepeatingCanvasInPdfPageEventParams.b("", 4));
			}
			return this.Canvas().FontFactory().CreateStyle(null, fontSpec, true, true);
		}
	}
}
