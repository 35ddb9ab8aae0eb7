/*
 * Entry points for drawing and fitting text: each validates the text and font, then routes to
 * FitTextCore, LayoutText or DrawTextCore. Each of the three core methods clears the context's
 * layout area and page index first. FitTextCore and DrawTextCore also let a dispatched
 * LayoutRequest or a direct render method handle the call, returning early if either does.
 * Otherwise the work runs between BeginElement and EndOperation, and the context receives the
 * laid-out area and the current page index. Clipping begun by WriteElementBounds is finished by
 * ProcessElement when NeedsClipping holds.
 */
using System;
using System.Drawing;
using System.Linq;
using DradaVexPdf;

namespace LanriVia
{
	internal partial class TextLayoutEngine : LayoutBase, IImageLayout
	{
		public string FitText(RectangleF A_0, string A_1, IFont A_2)
		{
			if (A_1 == null)
			{
				throw new Exception(PdfDocumentControl.DecryptString("px>T}y=M~n?җ @상저䚫匬㬿", 10));
			}
			if (A_2 == null)
			{
				throw new Exception(PdfDocumentControl.DecryptString("nV}k>i+ㄔ掘竆牨드ꍊ铌隴죨蜼ᴠ肄⪴嶰旀ൺஂ四蒆⋈鷰浆̘", 10));
			}
			// No context and an empty clip rectangle are passed, so FitTextCore applies no border
			// or padding insets.
			return FitTextCore(A_0, A_1, A_2, null, RectangleF.Empty);
		}

		public string FitTextInBlock(RectangleF A_0, string A_1, IFont A_2, DrawContext A_3)
		{
			if (A_1 == null)
			{
				throw new Exception(PdfDocumentControl.DecryptString("tB@7<7qx_}n榸娡脨뀜믦싨詮澨䷪牬⊮⮰쪲脴಴敶⢸", 1));
			}
			if (A_2 == null)
			{
				throw new Exception(PdfDocumentControl.DecryptString("Z,ⶾ⫺䚀䷂阄쪆㙈㥊槌斎㍐泒㊔㚖杘醚㶜䏞㛠䯢苤䭦쩨", 1));
			}
			if (A_3 == null)
			{
				// A missing context is replaced by a fresh one, so block fitting always applies
				// the insets and reports its layout area.
				A_3 = CreateDrawContext();
			}
			return FitTextCore(A_0, A_1, A_2, A_3, RectangleF.Empty);
		}

		public string FitTextInBounds(RectangleF A_0, string A_1, IFont A_2, RectangleF A_3)
		{
			if (A_1 == null)
			{
				throw new Exception(PdfDocumentControl.DecryptString("(Ʊݹ呻盽ି徢䂤ꆦ쌨섪㎬虮㪰什ᾴ", 14));
			}
			if (A_2 == null)
			{
				throw new Exception(PdfDocumentControl.DecryptString("Ũ烠昢Ɽᅦ&昨个昬᦮÷ሰ䚲畴䭶玸吺歼ᐾ", 14));
			}
			// The extra rectangle becomes the clip area A_4 of FitTextCore.
			return FitTextCore(A_0, A_1, A_2, null, A_3);
		}

		public string FitTextCore(RectangleF A_0, string A_1, IFont A_2, DrawContext A_3, RectangleF A_4)
		{
			// Layout area and page index are reset first, so an early return leaves the context
			// reporting an empty area and -1.
			if (A_3 != null)
			{
				A_3.SetLayoutArea(RectangleF.Empty);
				A_3.SetPageIndex(-1);
			}
			if (A_1 == null)
			{
				throw new Exception(PdfDocumentControl.DecryptString("", 11));
			}
			if (A_2 == null)
			{
				throw new Exception(PdfDocumentControl.DecryptString("", 11));
			}
			// With a font provider present, the arguments go out as a FitText request; a handled
			// request returns an empty string without drawing.
			if (this.fontProvider != null)
			{
				object[] array = new object[]
				{
					A_0,
					A_1,
					A_2,
					A_3,
					A_4
				};
				LayoutRequest request = new LayoutRequest(PdfNumberFormatter.Prepare(array), LayoutOperation.FitText);
				this.DispatchRequest(request);
				if (request.IsHandled())
				{
					return string.Empty;
				}
			}
			PdfNumberFormatter.Prepare(A_2, true);
			if (this.RenderTextBox(A_0, A_1, A_2, A_3, A_4))
			{
				return string.Empty;
			}
			TextMargin padding = this.GetPadding(A_3);
			TextMargin border = this.GetBorder(A_3);
			// Element bounds are written when the context, a current clip bounds or the passed
			// rectangle is present.
			if (A_3 != null || this.GetClipBounds() != RectangleF.Empty || A_4 != RectangleF.Empty)
			{
				this.WriteElementBounds(A_3, A_4);
			}
			// A flow-positioned call moves the rectangle to the flow position, shifted by minus
			// twice the indent.
			if (this.UsesFlowPosition(A_0.X, A_0.Y, true, A_3))
			{
				A_0.Location = this.GetFlowPosition(-2f * this.GetIndent(), 0f);
			}
			this.ApplyTextStyle(A_3);
			if (!border.IsEmpty())
			{
				this.DrawBorder(A_0, A_3);
			}
			RectangleF outerBounds = A_0;
			if (A_3 != null)
			{
				// Full border width removes whole border widths, otherwise half of each; e.g. a
				// 2-unit border on a 100-wide box gives X+2 and width 96, or X+1 and width 98.
				// outerBounds is taken after the border inset and before padding, and is the area
				// the background fills.
				if (A_3.UseFullBorderWidth())
				{
					A_0.X += border.GetLeft();
					A_0.Y += border.GetTop();
					A_0.Width -= border.GetLeft() + border.GetRight();
					A_0.Height -= border.GetBottom() + border.GetTop();
				}
				else
				{
					A_0.X += border.GetLeft() / 2f;
					A_0.Y += border.GetTop() / 2f;
					A_0.Width -= (border.GetRight() + border.GetLeft()) / 2f;
					A_0.Height -= (border.GetBottom() + border.GetTop()) / 2f;
				}
				outerBounds = A_0;
				A_0.X += padding.GetLeft();
				A_0.Y += padding.GetTop();
				A_0.Width -= padding.GetLeft() + padding.GetRight();
				A_0.Height -= padding.GetBottom() + padding.GetTop();
			}
			this.PushClipRegion(A_4, A_3);
			A_0 = this.ToPageRectangle(A_0);
			if (A_3 != null)
			{
				PdfPoint anchor = A_3.GetAnchor();
				if (!anchor.IsEmpty())
				{
					A_3.SetOffset(0f);
					this.DrawBackground(outerBounds, A_3);
				}
			}
			this.BeginElement(A_3, A_0);
			string text = this.LayoutTextInArea(A_0.X, A_0.Y, A_0.Width, A_0.Height, A_1, A_2, A_3);
			if (A_3 != null)
			{
				// The reported height is limited to what is still available below the text
				// rectangle's top.
				A_3.SetLayoutArea(new RectangleF(A_0.X, A_0.Y, A_0.Width, Math.Min(A_0.Height, this.GetAvailableHeight(A_0.Y))));
			}
			PageGraphics graphics = GetCurrentGraphics() as PageGraphics;
			if (graphics != null && A_3 != null)
			{
				A_3.SetPageIndex(this.resources.GetPages().IndexOf(graphics));
			}
			if (this.NeedsClipping(A_4, A_3))
			{
				this.ProcessElement(A_3);
			}
			// EndOperation closes the element opened by BeginElement; the string returned is the
			// one LayoutTextInArea produced.
			this.EndOperation();
			return text;
		}

		public string LayoutText(RectangleF A_0, string A_1, ushort[] A_2, bool A_3, IFont A_4, DrawContext A_5, RectangleF A_6, bool A_7)
		{
			if (A_5 != null)
			{
				A_5.SetLayoutArea(RectangleF.Empty);
				A_5.SetPageIndex(-1);
			}
			// A_3 selects glyph input, which requires the ushort array; otherwise the string is
			// required.
			if (!A_3 && A_1 == null)
			{
				throw new Exception(PdfDocumentControl.DecryptString("`PᾺ匼兾攀襂⨄둆䵈䎊柌똎旐퐒娔넖褘堚鈜쯞☠僢", 18));
			}
			if (A_3 && A_2 == null)
			{
				throw new Exception(PdfDocumentControl.DecryptString("\\Fྼ噦䓑壩諫뭮䍰懲鰴ষᵹ䞻㷽氿ቿ", 18));
			}
			if (A_4 == null)
			{
				throw new Exception(PdfDocumentControl.DecryptString("DRᾮ大儰嗲ᗴ猶廸智䍼獾ᤀ⮂䳄⫆용", 18));
			}
			PdfNumberFormatter.Prepare(A_4, true);
			if (this.NeedsClipping(A_6, A_5))
			{
				this.WriteElementBounds(A_5, A_6);
			}
			string text = string.Empty;
			// No border or padding insets are applied here, and the finally block finishes
			// clipping and ends the operation even when layout throws.
			try
			{
				if (this.UsesFlowPosition(A_0.X, A_0.Y, true, A_5))
				{
					A_0.Location = this.GetFlowPosition(-2f * this.GetIndent(), 0f);
				}
				RectangleF outerBounds = A_0;
				this.PushClipRegion(A_6, A_5);
				A_0 = this.ToPageRectangle(A_0);
				if (A_5 != null)
				{
					PdfPoint anchor = A_5.GetAnchor();
					if (!anchor.IsEmpty())
					{
						A_5.SetOffset(0f);
						this.DrawBackground(outerBounds, A_5);
					}
				}
				this.BeginElement(A_5, A_0);
				text = this.LayoutTextInArea(A_0.X, A_0.Y, A_0.Width, A_0.Height, A_1, A_2, A_3, A_4, A_5, A_7);
				if (A_5 != null)
				{
					A_5.SetLayoutArea(new RectangleF(A_0.X, A_0.Y, A_0.Width, Math.Min(A_0.Height, this.GetAvailableHeight(A_0.Y))));
				}
				PageGraphics graphics = GetCurrentGraphics() as PageGraphics;
				if (graphics != null && A_5 != null)
				{
					A_5.SetPageIndex(this.resources.GetPages().IndexOf(graphics));
				}
				return text;
			}
			finally
			{
				if (this.NeedsClipping(A_6, A_5))
				{
					this.ProcessElement(A_5);
				}
				this.EndOperation();
			}
		}

		public void DrawText(PointF A_0, string A_1, IFont A_2)
		{
			if (A_1 == null)
			{
				throw new Exception(PdfDocumentControl.DecryptString("", 14));
			}
			if (A_2 == null)
			{
				throw new Exception(PdfDocumentControl.DecryptString("", 14));
			}
			// Point drawing goes straight to DrawTextAt with no context and no clip.
			this.DrawTextAt(A_0.X, A_0.Y, A_1, A_2, null, RectangleF.Empty);
		}

		public void DrawTextInBlock(PointF A_0, string A_1, IFont A_2, DrawContext A_3)
		{
			if (A_1 == null)
			{
				throw new Exception(PdfDocumentControl.DecryptString("", 19));
			}
			if (A_2 == null)
			{
				throw new Exception(PdfDocumentControl.DecryptString("", 19));
			}
			this.DrawTextCore(A_0, A_1, A_2, A_3, RectangleF.Empty);
		}

		public void DrawTextCore(PointF A_0, string A_1, IFont A_2, DrawContext A_3, RectangleF A_4)
		{
			if (A_3 != null)
			{
				A_3.SetLayoutArea(RectangleF.Empty);
				A_3.SetPageIndex(-1);
			}
			object[] array = new object[]
			{
				A_0,
				A_1,
				A_2,
				A_3,
				A_4
			};
			// The request is dispatched whether or not a font provider is set.
			LayoutRequest request = new LayoutRequest(PdfNumberFormatter.Prepare(array), LayoutOperation.DrawText);
			this.DispatchRequest(request);
			if (request.IsHandled())
			{
				return;
			}
			if (this.RenderTextAtPoint(A_0, A_1, A_2, A_3, A_4))
			{
				return;
			}
			if (A_1 == null)
			{
				throw new Exception(PdfDocumentControl.DecryptString("", 3));
			}
			if (A_2 == null)
			{
				throw new Exception(PdfDocumentControl.DecryptString("", 3));
			}
			this.WriteLabeledText(A_3);
			if (this.NeedsClipping(A_4, A_3))
			{
				this.WriteElementBounds(A_3, A_4);
			}
			// The element rectangle is the measured text size at the given point; the reported
			// height is limited to the available height.
			SizeF size = this.MeasureText(A_1, A_2, A_3);
			this.BeginElement(A_3, new RectangleF(A_0, size));
			if (A_3 != null)
			{
				A_3.SetLayoutArea(new RectangleF(A_0.X, A_0.Y, size.Width, Math.Min(size.Height, this.GetAvailableHeight(A_0.Y))));
				PageGraphics graphics = GetCurrentGraphics() as PageGraphics;
				if (graphics != null)
				{
					A_3.SetPageIndex(this.resources.GetPages().IndexOf(graphics));
				}
			}
			this.DrawTextLine(A_0.X, A_0.Y, A_1, A_2, A_3);
			if (this.NeedsClipping(A_4, A_3))
			{
				this.ProcessElement(A_3);
			}
			// The context is restored before the operation ends.
			this.RestoreContext(A_3);
			this.EndOperation();
		}
	}
}
