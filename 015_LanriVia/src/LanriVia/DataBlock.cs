/*
 * Declares a value type of eleven public 32-bit unsigned words and a two-value cache lifetime
 * enumeration.
 */
namespace LanriVia
{
    internal struct DataBlock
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
        public uint Word9;
        public uint Word10;
    }

    /// <summary>
    /// Permanent is the zero value, so a default CacheLifetime reads as Permanent.
    /// </summary>
    internal enum CacheLifetime
    {
        Permanent = 0,
        Limited = 1
    }
}
