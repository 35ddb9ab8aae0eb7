using System;
using System.Collections;
using DradaVexPdf;

namespace LanriVia
{
    internal class CollectionEnumerator : IEnumerator
    {
        private RepeatingCanvasCollection collection;

        private object current;

        private int position;

        protected RepeatingCanvasCollection GetCollection()
        {
            return collection;
        }

        object IEnumerator.Current => current;

        public bool MoveNext()
        {
            bool flag = position + 1 < GetCollection().Count;
            if (flag)
            {
                position++;
                UpdateCurrent();
            }
            return flag;
        }

        public void Reset()
        {
            position = -1;
            UpdateCurrent();
        }

        public IPdfElement CurrentCanvas()
        {
            return (IPdfElement)current;
        }

        public CollectionEnumerator(RepeatingCanvasCollection collection)
        {
            if (collection == null)
            {
                throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("", 9));
            }
            this.collection = collection;
            Reset();
        }

        private void UpdateCurrent()
        {
            current = ((position < 0 || position >= GetCollection().Count) ? null : GetCollection().GetItem(position));
        }
    }
}
