/*
 * Holds a pair of ColorValue values set once at construction and returns the primary one through
 * GetPrimary.
 */
using System.Runtime.CompilerServices;

namespace LanriVia
{
    internal sealed class SegmentPair
    {
        /// <summary>
        /// Both arguments are stored as given, with no null check.
        /// </summary>
        public SegmentPair(ColorValue primary, ColorValue secondary)
        {
            this.primary = primary;
            this.secondary = secondary;
        }

        public ColorValue GetPrimary() {
            return this.primary;
        }


        private ColorValue primary;

        private ColorValue secondary;
    }

}
