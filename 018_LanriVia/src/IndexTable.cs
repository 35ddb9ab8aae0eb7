/*
 * Holds one int array reference, and the setter stores the caller's array itself, not a copy.
 */
using System.Runtime.CompilerServices;

namespace LanriVia
{
	internal class IndexTable
	{
		private int[] indices;
		
		[SpecialName]
		public int[] Indices()
		{
			return indices;
		}
		
		[SpecialName]
		public void Indices(int[] value)
		{
			if (indices != value)
				indices = value;
		}
	}
}
