using LanriVia;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Runtime.Versioning;
namespace DradaVexPdf
{
	public class PdfFont
	{
		internal LanriVia.FontHandle NativeFont;
		
		private PdfFont()
		{
		}
		
		internal static DradaVexPdf.PdfFont FromNative(LanriVia.FontHandle nativeFont)
		{
			return new PdfFont
			{
				NativeFont = nativeFont
			};
		}
		
		public float Size
		{
			get
			{
				return this.NativeFont.GetLineWidth();
			}
			set
			{
				this.NativeFont.SetLineWidth(value);
			}
		}
		
		public bool Underline
		{
			get
			{
				return this.NativeFont.IsClipped();
			}
			set
			{
				((LanriVia.CanvasProxy)this.NativeFont).SetClipped(value);
			}
		}
		
		public bool Strikeout
		{
			get
			{
				return this.NativeFont.IsStroked();
			}
			set
			{
				((LanriVia.CanvasProxy)this.NativeFont).SetStroked(value);
			}
		}
		
		public System.Drawing.SizeF MeasureText(string text)
		{
			System.Drawing.SizeF result;
			try
			{
				result = this.NativeFont.MeasureTextSize(text);
			}
			catch
			{
				throw new DradaVexPdfException(string.Format(RepeatingCanvasInPdfPageEventParams.DecodeString("腯䴭堶㬷㠸㤹◺", 2), new object[0]));
			}
			return result;
		}
	}
}
