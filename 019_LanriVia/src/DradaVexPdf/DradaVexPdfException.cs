using System;

namespace DradaVexPdf
{
    /// <summary>
    /// The defined exception type of the DradaVexPdf component
    /// </summary>
    public class DradaVexPdfException : Exception
    {
        /// <summary>
        /// The parameterless form passes an empty message rather than null, and no inner exception.
        /// </summary>
        public DradaVexPdfException()
            : this(string.Empty, null)
        { }

        public DradaVexPdfException(string message)
            : this(message, null)
        { }

        public DradaVexPdfException(string message, Exception innerException)
            : base(message, innerException)
        { }
    }
}
