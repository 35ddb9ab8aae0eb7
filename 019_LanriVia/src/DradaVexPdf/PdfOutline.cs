using System;
using LanriVia;

namespace DradaVexPdf
{
	public class PdfOutline
	{

		internal ElementBlock Impl;

		private PdfDocument document;

		private PdfOutline()
		{
		}

		internal static PdfOutline Create(PdfDocument document, ElementBlock node)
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
					return Impl.get_Label();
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
					Impl.set_Label(value);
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
					byte red = Impl.get_Style().Red;
					byte green = Impl.get_Style().Green;
					byte blue = Impl.get_Style().Blue;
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
					Impl.set_Style(value.Native);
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
					return (PdfOutlineStyle)Impl.get_Metadata();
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
					Impl.set_Metadata((OutlineStyleValue)value);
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
					if (Impl.get_Content() == null)
					{
						return null;
					}
					return PdfDestination.FromNative(document, Impl.get_Content());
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
						Impl.set_Content(null);
					}
					else
					{
						Impl.set_Content(value.Native);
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
					if (Impl.get_Parent() == null)
					{
						return null;
					}
					return Create(document, (ElementBlock)Impl.get_Parent());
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
					if (Impl.Content() == null)
					{
						return null;
					}
					return PdfOutlinesCollection.Create(document, Impl.Content() as PageList);
				}
				catch
				{
					throw new DradaVexPdfException(string.Format(RepeatingCanvasInPdfPageEventParams.DecodeString("", 8), Array.Empty<object>()));
				}
			}
		}
	}
}
