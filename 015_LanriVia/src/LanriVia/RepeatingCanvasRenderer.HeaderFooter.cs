using System;
using System.Text;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace LanriVia
{
	internal partial class RepeatingCanvasRenderer : BezierDrawer, IRenderable
	{
		#region Protected methods
		private float ComputeAvailableHeight(ElementContent surface)
		{
			return Height() - (this.context.wi() + this.context.wk());
		}

		private PageOverlay CreateElementCanvas(ProxyElement element, RectangleF bounds)
		{
			if (element == null)
				throw new Exception("");

			var newCanvas = layoutContext.mh(bounds);
			newCanvas.SetAlignment(element.Style());

			return newCanvas;
		}

		private PointF ComputeElementPosition(PointF point, RectangleF bounds, ProxyElement element)
		{
			var pos1 = Height() - this.Bottom() - bounds.Y;
			// determine in which cell the point is
			int target = (int)(pos1 / element.Size().Height);

			// distance from the new anchor to the old anchor
			float newAnchorToOldAnchorTop = Height() - this.Bottom() - bounds.Top - (((float)target) * element.Size().Height);
			// distance from the new anchor to the location of the element
			float newAnchorToTextTop = newAnchorToOldAnchorTop - element.Location().Y;

			point.Y = newAnchorToTextTop;
			point.X -= element.Location().X - this.Left();

			return point;
		}

		/// <summary>
		///		renders the path content of an element
		/// </summary>
		/// <param name="points">control points of the path's knots</param>
		/// <param name="types">types of the path's knots</param>
		/// <param name="renderContext">render context of the element</param>
		/// <param name="bounds">rectangle of the element</param>
		/// <param name="clip">clip rectangle</param>
		internal void RenderRepeatingContent(PointF[] points, PathPointType[] types, RenderContext renderContext, RectangleF bounds, RectangleF clip)
		{
			if (points == null || types == null || points.Length != types.Length)
				throw new Exception("");

			RenderCanvasRect(renderContext, clip);
			DrawBorders(renderContext, clip);
			RenderElement(renderContext, bounds);
			WriteElement(renderContext);

			AppendPathPoints(points, types);

			WriteElementReversed(renderContext);
			ApplyPageState(renderContext);

			FinishPage();
		}

		internal void RenderHeaderElements(RenderContext renderContext, PdfColor2 color)
		{
			AppendHeaderMarkup(renderContext, color, this.SecondaryBuffer());
		}

		internal void RenderFooterElements(RenderContext renderContext, PdfColor2 color)
		{
			AppendFooterMarkup(renderContext, color, this.SecondaryBuffer());
		}

		internal void AppendHeaderMarkup(RenderContext renderContext, PdfColor2 color, StringBuilder output)
		{
			if (output == null)
				throw new Exception("");
			if (renderContext == null || color.IsEmpty())
				return;

			if (this.layoutContext.mw() == BoxMode.ᜂ)
			{
				renderContext.ᤊ(ColorSpace.Cmyk2);
			}
			else if (this.layoutContext.ᝃ() != 0)
			{
				renderContext.ᤊ(this.layoutContext.ᝃ());
			}

			string buffer = color.FormatAs(renderContext.ᤉ(), true);
			this.AppendTextTo(buffer, output);
			this.AppendTextTo("]", output);
		}

		internal void AppendFooterMarkup(RenderContext renderContext, PdfColor2 color, StringBuilder output)
		{
			if (output == null)
				throw new Exception("");
			if (renderContext == null || color.IsEmpty())
				return;

			if (this.layoutContext.mw() == BoxMode.ᜂ)
			{
				renderContext.ᤊ(ColorSpace.Cmyk2);
			}
			else if (this.layoutContext.ᝃ() != 0)
			{
				renderContext.ᤊ(this.layoutContext.ᝃ());
			}

			color.AppendTo(output, renderContext.ᤉ(), false);
			this.AppendTextTo("Q", output);
		}

		/// <summary>
		///		places the content of a page canvas element at a location
		/// </summary>
		/// <param name="location">point location</param>
		/// <param name="size">dimension of the area in which the element is placed</param>
		/// <param name="frame">element to place</param>
		/// <param name="renderContext">render context of the element</param>
		/// <param name="clip">clip rectangle</param>
		private void LayoutElementAt(PointF location, SizeF size, IFrameContext frame, RenderContext renderContext, RectangleF clip)
		{
			if (frame == null)
				throw new Exception("");

			var element = frame as PageCanvasElement;
			context.wf().ᜮ(element);
			TransformSize(frame.oe());

			location = TransformPoint2(location);
			size = TransformSize(size);

			location = TransformPoint(location);
			location.Y -= size.Height;

			if (renderContext == null)
				renderContext = CreatePageOptions();

			RenderCanvasRect(renderContext, clip);

			var transform = new Transform();
			transform.Translate(location.X, location.Y);
			transform.Scale(size.Width / frame.oe().Width, size.Height / frame.oe().Height);
			AppendOperand(transform);

			WriteObject(element.Content());

			ApplyPageState(renderContext);
			FinishPage();
		}

		private float GetElementHeight(RenderContext renderContext)
		{
			if (renderContext == null)
				return Canvas.ᜧ();

			if (renderContext.rk() == Canvas.ᜧ())
				return Canvas.ᜧ();
			else
				return renderContext.rk() / 100.0f;
		}

		/// <summary>
		///		renders text retained by an element, flowing it to the next pages when necessary
		/// </summary>
		/// <param name="rect">rectangular dimension of the text area to begin rendering within</param>
		/// <param name="text">string representing the actual text to flow</param>
		/// <param name="font">instance defining the font applied on the textual content</param>
		/// <param name="renderContext">render context of the element</param>
		/// <param name="clip">clip rectangle</param>
		/// <returns></returns>
		protected bool TryLayoutTextRect(RectangleF rect, string text, TextFont font, RenderContext renderContext, RectangleF clip)
		{
			if (font == null)
				throw new Exception("");
			if (text == null)
				throw new Exception("");
			if (renderContext == null)
				return false;
			if (text == string.Empty)
				return false;

			bool revised = false;
			if (IsTextElement(renderContext))
				return revised;

			bool exceeds = RectangleExceedsBottom(rect);
			if (!IsImageElement(renderContext) && !IsShadingElement(renderContext))
				return exceeds;
			if (!exceeds)
				return revised;

			ElementContent surface = null;
			float remainingHeight = rect.Height;

			if (IsImageElement(renderContext))
			{
				surface = GetCurrentPage();
				rect.Y = 0;
				rect.Height = ComputeAvailableHeight(surface);
			}
			else
			{
				surface = this.context;
				rect.Height = GetVerticalOffset(rect.Y);
			}

			var originalFlags = renderContext.ᤃ();
			renderContext.ᤄ(DrawFlags.ᜁ);

			while (true)
			{
				remainingHeight -= rect.Height;
				text = surface.og().RenderText(rect, text, font, renderContext, clip);
				if (text.Length == 0 && !(remainingHeight > 0))
					break;

				surface = ResolveCurrentPage(surface);
				rect.Y = 0;
				text = text.TrimStart('\n');
				SizeF textSize = MeasureWrappedText(text, font, rect.Width, renderContext);
				remainingHeight = System.Math.Max(remainingHeight, textSize.Height);
				rect.Height = System.Math.Min(remainingHeight, ComputeAvailableHeight(surface));

				if (text.Length == 0 && !(remainingHeight > 0))
					break;
			}

			revised = true;
			renderContext.ᤄ(originalFlags);

			return revised;
		}

		protected bool TryLayoutTextPoint(PointF point, string text, TextFont font, RenderContext renderContext, RectangleF clip)
		{
			if (font == null)
				throw new Exception("");
			if (renderContext == null)
				return false;

			bool revised = false;
			if (IsTextElement(renderContext))
				return revised;

			bool exceeds = SizeExceedsLimit(point, MeasureText(text, font));
			if (IsImageElement(renderContext))
			{
				if (!exceeds)
					return revised;

				var page = this.GetCurrentPage();
				var originalFlags = renderContext.ᤃ();
				renderContext.ᤄ(DrawFlags.ᜁ);
				point = ZeroY(point);
				page.og().RenderText(point, text, font, renderContext, clip);
				revised = true;
				renderContext.ᤄ(originalFlags);
			}
			else
			{
				revised = exceeds;
			}
			return revised;
		} 
		#endregion
	}
}
