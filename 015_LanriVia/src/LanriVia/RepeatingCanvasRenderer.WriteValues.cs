/*
 * Turns layout and drawing values into text that is appended through AppendText, and measures
 * where wrapped text should start vertically inside a box. WriteLayout reads six values from a
 * RenderContext and hands each to its own writer, in a fixed order. Each writer returns early on
 * its own skip value and otherwise appends the formatted value followed by three DecodeString
 * pieces. Most float writers pass the value through TransformUnit before PdfUtilities.FormatFloat
 * formats it; WriteScaled and WriteFormat do not.
 */
using DradaVexPdf;
using System;
using System.Drawing;
using System.Text;

namespace LanriVia
{
	internal partial class RepeatingCanvasRenderer : BezierDrawer, IRenderable
	{
		/// <summary>
		/// Returns a vertical offset for text, not its height. The text is measured after wrapping
		/// to the given width, and the offset is the space to leave above it.
		/// </summary>
		private float MeasureTextHeight(float width, float height, string text, TextFont font, RenderContext context)
		{
			if (font == null)
			{
				throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("ड॥ᝇ໑ྍ࿆ྚ࿜ꊶ꒸ꅚꂰꇜꇰF꒼F吾र᜝௽ྥࡥࠥࡧࠣࢩ࠭࡯壯ୱᠳ༷ൕᱻ൅ꋵꉇ가", 3));
			}
			if (text == null)
			{
				throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("णᪧᘬᗭ᪯᫱᫵ᕷᙹ᤻᳽᫿ᔁᪿᖋᕍᤏᦑᴓᩕ戗ꂙꀛ", 3));
			}
			float num = 0f;
			FlagMode alignment = this.ResolveAlignment(context);
			SizeF sizeF = this.MeasureWrappedText(text, font, width, context);
			float textHeight = sizeF.Height;
			// Text taller than the box gets offset 0 whatever the alignment, so it starts at the
			// top instead of getting a negative offset.
			if (textHeight > height)
			{
				return num;
			}
			// With box height 100 and text height 40, FlagMode.ᜁ gives (100 - 40) / 2 = 30 and
			// FlagMode.ᜂ gives 100 - 40 = 60. Any other alignment keeps 0.
			if (alignment == FlagMode.ᜁ)
			{
				num = (height - textHeight) / 2f;
			}
			else if (alignment == FlagMode.ᜂ)
			{
				num = height - textHeight;
			}
			return num;
		}

		/// <summary>
		/// Writes the enum's integer code. BrushStyles.ᜀ writes nothing.
		/// </summary>
		private void WriteFormat(BrushStyles value)
		{
			if (value == BrushStyles.ᜀ)
			{
				return;
			}
			// The value and its suffix pieces are joined first and passed to AppendText in a
			// single call.
			StringBuilder stringBuilder = new StringBuilder();
			stringBuilder.Append((int)value);
			stringBuilder.Append(RepeatingCanvasInPdfPageEventParams.DecodeString("", 7));
			stringBuilder.Append(RepeatingCanvasInPdfPageEventParams.DecodeString("", 7));
			stringBuilder.Append(RepeatingCanvasInPdfPageEventParams.DecodeString("", 7));
			this.AppendText(stringBuilder.ToString());
		}

		/// <summary>
		/// Unlike WriteTransformed, the value is formatted as given, without TransformUnit.
		/// </summary>
		private void WriteScaled(float value)
		{
			if (value == LanriVia.Canvas.ᜧ())
			{
				return;
			}
			StringBuilder stringBuilder = new StringBuilder();
			stringBuilder.Append(PdfUtilities.FormatFloat(value));
			stringBuilder.Append(RepeatingCanvasInPdfPageEventParams.DecodeString("", 15));
			stringBuilder.Append(RepeatingCanvasInPdfPageEventParams.DecodeString("", 15));
			stringBuilder.Append(RepeatingCanvasInPdfPageEventParams.DecodeString("", 15));
			this.AppendText(stringBuilder.ToString());
		}

		private void WriteConverted(float value)
		{
			if (value == LanriVia.Canvas.ᜧ())
			{
				return;
			}
			StringBuilder stringBuilder = new StringBuilder();
			float num2 = this.TransformUnit(value);
			stringBuilder.Append(PdfUtilities.FormatFloat(num2));
			stringBuilder.Append(RepeatingCanvasInPdfPageEventParams.DecodeString("", 4));
			stringBuilder.Append(RepeatingCanvasInPdfPageEventParams.DecodeString("", 4));
			stringBuilder.Append(RepeatingCanvasInPdfPageEventParams.DecodeString("", 4));
			this.AppendText(stringBuilder.ToString());
		}

		private void WriteTransformed(float value)
		{
			if (value == LanriVia.Canvas.ᜧ())
			{
				return;
			}
			StringBuilder stringBuilder = new StringBuilder();
			stringBuilder.Append(PdfUtilities.FormatFloat(this.TransformUnit(value)));
			stringBuilder.Append(RepeatingCanvasInPdfPageEventParams.DecodeString("", 15));
			stringBuilder.Append(RepeatingCanvasInPdfPageEventParams.DecodeString("", 15));
			stringBuilder.Append(RepeatingCanvasInPdfPageEventParams.DecodeString("", 15));
			this.AppendText(stringBuilder.ToString());
		}

		/// <summary>
		/// The zero test runs on the raw value before TransformUnit, so a non-zero input is written
		/// even if its transformed value formats as zero.
		/// </summary>
		private void WriteMeasured(float value)
		{
			if (value == 0f)
			{
				return;
			}
			float num2 = this.TransformUnit(value);
			this.AppendText(PdfUtilities.FormatFloat(num2));
			this.AppendText(RepeatingCanvasInPdfPageEventParams.DecodeString("", 4));
			this.AppendText(RepeatingCanvasInPdfPageEventParams.DecodeString("", 4));
			this.AppendText(RepeatingCanvasInPdfPageEventParams.DecodeString("", 4));
		}

		/// <summary>
		/// Same as WriteMeasured except for the key passed to DecodeString, so the two writers can
		/// append different suffix pieces.
		/// </summary>
		private void WriteRounded(float value)
		{
			if (value == 0f)
			{
				return;
			}
			float num2 = this.TransformUnit(value);
			this.AppendText(PdfUtilities.FormatFloat(num2));
			this.AppendText(RepeatingCanvasInPdfPageEventParams.DecodeString("", 5));
			this.AppendText(RepeatingCanvasInPdfPageEventParams.DecodeString("", 5));
			this.AppendText(RepeatingCanvasInPdfPageEventParams.DecodeString("", 5));
		}

		/// <summary>
		/// The int is cast to float before TransformUnit, so integers above 2^24 in magnitude may
		/// lose their last digits.
		/// </summary>
		private void WriteInteger(int value)
		{
			if (value == LanriVia.Canvas.ᜧ())
			{
				return;
			}
			float num2 = this.TransformUnit((float)value);
			this.AppendText(PdfUtilities.FormatFloat(num2));
			this.AppendText(RepeatingCanvasInPdfPageEventParams.DecodeString("", 8));
			this.AppendText(RepeatingCanvasInPdfPageEventParams.DecodeString("", 8));
			this.AppendText(RepeatingCanvasInPdfPageEventParams.DecodeString("", 8));
		}

		/// <summary>
		/// A null value writes nothing. Otherwise the object's own ToString output is the written
		/// value.
		/// </summary>
		private void WriteObject(DashUtil value)
		{
			if (value == null)
			{
				return;
			}
			this.AppendText(value.ToString());
			this.AppendText(RepeatingCanvasInPdfPageEventParams.DecodeString("", 10));
			this.AppendText(RepeatingCanvasInPdfPageEventParams.DecodeString("", 10));
			this.AppendText(RepeatingCanvasInPdfPageEventParams.DecodeString("", 10));
		}

		/// <summary>
		/// Writes the numeric code of the enum with int.ToString. LineJoinKind.ᜀ writes nothing.
		/// </summary>
		private void WriteEnumCode(LineJoinKind value)
		{
			if (value == LineJoinKind.ᜀ)
			{
				return;
			}
			int num2 = (int)value;
			this.AppendText(num2.ToString());
			this.AppendText(RepeatingCanvasInPdfPageEventParams.DecodeString("", 14));
			this.AppendText(RepeatingCanvasInPdfPageEventParams.DecodeString("", 14));
			this.AppendText(RepeatingCanvasInPdfPageEventParams.DecodeString("", 14));
		}

		/// <summary>
		/// Same pattern as WriteEnumCode for LineCapKind, with a different DecodeString key.
		/// LineCapKind.ᜀ is skipped.
		/// </summary>
		private void WriteAlignment(LineCapKind value)
		{
			if (value == LineCapKind.ᜀ)
			{
				return;
			}
			int num2 = (int)value;
			this.AppendText(num2.ToString());
			this.AppendText(RepeatingCanvasInPdfPageEventParams.DecodeString("", 3));
			this.AppendText(RepeatingCanvasInPdfPageEventParams.DecodeString("", 3));
			this.AppendText(RepeatingCanvasInPdfPageEventParams.DecodeString("", 3));
		}

		private void WriteFloat(float value)
		{
			if (value == LanriVia.Canvas.ᜧ())
			{
				return;
			}
			float num2 = this.TransformUnit(value);
			this.AppendText(PdfUtilities.FormatFloat(num2));
			this.AppendText(RepeatingCanvasInPdfPageEventParams.DecodeString("", 3));
			this.AppendText(RepeatingCanvasInPdfPageEventParams.DecodeString("", 3));
			this.AppendText(RepeatingCanvasInPdfPageEventParams.DecodeString("", 3));
		}

		/// <summary>
		/// A null context writes nothing. The calls below set the order of the appended text, so
		/// reordering them changes the output. Any writer may skip its value, so between zero and
		/// six values can be written.
		/// </summary>
		private void WriteLayout(RenderContext context)
		{
			if (context == null)
			{
				return;
			}
			this.WriteRounded(context.rq());
			this.WriteMeasured(context.ro());
			this.WriteScaled(context.rk());
			this.WriteTransformed(context.ᤝ());
			this.WriteFormat(context.ᤛ());
			this.WriteConverted(context.rm());
		}
	}
}
