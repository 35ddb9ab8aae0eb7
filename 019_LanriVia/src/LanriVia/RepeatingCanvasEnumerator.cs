using System.Collections;

namespace LanriVia
{
    internal class RepeatingCanvasEnumerator : CollectionEnumerator, ITypedEnumerator, IEnumerator
    {
        public FormFieldImpl TypedCurrent()
        {
            return (FormFieldImpl)((IEnumerator)this).Current;
        }

        public RepeatingCanvasEnumerator(NamedElementCollection collection)
            : base(collection)
        {
        }
    }
}
