/* 
 * Simple implementation of a "value class"
 */

namespace LanriVia
{
	internal sealed class ValueHolder
	{
		/// <summary>
		/// The only constructor always overwrites this, so -1 never shows.
		/// </summary>
		private int value = -1;

		public ValueHolder(int value)
		{
			this.value = value;
		}

		public int GetStoredValue()
		{
			return this.value;
		}
	}
}
