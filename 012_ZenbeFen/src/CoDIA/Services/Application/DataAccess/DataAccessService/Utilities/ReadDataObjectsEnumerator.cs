/*
 * Enumerates read-response entries and yields the value and flags each one holds, converting the
 * entry to a DataContainer on every access. Position is delegated to the array's own enumerator,
 * so MoveNext or Next must be called before Current or Flags are read; otherwise that enumerator
 * throws.
 */
using System;
using System.Collections;
using CoDIA.BasicDataTypes;
using CoDIA.Services.Application.DataAccess;
using CoDIA.Services.Application.DataAccess.DataAccessServices;

namespace CoDIA.Services.Application.DataAccess.DataAccessService.Utilities
{
	#region class ReadDataObjectsEnumerator
	
	
	public class ReadDataObjectsEnumerator : IEnumerator
	{
		#region fields
		
		private IEnumerator Content;

		#endregion
		#region constructor

		public ReadDataObjectsEnumerator(object[] content)
		{
			Content = content.GetEnumerator();
		}
		
		#endregion
		#region methods
		
		/// <summary>
		/// Returns null at the end of the sequence. It also returns null for an entry that is not a
		/// read response or whose value is not a CoDIAValue, so null alone does not mean the
		/// sequence has ended.
		/// </summary>
		public CoDIAValue Next()
		{			
			if (!MoveNext()) return null;			
			return Current as CoDIAValue;
		}
		
		public bool MoveNext()
		{
			return Content.MoveNext();
		}

		public void Reset()
		{
			Content.Reset();
		}
		
		#endregion
		#region properties
		
		public object Current
		{
			get
			{
                // Entries of any other type give null; Flags reads the same current entry in the
                // same way.
                ReadResponseData data = (Content == null) ? null : Content.Current as ReadResponseData;
                return (data != null) ? ((DataContainer)data).Value : null;
			}
		}
		
		public IBasicDataObjectFlagsValue Flags
		{
			get
			{
                ReadResponseData data = (Content == null) ? null : Content.Current as ReadResponseData;
                return (data != null) ? ((DataContainer)data).Flags : null;
			}
		}
		
		#endregion
	}
	

	#endregion
}
