/*
 * Renders a path with its line caps across several drawing targets and fits measured text to a
 * width. RenderElements runs only while containerOpen is set and clears it at the end. It passes
 * one PathBuilder, seeded with the target transform, to the outline segments or the current
 * section, then to background layers and cells, and afterwards calls aly on the same targets in
 * the same order. DrawLineCap sends round or triangle caps to those target groups.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace LanriVia
{
	internal partial class PathRenderer : PageElementBase
	{
		private void RenderElements()
		{
			if (!this.containerOpen)
			{
				return;
			}
			// A set hasOutline uses up one pass: the flag is cleared and LayoutSegments is skipped
			// this time; otherwise the segments are laid out before drawing.
			if (this.hasOutline)
			{
				this.hasOutline = false;
			}
			else
			{
				this.LayoutSegments();
			}
			this.ᜎ();
			PathBuilder builder = new PathBuilder();
			builder.ᜇ(TargetGraphics().Transform);
			if (this.isOutlineOnly)
			{
				BorderSegment[] outline = canvasState.ᣇ().ᜁ();
				if (outline != null && outline.Length != 0)
				{
					for (int i = 0; i < outline.Length; i++)
					{
						outline[i].ᜇ().ᜈ(builder);
					}
				}
			}
			else
			{
				this.CurrentSection().ᜈ(builder);
			}
			BackgroundLayer[] layers = canvasState.ᣉ().ᜂ();
			if (layers != null)
			{
				for (int i = 0; i < layers.Length; i++)
				{
					layers[i].ᜍ().ᜈ(builder);
				}
			}
			Cell[] cells = canvasState.ᣋ().ᜂ();
			if (cells != null)
			{
				for (int i = 0; i < cells.Length; i++)
				{
					cells[i].ᜍ().ᜈ(builder);
				}
			}
			// DrawPath runs only for an identity transform; with any rotation, scale or offset the
			// targets still get the builder and aly but no DrawPath call.
			if (TargetGraphics().Transform.IsIdentity)
			{
				this.DrawPath();
			}
			if (this.isOutlineOnly)
			{
				BorderSegment[] outline = canvasState.ᣇ().ᜁ();
				if (outline != null && outline.Length != 0)
				{
					for (int i = 0; i < outline.Length; i++)
					{
						outline[i].ᜇ().aly();
					}
				}
			}
			else
			{
				this.CurrentSection().aly();
			}
			if (layers != null)
			{
				for (int i = 0; i < layers.Length; i++)
				{
					layers[i].ᜍ().aly();
				}
			}
			if (cells != null)
			{
				for (int i = 0; i < cells.Length; i++)
				{
					cells[i].ᜍ().aly();
				}
			}
			this.containerOpen = false;
		}

		private void DrawLineCap(LineCap A_0, PointF[] A_1, int A_2, int A_3, float A_4, IRenderContext A_5)
		{
			// Round caps pass the endpoint A_1[A_3] and A_4 with two zero values to each target;
			// no geometry is computed here.
			if (A_0 == LineCap.Round)
			{
				if (!this.isOutlineOnly)
				{
					this.CurrentSection().ᠾ(A_1[A_3], A_4, 0f, 0f, A_5);
				}
				else if (this.segments != null && this.segments.Length != 0)
				{
					for (int i = 0; i < this.segments.Length; i++)
					{
						this.segments[i].ᜇ().ᠾ(A_1[A_3], A_4, 0f, 0f, A_5);
					}
				}
				if (this.bodyElements != null)
				{
					for (int i = 0; i < this.bodyElements.Length; i++)
					{
						this.bodyElements[i].ᜍ().ᠾ(A_1[A_3], A_4, 0f, 0f, A_5);
					}
				}
				if (this.dashes != null)
				{
					for (int i = 0; i < this.dashes.Length; i++)
					{
						this.dashes[i].ᜍ().ᠾ(A_1[A_3], A_4, 0f, 0f, A_5);
					}
				}
				return;
			}
			// Caps other than Round and Triangle draw nothing.
			if (A_0 != LineCap.Triangle)
			{
				return;
			}
			// The triangle uses the unit direction from A_1[A_2] to the endpoint A_1[A_3], scaled
			// by A_4. That gives two base corners perpendicular to the line and a tip A_4 beyond
			// the endpoint. From (0,0) to (10,0) with A_4 = 2, the base is (10,-2) and (10,2) and
			// the tip is (12,0).
			PointF pointF = A_1[A_3];
			PointF pointF2 = A_1[A_2];
			float x = pointF.X;
			float y = pointF.Y;
			float num5 = x - pointF2.X;
			float num6 = y - pointF2.Y;
			float num7 = (float)Math.Sqrt(num5 * num5 + num6 * num6);
			float num8 = num5 / num7;
			float num9 = num6 / num7 * A_4;
			float num10 = num8 * A_4;
			PointF pointF3 = new PointF(x + num9, y - num10);
			PointF pointF4 = new PointF(x - num9, y + num10);
			PointF pointF5 = new PointF(x + num10, y + num9);
			PointF[] polygon = new PointF[3] { pointF3, pointF5, pointF4 };
			if (!this.isOutlineOnly)
			{
				this.CurrentSection().ᠤ(polygon, A_5);
			}
			else if (this.segments != null && this.segments.Length != 0)
			{
				for (int i = 0; i < this.segments.Length; i++)
				{
					this.segments[i].ᜇ().ᠤ(polygon, A_5);
				}
			}
			if (this.bodyElements != null)
			{
				for (int i = 0; i < this.bodyElements.Length; i++)
				{
					this.bodyElements[i].ᜍ().ᠤ(polygon, A_5);
				}
			}
			if (this.dashes != null)
			{
				for (int i = 0; i < this.dashes.Length; i++)
				{
					this.dashes[i].ᜍ().ᠤ(polygon, A_5);
				}
			}
		}

		private void SetRepeatingScale(string A_0, StyleInfo A_1, RectangleF A_2, IRenderContext A_3)
		{
			if (A_0 == null)
			{
				throw new ArgumentNullException("A_0");
			}
			if (A_1 == null)
			{
				throw new ArgumentNullException("A_1");
			}
			if (A_3 == null)
			{
				throw new ArgumentNullException("A_3");
			}
			SizeF sizeF = SizeF.Empty;
			// Only the current section, or the first outline segment, measures the text; in
			// outline-only mode with no segments the size stays empty, width 0, so no scale is
			// set.
			if (!this.isOutlineOnly)
			{
				sizeF = this.CurrentSection().qk(A_0, A_1, A_3);
			}
			else if (this.segments != null && this.segments.Length != 0)
			{
				sizeF = this.segments[0].ᜇ().qk(A_0, A_1, A_3);
			}
			// The available width must be positive and below 2.1474836E+09; NaN fails both tests
			// and returns too.
			if (!(A_2.Width > 0f) || !(A_2.Width < 2.1474836E+09f))
			{
				return;
			}
			if (!(sizeF.Width > A_2.Width))
			{
				return;
			}
			// Text 200 wide in a 150-wide rectangle gives 150 / 200 * 100 = 75 percent, which goes
			// through EnumHelper.ᜀ before reaching A_3.rl.
			float percent = A_2.Width / sizeF.Width * 100f;
			percent = EnumHelper.ᜀ(percent);
			A_3.rl(percent);
		}
	}
}
