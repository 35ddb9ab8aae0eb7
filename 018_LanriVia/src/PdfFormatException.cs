/*
 * An internal exception type that passes a message and an optional inner exception to Exception.
 */
using System;

namespace LanriVia
{
    internal class PdfFormatException : Exception
    {
        /// <summary>
        /// Delegates to the two-argument constructor with a null inner exception.
        /// </summary>
        public PdfFormatException(string msg) 
            : this(msg, null) { }

        public PdfFormatException(string msg, Exception innerException)
            : base(msg, innerException) { }
    }       
}
