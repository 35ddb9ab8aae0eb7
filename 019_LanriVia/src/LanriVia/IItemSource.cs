using System.Collections;

namespace LanriVia
{
    /// <summary>
    /// A collection of the document's elements that can be enumerated
    /// </summary>
    internal interface IItemSource
    {
        IEnumerator GetEnumerator();
    }
}
