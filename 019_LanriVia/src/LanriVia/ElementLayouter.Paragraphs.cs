/*
 * Measures text and splits paragraphs across pages. LayoutParagraph counts wrapped lines through
 * LayoutRun and turns the remaining page height and a full content height into line capacities. It
 * then spreads the lines over pages and returns the page count with the last page's height as a
 * SortKey. MeasureHeight is shared by the measurement methods: it multiplies a line count by
 * MeasureWidth's per-line value and adds style and parent padding. The Default overloads pass a
 * null RenderContext, which drops the footer branch and the MeasureTextBlock padding.
 */
using System;
using System.Globalization;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Security.Cryptography;

namespace LanriVia {
///<exclude/>
 	 internal partial class ElementLayouter:CanvasContent, IRenderable{
		public SortKey LayoutParagraph(float A_0, float A_1, string A_2, FontHandle A_3,
			RenderContext A_4)
		{
			float __w0, __w5;
			int __w1, __w2, __w3, __w4;

			if (A_2 == null) {
				throw new System.Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 16));
			}

			if (A_3 == null) {
				throw new System.Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 16));
			}

			A_0 = this.ToPageUnit(A_0);
			__w0 = this.ToPageY(this.AvailableHeight, A_0);

			// With 25 lines, a first-page capacity of 8 and a full-page capacity of 10, the first
			// page takes 8 lines, leaving 17. The next page takes 10, leaving 7. The result is 3
			// pages, with the height of 7 lines on the last.
			__w1 = CountLines(A_1, A_2, A_3, A_4);
			__w2 = CalculatePageCount(__w0, A_3, A_4);
			__w3 = CalculatePageCount(this.ContentHeight, A_3, A_4);
			// The page count starts at 1, so text that fits the remaining space reports one page
			// holding all of its lines.
			__w4 = 1;

			if (__w1 > __w2) {
				__w4++;
				__w1 -= __w2;
			}

			while (__w1 > __w3) {
				__w4++;
				__w1 -= __w3;
			}

			__w5 = this.MeasureHeight(__w1, A_3, A_4);
			return new SortKey(__w4, __w5);
		}

		public SortKey LayoutParagraphDefault(float A_0, float A_1, string A_2, FontHandle A_3)
		{
			if (A_2 == null) {
				throw new System.Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 4));
			}

			if (A_3 == null) {
				throw new System.Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 4));
			}

			return LayoutParagraph(A_0, A_1, A_2, A_3, null);
		}

		public int CountLines(float A_0, string A_1, FontHandle A_2,
			RenderContext A_3)
		{
			float __w0;

			if (A_1 == null) {
				throw new System.Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 19));
			}

			if (A_2 == null) {
				throw new System.Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 19));
			}

			return this.LayoutRun(A_0, A_1, A_2, A_3, out __w0);
		}

		public int CountLinesDefault(float A_0, string A_1, FontHandle A_2)
		{
			if (A_1 == null) {
				throw new System.Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 14));
			}

			return CountLines(A_0, A_1, A_2, null);
		}

		public int CalculatePageCount(float A_0, FontHandle A_1, RenderContext A_2)
		{
			if (A_1 == null) {
				throw new System.Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 3));
			}

			double __w1 = MeasureWidth(A_1, A_2);
			// The capacity is rounded up, e.g. 95 divided by a line value of 10 gives 10 lines.
			return (int)Math.Ceiling(ComputeAvailableWidth(A_0, A_1, A_2) / __w1);
		}

		public int CalculatePageCountDefault(float A_0, FontHandle A_1)
		{
			if (A_1 == null) {
				throw new System.Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 17));
			}

			return CalculatePageCount(A_0, A_1, null);
		}

		public float MeasureHeight(int A_0, FontHandle A_1, RenderContext A_2)
		{
			Thickness __w2, __w3;
			float __w5, __w6;

			if (A_1 == null) {
				throw new System.Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 7));
			}

			__w2 = ResolveStyle(A_2);
			__w3 = FindParent(A_2);
			__w5 = MeasureWidth(A_1, A_2);

			// The line count times the per-line value, plus the style's right and bottom and the
			// parent's bottom and right, all in page units, converted back at the end.
			__w6 =
				A_0 * __w5 + (ToPageUnit(__w2.Right) + ToPageUnit(__w2.Bottom) + ToPageUnit(__w3.Bottom) +
				ToPageUnit(__w3.Right));
			return FromPageUnit(__w6);
		}

		public float GetAvailableWidth(float A_0)
		{
			return this.ComputeAvailableWidth(A_0, null);
		}


		///<exclude/>
		public float ComputeAvailableWidth(float A_0, RenderContext A_1)
		{
			Thickness __w0, __w1;
			float __just_set = 0f;

			__w0 = this.ResolveStyle(A_1);
			__w1 = this.FindParent(A_1);

			A_0 = this.ToPageUnit(A_0);

			if (A_1 != null) {
				// With an enabled footer, the space is the content height minus the top and bottom
				// offsets and A_0, and padding is ignored.
				if (A_1.GetFooter() != null && A_1.GetFooter().IsEnabled) {
					__just_set =
						(
							this.ContentHeight -
							this.layoutState.GetTopOffset() -
							this.layoutState.GetBottomOffset()  -
							A_0
						);
				} else {
					// Only the parent padding is halved: 700 - 100 - (5 + 5) - (4 + 4) / 2 gives
					// 586.
					__just_set = this.AvailableHeight - A_0 - (this.ToPageUnit(__w0.Right) +
					this.ToPageUnit(__w0.Bottom)) - (this.ToPageUnit(__w1.Bottom) +
					this.ToPageUnit(__w1.Right)) / 2f;
				}
			} else {
					__just_set = this.AvailableHeight - A_0 - (this.ToPageUnit(__w0.Right) +
					this.ToPageUnit(__w0.Bottom)) - (this.ToPageUnit(__w1.Bottom) +
					this.ToPageUnit(__w1.Right)) / 2f;
			}
			return  this.FromPageUnit(__just_set);
		}
		
		///<exclude/>
		public SizeF MeasureTextSize(string A_0, FontHandle A_1)
		{
			return MeasureTextBlock(A_0, A_1, null);
		}

		///<exclude/>
		public SizeF MeasureTextBlock(string A_0, FontHandle A_1, RenderContext A_2)
		{
			SizeF __w0 = System.Drawing.SizeF.Empty;
			string[] __w1;
			int __w2;
			float __w3, __w5, __w11, __w12;
			CanvasProxy __w4;
			Thickness __w6, __w7;
			int __w8, __w9;
			string __w10;

			if (A_0 == null) {
				throw new System.Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("فښ஋ష", 11));
			}

			if (A_1 == null) {
				throw new System.Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("෎ఄผ൙", 11));
			}

			__w0 = SizeF.Empty;

			// The text is split on the characters of the decoded separator string, and each
			// non-empty piece is measured on its own.
			__w1 = A_0.Split(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("فښ஋ష", 11).ToCharArray());

			__w3 = 0f;
			__w12 = 0f;
					
			// A_1 must be a CanvasProxy, since its MeasureString and GetLineGap are called
			// directly.
			__w4 = A_1 as CanvasProxy;

			__w8 = 0;
			__w9 = __w1.Length;

			while (__w8 < __w9) {
				__w10 = __w1[__w8];

				if (__w10 == null || __w10.Length <= 0) {
					__w8++;
					continue;
				}

				__w5 = __w4.MeasureString(__w10);
				// Twice the line gap is taken off each piece's width here and added back once
				// after the loop.
				__w5 -= 2f * __w4.GetLineGap();

				__w11 = this.MeasureTextLine(__w10, __w5, A_1, A_2);

				// The block width is the widest measured line; when every piece is empty, only
				// padding and the line gap remain.
				__w3 = Math.Max(__w3, __w11);

				__w12 = Math.Max(__w3, __w5);

				__w8++;
			}

			__w6 = this.ResolveStyle(A_2);
			__w7 = this.FindParent(A_2);

			if (A_2 != null) {
				// Animated contexts add the full left and top padding of both style and parent;
				// otherwise the parent's share is halved. A null context adds no padding.
				if (A_2.GetIsAnimated()) {
					__w3 +=
						this.ToPageUnit(__w6.Left) +
						this.ToPageUnit(__w6.Top) +
						this.ToPageUnit(__w7.Left) +
						this.ToPageUnit(__w7.Top) ;
				} else {
					__w3 +=
						this.ToPageUnit(__w6.Left) +
						this.ToPageUnit(__w6.Top) +
						(float)this.ToPageUnit(__w7.Top) / 2f +
						(float)this.ToPageUnit(__w7.Left) / 2f ;
				}
			}

			__w3 += 2f * __w4.GetLineGap();

			__w0.Width = __w3;

			// The line count for the height uses the whole text, not the split pieces.
			__w2 = this.CountLines(__w12, A_0, A_1, A_2);

			__w0.Height = this.MeasureHeight(__w2, A_1, A_2);
			__w0.Width = FromPageUnit(__w0.Width);
			return __w0;
		}

		public SizeF MeasureTextLine(string A_0, ushort[] A_1, bool A_2,
			FontHandle A_3, RenderContext A_4)
		{
			SizeF __w0 = System.Drawing.SizeF.Empty;
			CanvasProxy __w1;
			float __w2;


			if (A_2 && A_1 == null) {
				throw new System.Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("෎଎କ࠰", 2));
			}

			if (!A_2 && A_0 == null) {
				throw new System.Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("฀୏଄ျ", 2));
			}

			if (A_3 == null) {
				throw new System.Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("෎଎କ࠰", 2));
			}

			__w0 = System.Drawing.SizeF.Empty;

			__w1 = A_3 as CanvasProxy;
			
			// A_2 chooses glyph measuring of A_1 over string measuring of A_0, which matches the
			// two null checks above.
			if (A_2) {
				__w2 = this.FromPageUnit(__w1.MeasureGlyphs(A_1)); 
			} else {
				__w2 = this.FromPageUnit(__w1.MeasureString(A_0));
			}

			__w0.Width = __w2;
			
			// One line tall, with padding included through MeasureHeight.
			__w0.Height = this.MeasureHeight(1, A_3, A_4);

			return __w0;
		}


		///<exclude/>
		public SizeF MeasureWrappedText(string A_0, FontHandle A_1, float A_2,
			RenderContext A_3)
		{

			if (A_0 == null ) {
				throw new System.Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("෎଎କ࠰", 19));
			}

			if (A_1 == null) {
				throw new System.Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("฀୏଄ျ", 19));
			}

			SizeF __w0 = System.Drawing.SizeF.Empty;

			float __w1;
			// LayoutRun returns both the line count and, through its out value, the width in page
			// units.
			int __w2 = this.LayoutRun(A_2, A_0, A_1, A_3, out __w1);

			__w0.Height = this.MeasureHeight(__w2, A_1, A_3);
			__w0.Width = this.FromPageUnit(__w1);

			return __w0;
		}

		public RenderContext CreateDefaultOptions(){

			// A CanvasSettings default, the type CreateShadingPattern checks for a transform.
			return new CanvasSettings();
		}

		public PdfOpacity CreateDefaultSettings()
		{
			return new ScalingOptions();
		}
			}

}
