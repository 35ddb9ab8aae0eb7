/*
 * Handles filling shapes and tracking clip and graphics state for this painter. Each fill first
 * checks its arguments and builds a RenderContext through PdfContentBuilder. It then flushes
 * queued drawing with ProcessDrawQueue and sends the shape to its targets. Clip edits change
 * clipRegion, a Region kept apart from the Graphics clip, and clear clipEnabled. Transform edits
 * go to CurrentGraphics and call MarkLayoutDirty. SaveState pushes clipRegion into the Graphics
 * before saving, and RestoreState reads the clip back after restoring, so the two stay in step
 * across save and restore pairs.
 */
namespace LanriVia
{
	using System;
	using System.Drawing;
	using System.Drawing.Drawing2D;

	internal partial class BrushedImagePainter : RenderBase
	{
		public override void FillPathElements(Brush brush, PointF[] points)
		{
			RenderContext context;
			if (brush == null)
			{
				throw new Exception("");
			}
			if (points == null)
			{
				throw new Exception("");
			}
			// When PdfContentBuilder.IsBrushVisible reports true for this painter and brush, the
			// method returns without drawing.
			if (PdfContentBuilder.IsBrushVisible(this, brush))
			{
				return;
			}
			context = PdfContentBuilder.CreateFill(this, brush);
			// A context whose shadow is set but has alpha 0 would draw nothing visible, so the
			// fill stops before flushing the queue.
			if (context != null && !context.GetShadow().IsEmpty && context.GetShadow().Alpha == 0)
			{
				return;
			}
			// Queued drawing is flushed first, so operations issued earlier reach the targets
			// before this fill.
			ProcessDrawQueue();
			// The main renderer and the Segments pages are alternatives chosen by
			// UseFallbackRenderer. The textItems and imageItems pages below receive the polygon in
			// either mode.
			if (!UseFallbackRenderer)
			{
				Renderer().DrawPolygonInBounds(points, context, GetBounds());
			}
			else if (Segments != null && Segments.Length != 0)
			{
				TextFragment[] array = Segments;
				for (int i = 0; i < array.Length; i++)
				{
					array[i].Page.DrawPolygonInBounds(points, context, GetBounds());
				}
			}
			if (textItems != null)
			{
				TableCell[] array3 = textItems;
				for (int i = 0; i < array3.Length; i++)
				{
					array3[i].Page.DrawPolygonInBounds(points, context, GetBounds());
				}
			}
			if (imageItems != null)
			{
				TableColumn[] array2 = imageItems;
				for (int i = 0; i < array2.Length; i++)
				{
					array2[i].Page.DrawPolygonInBounds(points, context, GetBounds());
				}
			}
		}

		public override void FillRectangles(Brush brush, RectangleF[] rects)
		{
			RenderContext context;
			if (brush == null)
			{
				throw new Exception("");
			}
			if (rects == null)
			{
				throw new Exception("");
			}
			if (PdfContentBuilder.IsBrushVisible(this, brush))
			{
				return;
			}
			context = PdfContentBuilder.CreateFill(this, brush);
			if (context != null && !context.GetShadow().IsEmpty && context.GetShadow().Alpha == 0)
			{
				return;
			}
			ProcessDrawQueue();
			// Each rectangle goes to every target before the next one is sent. An empty array
			// draws nothing but has still flushed the queue.
			for (int i = 0; i < rects.Length; i++)
			{
				RectangleF rectangleF = rects[i];
				if (!UseFallbackRenderer)
				{
					Renderer().DrawRectCore(rectangleF, context, GetBounds());
				}
				else if (Segments != null && Segments.Length != 0)
				{
					TextFragment[] array = Segments;
					foreach (TextFragment segment in array)
					{
						segment.Page.DrawRectCore(rectangleF, context, GetBounds());
					}
				}
				if (textItems != null)
				{
					TableCell[] array3 = textItems;
					foreach (TableCell obj2 in array3)
					{
						obj2.Page.DrawRectCore(rectangleF, context, GetBounds());
					}
				}
				if (imageItems != null)
				{
					TableColumn[] array2 = imageItems;
					foreach (TableColumn obj in array2)
					{
						obj.Page.DrawRectCore(rectangleF, context, GetBounds());
					}
				}
			}
		}

		public override void FillRegion(Brush brush, Region region)
		{
			if (brush == null)
			{
				throw new Exception("");
			}
			if (region == null)
			{
				throw new Exception("");
			}
			Matrix transform = CurrentGraphics().Transform;
			// GetRegionScans under the current world transform splits the region into rectangles.
			// FillRectangles then fills them, and it is there that the brush and shadow checks
			// run.
			RectangleF[] regionScans = region.GetRegionScans(transform);
			ProcessDrawQueue();
			FillRectangles(brush, regionScans);
		}

		public override void MultiplyTransform2(Matrix matrix, MatrixOrder order)
		{
			if (matrix == null)
			{
				throw new Exception("");
			}
			// Any transform change marks the layout dirty, so later output is built with the new
			// matrix.
			CurrentGraphics().MultiplyTransform(matrix, order);
			MarkLayoutDirty();
		}

		public override void TranslateClip(float dx, float dy)
		{
			// Only the tracked clipRegion moves; the Graphics clip is synced later by SaveState.
			clipRegion.Translate(dx, dy);
			IsClosed = true;
			clipEnabled = false;
		}

		public override void SetInfiniteClip()
		{
			clipRegion.MakeInfinite();
			IsClosed = true;
			clipEnabled = false;
		}

		public override void ResetClipTransform()
		{
			IsClosed = true;
			CurrentGraphics().ResetTransform();
		}

		public override void RestoreState(GraphicsState state)
		{
			// Pending layout is built before restoring. IsFlattened records that this first build
			// has happened.
			if (!IsFlattened)
			{
				BuildLayout();
				IsFlattened = true;
			}
			BuildLayout();
			IsClosed = true;
			CurrentGraphics().Restore(state);
			// The old tracked region is disposed and replaced by the clip the restored Graphics
			// now holds, so clipRegion matches the saved state.
			clipRegion.Dispose();
			clipRegion = CurrentGraphics().Clip;
			clipEnabled = false;
		}

		public override void RotateClip(float angle, MatrixOrder order)
		{
			CurrentGraphics().RotateTransform(angle, order);
			MarkLayoutDirty();
		}

		public override GraphicsState SaveState()
		{
			if (!IsFlattened)
			{
				BuildLayout();
				IsFlattened = true;
			}
			// Every target page is reset and invalidated before the state is saved.
			ResetElements();
			IsClosed = true;
			// The tracked clip is copied into the Graphics so that Save captures this painter's
			// clip along with the transform.
			CurrentGraphics().Clip = clipRegion;
			return CurrentGraphics().Save();
		}

		public override void ScaleClip(float sx, float sy, MatrixOrder order)
		{
			CurrentGraphics().ScaleTransform(sx, sy, order);
			MarkLayoutDirty();
		}

		private void CombineClipPath(GraphicsPath path, CombineMode mode)
		{
			clipEnabled = false;
			switch (mode)
			{
			// Replace builds a new Region from the path and disposes the old one.
			case CombineMode.Replace:
				clipRegion.Dispose();
				clipRegion = new Region(path);
				break;
			case CombineMode.Intersect:
				if (path != null)
				{
					bool flag = false;
					for (int i = 0; i < path.PathTypes.Length; i++)
					{
						// Masking with 7 drops the marker and close flags and keeps the point
						// type, and 3 is a Bezier point. For example, 0x83, a Bezier point that
						// closes its subpath, gives 0x83 & 7 = 3. An intersect with a path holding
						// any curve keeps a clone of the path and of the region from before the
						// intersect, and sets clipEnabled.
						if ((path.PathTypes[i] & 7) == 3)
						{
							flag = true;
							break;
						}
					}
					if (flag)
					{
						clipEnabled = true;
						clipPath = (GraphicsPath)path.Clone();
						cachedRegion = clipRegion.Clone();
					}
				}
				clipRegion.Intersect(path);
				break;
			case CombineMode.Union:
				clipRegion.Union(path);
				break;
			case CombineMode.Xor:
				clipRegion.Xor(path);
				break;
			case CombineMode.Exclude:
				clipRegion.Exclude(path);
				break;
			case CombineMode.Complement:
				clipRegion.Complement(path);
				break;
			}
		}

		/// <summary>
		/// Works like CombineClipPath for a rectangle but has no curve tracking, so clipEnabled
		/// always ends cleared.
		/// </summary>
		private void CombineClipRectangle(RectangleF rect, CombineMode mode)
		{
			clipEnabled = false;
			switch (mode)
			{
			case CombineMode.Replace:
				clipRegion.Dispose();
				clipRegion = new Region(rect);
				break;
			case CombineMode.Intersect:
				clipRegion.Intersect(rect);
				break;
			case CombineMode.Union:
				clipRegion.Union(rect);
				break;
			case CombineMode.Xor:
				clipRegion.Xor(rect);
				break;
			case CombineMode.Exclude:
				clipRegion.Exclude(rect);
				break;
			case CombineMode.Complement:
				clipRegion.Complement(rect);
				break;
			}
		}
	}
}
