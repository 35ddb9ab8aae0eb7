namespace LanriVia
{
    /// <summary>Node types of an EMF+ region object; the combining nodes are CombineMode values</summary>
    internal enum RegionKind
    {
        Rectangle = 0x10000000,
        Path = 0x10000001,
        Empty = 0x10000002,
        Infinite = 0x10000003
    }
}
