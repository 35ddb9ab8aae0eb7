using System;
using System.Globalization;

namespace LanriVia
{
	/// <summary>
	/// A numeric element written to a PDF stream.
	/// </summary>
	[Serializable()]
	internal class PdfNumber : IPdfElement
	{
		/// <summary>
		/// The numeric value
		/// </summary>
		private double value;

		public double GetValue() { return this.value; }

		private ColorMode style;

		public ColorMode Style() { return this.style; }
		public void Style(ColorMode value) { this.style = value; }

		private bool enabled = true;

		public bool Enabled() { return this.enabled; }
		public void Enabled(bool value) { this.enabled = value; }

		private ColorSpaceKind layout;

		public ColorSpaceKind Layout() { return this.layout; }
		public void Layout(ColorSpaceKind value) { this.layout = value; }

		/// <summary>
		/// Creates a numeric element with the given value
		/// </summary>
		/// <param name="value">The numeric value</param>
		public PdfNumber(double value)
		{
			this.value = value;
		}

		/// <summary>
		/// Writes the value
		/// </summary>
		/// <param name="writer">The object to write this object to</param>
		public void WriteTo(PdfStreamWriter writer)
		{
			if (writer == null)
			{
				throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 0));
			}
			else
			{
				writer.WriteString(this.GetValue().ToString(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 0), CultureInfo.InvariantCulture));
			}
		}
	}
}
