/*
 * Sends the current clip to a set of drawing targets and creates font resources through the
 * canvas's factory. BuildClipPaths turns the active Region into rectangle scans wrapped in a
 * GraphicsPath, and adds clipPath as a second entry when clipDirty is set. ApplyClip passes each
 * path's points, point types and fill rule to the targets. The targets are the Page target when
 * isVisible is false, or each header's target otherwise, plus every band run and decoration run.
 * LoadSegments calls alx then aly on those same targets.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using DradaVexPdf;

namespace LanriVia
{
	internal partial class RepeatingCanvasRenderer2 : CanvasRendererBase
	{
		/// <summary>
		/// Picks targets exactly as ApplyClip does; a null header, band or decoration array is
		/// skipped, and the bands and decorations are visited in both branches.
		/// </summary>
		private void LoadSegments()
		{
			if (!this.isVisible)
			{
				this.Page().alx();
				this.Page().aly();
			}
			else
			{
				ClipRegion[] headers = this.renderContext.ᣇ().ᜁ();
				if (headers != null && headers.Length != 0)
				{
					foreach (ClipRegion header in headers)
					{
						header.ᜇ().alx();
						header.ᜇ().aly();
					}
				}
			}
			BandRun[] bands = this.renderContext.ᣉ().ᜂ();
			if (bands != null)
			{
				foreach (BandRun band in bands)
				{
					band.ᜍ().alx();
					band.ᜍ().aly();
				}
			}
			DecorationRun[] decorations = this.renderContext.ᣋ().ᜂ();
			if (decorations != null)
			{
				foreach (DecorationRun decoration in decorations)
				{
					decoration.ᜍ().alx();
					decoration.ᜍ().aly();
				}
			}
		}

		/// <summary>
		/// Has the same effect as CompleteClip.
		/// </summary>
		private void FinishClip()
		{
			this.containerClosed = true;
		}

		private void CompleteClip()
		{
			this.containerClosed = true;
		}

		/// <summary>
		/// Null entries from BuildClipPaths are skipped, such as a null clipPath, or the scan path
		/// when GetRegionScans returns no rectangles.
		/// </summary>
		public void ApplyClip()
		{
			GraphicsPath[] paths = this.BuildClipPaths();
			for (int i = 0; i < paths.Length; i++)
			{
				GraphicsPath path = paths[i];
				if (path == null)
				{
					continue;
				}
				RenderContext context = this.Canvas().ᝂ();
				PointF[] points = path.PathPoints;
				PathPointType[] types = this.GetPathTypes(path);
				// The fill rule is set on the shared canvas context before any target receives the
				// path, so every target sees the same rule for this path.
				context.rj(this.GetFillRule(path));
				if (!this.isVisible)
				{
					this.Page().ᜅ(points, types, context);
				}
				else
				{
					ClipRegion[] headers = this.renderContext.ᣇ().ᜁ();
					if (headers != null && headers.Length != 0)
					{
						foreach (ClipRegion header in headers)
						{
							header.ᜇ().ᜅ(points, types, context);
						}
					}
				}
				BandRun[] bands = this.renderContext.ᣉ().ᜂ();
				if (bands != null)
				{
					foreach (BandRun band in bands)
					{
						band.ᜍ().ᜅ(points, types, context);
					}
				}
				DecorationRun[] decorations = this.renderContext.ᣋ().ᜂ();
				if (decorations != null)
				{
					foreach (DecorationRun decoration in decorations)
					{
						decoration.ᜍ().ᜅ(points, types, context);
					}
				}
			}
		}

		/// <summary>
		/// PathTypes holds one byte per entry of PathPoints, so the result lines up index by index
		/// with the points passed alongside it.
		/// </summary>
		private PathPointType[] GetPathTypes(GraphicsPath path)
		{
			if (path == null)
			{
				throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("㎮ሰ㖲✴イ㚶㦸❺✼㮾⺀㾂㝄㫆", 18));
			}
			byte[] array = path.PathTypes;
			PathPointType[] result = new PathPointType[array.Length];
			for (int num = 0; num < array.Length; num++)
			{
				result[num] = (PathPointType)array[num];
			}
			return result;
		}

		private ResultKind GetFillRule(GraphicsPath path)
		{
			if (path == null)
			{
				throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("㩰ᱲ⅔ㅴ⍶㾸㽺㷼┾━㔀㲂㜄❆⯈", 0));
			}
			// Any other FillMode, that is Alternate, yields ResultKind.Failed.
			if (path.FillMode == FillMode.Winding)
			{
				return ResultKind.ᜀ;
			}
			return ResultKind.Failed;
		}

		private GraphicsPath[] BuildClipPaths()
		{
			RectangleF[] array = null;
			GraphicsPath[] result = null;
			GraphicsPath graphicsPath = null;
			Region region = null;
			// clipDirty picks clipRegion here and also decides below whether clipPath is added.
			if (this.clipDirty)
			{
				region = this.clipRegion;
			}
			else
			{
				region = this.clipRegion2;
			}
			array = null;
			if (!region.IsEmpty(this.GetGraphics()))
			{
				array = region.GetRegionScans(new Matrix());
			}
			else
			{
				// An empty region still produces a path: a single 1 by 1 rectangle at (-1048576,
				// -1048576).
				array = new RectangleF[]
				{
					new RectangleF(-1048576f, -1048576f, 1f, 1f)
				};
			}
			if (array != null && array.Length != 0)
			{
				// Winding fill keeps the union of the scan rectangles.
				graphicsPath = new GraphicsPath(FillMode.Winding);
				graphicsPath.AddRectangles(array);
			}
			// With clipDirty the result has two entries, scan path first and clipPath second;
			// otherwise it has one.
			if (this.clipDirty)
			{
				result = new GraphicsPath[]
				{
					graphicsPath,
					this.clipPath
				};
			}
			else
			{
				result = new GraphicsPath[]
				{
					graphicsPath
				};
			}
			return result;
		}

		public TextFont CreateFontResource(string text, Font font)
		{
			bool flag = false;
			if (text == null)
			{
				throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("➰┲ⷴ㕶ⱸ⦺ヺⷼ⡾✀␂⼄Ⱆ㕈⎊", 10));
			}
			if (font == null)
			{
				throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("➰┲ⷴ㕶ⱸ⦺ヺⷼ⡾✀␂⼄Ⱆ㕈⎊", 10));
			}
			// Non-ASCII text forces the last factory flag to true; otherwise it comes from
			// renderContext, or is false when there is no context.
			bool flag2 = PdfUtilities.HasNonAscii(text);
			font = (font.Clone() as Font);
			if (flag2)
			{
				flag = true;
			}
			else if (this.renderContext == null)
			{
				flag = false;
			}
			else
			{
				flag = this.renderContext.ᢳ();
			}
			return this.Canvas().mn().ᨨ(font, null, false, flag);
		}

		public TextFont CreateGlyphResource(ushort[] glyphs, Font font)
		{
			int num = 1;
			if (glyphs == null)
			{
				throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("ᜂ㓸⃰ⳕ≷⅐、♐❼⌾㯂㒄", num));
			}
			if (font == null)
			{
				throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("𠆩㒑あズウ㼓❕、━❍⧏❑❓ㇿ㎁㷃⶝", num));
			}
			font = (font.Clone() as Font);
			// Glyph input always passes true for the last flag, as non-ASCII text does in
			// CreateFontResource.
			return this.Canvas().mn().ᨨ(font, null, false, true);
		}

		public TextFont CreateFromSource(FontSpec fontSpec)
		{
			if (fontSpec == null)
			{
				throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("嵌怎᱔↴❶レ㞸⯺㾼⸾⛀╂る⻄ⷆ㇈", 10));
			}
			// No Font is passed here; the factory gets only fontSpec, with both flags true.
			return this.Canvas().mn().ᨨ(null, fontSpec, true, true);
		}
	}
}
