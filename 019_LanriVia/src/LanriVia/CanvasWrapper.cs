using System;

namespace LanriVia
{
    [Serializable]
    internal class CanvasWrapper : RepeatingCanvasCollection
    {

        public CanvasWrapper(ElementWalker event_params)
        {
            if (event_params == null)
                throw new Exception("event_params Argument Null Exception");

            this.event_params = event_params;
        }

        private ElementWalker event_params;

        internal ElementWalker GetHost()
        {
            return event_params;
        }

        protected RepeatingCanvasCollection GetWrapped()
        {
            return GetHost().Renderer();
        }

        public override void Add2(IPdfElement value)
        {
            base.Add2(value);
            GetWrapped().Add2(value);
        }

        public override void Insert(int index, IPdfElement value)
        {
            if (value == null)
                throw new Exception("value Argument Null Exception");

            base.Insert(index, value);
            GetWrapped().Add2(value);
        }

        public override bool Remove(IPdfElement value)
        {
            if (value == null)
                throw new Exception("value Argument Null Exception");

            bool result = base.Remove(value);
            GetWrapped().Remove(value);
            return result;
        }

        public override void Clear()
        {
            IPdfElement element;
            for (int i = 0, count = Count; i < count; i++)
            {
                if ((element = GetItem(i)) != null)
                {
                    GetWrapped().Remove(element);
                }
            }
            base.Clear();
        }
    }
}
