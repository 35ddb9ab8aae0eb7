using System;
using DradaVexPdf;

namespace LanriVia
{
    /// <summary>
    /// This object is used internally by the library.
    /// </summary>
    internal class PageLabel2 : PdfDictionary
    {
        #region Private members

        private string _documentId;
        private string _externalFileName;
        private int _proGUID;

		#endregion
		
		
		
		#region Properties		
		
        
        public string DocumentId
        {
            get
            {
                return _documentId;
            }
            set
            {
                if (_documentId != value)
                    _documentId = value;
            }
        }

        public string ExternalFileName
        {
            get
            {
                return _externalFileName;
            }
            set
            {
                if (_externalFileName != value)
                    _externalFileName = value;
            }
        }

        public int ProGuid
        {
            get
            {
                return _proGUID;
            }
            set
            {
                if (_proGUID != value)
                    _proGUID = value;
            }
        }		
			
		#endregion Properties
				
		
		
		#region Constructors and destructor
		/// <summary> 	
		/// Creates an object instance
		/// </summary> 		
		public PageLabel2()
		{
		}
		
	    /// <summary> 	
		/// Creates an object instance using the specified parameters
		/// </summary> 	
		/// <param name="documentID">The document ID of the document this event is triggered for</param> 						
		/// <param name="externalFileName">The name of the file if the conversion is made to a disk file</param> 
		/// <param name="proGUID">The project identifier</param> 				
		public PageLabel2(string documentID, string externalFileName, int proGUID)
		{
            if (documentID == null)
                throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("", 13));

            if (externalFileName == null)
                throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("", 13));

			_documentId = documentID;
			_externalFileName = externalFileName;
			_proGUID = proGUID;
		}		
		
		#endregion

		
		#region Internal functions	
		
		/// <summary> 	
		/// Writes this object into a PDF stream
		/// </summary> 
        ///<param name="w"> The PDF stream writer</param> 				
		public override void Serialize(PdfStreamWriter w)
		{
			if (w == null)		
                throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("", 15));		   
					
            // Encode common attributes.
            WriteDocumentId(this.DocumentId);
            WriteExternalFileName(this.ExternalFileName);
            WriteProGuid(this.ProGuid);

            base.Serialize(w);
		}
		
        /// <summary> 	
		/// Writes an string to an interchange stream
		/// </summary> 		
		/// <param name="value">The string to write</param> 						
		private void WriteDocumentId(string value)
		{
            if (value == null)
                throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("", 16));

            PdfString stringValue = new PdfString(value);
            SetElementByName(RepeatingCanvasInPdfPageEventParams.DecodeString("", 16), stringValue);
		}

        /// <summary> 	
		/// Writes an string to an interchange stream
		/// </summary> 		
		/// <param name="value">The string to write</param>						
		private void WriteExternalFileName(string value)
		{
			if(value == null)
                throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("", 6));
   		
			PdfString stringValue = new PdfString(value);
            SetElementByName(RepeatingCanvasInPdfPageEventParams.DecodeString("", 6), stringValue);
		}

        /// <summary> 	
		/// Writes an integer to an interchange stream
		/// </summary> 		
		/// <param name="value">The integer to write</param>						
		private void WriteProGuid(int value)
		{
            LongItem integer = new LongItem(value);
            SetElementByName(RepeatingCanvasInPdfPageEventParams.DecodeString("", 4), integer);
		}
			
		#endregion Internal functions	
    }
}
