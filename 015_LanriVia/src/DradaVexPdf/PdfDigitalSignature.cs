namespace DradaVexPdf
{
    /// <summary>
    /// The digital signature for document
    /// </summary>
    [System.Runtime.InteropServices.ClassInterfaceAttribute(System.Runtime.InteropServices.ClassInterfaceType.AutoDual)]
    public class PdfDigitalSignature
    {
        // the certificate with private key that will be used for signing the document
        internal PdfCertificate SigningCertificate;

        // the signing reason
        private string m_signingReason;

        // the location where document is signed
        private string m_signingLocation;

        // the contact info of signer
        private string m_signerContactInfo;

        /// <summary>
        /// Creates a digital signature for document
        /// </summary>
        public PdfDigitalSignature()
        {
            // The parameterless constructor leaves the certificate null, so a certificate must be
            // assigned through Certificate before the signature can be used for signing.
            SigningCertificate = null;
        }

        /// <summary>
        /// Crates a digital signature for document using the provided certificate
        /// </summary>
        /// <param name="certificate">The certificate that will be used for document signing</param>
        public PdfDigitalSignature(PdfCertificate certificate)
        {
            // The certificate is stored as given, with no null check, and is the same object later
            // returned by Certificate.
            SigningCertificate = certificate;
        }

        /// <summary>
        /// Gets or sets the certificate with private key that will be used for signing the document
        /// </summary>
        public PdfCertificate Certificate
        {
            get { return SigningCertificate; }
            // Setting this replaces the certificate read internally through SigningCertificate,
            // since both refer to the same field.
            set { SigningCertificate = value; }
        }

        /// <summary>
        /// Gets or sets the reason will be set in the signature properties
        /// </summary>
        public string SigningReason
        {
            get { return m_signingReason; }
            // No default is assigned, so the reason stays null until set; the same holds for the
            // location and contact info.
            set { m_signingReason = value; }
        }

        /// <summary>
        /// Gets or sets the location where the document is signed will be set in the signature properties
        /// </summary>
        public string SigningLocation
        {
            get { return m_signingLocation; }
            set { m_signingLocation = value; }
        }

        /// <summary>
        /// Gets or sets the contact info of the signer will be set in the signature properties
        /// </summary>
        public string SignerContactInfo
        {
            get { return m_signerContactInfo; }
            set { m_signerContactInfo = value; }
        }
    }
}
