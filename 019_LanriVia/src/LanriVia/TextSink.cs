namespace LanriVia
{
    [System.Serializable]
    internal class TextSink : IPdfElement

    {
        public ColorMode Owner
        {
            get
            {
                return this.owner;
            }
            set
            {
                this.owner = value;
            }
        }

        public ColorSpaceKind Reference
        {
            get
            {
                return this.reference;
            }
            set
            {
                this.reference = value;
            }
        }

        public bool IsEnabled
        {
            get
            {
                return this.isEnabled;
            }
            set
            {
                this.isEnabled = value;
            }
        }

        private ColorMode owner;
        private ColorSpaceKind reference;
        private bool isEnabled = true;

        public TextSink()

        {
        }

        public void WriteTo(PdfStreamWriter writer)
        {
            if (writer == null)
                throw new System.Exception("[{0}] Level can not be null");
            writer.WriteString("  [{0}] {1},{2},{3},{4}");
            writer.WriteString("  [{0}] -------------");
        }
    }
}
