/*
 * Wraps the response parameters of a read sequence as an array and exposes the value inside each
 * read response. Indexing and enumeration unpack entries the same way, and each enumerator created
 * here walks the same shared array.
 */
using System.Collections;
using CoDIA.Infrastructure.AsynchronousExecution;
using CoDIA.Services.Application.DataAccess;
using CoDIA.Services.Application.DataAccess.DataAccessServices;

namespace CoDIA.Services.Application.DataAccess.DataAccessService.Utilities
{
	#region class ReadDataObjectsArray
    
    
    public class ReadDataObjectsArray : IEnumerable
    {
    	#region fields
    	
        private object[] Content;
        
        #endregion
        #region constructor
        
        public ReadDataObjectsArray(object[] argument)
        {
            Content = argument;
        }

        public ReadDataObjectsArray(SequenceContext context)
        {
            this.Content = context.ExecutionResult.Result.ResponseParameters;
        }
        
        #endregion
        #region indexers
        
        public BasicDataTypes.CoDIAValue this[uint index]
        {
        	get
        	{
        		// Entries that are not read responses yield null instead of throwing, but an index
        		// past the end still throws IndexOutOfRangeException from the array.
        		return (Content[index] is ReadResponseData) 
        			   ? ((DataContainer)(Content[index] as ReadResponseData)).Value 
        			   : null;
        	}
        }
        
        #endregion
        #region methods
        
        public IEnumerator GetEnumerator()
		{
			return new ReadDataObjectsEnumerator(Content);
		}
		
		/// <summary>
		/// Returns the typed enumerator, which adds Next and Flags over the same entries;
		/// GetEnumerator hands out the same kind of enumerator behind IEnumerator.
		/// </summary>
		public ReadDataObjectsEnumerator GetElements()
		{
			return new ReadDataObjectsEnumerator(Content);
		}
		
		#endregion
    }


	#endregion
}
