/*
 * Turns an enumeration value into the localized description of the item with that value, falling
 * back to the value plus "?" when no item exists. Both unexpected cases, no match and several
 * matches, are logged as errors rather than thrown, so callers get a string instead of an
 * exception.
 */
using CoDIA.BasicDataTypes;
using CoDIA.Extension.EDDDataTypes.List;
using CoDIA.Extension.EDDDataTypes.ListItem;
using CoDIA.Infrastructure.Localization;
using CoDIA.Infrastructure.Logging;

namespace CoDIA.Extension.EDDDataTypes.Utilities
{
	#region class EDDEnumeration


	public class EDDEnumeration
	{
		#region members
		
		protected IResourceManager _Store;
		protected IEnumItemsList _List;
		
		#endregion
		#region constructor
		
		public EDDEnumeration(IEnumItemsList list, IResourceManager store)
		{
			_Store = store;
			_List = list;
		}
		
		#endregion
		#region methods
		
		/// <summary>
		/// Asks the list for the valid items with this value and takes the first one's description.
		/// </summary>
		public string Evaluate(uint argument)
		{
			string description;
			IEnumListItem[] items = _List.GetValidItems(argument);
			
			if (items != null && items.Length > 0)
			{
				description = _Store.GetString(items[0].Description);
				
				// Duplicates are reported but not rejected; the first item returned by
				// GetValidItems still decides the text.
				if (items.Length > 1)
				{
					Log.Error(this, "More than 1 enum item found with the value " + argument  
								+ ", first item has the description \"" + description + "\"");
				}
			}
			else
			{
				// Covers both a null and an empty result; for example, 7 with no valid item gives
				// "7?".
				description = argument + "?";
				Log.Error(this, "No valid description found for enum item with the value " + argument);
			}
			
			return description;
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
