namespace DradaVexPdf
{
    using System.Runtime.InteropServices;

    /// <summary>
    /// PdfSecurity class that specifies the security settings for an output PDF document.
    /// </summary>
    /// <remarks>Use the security settings for limiting access to the output PDF document.<br>If you want to protect
    /// your resulted PDF document, select the encryption level and encryption mode, and specify a password
    /// for allowing open and a password for changing the permissions settings.</br>
    /// <br>There are two passwords used when using encryption:</br><br>- the open password prevents opening the
    /// document without providing it. This password doesn't restrict user how the PDF document is used once
    /// it's opened.</br><br>- the permissions password also known as owner password allows changing the PDF
    /// permissions settings opening such a locked document. You can leave the permissions password empty to
    /// allow modifying the permissions settings for everybody.</br><br>Once a PDF is encrypted an open password
    /// (if provided) is required to open the document.</br><br>The output PDF permissions can be restricted
    /// even if no encryption passwords are used. Set the specific permissions you want to restrict.</br>
    /// </remarks>
    [ClassInterface(ClassInterfaceType.AutoDual)]
    public class PdfSecurity
    {
        private bool allowPrinting = true;

        private bool allowHighResolutionPrinting = true;

        private bool allowAssembling = true;

        private bool allowCopyContent = true;

        private bool allowCopyAccessibilityContent = true;

        private bool allowEditAnnotations = true;

        private bool allowEditContent = true;

        private bool allowFormFilling = true;

        private PdfEncryptionLevel encryptionLevel = PdfEncryptionLevel.High;

        private PdfEncryptionMode encryptionMode = PdfEncryptionMode.RC4;

        private string permissionsPassword = string.Empty;

        private string openPassword = string.Empty;

        internal bool RequiresOpenPassword()
        {
            if (!this.allowAssembling || !this.allowCopyContent || !this.allowCopyAccessibilityContent ||
                !this.allowEditAnnotations || !this.allowEditContent || !this.allowFormFilling ||
                !this.allowPrinting || !this.allowHighResolutionPrinting)
            {
                return true;
            }
            if (this.permissionsPassword == null || this.permissionsPassword.Length > 0)
            {
                return true;
            }
            if (this.openPassword == null)
            {
                return true;
            }
            return (this.openPassword.Length > 0);
        }

        /// <summary>
        /// Get or set the encryption level. Used for setting the encryption level when encrypting PDF documents.
        /// The encryption level is ignored when no encryption password is set.
        /// </summary>
        /// <value>The encryption level. The value is one of the PdfEncryptionLevel constants.</value>
        /// <remarks>Set the encryption level when encrypting PDF documents.<br>Encryption level is ignored when
        /// no passwords are set. Setting high encryption level, hinders users with older PDF viewers to view the
        /// PDF document.</br></remarks>
        /// <seealso cref="DradaVexPdf.PdfSecurity.EncryptionMode"/>
        public PdfEncryptionLevel EncryptionLevel
        {
            get
            {
                return this.encryptionLevel;
            }
            set
            {
                this.encryptionLevel = value;
            }
        }

        /// <summary>
        /// Get or set the encryption mode. Used for setting the encryption mode when encrypting PDF documents.
        /// The encryption mode is ignored when no encryption password is set.
        /// </summary>
        /// <value>The encryption mode. The value is one of the PdfEncryptionMode constants.</value>
        /// <remarks>Set the encryption mode when encrypting PDF documents.<br>Encryption mode is ignored when
        /// no passwords are set. Setting 128 bits encryption mode, hinders users with older PDF viewers to view
        /// the PDF document.</br></remarks>
        /// <seealso cref="DradaVexPdf.PdfSecurity.EncryptionLevel"/>
        public PdfEncryptionMode EncryptionMode
        {
            get
            {
                return this.encryptionMode;
            }
            set
            {
                this.encryptionMode = value;
            }
        }

        /// <summary>
        /// Get or set the permissions password used for encryption.
        /// </summary>
        /// <value>The permissions password. If the value is an empty string or null then the permissions owner
        /// password is empty.</value>
        /// <remarks>Set a password for changing the output PDF permissions.<br>PDF permissions can be changed
        /// after opening a PDF document if the PDF permissions password is correct. If the permissions password
        /// is empty, all users can change the permissions settings.</br><br>When set, the document will be encrypted.
        /// If both passwords are empty, the document will not be encrypted.</br><br>This value is
        /// ignored when no encryption passwords are set.</br></remarks>
        public string PermissionsPassword
        {
            get
            {
                return this.permissionsPassword;
            }
            set
            {
                this.permissionsPassword = value;
            }
        }

        /// <summary>
        /// Get or set the open password used for encryption. If the value is set, then the output PDF document will be encrypted.
        /// </summary>
        /// <value>The open password. Set to null or empty string if you don't want to restrict opening the PDF document.</value>
        /// <remarks>Set a password to restrict opening the output PDF document.<br>A user will be prompted to
        /// enter the password when opening the PDF document. Leave the open password empty to allow opening the
        /// PDF document without a password.</br><br>When set, the document will be encrypted. If both passwords
        /// are empty, the document will not be encrypted.</br><br>This value is ignored when no encryption passwords
        /// are set.</br></remarks>
        public string OpenPassword
        {
            get
            {
                return this.openPassword;
            }
            set
            {
                this.openPassword = value;
            }
        }

        /// <summary>
        /// Get or set wether printing is allowed on the output PDF document.
        /// </summary>
        /// <value>True for allowing printing, false otherwise.</value>
        /// <remarks>Allow or restrict printing of output PDF document.<br>Setting the original value of the
        /// property will allow or restrict access.</br><br>This settings are
        /// ignored on the PDF documents where an encryption password is set.</br></remarks>
        public bool AllowPrinting
        {
            get
            {
                return this.allowPrinting;
            }
            set
            {
                this.allowPrinting = value;
            }
        }

        /// <summary>
        /// Get or set wether assembling is allowed on the output PDF document.
        /// </summary>
        /// <value>True for allowing assembling, false otherwise.</value>
        /// <remarks>Allow or restrict assembling of output PDF document.<br>Setting the original value of
        /// the property will allow or restrict access.</br><br>This settings are
        /// ignored on the PDF documents where an encryption password is set.</br></remarks>
        public bool AllowAssembling
        {
            get
            {
                return this.allowAssembling;
            }
            set
            {
                this.allowAssembling = value;
            }
        }

        /// <summary>
        /// Get or set wether content copying is allowed on the output PDF document.
        /// </summary>
        /// <value>True for allowing content copying, false otherwise.</value>
        /// <remarks>Allow or restrict content copying of output PDF document.<br>Setting the original value
        /// of the property will allow or restrict access.</br><br>This settings are
        /// ignored on the PDF documents where an encryption password is set.</br></remarks>
        public bool AllowCopyContent
        {
            get
            {
                return this.allowCopyContent;
            }
            set
            {
                this.allowCopyContent = value;
            }
        }

        /// <summary>
        /// Get or set wether editing annotations is allowed on the output PDF document.
        /// </summary>
        /// <value>True for allowing editing annotations, false otherwise.</value>
        /// <remarks>Allow or restrict editing annotations of output PDF document.<br>Setting the original
        /// value of the property will allow or restrict access.</br><br>This settings are
        /// ignored on the PDF documents where an encryption password is set.</br></remarks>
        public bool AllowEditAnnotations
        {
            get
            {
                return this.allowEditAnnotations;
            }
            set
            {
                this.allowEditAnnotations = value;
            }
        }

        /// <summary>
        /// Get or set wether editing content is allowed on the output PDF document.
        /// </summary>
        /// <value>True for allowing editing content, false otherwise.</value>
        /// <remarks>Allow or restrict editing content of output PDF document.<br>Setting the original value
        /// of the property will allow or restrict access.</br><br>This settings are
        /// ignored on the PDF documents where an encryption password is set.</br></remarks>
        public bool AllowEditContent
        {
            get
            {
                return this.allowEditContent;
            }
            set
            {
                this.allowEditContent = value;
            }
        }

        /// <summary>
        /// Get or set wether filling in form fields is allowed on the output PDF document.
        /// </summary>
        /// <value>True for allowing filling in form fields, false otherwise.</value>
        /// <remarks>Allow or restrict filling form fields of output PDF document.<br>Setting the original
        /// value of the property will allow or restrict access.</br><br>This settings are
        /// ignored on the PDF documents where an encryption password is set.</br></remarks>
        public bool AllowFormFilling
        {
            get
            {
                return this.allowFormFilling;
            }
            set
            {
                this.allowFormFilling = value;
            }
        }

        /// <summary>
        /// Get or set wether printing in high resolution is allowed on the output PDF document.
        /// </summary>
        /// <value>True for allowing high resolution printing, false otherwise.</value>
        /// <remarks>Allow or restrict high resolution printing of output PDF document.<br>Setting the original
        /// value of the property will allow or restrict access.</br><br>This settings are
        /// ignored on the PDF documents where an encryption password is set.</br></remarks>
        public bool AllowHighResolutionPrinting
        {
            get
            {
                return this.allowHighResolutionPrinting;
            }
            set
            {
                this.allowHighResolutionPrinting = value;
            }
        }

        /// <summary>
        /// Get or set wether copying accessibility content is allowed on the output PDF document
        /// </summary>
        /// <value>True for allowing copying accessibility content, false otherwise.</value>
        /// <remarks>Allow or restrict copying accessibility content on the output PDF document. Copying the
        /// accessibility content allows enhancing the access for vision impaired persons. Setting the original
        /// value of the property will allow or restrict access.<br>This settings are ignored
        /// on the PDF documents where an encryption password is set.</br></remarks>
        public bool AllowCopyAccessibilityContent
        {
            get
            {
                return this.allowCopyAccessibilityContent;
            }
            set
            {
                this.allowCopyAccessibilityContent = value;
            }
        }
    }
}
