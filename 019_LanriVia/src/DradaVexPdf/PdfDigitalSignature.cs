namespace DradaVexPdf
{
    /// <summary>
    /// The PdfDigitalSignature class represents the properties of the signature that must be added to the PDF document
    /// </summary>
    public class PdfDigitalSignature
    {
        internal PdfCertificate CertificateRef;
        private string _reason;
        private string _location;
        private string _contactInfo;

        #region Constructors 
        /// <summary>
        /// Creates an uninitialized PdfDigitalSignature object. This is the default constructor.
        /// Default certificate is null.
        /// </summary>
        public PdfDigitalSignature()
        {
            CertificateRef = null;
        }

        /// <summary>
        /// Creates an initialized PdfDigitalSignature object with the given certificate. 
        /// </summary>
        /// <param name="certificate">The digital signer certificate</param>
        public PdfDigitalSignature(PdfCertificate certificate)
        {
            CertificateRef = certificate;
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// Gets or sets the Certificate used for signed the PDF document
        /// </summary>
        public PdfCertificate Certificate
        {
            get
            {
                return CertificateRef;
            }

            set
            {
                CertificateRef = value;
            }
        }

        /// <summary>
        /// Gets or sets the Signing Reason.
        /// </summary>
        public string SigningReason
        {
            get
            {
                return _reason;
            }

            set
            {
                _reason = value;
            }
        }

        /// <summary>
        /// Gets or sets the Signing Location
        /// </summary>
        public string SigningLocation
        {
            get
            {
                return _location;
            }

            set
            {
                _location = value;
            }
        }

        /// <summary>
        /// Gets or sets the Signer Contact Info
        /// </summary>
        public string SignerContactInfo
        {
            get
            {
                return _contactInfo;
            }

            set
            {
                _contactInfo = value;
            }
        }

        #endregion

    }
}
