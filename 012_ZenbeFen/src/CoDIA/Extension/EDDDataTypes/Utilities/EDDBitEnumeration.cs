/*
 * Turns a bit-mask value into text by naming each set bit with the localized description of the
 * bit-enumeration item that has that value. The item list and resource store come in through the
 * constructor and are read on every call. The typed overloads all widen to uint and share one
 * loop.
 */
using CoDIA.BasicDataTypes;
using CoDIA.Extension.EDDDataTypes.List;
using CoDIA.Extension.EDDDataTypes.ListItem;
using CoDIA.Infrastructure.Localization;

namespace CoDIA.Extension.EDDDataTypes.Utilities
{
	#region enumeration EDDBitEnumeration
	
	public class EDDBitEnumeration
	{
		#region members
		
		protected IResourceManager _Store;
		protected IBitEnumItemsList _List;
		
		#endregion
		#region constructor
		
		public EDDBitEnumeration(IBitEnumItemsList list, IResourceManager store)
		{
			_Store = store;
			_List = list;
		}
		
		#endregion
		#region methods
		
		/// <summary>
		/// Walks a single-bit mask from bit 0 up to bit 31; shifting left past bit 31 makes the
		/// mask zero and ends the loop. Set bits are joined with '|' in ascending order: 5 with an
		/// item only for 1 named A gives "A|4?", and 0 gives an empty string.
		/// </summary>
		public string Evaluate(uint argument)
		{
			string result = "";
			uint mask = 1;
		
		    while (mask != 0)
		    {
		        if ((mask & argument) > 0)
				{
					if (result != string.Empty) result += '|';
					
					// Stays true until an item with exactly this mask is seen, so true afterwards
					// means the bit has no item. When several items share a value, the first one
					// wins.
					bool found = true;
					
					foreach (IBitEnumListItem item in _List)
					{
						if (item.Value == mask)
						{
							result += _Store.GetString(item.Description);
							found = false;
							break;
						}
					}
					
					if (found)
					{
						result += mask + "?";
					}
				}
				
				mask <<= 1;
		    }
		    
		    return result;
		}
		
		public string Evaluate(IU32DataType argument)
		{
			return Evaluate(argument.Value);
		}
		
		public string Evaluate(IU16DataType argument)
		{
			return Evaluate((uint)argument.Value);
		}
		
		public string Evaluate(IU8DataType argument)
		{
			return Evaluate((uint)argument.Value);
		}
		
		/// <summary>
		/// Unsigned 8, 16 and 32-bit values are routed to their overloads; anything else comes back
		/// as its text plus "?", or just "?" for null.
		/// </summary>
		public string Evaluate(CoDIAValue argument)
		{	
			if (argument is IU8DataType) 	return Evaluate(argument as IU8DataType);
			if (argument is IU16DataType) 	return Evaluate(argument as IU16DataType);
			if (argument is IU32DataType) 	return Evaluate(argument as IU32DataType);
			
			return argument + "?";
		}
		
		#endregion
	}
	
	
	#endregion
}
