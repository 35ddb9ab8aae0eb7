using System;
using System.Drawing;

namespace LanriVia
{
    internal class FontHandle2 : IDisposable
    {
        private System.Drawing.Font font;

        private cy config;

        private FontDescriptor fontDescriptor;

        public System.Drawing.Font FetchFont()
        {
            return this.font;
        }

        public float ComputeOffset()
        {
            return -(float)(this.config.ItalicAngle / 10.0f);
        }

        public FontDescriptor FetchSource()
        {
            return this.fontDescriptor;
        }

        public FontHandle2(System.Drawing.Font htmlFont, cy config)
		{
			if(htmlFont == null)
			{
                throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 7));
			}

			this.font = htmlFont;
            this.config = config;
		}

        public FontHandle2(FontDescriptor pdfFont, cy config)
        {
            this.fontDescriptor = pdfFont;
            this.font = null;
            this.config = config;
        }

        public bool IsFontMissing() 
        {
            return this.font == null;
        }

        public void Dispose()
        {
            if (this.font != null)
            {
                this.font.Dispose();
                this.font = null;
            }
        }
    }
}
