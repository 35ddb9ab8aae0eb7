/*
 * Orders items by ascending rank through IComparable, so a sort puts rank 2 before rank 5. Start
 * and weight play no part in the order.
 */
using System;
using System.Runtime.CompilerServices;

namespace LanriVia
{
	
	internal class RankedItem : IComparable
	{
		private int rank;
		
		private int start;
		
		private int weight;
		
		[SpecialName]
		public int Start()
		{
			return start;
		}
		
		[SpecialName]
		public void Start(int value)
		{
			if (start != value)
				start = value;
		}
		
		
		[SpecialName]
		public int Rank()
		{
			return rank;
		}
		
		[SpecialName]
		public void Rank(int value)
		{
			if (rank != value)
				rank = value;
		}
		
		
		[SpecialName]
		public int Weight()
		{
			return weight;
		}
		
		[SpecialName]
		public void Weight(int value)
		{
			weight = value;
		}
		
		public int CompareTo(object second)
		{
			RankedItem obj = second as RankedItem;
			// The as-cast yields null for a null or non-RankedItem argument, which returns -1.
			if (obj == null)
			{
				return - 1;
			}
			
			// Ranks 3 and 7 give -4, so this item sorts first.
			return Rank() - obj.Rank();
		}
	}
}
