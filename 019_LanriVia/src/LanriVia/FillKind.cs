/*
 * Path fill rule; Winding and Alternate are aliases of Nonzero and EvenOdd.
 */
namespace LanriVia
{
    /// <summary>Path fill rule</summary>
    internal enum FillKind
    {
        Nonzero = 0,
        Winding = Nonzero,
        EvenOdd = 1,
        Alternate = EvenOdd
    }
}
