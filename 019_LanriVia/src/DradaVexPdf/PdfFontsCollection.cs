using LanriVia;
using System.Diagnostics.CodeAnalysis;
using System.Collections;
using System.Drawing;
using System.Runtime.Versioning;
using System.Collections.Generic;
namespace DradaVexPdf
{
	public class PdfFontsCollection : IEnumerable
	{
		private PdfDocument document;
		
		internal PdfFontsCollection(PdfDocument document)
		{
			this.document = document;
		}
		
		public IEnumerator GetEnumerator()
		{
			return new PdfFontsCollection.FontEnumerator(this);
		}
		
		public PdfDocument PdfDocument
		{
			get
			{
				return this.document;
			}
		}
		
		public int Count
		{
			get
			{
				int result;
				try
				{
					result = this.document.nativeDocument.Resources.Count;
				}
				catch
				{
					throw new DradaVexPdfException(string.Format(RepeatingCanvasInPdfPageEventParams.DecodeString("腯䴭堶㬷㠸㤹◺", 11), new object[0]));
				}
				return result;
			}
		}
		
		public PdfFont this[int index]
		{
			get
			{
				LanriVia.FontHandle nativeFont;
				try
				{
					nativeFont = this.document.nativeDocument.Resources[index];
				}
				catch
				{
					throw new DradaVexPdfException(string.Format(RepeatingCanvasInPdfPageEventParams.DecodeString("腯䴭堶㬷㠸㤹◺", 19), new object[0]));
				}
				if (nativeFont == null)
				{
					return null;
				}
				return PdfFont.FromNative(nativeFont);
			}
		}
		
		public PdfFont CreateFont(string fontFilePath)
		{
			LanriVia.FontHandle nativeFont;
			try
			{
				nativeFont = this.document.nativeDocument.Resources.AddFontBytes(System.IO.File.ReadAllBytes(fontFilePath));
			}
			catch
			{
				throw new DradaVexPdfException(string.Format(RepeatingCanvasInPdfPageEventParams.DecodeString("腯䴭堶㬷㠸㤹◺", 1), new object[0]));
			}
			return PdfFont.FromNative(nativeFont);
		}
		
		public PdfFont CreateFont(System.Drawing.Font font)
		{
			return this.CreateFont(font, true);
		}
		
		public PdfFont CreateFont(System.Drawing.Font font, bool embed)
		{
			LanriVia.FontHandle nativeFont;
			try
			{
				nativeFont = this.document.nativeDocument.Resources.AddFontWithEmbedding(font, embed);
			}
			catch
			{
				throw new DradaVexPdfException(string.Format(RepeatingCanvasInPdfPageEventParams.DecodeString("腯䴭堶㬷㠸㤹◺", 6), new object[0]));
			}
			return PdfFont.FromNative(nativeFont);
		}
		
		public PdfFont CreateStandardFont(PdfStandardFont font)
		{
			LanriVia.FontHandle nativeFont;
			try
			{
				nativeFont = this.document.nativeDocument.Resources.AddPrimitive(LanriVia.PdfEnumConverter.ToInternalStandardFont(font));
			}
			catch
			{
				throw new DradaVexPdfException(string.Format(RepeatingCanvasInPdfPageEventParams.DecodeString("腯䴭堶㬷㠸㤹◺", 1), new object[0]));
			}
			return PdfFont.FromNative(nativeFont);
		}
		
		private class FontEnumerator : IEnumerator
		{
			private PdfFontsCollection collection;
			
			private IEnumerator enumerator;
			
			public FontEnumerator(PdfFontsCollection collection)
			{
				this.collection = collection;
				try
				{
					this.enumerator = collection.document.nativeDocument.Resources.GetEnumerator2();
				}
				catch
				{
					throw new DradaVexPdfException(RepeatingCanvasInPdfPageEventParams.DecodeString("施套楹⡻₼㠾㤿", 17));
				}
			}
			
			public bool MoveNext()
			{
				bool result;
				try
				{
					result = this.enumerator.MoveNext();
				}
				catch
				{
					throw new DradaVexPdfException(RepeatingCanvasInPdfPageEventParams.DecodeString("施套楹⡻₼㠾㤿", 17));
				}
				return result;
			}
			
			public void Reset()
			{
				try
				{
					this.enumerator.Reset();
				}
				catch
				{
					throw new DradaVexPdfException(RepeatingCanvasInPdfPageEventParams.DecodeString("施套楹⡻₼㠾㤿", 19));
				}
			}
			
			public object Current
			{
				get
				{
					object result;
					try
					{
						result = PdfFont.FromNative((LanriVia.FontHandle)this.enumerator.Current);
					}
					catch
					{
						throw new DradaVexPdfException(RepeatingCanvasInPdfPageEventParams.DecodeString("施套楹⡻₼㠾㤿", 7));
					}
					return result;
				}
			}
		}
	}
}
