using System;
using System.Drawing;
using System.Text;
using DradaVexPdf;

namespace LanriVia
{
	internal partial class TextLayoutEngine : LayoutBase, IImageLayout
	{
		private float MeasureAlignedOffset(float A_0, float A_1, string A_2, IFont A_3, DrawContext A_4)
		{
			if (A_3 == null)
			{
				throw new Exception(PdfDocumentControl.DecryptString("", 0));
			}
			if (A_2 == null)
			{
				throw new Exception(PdfDocumentControl.DecryptString("", 0));
			}
			float offset = 0f;
			TextAlignment alignment = this.GetTextAlignment(A_4);
			SizeF sizeF = this.MeasureTextBlock(A_2, A_3, A_0, A_4);
			float height = sizeF.Height;
			if (height > A_1)
			{
				return offset;
			}
			switch (alignment)
			{
			case TextAlignment.Middle:
				offset = (A_1 - height) / 2f;
				break;
			case TextAlignment.Bottom:
				offset = A_1 - height;
				break;
			}
			return offset;
		}

		private void AppendSymbol(PdfSymbol A_0)
		{
			if ((int)A_0 == 0)
			{
				return;
			}
			StringBuilder stringBuilder = new StringBuilder();
			stringBuilder.Append((int)A_0);
			stringBuilder.Append(PdfDocumentControl.DecryptString("", 15));
			stringBuilder.Append(PdfDocumentControl.DecryptString("", 15));
			stringBuilder.Append(PdfDocumentControl.DecryptString("", 15));
			this.AppendText(stringBuilder.ToString());
		}

		private void AppendAngle(float A_0)
		{
			if (A_0 == PdfConstants.GetUnsetValue())
			{
				return;
			}
			StringBuilder stringBuilder = new StringBuilder();
			stringBuilder.Append(PdfNumberFormatter.FormatNumber(A_0));
			stringBuilder.Append(PdfDocumentControl.DecryptString("", 17));
			stringBuilder.Append(PdfDocumentControl.DecryptString("", 17));
			stringBuilder.Append(PdfDocumentControl.DecryptString("", 17));
			this.AppendText(stringBuilder.ToString());
		}

		private void AppendScaledValue(float A_0)
		{
			if (A_0 == PdfConstants.GetUnsetValue())
			{
				return;
			}
			StringBuilder sb = new StringBuilder();
			float value = this.ScaleValue(A_0);
			sb.Append(PdfNumberFormatter.FormatNumber(value));
			sb.Append(PdfDocumentControl.DecryptString("", 14));
			sb.Append(PdfDocumentControl.DecryptString("", 14));
			sb.Append(PdfDocumentControl.DecryptString("", 14));
			this.AppendText(sb.ToString());
		}

		private void AppendCoordinate(float A_0)
		{
			if (A_0 == PdfConstants.GetUnsetValue())
			{
				return;
			}
			StringBuilder sb = new StringBuilder();
			sb.Append(PdfNumberFormatter.FormatNumber(this.ScaleValue(A_0)));
			sb.Append(PdfDocumentControl.DecryptString("", 16));
			sb.Append(PdfDocumentControl.DecryptString("", 16));
			sb.Append(PdfDocumentControl.DecryptString("", 16));
			this.AppendText(sb.ToString());
		}

		private void AppendLength(float A_0)
		{
			if (A_0 == 0f)
			{
				return;
			}
			float num4 = this.ScaleValue(A_0);
			this.AppendText(PdfNumberFormatter.FormatNumber(num4));
			this.AppendText(PdfDocumentControl.DecryptString("", 10));
			this.AppendText(PdfDocumentControl.DecryptString("", 10));
			this.AppendText(PdfDocumentControl.DecryptString("", 10));
		}

		private void AppendSize(float A_0)
		{
			if (A_0 == 0f)
			{
				return;
			}
			float num4 = this.ScaleValue(A_0);
			this.AppendText(PdfNumberFormatter.FormatNumber(num4));
			this.AppendText(PdfDocumentControl.DecryptString("", 15));
			this.AppendText(PdfDocumentControl.DecryptString("", 15));
			this.AppendText(PdfDocumentControl.DecryptString("", 15));
		}

		private void AppendInt(int A_0)
		{
			if (A_0 == PdfConstants.GetUnsetValue())
			{
				return;
			}
			float num4 = this.ScaleValue((float)A_0);
			this.AppendText(PdfNumberFormatter.FormatNumber(num4));
			this.AppendText(PdfDocumentControl.DecryptString("", 8));
			this.AppendText(PdfDocumentControl.DecryptString("", 8));
			this.AppendText(PdfDocumentControl.DecryptString("", 8));
		}

		private void AppendObjectValue(PdfObjectValue A_0)
		{
			if (A_0 == null)
			{
				return;
			}
			this.AppendText(A_0.ToString());
			this.AppendText(PdfDocumentControl.DecryptString("", 19));
			this.AppendText(PdfDocumentControl.DecryptString("", 19));
			this.AppendText(PdfDocumentControl.DecryptString("", 19));
		}

		private void AppendEnumValue(AlignValue A_0)
		{
			if (A_0 == AlignValue.Default)
			{
				return;
			}
			this.AppendText(((int)A_0).ToString());
			this.AppendText(PdfDocumentControl.DecryptString("", 1));
			this.AppendText(PdfDocumentControl.DecryptString("", 1));
			this.AppendText(PdfDocumentControl.DecryptString("", 1));
		}

		private void AppendFlagValue(PdfFlagValue A_0)
		{
			if (A_0 == PdfFlagValue.Default)
			{
				return;
			}
			this.AppendText(((int)A_0).ToString());
			this.AppendText(PdfDocumentControl.DecryptString("", 16));
			this.AppendText(PdfDocumentControl.DecryptString("", 16));
			this.AppendText(PdfDocumentControl.DecryptString("", 16));
		}

		private void AppendWidth(float A_0)
		{
			if (A_0 == PdfConstants.GetUnsetValue())
			{
				return;
			}
			float num4 = this.ScaleValue(A_0);
			this.AppendText(PdfNumberFormatter.FormatNumber(num4));
			this.AppendText(PdfDocumentControl.DecryptString("", 11));
			this.AppendText(PdfDocumentControl.DecryptString("", 11));
			this.AppendText(PdfDocumentControl.DecryptString("", 11));
		}

		private void WriteElement(DrawContext A_0)
		{
			if (A_0 == null)
			{
				return;
			}
			this.AppendSize(A_0.GetCharacterSpacing());
			this.AppendLength(A_0.GetWordSpacing());
			this.AppendAngle(A_0.GetHorizontalScaling());
			this.AppendCoordinate(A_0.GetLeading());
			this.AppendSymbol(A_0.GetRenderMode());
			this.AppendScaledValue(A_0.GetTextRise());
		}

		private void RenderText(float A_0, float A_1, string A_2, IFont A_3, DrawContext A_4, bool A_5)
		{
			if (A_2 == null)
			{
				throw new Exception(PdfDocumentControl.DecryptString("", 3));
			}
			if (A_3 == null)
			{
				throw new Exception(PdfDocumentControl.DecryptString("", 3));
			}
			string text = A_2;
			string[] words = TextTokenizer.SplitWords(A_2, A_3, A_4, false);
			string[] rawWords = null;
			float spaceWidth = A_3.GetCharWidth(' ');
			spaceWidth = PdfNumberFormatter.Normalize(spaceWidth);
			bool rightToLeft = A_4 != null && A_4.IsRightToLeft();
			PointF position = A_5 ? this.ToTextSpace(A_0, A_1) : new PointF(A_0, A_1);
			if (A_4 != null)
			{
				this.SaveGraphicsState();
			}
			if (words.Length > 1)
			{
				rawWords = A_2.Split((char[])null);
				if (rightToLeft)
				{
					rawWords = TextTokenizer.ReverseWords(rawWords);
				}
			}
			this.WriteBreak();
			this.SelectFont(A_3);
			FontReference fontReference = A_3 as FontReference;
			bool embedded = fontReference.GetFont() is IPdfFontElement;
			if (embedded && fontReference.GetFont().IsItalicSimulated())
			{
				PdfPathBuilder matrix = new PdfPathBuilder();
				matrix.Translate(position.X, position.Y);
				matrix.Skew(0f, 12f);
				this.WriteValue(matrix);
			}
			else
			{
				this.MoveTextPosition(position.X, position.Y, A_4);
			}
			if (A_4 != null && embedded && fontReference.GetFont().IsBoldSimulated())
			{
				A_4.SetRenderMode(PdfSymbol.FillStroke);
				this.WriteElementBounds(A_4, A_4.GetBounds());
				this.AppendWidth(0.55f);
			}
			bool isGraphicsState = fontReference.GetFont() is IPdfGraphicsState;
			float horizontalScale = this.GetHorizontalScaling(A_4);
			int count = words.Length;
			for (int i = 0; i < count; i++)
			{
				if (i != 0)
				{
					string previousWord = rawWords[i - 1];
					SizeF previousSize = this.MeasureText(previousWord, A_3, A_4);
					float wordSpacing = A_4 != null ? A_4.GetWordSpacing() : 0f;
					float charSpacing = A_4 != null ? A_4.GetCharacterSpacing() : 0f;
					float advance = spaceWidth + wordSpacing + charSpacing;
					if (horizontalScale != PdfConstants.GetUnsetValue())
					{
						advance *= horizontalScale;
					}
					this.WriteCoordinates(previousSize.Width + advance, 0f);
				}
				string word = words[i];
				this.WriteTextRun(word, A_4, embedded, isGraphicsState);
				this.FlushLine();
			}
			this.EndText();
			if (A_4 != null)
			{
				this.RestoreGraphicsState();
			}
			this.FlushLine();
			if (!A_5)
			{
				position = this.ToPageSpace(A_0, A_1);
				A_0 = position.X;
				A_1 = position.Y;
			}
			if (A_4 == null)
			{
				A_4 = this.CreateDefaultContext();
			}
			float savedLineWidth = A_4.GetLineWidth();
			A_4.SetLineWidth(A_3.GetFontSize() / 20f);
			this.DrawUnderline(A_0, A_1, text, A_3, A_4);
			this.DrawBottomAlignedLine(A_0, A_1, text, A_3, A_4);
			A_4.SetLineWidth(savedLineWidth);
			this.FlushLine();
		}
	}
}
