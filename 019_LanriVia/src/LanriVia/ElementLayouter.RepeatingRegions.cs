/*
 * Emits drawing operators into the primary and secondary buffers and flushes them as layout
 * results. LayoutRepeatingRegion and ProcessPathPoints write coordinates, append several fixed
 * tokens and then call CommitRepeatingPage. CommitRepeatingPage packs OutputBuffer, Style and
 * ContentBuffer into a LayoutResult, adds it to LayoutSize and calls Reset. DrawWrappedText
 * converts coordinates to page units and steps a baseline for each line. When PlaceGlyph has
 * written a rotation matrix, it also brackets its runs between WriteWarning and WriteError.
 * TryDrawRepeating decides whether a polygon is drawn directly on the current page.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using DradaVexPdf;

namespace LanriVia
{
	internal partial class ElementLayouter : CanvasContent, IRenderable
	{
		/// <summary>
		/// Returns true when the points were handled here. Image elements always give false. Vector
		/// elements below the limit are drawn through the current page's painter. Other non-image
		/// elements below the limit report true without drawing anything. A null context gives
		/// false, while null points throw.
		/// </summary>
		protected bool TryDrawRepeating(PointF[] points, RenderContext context, RectangleF bounds)
		{
			if (points == null)
			{
				throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("", 11));
			}
			if (context == null)
			{
				return false;
			}
			bool flag = false;
			if (IsImageElement(context))
			{
				return flag;
			}
			bool belowLimit = CheckPointsBelowLimit(points);
			if (IsVectorElement(context))
			{
				if (belowLimit)
				{
					BitmapData2 page = GetCurrentPage();
					RenderMode mode = context.GetStroke();
					// The stroke mode is forced to Direct only for this draw and is set back from
					// mode after it, so the caller's setting is unchanged on a normal return.
					context.SetStroke(RenderMode.Direct);
					points = ShiftPointsDown(points);
					page.GetPainter().DrawPolygonInBounds(points, context, bounds);
					flag = true;
					context.SetStroke(mode);
				}
			}
			else if (belowLimit)
			{
				flag = true;
			}
			return flag;
		}

		internal void LayoutRepeatingRegion(RectangleF bounds, RenderContext context)
		{
			// A rectangle that resolves to Empty means there is nothing to lay out. Nothing is
			// written and no result is committed.
			bounds = ResolveRectangle(bounds);
			if (bounds == RectangleF.Empty)
			{
				return;
			}
			// The rectangle is converted to page units first and then to absolute coordinates. The
			// written bounds use the final value.
			bounds = ToPageRect(bounds);
			bounds = ToAbsoluteRectangle(bounds);
			WriteRectangleBounds(bounds);
			AppendToPrimary(RepeatingCanvasInPdfPageEventParams.DecodeString("", 2));
			AppendToPrimary(RepeatingCanvasInPdfPageEventParams.DecodeString("", 2));
			AppendToPrimary(RepeatingCanvasInPdfPageEventParams.DecodeString("", 2));
			AppendToPrimary(RepeatingCanvasInPdfPageEventParams.DecodeString("", 2));
			CommitRepeatingPage();
		}

		internal void ProcessPathPoints(PointF[] points, PathPointType[] types, RenderContext context)
		{
			if (points == null)
			{
				throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("", 17));
			}
			if (types == null)
			{
				throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("", 17));
			}
			WritePathPoints(points, types);
			// A nonzero image value on the context selects the first token. A null context takes
			// the else branch.
			if (context != null && context.GetImage() != 0)
			{
				AppendToPrimary(RepeatingCanvasInPdfPageEventParams.DecodeString("", 17));
			}
			else
			{
				AppendToPrimary(RepeatingCanvasInPdfPageEventParams.DecodeString("", 17));
			}
			AppendToPrimary(RepeatingCanvasInPdfPageEventParams.DecodeString("", 17));
			AppendToPrimary(RepeatingCanvasInPdfPageEventParams.DecodeString("", 17));
			AppendToPrimary(RepeatingCanvasInPdfPageEventParams.DecodeString("", 17));
			CommitRepeatingPage();
		}

		internal void WriteWarning()
		{
			AppendToPrimary(RepeatingCanvasInPdfPageEventParams.DecodeString("", 3));
		}

		internal void WriteError()
		{
			AppendToSecondary(RepeatingCanvasInPdfPageEventParams.DecodeString("", 17));
		}

		internal void LogValue(TextValue value)
		{
			if (TextValue.SameValue(value, null))
			{
				throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("", 19));
			}
			AppendToSecondary(value.ToString());
			AppendToSecondary(RepeatingCanvasInPdfPageEventParams.DecodeString("", 19));
			AppendToSecondary(RepeatingCanvasInPdfPageEventParams.DecodeString("", 19));
			AppendToSecondary(RepeatingCanvasInPdfPageEventParams.DecodeString("", 19));
		}

		internal void CommitRepeatingPage()
		{
			// Both buffers are turned into strings before Reset is called, so the result captures
			// their content at this point.
			LayoutResult result = new LayoutResult(OutputBuffer.ToString(), Style, ContentBuffer.ToString());
			LayoutSize.Add2(result);
			Reset();
		}

		private void DrawWrappedText(float x, float y, string text, FontHandle font, RenderContext context)
		{
			if (text == null)
			{
				throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("", 10));
			}
			if (font == null)
			{
				throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("", 10));
			}
			CanvasProxy proxy = font as CanvasProxy;
			// For a CjkFont with non-empty text and a read-only context, x moves left by the width
			// of the first character before the unit conversion.
			if (proxy.GetSyncedCanvas() is CjkFont && text.Length > 0 && context != null && context.GetIsReadOnly())
			{
				x -= proxy.MeasureChar(text[0]);
			}
			x = ToPageUnit(x);
			y = ToPageUnit(y);
			float lineHeight = MeasureWidth(font, context);
			// A null context, or a fixed one, aligns to the font ascent. Otherwise the descent is
			// used. The offset is added to y before the first line.
			bool alignToAscent = context == null || context.GetIsFixed();
			float offset;
			if (alignToAscent)
			{
				offset = ToPageX(0f, proxy.GetAscent());
			}
			else
			{
				offset = ToPageX(0f, proxy.GetDescent());
			}
			// When PlaceGlyph writes a rotation matrix, coordinates become relative to it. x
			// resets to 0 and y to -2 times offset, so after offset is added y equals -offset.
			// Lines then advance by subtracting lineHeight instead of adding it.
			bool transformed = PlaceGlyph(x, y, true, context);
			if (transformed)
			{
				WriteWarning();
				x = 0f;
				y = -2f * offset;
			}
			y += offset;
			x += proxy.GetLineGap();
			string[] lines = text.Split(RepeatingCanvasInPdfPageEventParams.DecodeString("", 10).ToCharArray());
			int count = lines.Length;
			for (int i = 0; i < count; i++)
			{
				// Empty pieces from the split, such as those between consecutive separators, are
				// skipped without advancing y.
				if (lines[i].Length == 0)
				{
					continue;
				}
				string line = lines[i];
				if (transformed)
				{
					WriteTextRun(x, y, line, font, context, false);
					y -= lineHeight;
				}
				else
				{
					WriteTextRun(x, y, line, font, context, true);
					y += lineHeight;
				}
			}
			if (transformed)
			{
				WriteError();
			}
		}

		private bool PlaceGlyph(float x, float y, bool absolute, RenderContext context)
		{
			bool placed = false;
			// With no context or a zero depth, no transform is written and false is returned.
			// Otherwise the depth is used as the rotation angle.
			if (context == null || context.GetCanvasDepth() == 0f)
			{
				return placed;
			}
			// When absolute is true, the point goes through ToAbsolutePoint. Otherwise the raw
			// coordinates are used as the translation.
			PointF point = absolute ? ToAbsolutePoint(x, y) : new PointF(x, y);
			TransformMatrix matrix = new TransformMatrix();
			matrix.Translate(point.X, point.Y);
			matrix.Rotate(context.GetCanvasDepth());
			WriteValue(matrix);
			placed = true;
			return placed;
		}
	}
}
