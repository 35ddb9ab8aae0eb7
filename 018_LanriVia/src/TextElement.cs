using System.Drawing;
using DradaVexPdf;

namespace LanriVia
{
	/// <summary>
	/// A text element whose content may hold page number placeholders.
	/// </summary>
	internal partial class TextElement : PdfNode
	{
		public override string GetText()
		{
			return text;
		}

		public override void SetText(string value)
		{
			text = value;
			base.SetText(value);
		}

		// attach the text to the box that holds it
		internal override ConversionRequest Layout(Element element)
		{
			layoutState = null;

			if (GetText() == null)
			{
				throw new DradaVexPdfException(PdfDocumentControl.DecryptString("\r\n\x0016\x0014ᨀ", 2));
			}

			BoxElement box = element as BoxElement;
			if (box == null)
			{
				throw new DradaVexPdfException(PdfDocumentControl.DecryptString("\r\n\x0016\x0014ᨀ", 2));
			}

			pageRef = box.PageRef();
			box.container.elements.Add(this);
			return new ConversionRequest(-1, null, RectangleF.Empty);
		}

		// draw the text in the given bounds of a page
		internal void Draw(PageGraphics graphics, RectangleF bounds, int pageNumber, int pageCount)
		{
			ContentElement content = ContentElement.Create(pageRef, graphics);

			if (drawCallback != null)
			{
				drawCallback.Invoke(new ComPdfObjectInfo(pageNumber, pageCount, content, this));
			}

			base.SetText(text.Replace(PdfDocumentControl.DecryptString("", 4), pageNumber.ToString())
				.Replace(PdfDocumentControl.DecryptString("", 4), pageCount.ToString()));

			// keep the original position and size
			float left = Left();
			float top = Top();
			float width = Width();
			float height = Height();
			RectangleF area = Area();

			SetLeft(left + bounds.X);
			SetTop(top + bounds.Y);

			RectangleF clip = new RectangleF(Left(), Top(),
				width > 0f ? width : bounds.Width,
				height > 0f ? height : bounds.Height);
			clip.Intersect(bounds);
			SetWidth(clip.Width);
			SetHeight(clip.Height);

			if (Area().Width > 0f && Area().Height > 0f)
			{
				RectangleF current = Area();
				SetArea(new RectangleF(current.X + bounds.X, current.Y + bounds.Y, current.Width, current.Height));
			}
			else
			{
				SetArea(bounds);
			}

			base.Layout(content);

			// restore the original position and size
			SetLeft(left);
			SetTop(top);
			SetWidth(width);
			SetHeight(height);
			SetArea(area);
		}
	}
}
