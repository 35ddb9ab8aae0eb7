/*
 * Wraps a single int passed to the constructor and exposes it read-only through Value; the -1
 * field default is always overwritten.
 */
namespace LanriVia
{
	internal class ValueHolder
	{
        public ValueHolder(int value)
        {
            this.value = value;
        }

        public int Value
        {
            get
            {
                return this.value;
            }
        }

        // private members
        private int value = -1;
    }
}
