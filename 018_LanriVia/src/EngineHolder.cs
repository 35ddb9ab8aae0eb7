namespace LanriVia
{

	internal class EngineHolder
	{
		private Engine engine;

		internal EngineHolder(PdfContext context)
		{
			int messageId = 13;
			try
			{
				this.engine = context.Core.CreateEngine();
			}
			catch
			{
				throw new DradaVexPdf.DradaVexPdfException(string.Format(DradaVexPdf.PdfDocumentControl.DecryptString("", messageId)));
			}
		}
	}

}
