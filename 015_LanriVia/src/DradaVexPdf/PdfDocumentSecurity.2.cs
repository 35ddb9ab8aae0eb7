using System.Runtime.InteropServices;

namespace DradaVexPdf
{
    /// <summary>
    /// Security settings for a PDF document. These settings control the document encryption, document access 
    /// permissions and the type of access allowed: open for reading or only for changing the document permissions. 
    /// A user password (can only open the document for reading and according to document permissions) is also supported.
    /// </summary>
    [ClassInterface(ClassInterfaceType.AutoDual)]
	public class PdfDocumentSecurity
	{
        /// <summary>
        /// Reference to the internal implementation
        /// </summary>
		private LanriVia.SecurityHandler securityHandler;

        /// <summary>
        /// Document permissions initialized
        /// </summary>
		private bool permissionsInitialized = false;

        /// <summary>
        /// Initializes document default permissions to full access if not already initialized
        /// </summary>
		void InitializePermissions()
		{
			if (!permissionsInitialized)
			{
				permissionsInitialized = true;
				securityHandler.PermAllowAssembling(true);
				securityHandler.PermAllowCopyAccessibilityContent(true);
				securityHandler.PermAllowCopyContent(true);
				securityHandler.PermAllowEditAnnotations(true);
				securityHandler.PermAllowEditContent(true);
				securityHandler.PermAllowFormFilling(true);
				securityHandler.PermAllowPrint(true);
				securityHandler.PermAllowHighResolutionPrinting(true);
			}
		}

        /// <summary>
        /// Constructor is internal because is created only by PdfDocument
        /// </summary>
        /// <param name="thePdfDocument">PdfDocument object</param>
        internal PdfDocumentSecurity(PdfDocument thePdfDocument)
        {
            try
            {
                securityHandler = thePdfDocument.InternalDocument.GetPdfDocumentSecurity();
            }
            catch
            {
                throw new DradaVexPdfException("Failed to setup security parameters.");
            }

        }

        /// <summary>
        /// Gets or sets the encryption level to use
        /// </summary>
        public PdfEncryptionLevel EncryptionLevel
        {
            get
            {
                return LanriVia.PdfEnumMapper.FromEncryptionLevelCode(securityHandler.PermGetEncLev());
            }
            set
            {
                securityHandler.PermSetEncLev(LanriVia.PdfEnumMapper.ToEncryptionLevelCode(value));
            }
        }

        /// <summary>
        /// Gets or sets the encryption key length and algorithm
        /// </summary>
        public PdfEncryptionMode EncryptionMode
        {
            get
            {
                return LanriVia.PdfEnumMapper.FromEncryptionModeCode(securityHandler.PermGetEncMode());
            }
            set
            {
                securityHandler.PermSetEncMode(LanriVia.PdfEnumMapper.ToEncryptionModeCode(value));
            }
        }

        ///<summary>
        ///Gets or sets the password required to edit the document permissions. If no permissions password is set allows the client to skip
        ///password identification and it almost takes all rights. The document will be
        ///openable without password and the permissions will be ignored.
        ///Before converting the document must be assured that PermissionsPassword and OpenPassword are not the same.
        ///</summary>
        public string PermissionsPassword
        {
            get 
            { 
                return securityHandler.PermGetOwnerPassword(); 
            }
            set
            {
                InitializePermissions();
                securityHandler.PermSetOwnerPassword(value);
            }
        }

        ///<summary>
        ///Gets or sets the user password for opening the document for reading. 
        ///If the document has a user password it can only be opened for reading and it's view may be restricted by document permissions.
        ///Before converting the document must be assured that PermissionsPassword and OpenPassword are not the same.
        ///</summary>
        public string OpenPassword
        {
            get 
            { 
                return securityHandler.PermGetUserPassword(); 
            }
            set
            {
                InitializePermissions();
                securityHandler.PermSetUserPassword(value);
            }
        }

        ///<summary>
        ///Gets or sets if content can be printed
        ///</summary>
        public bool AllowPrinting
        {
            get { return securityHandler.PermGetAllowPrint(); }
            set
            {
                InitializePermissions();
                securityHandler.PermAllowPrint(value);
            }
        }

        ///<summary>
        ///Gets or sets if extraction of document content in other forms is allowed
        ///</summary>
        public bool AllowAssembling
        {
            get { return securityHandler.PermGetAllowAssembling(); }
            set
            {
                InitializePermissions();
                securityHandler.PermAllowAssembling(value);
            }
        }

        ///<summary>
        ///Gets or sets if copying of text and graphics is allowed
        ///</summary>
        public bool AllowCopyContent
        {
            get { return securityHandler.PermGetAllowCopyContent(); }
            set
            {
                InitializePermissions();
                securityHandler.PermAllowCopyContent(value);
            }
        }

        ///<summary>
        ///Gets or sets if editing of annotations is allowed
        ///</summary>
        public bool AllowEditAnnotations
        {
            get { return securityHandler.PermGetAllowEditAnnotations(); }
            set
            {
                InitializePermissions();
                securityHandler.PermAllowEditAnnotations(value);
            }
        }

        ///<summary>
        ///Gets or sets if editing of content is allowed
        ///</summary>
        public bool AllowEditContent
        {
            get { return securityHandler.PermGetAllowEditContent(); }
            set
            {
                InitializePermissions();
                securityHandler.PermAllowEditContent(value);
            }
        }

        ///<summary>
        ///Gets or sets if form filling is allowed
        ///</summary>
        public bool AllowFormFilling
        {
            get { return securityHandler.PermGetAllowFormFilling(); }
            set
            {
                InitializePermissions();
                securityHandler.PermAllowFormFilling(value);
            }
        }

        ///<summary>
        ///Gets or sets if high resolution printing is allowed
        ///</summary>
        public bool AllowHighResolutionPrinting
        {
            get { return securityHandler.PermGetAllowHighResolutionPrinting(); }
            set
            {
                InitializePermissions();
                securityHandler.PermAllowHighResolutionPrinting(value);
            }
        }

        ///<summary>
        ///Gets or sets if editing of accessibility content is allowed
        ///</summary>
        public bool AllowCopyAccessibilityContent
        {
            get { return securityHandler.PermGetAllowCopyAccessibilityContent(); }
            set
            {
                InitializePermissions();
                securityHandler.PermAllowCopyAccessibilityContent(value);
            }
        }

    }
}
