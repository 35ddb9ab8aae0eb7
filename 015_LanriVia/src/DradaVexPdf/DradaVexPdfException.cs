using System;

namespace DradaVexPdf
{
    /// <summary>
    /// DradaVexPdf exceptions
    /// </summary>
    [System.Runtime.InteropServices.ClassInterface(System.Runtime.InteropServices.ClassInterfaceType.AutoDual)]
    public class DradaVexPdfException : Exception
    {
        #region Constructors
        /// <summary>
        /// No message constructor
        /// </summary>
        public DradaVexPdfException()
            : this(string.Empty)
		{
		}

        /// <summary>
        /// Message constructor
        /// </summary>
        /// <param name="message">custom message string</param>
		public DradaVexPdfException(string message)
            : this(message, (Exception)null)
		{
		}

        /// <summary>
        /// Message constructor with an inner exception
        /// </summary>
        /// <param name="message">custom message string</param>
        /// <param name="innerException">inner exception</param>
		public DradaVexPdfException(string message, Exception innerException)
            : base(message, innerException)
		{
		}
 
        #endregion
    }
}
