/*
 * Declares a value type of twelve public 32-bit unsigned words and three byte fields, plus a
 * three-member block kind enumeration.
 */
namespace LanriVia
{
    internal struct StateBlock
    {
        public uint Word0;
        public uint Word1;
        public uint Word2;
        public uint Word3;
        public uint Word4;
        public uint Word5;
        public uint Word6;
        public uint Word7;
        public uint Word8;
        public byte Tag;
        public uint Word9;
        public uint Word10;
        public uint Word11;
        public byte Flag;
        public byte Mode;
    }

    /// <summary>
    /// Alpha is zero, so a default BlockKind is Alpha.
    /// </summary>
    internal enum BlockKind
    {
        Alpha = 0,
        Beta = 1,
        Gamma = 2
    }
}
