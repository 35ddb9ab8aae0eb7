using System;

namespace DradaVexPdf
{
    /// <summary>
    /// Defines the information about a certificate, a certificate contains a public encryption key and its corresponding private key
    /// </summary>
    [System.Runtime.InteropServices.ClassInterface(System.Runtime.InteropServices.ClassInterfaceType.AutoDual)]
    public class PdfCertificate
    {
        #region private methods

        internal LanriVia.CertificateEntry Handle;

        /// <summary>
        /// Builds a certificate object wrapping an internal certificate entry
        /// </summary>
        /// <param name="handle">The internal certificate entry</param>
        /// <returns>The certificate object</returns>
        static internal PdfCertificate FromHandle(LanriVia.CertificateEntry handle)
        {
            int errorId = 0;
            if (handle == null)
                throw new DradaVexPdfException(RepeatingCanvasInPdfPageEventParams.DecodeString("ᕤᜀᜁᜀ", errorId));

            return new PdfCertificate { Handle = handle };
        }
		
        #endregion private methods

        /// <summary>
        /// Constructs a new certificate instance
        /// </summary>
        private PdfCertificate()
        { }

        //public properties

        /// <summary>
        ///  Gets the certificate format version
        /// </summary>
        public int Version
        {
            get { return Handle.kc(); }
        }

        /// <summary>
        /// Gets the certificate serial number
        /// </summary>
        public byte[] SerialNumber
        {
            get { return Handle.kd(); }
        }

        /// <summary>
        /// Gets the certificate issuer full name
        /// </summary>
        public string Issuer
        {
            get { return Handle.ke(); }
        }

        /// <summary>
        /// Gets the certificate subject full name
        /// </summary>
        public string Subject
        {
            get { return Handle.kf(); }
        }

        /// <summary>
        /// Gets the certificate valid from date
        /// </summary>
        public DateTime ValidFrom
        {
            get { return Handle.kh(); }
        }

        /// <summary>
        /// Gets the certificate valid to date
        /// </summary>
        public DateTime ValidTo
        {
            get { return Handle.kg(); }
        }
    }
}
