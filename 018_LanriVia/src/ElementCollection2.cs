using System.Collections;
using DradaVexPdf;

namespace LanriVia
{
	internal class ElementCollection2 : IEnumerable
	{
		private PdfConverter converter;

		internal ElementCollection2(PdfConverter converter)
		{
			this.converter = converter;
		}

		public IEnumerator GetEnumerator()
		{
			return new Enumerator(this);
		}

		private class Enumerator : IEnumerator
		{
			private ElementCollection2 owner;

			private IEnumerator inner;

			public object Current
			{
				get
				{
					int num = 18;
					try
					{
						return new ControlWrapper((IPdfElement)this.inner.Current);
					}
					catch
					{
						throw new DradaVexPdfException(PdfDocumentControl.DecryptString("", num));
					}
				}
			}

			public Enumerator(ElementCollection2 owner)
			{
				int num = 13;
				this.owner = owner;
				try
				{
					this.inner = owner.converter.engine.ᣊ().ᢳ();
				}
				catch
				{
					throw new DradaVexPdfException(PdfDocumentControl.DecryptString("", num));
				}
			}

			public bool MoveNext()
			{
				int num = 0;
				try
				{
					return this.inner.MoveNext();
				}
				catch
				{
					throw new DradaVexPdfException(PdfDocumentControl.DecryptString("", num));
				}
			}

			public void Reset()
			{
				int num = 0;
				try
				{
					this.inner.Reset();
				}
				catch
				{
					throw new DradaVexPdfException(PdfDocumentControl.DecryptString("", num));
				}
			}
		}
	}
}
