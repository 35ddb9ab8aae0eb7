using DradaVexPdf;

namespace LanriVia
{
	internal class ControlWrapper
	{
		internal IPdfElement wrapped;

		internal ControlWrapper(IPdfElement element)
		{
			this.wrapped = element;
		}

		public void SetSource(ConverterBase source)
		{
			int num = 1;
			try
			{
				this.wrapped.apy().ᜁ(source.converter);
			}
			catch
			{
				throw new DradaVexPdfException(PdfDocumentControl.DecryptString("", num));
			}
		}

		public void SetText(string text)
		{
			int num = 18;
			try
			{
				this.wrapped.ᜈ(text);
			}
			catch
			{
				throw new DradaVexPdfException(PdfDocumentControl.DecryptString("", num));
			}
		}

		public void SetValue(object value)
		{
			int num = 3;
			try
			{
				this.wrapped.aqb(value);
			}
			catch
			{
				throw new DradaVexPdfException(PdfDocumentControl.DecryptString("", num));
			}
		}

		public void SetVisible(bool value)
		{
			int num = 18;
			try
			{
				this.wrapped.ᜂ(value);
			}
			catch
			{
				throw new DradaVexPdfException(PdfDocumentControl.DecryptString("", num));
			}
		}

		public void SetEnabled(bool value)
		{
			int num = 4;
			try
			{
				this.wrapped.ᜄ(value);
			}
			catch
			{
				throw new DradaVexPdfException(PdfDocumentControl.DecryptString("", num));
			}
		}

		public void SetBorder(bool value)
		{
			int num = 4;
			try
			{
				this.wrapped.ᜆ(value);
			}
			catch
			{
				throw new DradaVexPdfException(PdfDocumentControl.DecryptString("", num));
			}
		}

		public ConverterFactory GetStyle()
		{
			return ConverterFactory.Create(this.wrapped.ᜉ());
		}

		public void SetLocked(bool value)
		{
			int num = 18;
			try
			{
				this.wrapped.ᜑ(value);
			}
			catch
			{
				throw new DradaVexPdfException(PdfDocumentControl.DecryptString("", num));
			}
		}
	}
}
