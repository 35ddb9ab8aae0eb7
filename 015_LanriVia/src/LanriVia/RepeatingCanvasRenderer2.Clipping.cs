/*
 * Clipping, transform and lifetime operations for the repeating canvas renderer, drawing through a
 * Graphics created over a 1x1 bitmap. Initialize must run first: it creates the bitmap, the
 * Graphics and clipRegion2 that the clip and transform methods use, and ReleaseResources disposes
 * and nulls them again. The clip entry points change the clip state, then call CompleteClip.
 * ApplyToRectangle and ApplyToPath send geometry to the page, when not visible, and then to each
 * header, band and decoration element.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace LanriVia
{
	internal partial class RepeatingCanvasRenderer2 : CanvasRendererBase
	{
		/// <summary>
		/// Goes through the shared combine helper, which applies the CombineMode, before
		/// CompleteClip; the Exclude and Intersect methods below change clipRegion2 directly
		/// instead.
		/// </summary>
		public void ClipToPath(GraphicsPath path, CombineMode mode)
		{
			CombineClipPath(path, mode);
			CompleteClip();
		}

		public void ClipToRectangle(RectangleF rect, CombineMode mode)
		{
			CombineClipRect(rect, mode);
			CompleteClip();
		}

		public void ClipToRegion(Region region, CombineMode mode)
		{
			CombineClipRegion(region, mode);
			CompleteClip();
		}

		public void ExcludeRectangle(Rectangle rect)
		{
			// Changes clipRegion2 in place and clears clipDirty before CompleteClip runs; the same
			// sequence appears in the three methods that follow.
			clipRegion2.Exclude(rect);
			clipDirty = false;
			CompleteClip();
		}

		public void ExcludeRegion(Region region)
		{
			clipRegion2.Exclude(region);
			clipDirty = false;
			CompleteClip();
		}

		public void IntersectRectangle(RectangleF rect)
		{
			clipRegion2.Intersect(rect);
			clipDirty = false;
			CompleteClip();
		}

		public void IntersectRegion(Region region)
		{
			clipRegion2.Intersect(region);
			clipDirty = false;
			CompleteClip();
		}

		public void TransformPoints2(CoordinateSpace destSpace, CoordinateSpace srcSpace, PointF[] points)
		{
			containerClosed = true;
			GetGraphics().TransformPoints(destSpace, srcSpace, points);
		}

		public void SetRenderingOrigin(Point origin)
		{
			GetGraphics().RenderingOrigin = origin;
		}

		/// <summary>
		/// FinishClip runs after the transform changes, so clip handling follows each translation.
		/// </summary>
		public void Translate(float dx, float dy, MatrixOrder order)
		{
			GetGraphics().TranslateTransform(dx, dy, order);
			FinishClip();
		}

		public void Initialize()
		{
			backImage = new Bitmap(1, 1);
			graphics = Graphics.FromImage(backImage);
			clipRegion2 = new Region();
			clipDirty = false;
			if (isVisible)
			{
				return;
			}
			// Only runs when not visible; copies four values read from the parent's style into a
			// new ElementStyle kept in renderState, which ReleaseResources writes back later.
			AnnotationParent parent = Page().alv() as AnnotationParent;
			if (parent != null)
			{
				ElementStyle style = parent.od();
				renderState = new ElementStyle();
				renderState.ᜇ(style.ᜉ());
				renderState.ᜊ(style.ᜌ());
				renderState.ᜈ(style.ᜊ());
				renderState.ᜉ(style.ᜋ());
				parent.od().ᜋ(0f);
			}
		}

		public void ReleaseResources()
		{
			// LoadSegments runs before the Graphics is disposed, so it still has a live Graphics
			// to use.
			if (!isDirty)
			{
				LoadSegments();
			}
			// The Graphics and clipRegion2 are disposed together under a single null check on
			// graphics, because Initialize creates them together.
			if (graphics != null)
			{
				graphics.Dispose();
				graphics = null;
				clipRegion2.Dispose();
				clipRegion2 = null;
				clipDirty = false;
			}
			// Writes the four saved values back to the parent's style, using the same pairing
			// Initialize used to save them.
			if (!isVisible)
			{
				AnnotationParent parent = Page().alv() as AnnotationParent;
				if (parent != null)
				{
					ElementStyle style = parent.od();
					style.ᜇ(renderState.ᜉ());
					style.ᜊ(renderState.ᜌ());
					style.ᜈ(renderState.ᜊ());
					style.ᜉ(renderState.ᜋ());
				}
			}
			if (backImage != null)
			{
				backImage.Dispose();
				backImage = null;
			}
		}

		public void HandleError(Exception error)
		{
			// Any error is handled the same way, by releasing every resource the renderer holds.
			ReleaseResources();
		}

		private void ApplyToRectangle(RectangleF rect, RenderContext context)
		{
			if (context == null)
			{
				throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 18));
			}
			// Splits the rectangle into a center, a radius equal to the smaller half-extent, and
			// the leftover half-extent on each axis. Example: a rect at (0,0) of size 100×40 gives
			// center (50,20), radius 20, extraX 30, extraY 0.
			float halfWidth = rect.Width / 2f;
			float halfHeight = rect.Height / 2f;
			float centerX = rect.X + halfWidth;
			float centerY = rect.Y + halfHeight;
			float radius = Math.Min(halfWidth, halfHeight);
			float extraX = halfWidth - radius;
			float extraY = halfHeight - radius;
			if (!isVisible)
			{
				Page().ᡂ(centerX, centerY, radius, extraX, extraY, context, CurrentBounds());
			}
			// Headers are skipped when the array is null or empty; the band and decoration arrays
			// are only checked for null.
			if (headerElements != null && headerElements.Length != 0)
			{
				ClipRegion[] headers = headerElements;
				for (int i = 0; i < headers.Length; i++)
				{
					headers[i].ᜇ().ᡂ(centerX, centerY, radius, extraX, extraY, context, CurrentBounds());
				}
			}
			if (curveSegments != null)
			{
				BandRun[] segments = curveSegments;
				for (int i = 0; i < segments.Length; i++)
				{
					segments[i].ᜍ().ᡂ(centerX, centerY, radius, extraX, extraY, context, CurrentBounds());
				}
			}
			if (imageLayers != null)
			{
				DecorationRun[] layers = imageLayers;
				for (int i = 0; i < layers.Length; i++)
				{
					layers[i].ᜍ().ᡂ(centerX, centerY, radius, extraX, extraY, context, CurrentBounds());
				}
			}
		}

		private void ApplyToPath(GraphicsPath path, RenderContext context)
		{
			if (path == null)
			{
				throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 1));
			}
			if (context == null)
			{
				throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 1));
			}
			// The path's fill rule is passed to the context before any element receives the
			// points.
			context.rj(GetFillRule(path));
			PathPointType[] types = GetPathTypes(path);
			Matrix transform = GetGraphics().Transform;
			// The bounds are measured under the Graphics' current transform, so every receiver
			// gets the same transformed box.
			RectangleF bounds = path.GetBounds(transform);
			if (!isVisible)
			{
				Page().ᜅ(path.PathPoints, types, context, bounds, CurrentBounds());
			}
			if (headerElements != null && headerElements.Length != 0)
			{
				ClipRegion[] headers = headerElements;
				for (int i = 0; i < headers.Length; i++)
				{
					headers[i].ᜇ().ᜅ(path.PathPoints, types, context, bounds, CurrentBounds());
				}
			}
			if (curveSegments != null)
			{
				BandRun[] segments = curveSegments;
				for (int i = 0; i < segments.Length; i++)
				{
					segments[i].ᜍ().ᜅ(path.PathPoints, types, context, bounds, CurrentBounds());
				}
			}
			if (imageLayers != null)
			{
				DecorationRun[] layers = imageLayers;
				for (int i = 0; i < layers.Length; i++)
				{
					layers[i].ᜍ().ᜅ(path.PathPoints, types, context, bounds, CurrentBounds());
				}
			}
		}

		private void RefreshElements()
		{
			if (!isVisible)
			{
				Page().alw();
				Page().aly();
			}
			// Reads the element arrays fresh from renderContext rather than from the cached
			// headerElements, curveSegments and imageLayers fields, and makes the same two calls,
			// in the same order, on each element.
			ClipRegion[] headers = renderContext.ᣇ().ᜁ();
			if (headers != null && headers.Length != 0)
			{
				for (int i = 0; i < headers.Length; i++)
				{
					ClipRegion header = headers[i];
					header.ᜇ().alw();
					header.ᜇ().aly();
				}
			}
			BandRun[] runs = renderContext.ᣉ().ᜂ();
			if (runs != null)
			{
				for (int i = 0; i < runs.Length; i++)
				{
					BandRun run = runs[i];
					run.ᜍ().alw();
					run.ᜍ().aly();
				}
			}
			DecorationRun[] decorations = renderContext.ᣋ().ᜂ();
			if (decorations != null)
			{
				for (int i = 0; i < decorations.Length; i++)
				{
					DecorationRun decoration = decorations[i];
					decoration.ᜍ().alw();
					decoration.ᜍ().aly();
				}
			}
		}
	}
}
