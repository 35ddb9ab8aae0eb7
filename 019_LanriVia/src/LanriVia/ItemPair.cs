using DradaVexPdf;

namespace LanriVia
{
    /// <summary>
    /// This object is used internally by the library.
    /// </summary>
    internal sealed class ItemPair
    {
        #region Private members

        private PdfColor2 _first;
        private PdfColor2 _second;

        #endregion
		
		#region Properties		
		
		public PdfColor2 First
        {
			get 
            {
                return _first; 
            } 			
		}

		public PdfColor2 Second
        {
			get 
            {
                return _second; 
            } 			
		}
		#endregion Properties	
		
		#region Constructors and destructor		
		
		/// <summary> 	
		/// Creates a new ItemPair instance
		/// </summary> 		
		public ItemPair(PdfColor2 first, PdfColor2 second)
		{
			this._first = first;
			_second = second;
		}	
		
		#endregion
    }
}
