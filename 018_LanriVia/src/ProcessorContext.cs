namespace LanriVia
{
    internal class ProcessorContext
    {
        internal Owner element;

        private PdfContext context;

        private ProcessorContext()
        {
        }

        internal static ProcessorContext Create(PdfContext context, Owner element)
        {
            int crypt_number = 11;

            if (element == null)
                throw new DradaVexPdf.DradaVexPdfException(string.Format(DradaVexPdf.PdfDocumentControl.DecryptString("", crypt_number), new object[0]));

            ProcessorContext result = new ProcessorContext();
            result.element = element;
            result.context = context;
            return result;
        }
    }
}
