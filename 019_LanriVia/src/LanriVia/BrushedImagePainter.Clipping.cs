/*
 * Provides the public clip entry points, the painter's setup and teardown, and two shape senders.
 * The clip methods combine a path, rectangle or region into clipRegion and then call
 * MarkClipDirty. Initialize creates a 1x1 bitmap to get a Graphics for transform, clip and save
 * state. With the main renderer on a CanvasContext layout, it also stores that layout's margins in
 * renderState and zeroes them. ReleaseResources builds any pending layout, writes the margins back
 * and disposes the Graphics, clip and bitmap, and HandleFailure runs the same teardown.
 * RenderRectangle and RenderPath send shapes to the same targets as the fills: the main renderer
 * or the Segments pages, then the textItems and imageItems pages.
 */
namespace LanriVia
{
	internal partial class BrushedImagePainter : RenderBase
	{
		/// <summary>
		/// Replace stores a clone, so the caller keeps ownership of the Region it passed in. The
		/// other modes combine into clipRegion in place. An unlisted mode returns with clipEnabled
		/// already cleared and clipRegion unchanged.
		/// </summary>
		private void ApplyRegionClip(System.Drawing.Region A_0, System.Drawing.Drawing2D.CombineMode A_1)
		{
			clipEnabled = false;
			switch (A_1)
			{
			case System.Drawing.Drawing2D.CombineMode.Replace:
				clipRegion.Dispose();
				clipRegion = A_0.Clone();
				break;
			case System.Drawing.Drawing2D.CombineMode.Union:
				clipRegion.Union(A_0);
				break;
			case System.Drawing.Drawing2D.CombineMode.Xor:
				clipRegion.Xor(A_0);
				break;
			case System.Drawing.Drawing2D.CombineMode.Exclude:
				clipRegion.Exclude(A_0);
				break;
			case System.Drawing.Drawing2D.CombineMode.Complement:
				clipRegion.Complement(A_0);
				break;
			case System.Drawing.Drawing2D.CombineMode.Intersect:
				clipRegion.Intersect(A_0);
				break;
			default:
				return;
			}
		}

		public override void ClipToPath(System.Drawing.Drawing2D.GraphicsPath A_0, System.Drawing.Drawing2D.CombineMode A_1)
		{
			CombineClipPath(A_0, A_1);
			// Every clip change is followed by MarkClipDirty, so pending output is built with the
			// new clip.
			this.MarkClipDirty();
		}

		public override void ClipToRectangle(System.Drawing.RectangleF A_0, System.Drawing.Drawing2D.CombineMode A_1)
		{
			CombineClipRectangle(A_0, A_1);
			this.MarkClipDirty();
		}

		public override void ClipToRegion(System.Drawing.Region A_0, System.Drawing.Drawing2D.CombineMode A_1)
		{
			ApplyRegionClip(A_0, A_1);
			this.MarkClipDirty();
		}

		/// <summary>
		/// Works like Exclude in ClipToRectangle but takes an integer Rectangle and skips the mode
		/// switch. ExcludeRegion and IntersectRegion below are public but are not overrides.
		/// </summary>
		public override void ExcludeRectangle(System.Drawing.Rectangle A_0)
		{
			clipRegion.Exclude(A_0);
			clipEnabled = false;
			this.MarkClipDirty();
		}

		public void ExcludeRegion(System.Drawing.Region A_0)
		{
			clipRegion.Exclude(A_0);
			clipEnabled = false;
			this.MarkClipDirty();
		}

		public override void IntersectRectangle(System.Drawing.RectangleF A_0)
		{
			clipRegion.Intersect(A_0);
			clipEnabled = false;
			this.MarkClipDirty();
		}

		public void IntersectRegion(System.Drawing.Region A_0)
		{
			clipRegion.Intersect(A_0);
			clipEnabled = false;
			this.MarkClipDirty();
		}

		/// <summary>
		/// Converts the given points in place between the two coordinate spaces, using the Graphics
		/// transform and page settings.
		/// </summary>
		public void TransformPoints2(System.Drawing.Drawing2D.CoordinateSpace A_0, System.Drawing.Drawing2D.CoordinateSpace A_1, System.Drawing.PointF[] A_2)
		{
			IsClosed = true;
			CurrentGraphics().TransformPoints(A_0, A_1, A_2);
		}

		public override void SetRenderingOrigin(System.Drawing.Point A_0)
		{
			CurrentGraphics().RenderingOrigin = A_0;
		}

		public override void Translate(float A_0, float A_1, System.Drawing.Drawing2D.MatrixOrder A_2)
		{
			CurrentGraphics().TranslateTransform(A_0, A_1, A_2);
			MarkLayoutDirty();
		}

		public override void Initialize()
		{
			// The Graphics of this bitmap is the object whose transform, clip and save state the
			// other methods use.
			backBuffer = new System.Drawing.Bitmap(1, 1);
			graphics = System.Drawing.Graphics.FromImage(backBuffer);
			clipRegion = new System.Drawing.Region();
			clipEnabled = false;
			if (UseFallbackRenderer)
			{
				return;
			}
			// The margin is copied field by field into a new Thickness before All is zeroed.
			// Keeping only a reference would lose the values ReleaseResources puts back.
			CanvasContext canvasContext = Renderer().Layout as CanvasContext;
			if (canvasContext == null)
			{
				return;
			}
			Thickness margin = canvasContext.GetEventHub();
			renderState = new Thickness();
			renderState.Left = margin.Left;
			renderState.Bottom = margin.Bottom;
			renderState.Top = margin.Top;
			renderState.Right = margin.Right;
			canvasContext.GetEventHub().All = 0f;
		}

		public override void ReleaseResources()
		{
			// Any layout not yet built is built before the margins are restored and the objects
			// are freed.
			if (!IsFlattened)
			{
				this.BuildLayout();
			}
			if (!UseFallbackRenderer)
			{
				CanvasContext canvasContext = Renderer().Layout as CanvasContext;
				if (canvasContext != null)
				{
					Thickness margin = canvasContext.GetEventHub();
					margin.Left = renderState.Left;
					margin.Bottom = renderState.Bottom;
					margin.Top = renderState.Top;
					margin.Right = renderState.Right;
				}
			}
			// clipRegion is disposed under the same check because Initialize creates it together
			// with the Graphics. After this, Initialize must run again before the painter is used.
			if (graphics != null)
			{
				graphics.Dispose();
				graphics = null;
				clipRegion.Dispose();
				clipRegion = null;
				clipEnabled = false;
			}
			if (backBuffer != null)
			{
				backBuffer.Dispose();
				backBuffer = null;
			}
		}

		public override void HandleFailure(System.Exception A_0)
		{
			// A failure runs the same teardown, so the margins are restored and the GDI+ objects
			// are freed. The exception is not rethrown here.
			ReleaseResources();
		}

		private void RenderRectangle(System.Drawing.RectangleF A_0, RenderContext A_1)
		{
			if (A_1 == null)
			{
				throw new System.Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 9));
			}
			// For a rectangle (0, 0, 100, 40), the halves are 50 and 20, so the centre is (50, 20)
			// and the radius is 20. That leaves extraWidth 30 and extraHeight 0, which go to
			// DrawEllipseClipped together with the radius.
			float halfWidth = A_0.Width / 2f;
			float halfHeight = A_0.Height / 2f;
			float centerX = A_0.X + halfWidth;
			float centerY = A_0.Y + halfHeight;
			float radius = System.Math.Min(halfWidth, halfHeight);
			float extraWidth = halfWidth - radius;
			float extraHeight = halfHeight - radius;
			if (!UseFallbackRenderer)
			{
				this.Renderer().DrawEllipseClipped(centerX, centerY, radius, extraWidth, extraHeight, A_1, this.GetBounds());
			}
			else if (this.Segments != null && this.Segments.Length != 0)
			{
				TextFragment[] segments = this.Segments;
				for (int i = 0; i < segments.Length; i++)
				{
					segments[i].Page.DrawEllipseClipped(centerX, centerY, radius, extraWidth, extraHeight, A_1, this.GetBounds());
				}
			}
			if (this.textItems != null)
			{
				TableCell[] cells = this.textItems;
				for (int i = 0; i < cells.Length; i++)
				{
					cells[i].Page.DrawEllipseClipped(centerX, centerY, radius, extraWidth, extraHeight, A_1, this.GetBounds());
				}
			}
			if (this.imageItems != null)
			{
				TableColumn[] columns = this.imageItems;
				for (int i = 0; i < columns.Length; i++)
				{
					columns[i].Page.DrawEllipseClipped(centerX, centerY, radius, extraWidth, extraHeight, A_1, this.GetBounds());
				}
			}
		}

		private void RenderPath(System.Drawing.Drawing2D.GraphicsPath A_0, RenderContext A_1)
		{
			if (A_0 == null)
			{
				throw new System.Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 4));
			}
			if (A_1 == null)
			{
				throw new System.Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 4));
			}
			// The path's fill kind is stored on the context before the points are sent. The bounds
			// are measured under the current world transform, while PathPoints are passed
			// untransformed.
			A_1.SetImage(this.GetPathFillKind(A_0));
			System.Drawing.Drawing2D.PathPointType[] pointTypes = this.GetPathPointTypes(A_0);
			System.Drawing.Drawing2D.Matrix transform = CurrentGraphics().Transform;
			System.Drawing.RectangleF bounds = A_0.GetBounds(transform);
			if (!UseFallbackRenderer)
			{
				this.Renderer().RenderPathElements(A_0.PathPoints, pointTypes, A_1, bounds, this.GetBounds());
			}
			else if (this.Segments != null && this.Segments.Length != 0)
			{
				TextFragment[] segments = this.Segments;
				for (int i = 0; i < segments.Length; i++)
				{
					segments[i].Page.RenderPathElements(A_0.PathPoints, pointTypes, A_1, bounds, this.GetBounds());
				}
			}
			if (this.textItems != null)
			{
				TableCell[] cells = this.textItems;
				for (int i = 0; i < cells.Length; i++)
				{
					cells[i].Page.RenderPathElements(A_0.PathPoints, pointTypes, A_1, bounds, this.GetBounds());
				}
			}
			if (this.imageItems != null)
			{
				TableColumn[] columns = this.imageItems;
				for (int i = 0; i < columns.Length; i++)
				{
					columns[i].Page.RenderPathElements(A_0.PathPoints, pointTypes, A_1, bounds, this.GetBounds());
				}
			}
		}

		/// <summary>
		/// Resets and invalidates every target page. In fallback mode the fragments come from
		/// CurrentPath.GetOverlay().Items rather than from Segments. The watermark cells and border
		/// columns are reset in both modes.
		/// </summary>
		private void ResetElements()
		{
			if (!UseFallbackRenderer)
			{
				this.Renderer().Reset();
				this.Renderer().Invalidate();
			}
			else
			{
				TextFragment[] fragments = CurrentPath.GetOverlay().Items;
				if (fragments != null && fragments.Length != 0)
				{
					for (int i = 0; i < fragments.Length; i++)
					{
						TextFragment fragment = fragments[i];
						fragment.Page.Reset();
						fragment.Page.Invalidate();
					}
				}
			}
			TableCell[] cells = CurrentPath.GetWatermark().Children;
			if (cells != null)
			{
				for (int i = 0; i < cells.Length; i++)
				{
					TableCell cell = cells[i];
					cell.Page.Reset();
					cell.Page.Invalidate();
				}
			}
			TableColumn[] columns = CurrentPath.GetBorder().Layers;
			if (columns != null)
			{
				for (int i = 0; i < columns.Length; i++)
				{
					TableColumn column = columns[i];
					column.Page.Reset();
					column.Page.Invalidate();
				}
			}
		}
	}
}
