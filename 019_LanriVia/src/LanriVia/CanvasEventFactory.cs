namespace LanriVia
{
    internal class CanvasEventFactory
    {
        public static string[] Labels;

        static CanvasEventFactory()
        {
            CanvasEventFactory.Labels = new string[]
            {
                DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 18),
                DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 18),
                DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 18),
                DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 18)
            };
        }

        public static EntryReader Create(string source)
        {
            return (new EntryReader(source, DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 17), CanvasEventFactory.Labels, DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 17), DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 17)));
        }

    }
}
