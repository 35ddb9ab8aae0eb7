using System;
using System.Drawing;

namespace LanriVia
{
	internal class RepeatingCanvas7 : RepeatingCanvasElement2, ICanvasElement, IBaseProperties
	{
		// fields
		private string url;
		private PdfDictionary actionDictionary;

		// properties

		public string ElementName
		{
			get
			{
				return url;
			}
			set
			{
				if (url != value)
				{
					if (value == null)
					{
						throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 7));
					}
					if (value.Length == 0)
					{
						throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 7));
					}
					url = value;
				}
			}
		}

		public override AnnotationKind Placement()
		{
			return AnnotationKind.Link;
		}

		// methods
		public RepeatingCanvas7(RectangleF rect, CanvasContext document, string url) : base(document, rect)
		{
			if (url == null)
			{
				throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 17));
			}
			if (url.Length == 0)
			{
				throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 17));
			}
			this.url = url;
			CreateActionDictionary();
		}

		public override void Serialize(PdfStreamWriter writer)
		{
			if (writer == null)
			{
				throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 8));
			}
			UpdateActionDictionary();
			base.Serialize(writer);
		}

		private void CreateActionDictionary()
		{
			actionDictionary = new PdfDictionary();
			Add(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 3), actionDictionary);
		}

		private void UpdateActionDictionary()
		{
			PdfString value;
			if (!actionDictionary.ContainsName(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 0)))
			{
				TextValue value2 = new TextValue(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 0));
				actionDictionary.Add(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 0), value2);
			}
			value = new PdfString(ElementName);
			actionDictionary.Add(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 0), value);
		}
	}
}
