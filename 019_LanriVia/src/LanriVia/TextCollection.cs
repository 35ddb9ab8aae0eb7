using System;
using DradaVexPdf;

namespace LanriVia
{
    internal class TextCollection : ElementList
    {
        public void AddDefaultEntries()
        {
            if (!this.ContainsEntry(RepeatingCanvasInPdfPageEventParams.DecodeString("", 8)))
            {
                this.AddEntry(RepeatingCanvasInPdfPageEventParams.DecodeString("", 8));
            }
        }

        public void AddSecondaryEntries()
        {
            if (!this.ContainsEntry(RepeatingCanvasInPdfPageEventParams.DecodeString("", 4)))
            {
                this.AddEntry(RepeatingCanvasInPdfPageEventParams.DecodeString("", 4));
            }
        }

        public void AddExtraEntries()
        {
            if (!this.ContainsEntry(RepeatingCanvasInPdfPageEventParams.DecodeString("", 17)))
            {
                this.AddEntry(RepeatingCanvasInPdfPageEventParams.DecodeString("", 17));
            }
        }
        #region Constructors
        public TextCollection() : base()
        {
            Initialize();
        }

        internal TextCollection(ElementList source) : base(source)
        {
        }
        #endregion

        #region Private methods

        private void AddEntry(string value)
        {
            if (value == null)
            {
                throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("", 15));
            }

            var _byte = new TextValue(value);
            base.AddElement(_byte);
        }

        private bool ContainsEntry(string value)
        {
            bool retVal;
            int count;
            TextValue item;

            if (value == null)
            {
                throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("", 15));
            }

            retVal = false;
            count = Count;
            for (int i = 0; i < count; i++)
            {
                item = this.GetItem(i) as TextValue;
                if (TextValue.NotSameValue(item, null) && item.Text == value)
                {
                    retVal = true;
                    break;
                }
            }

            return retVal;
        }

        private void Initialize()
        {
            this.AddDefaultEntries();
            this.AddSecondaryEntries();
            this.AddExtraEntries();
        }
        #endregion
    }
}
