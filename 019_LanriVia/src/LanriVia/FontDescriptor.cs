using System.Drawing;

namespace LanriVia
{
    internal class FontDescriptor
    {
        private EmbeddedFile file;

        private float size = 10f;

        private FontStyle style;

        public EmbeddedFile File
        {
            get
            {
                return this.file;
            }
        }

        public float Size
        {
            get
            {
                return this.size;
            }
        }

        public FontStyle Style
        {
            get
            {
                return this.style;
            }
        }

        public FontDescriptor(EmbeddedFile file, float size, FontStyle style)
        {
            this.file = file;
            this.size = size;
            this.style = style;
        }
    }
}
