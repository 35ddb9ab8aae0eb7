using System;
using LanriVia;

namespace DradaVexPdf
{
	public class PdfOutline
	{

		internal OutlineNode Impl;

		private PdfDocument document;

		private PdfOutline()
		{
		}

		internal static PdfOutline Create(PdfDocument document, OutlineNode node)
		{
			if (node == null)
			{
				throw new DradaVexPdfException(string.Format(RepeatingCanvasInPdfPageEventParams.DecodeString("", 9), Array.Empty<object>()));
			}
			return new PdfOutline()
			{
				Impl = node,
				document = document
			};
		}

		public string Title
		{
			get
			{
				try
				{
					return Impl.GetTitle();
				}
				catch
				{
					throw new DradaVexPdfException(string.Format(RepeatingCanvasInPdfPageEventParams.DecodeString("", 14), Array.Empty<object>()));
				}
			}

			set
			{
				try
				{
					Impl.SetTitle(value);
				}
				catch
				{
					throw new DradaVexPdfException(string.Format(RepeatingCanvasInPdfPageEventParams.DecodeString("", 2), Array.Empty<object>()));
				}
			}
		}

		public PdfColor TitleColor
		{
			get
			{
				try
				{
					byte red = Impl.GetTitleColor().Red;
					byte green = Impl.GetTitleColor().Green;
					byte blue = Impl.GetTitleColor().Blue;
					return new PdfColor(red, green, blue);
				}
				catch
				{
					throw new DradaVexPdfException(string.Format(RepeatingCanvasInPdfPageEventParams.DecodeString("", 3), Array.Empty<object>()));
				}
			}

			set
			{
				try
				{
					Impl.SetTitleColor(value.Native);
				}
				catch
				{
					throw new DradaVexPdfException(string.Format(RepeatingCanvasInPdfPageEventParams.DecodeString("", 14), Array.Empty<object>()));
				}
			}
		}

		public PdfOutlineStyle TitleStyle
		{
			get
			{
				try
				{
					return (PdfOutlineStyle)Impl.GetTitleStyle();
				}
				catch
				{
					throw new DradaVexPdfException(string.Format(RepeatingCanvasInPdfPageEventParams.DecodeString("", 2), Array.Empty<object>()));
				}
			}

			set
			{
				try
				{
					Impl.SetTitleStyle((OutlineStyleValue)value);
				}
				catch
				{
					throw new DradaVexPdfException(string.Format(RepeatingCanvasInPdfPageEventParams.DecodeString("", 10), Array.Empty<object>()));
				}
			}
		}

		public PdfDestination Destination
		{
			get
			{
				try
				{
					if (Impl.GetDestination() == null)
					{
						return null;
					}
					return PdfDestination.FromNative(document, Impl.GetDestination());
				}
				catch
				{
					throw new DradaVexPdfException(string.Format(RepeatingCanvasInPdfPageEventParams.DecodeString("", 16), Array.Empty<object>()));
				}
			}

			set
			{
				try
				{
					if (value == null)
					{
						Impl.SetDestination(null);
					}
					else
					{
						Impl.SetDestination(value.Native);
					}
				}
				catch
				{
					throw new DradaVexPdfException(string.Format(RepeatingCanvasInPdfPageEventParams.DecodeString("", 19), Array.Empty<object>()));
				}
			}
		}

		public PdfOutline ParentOutline
		{
			get
			{
				try
				{
					if (Impl.GetParent() == null)
					{
						return null;
					}
					return Create(document, Impl.GetParent());
				}
				catch
				{
					throw new DradaVexPdfException(string.Format(RepeatingCanvasInPdfPageEventParams.DecodeString("", 14), Array.Empty<object>()));
				}
			}
		}

		public PdfOutlinesCollection ChildOutlines
		{
			get
			{
				try
				{
					if (Impl.GetChildOutlines() == null)
					{
						return null;
					}
					return PdfOutlinesCollection.Create(document, Impl.GetChildOutlines());
				}
				catch
				{
					throw new DradaVexPdfException(string.Format(RepeatingCanvasInPdfPageEventParams.DecodeString("", 8), Array.Empty<object>()));
				}
			}
		}
	}
}
