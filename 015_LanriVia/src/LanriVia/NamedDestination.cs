using System;
using System.Runtime.CompilerServices;

namespace LanriVia
{
	internal class NamedDestination : PageEventBase
	{
		[SpecialName]
		public void SetName(string A_0)
		{
			PdfString current = jr(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.b("3jPQqgtcWLTF8T~6PApxSaQ==", 7)) as PdfString;
			string currentText = current != null ? current.Text() : null;
			if (currentText != A_0)
			{
				WriteName(A_0);
			}
		}

		public NamedDestination()
		{
		}

		public NamedDestination(string A_0)
		{
			if (A_0 == null)
			{
				throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.b("姪爬ᡢ㍤嵦㍨㍪嵬ᡮ媰啲爴啶堸㉺", 3));
			}
			SetName(A_0);
		}

		private void WriteName(string A_0)
		{
			if (A_0 == null)
			{
				throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.b("垑䐳얩ᳫ缭圯쯱㏳ȵ薷䘹탻", 10));
			}
			PdfString name = new PdfString(A_0);
			Add(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.b("崱ㅴ", 10), (IElement)name);
		}
	}
}
