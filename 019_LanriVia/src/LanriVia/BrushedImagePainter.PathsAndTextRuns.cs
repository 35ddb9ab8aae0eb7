/*
 * Routes layout passes, clip paths and font creation for the painter. Work goes either to one
 * primary renderer or, when UseFallbackRenderer is set, to the pages of every overlay fragment,
 * watermark cell and border column of CurrentPath. BuildClipPaths turns the active clip region
 * into GDI+ paths. DrawPaths converts each path into points, point types and a fill kind before
 * handing it on, so the fill rule of each GraphicsPath travels with its geometry. The font methods
 * clone or wrap their input and register it through the canvas resources, choosing whether the
 * font is embedded.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace LanriVia
{
	internal partial class BrushedImagePainter : RenderBase
	{
		/// <summary>
		/// Resets and then updates the layout of every target, reset before update for each page.
		/// In fallback mode the three lists are handled independently: a null overlay or cell list
		/// is skipped, while a null column list simply ends the method because it is processed
		/// last.
		/// </summary>
		private void BuildLayout()
		{
			if (!this.UseFallbackRenderer)
			{
				this.Renderer().ResetLayout();
				this.Renderer().UpdateLayout();
				return;
			}
			TextFragment[] fragments = this.CurrentPath.GetOverlay().Items;
			if (fragments != null && fragments.Length != 0)
			{
				for (int i = 0; i < fragments.Length; i++)
				{
					TextFragment fragment = fragments[i];
					fragment.Page.ResetLayout();
					fragment.Page.UpdateLayout();
				}
			}
			TableCell[] cells = this.CurrentPath.GetWatermark().Children;
			if (cells != null)
			{
				for (int i = 0; i < cells.Length; i++)
				{
					TableCell cell = cells[i];
					cell.Page.ResetLayout();
					cell.Page.UpdateLayout();
				}
			}
			TableColumn[] columns = this.CurrentPath.GetBorder().Layers;
			if (columns == null)
			{
				return;
			}
			for (int i = 0; i < columns.Length; i++)
			{
				TableColumn column = columns[i];
				column.Page.ResetLayout();
				column.Page.UpdateLayout();
			}
		}

		/// <summary>
		/// Sets IsClosed; MarkClipDirty below sets the same flag.
		/// </summary>
		private void MarkLayoutDirty()
		{
			this.IsClosed = true;
		}

		private void MarkClipDirty()
		{
			this.IsClosed = true;
		}

		/// <summary>
		/// Each clip path gets a fresh context whose image setting carries that path's fill kind.
		/// Null entries are skipped, which covers a null clipPath in the two-path case.
		/// </summary>
		public void DrawPaths()
		{
			GraphicsPath[] paths = this.BuildClipPaths();
			for (int i = 0; i < paths.Length; i++)
			{
				GraphicsPath path = paths[i];
				if (path == null)
				{
					continue;
				}
				RenderContext context = new CanvasSettings();
				PointF[] points = path.PathPoints;
				PathPointType[] pathTypes = this.GetPathPointTypes(path);
				context.SetImage(this.GetPathFillKind(path));
				if (!this.UseFallbackRenderer)
				{
					this.Renderer().ProcessPathPoints(points, pathTypes, context);
					continue;
				}
				TextFragment[] fragments = this.CurrentPath.GetOverlay().Items;
				if (fragments != null && fragments.Length != 0)
				{
					for (int j = 0; j < fragments.Length; j++)
					{
						fragments[j].Page.ProcessPathPoints(points, pathTypes, context);
					}
				}
				TableCell[] cells = this.CurrentPath.GetWatermark().Children;
				if (cells != null)
				{
					for (int j = 0; j < cells.Length; j++)
					{
						cells[j].Page.ProcessPathPoints(points, pathTypes, context);
					}
				}
				TableColumn[] columns = this.CurrentPath.GetBorder().Layers;
				if (columns != null)
				{
					for (int j = 0; j < columns.Length; j++)
					{
						columns[j].Page.ProcessPathPoints(points, pathTypes, context);
					}
				}
			}
		}

		/// <summary>
		/// Casts each raw GDI+ type byte to PathPointType one for one, so the result has the same
		/// length and order as PathPoints; a null path throws.
		/// </summary>
		private PathPointType[] GetPathPointTypes(GraphicsPath A_0)
		{
			if (A_0 == null)
			{
				throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 12));
			}
			byte[] pathTypes = A_0.PathTypes;
			PathPointType[] result = new PathPointType[pathTypes.Length];
			for (int num = 0; num < pathTypes.Length; num++)
			{
				result[num] = (PathPointType)pathTypes[num];
			}
			return result;
		}

		/// <summary>
		/// Only Winding maps to FillKind.Winding; every other fill mode becomes Alternate.
		/// </summary>
		private FillKind GetPathFillKind(GraphicsPath A_0)
		{
			if (A_0 == null)
			{
				throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 15));
			}
			if (A_0.FillMode == FillMode.Winding)
			{
				return FillKind.Winding;
			}
			return FillKind.Alternate;
		}

		/// <summary>
		/// With clipping enabled the cached region is used and clipPath is appended as a second
		/// path; otherwise clipRegion is used alone. The region's scan rectangles, taken with an
		/// identity matrix, are merged into one winding path, so overlapping scans fill as a union.
		/// An empty region is replaced by a single fixed 1-by-1 rectangle, so a path is still
		/// produced. Null comes back only when scanning yields no rectangles.
		/// </summary>
		private GraphicsPath[] BuildClipPaths()
		{
			GraphicsPath[] array = null;
			GraphicsPath graphicsPath = null;
			Region region = null;
			RectangleF[] scans = null;
			if (this.clipEnabled)
			{
				region = this.cachedRegion;
			}
			else
			{
				region = this.clipRegion;
			}
			if (!region.IsEmpty(this.CurrentGraphics()))
			{
				scans = region.GetRegionScans(new Matrix());
			}
			else
			{
				scans = new RectangleF[]
				{
					new RectangleF(-1.048576E+06f, -1.048576E+06f, 1f, 1f)
				};
			}
			if (scans == null || scans.Length == 0)
			{
				return array;
			}
			graphicsPath = new GraphicsPath(FillMode.Winding);
			graphicsPath.AddRectangles(scans);
			if (!this.clipEnabled)
			{
				array = new GraphicsPath[]
				{
					graphicsPath
				};
			}
			else
			{
				array = new GraphicsPath[]
				{
					graphicsPath,
					this.clipPath
				};
			}
			return array;
		}

		/// <summary>
		/// The font is cloned before registration, so the caller's instance is not the one handed
		/// to the resources. Embedding is forced on when the text has multi-byte characters;
		/// otherwise CurrentPath's font embedding setting decides, or false when there is no path.
		/// For example, plain ASCII text with no current path registers an unembedded font.
		/// </summary>
		public FontHandle CreateTextRun(string A_0, Font A_1)
		{
			if (A_0 == null)
			{
				throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 16));
			}
			if (A_1 == null)
			{
				throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 16));
			}
			bool hasMultiByteChars = PdfHelper.HasMultiByteChars(A_0);
			A_1 = A_1.Clone() as Font;
			bool flag;
			if (hasMultiByteChars)
			{
				flag = true;
			}
			else if (this.CurrentPath == null)
			{
				flag = false;
			}
			else
			{
				flag = this.CurrentPath.GetFontEmbedding();
			}
			return this.Canvas().Resources.AddFontCore(A_1, null, false, flag);
		}

		/// <summary>
		/// The glyph ids are only null-checked and are not otherwise used; the cloned font is
		/// always registered with embedding on.
		/// </summary>
		public FontHandle CreateGlyphRun(ushort[] A_0, Font A_1)
		{
			if (A_0 == null)
			{
				throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 14));
			}
			if (A_1 == null)
			{
				throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 14));
			}
			A_1 = A_1.Clone() as Font;
			return this.Canvas().Resources.AddFontCore(A_1, null, false, true);
		}

		/// <summary>
		/// Registers from the descriptor alone, passing no Font, with both flags set.
		/// </summary>
		public FontHandle CreateFromSource(FontDescriptor A_0)
		{
			if (A_0 == null)
			{
				throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 13));
			}
			return this.Canvas().Resources.AddFontCore(null, A_0, true, true);
		}
	}
}
