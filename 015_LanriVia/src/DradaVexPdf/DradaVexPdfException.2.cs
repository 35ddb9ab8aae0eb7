namespace DradaVexPdf
{
	using System;

	/// <summary>
	/// The exception that is thrown when there is an DradaVexPdf exception. 
	/// </summary>
	[System.Runtime.InteropServices.ClassInterface(System.Runtime.InteropServices.ClassInterfaceType.AutoDual)]
	public class DradaVexPdfException : Exception
	{
		/// <summary>
		/// Initializes a new instance of the DradaVexPdfException class.
		/// </summary>
		public DradaVexPdfException()
			: base(string.Empty, null)
		{
		}

		
		/// <summary>
		/// Initializes a new instance of the DradaVexPdfException class with a specified error message.
		/// </summary>
		public DradaVexPdfException(string message)
			: base(message, null)
		{
		}

		
		/// <summary>
		/// Initializes a new instance of the DradaVexPdfException class with a specified error message and
		/// a reference to the inner exception that is the cause of this exception.
		/// </summary>
		public DradaVexPdfException(string message, Exception innerException)
			: base(message, innerException)
		{
		}
	}
}
