namespace DradaVexPdf
{
    /// <summary>
    /// This class holds the security settings for the PDF document
    /// </summary>
    public class PdfSecurity
    {
        #region private variables

        private bool allowPrinting = true;
	    private bool allowAssembling = true;
	    private bool allowCopyContent = true;
	    private bool allowEditAnnotations = true;
	    private bool allowEditContent = true;
	    private bool allowFormFilling = true;
	    private bool allowHighResolutionPrinting = true;
	    private bool allowCopyAccessibilityContent = true;
	    private PdfEncryptionLevel encryptionLevel = PdfEncryptionLevel.High;
	    private PdfEncryptionMode encryptionMode = PdfEncryptionMode.RC4;
	    private string permissionsPassword = string.Empty;
	    private string openPassword = string.Empty;
        #endregion

        #region private methods

	    internal bool IsEncryptionRequired()
	    {
		    return !allowAssembling || !allowCopyContent || !allowCopyAccessibilityContent || !allowEditAnnotations
				    || !allowEditContent || !allowFormFilling || !allowPrinting || !allowHighResolutionPrinting ||
				    permissionsPassword == null || permissionsPassword.Length > 0 ||
				    openPassword == null || openPassword.Length > 0;
	    }
        #endregion

        #region properties

        public PdfEncryptionLevel EncryptionLevel
        {
	        get { return encryptionLevel; }
	        set { encryptionLevel = value; }
        }

        public PdfEncryptionMode EncryptionMode
        {
	        get { return encryptionMode; }
	        set { encryptionMode = value; }
        }

        public string PermissionsPassword
        {
	        get { return permissionsPassword; }
	        set { permissionsPassword = value; }
        }

        public string OpenPassword
        {
	        get { return openPassword; }
	        set { openPassword = value; }
        }

        public bool AllowPrinting
        {
	        get { return allowPrinting; }
	        set { allowPrinting = value; }
        }

        public bool AllowAssembling
        {
	        get { return allowAssembling; }
	        set { allowAssembling = value; }
        }

        public bool AllowCopyContent
        {
	        get { return allowCopyContent; }
	        set { allowCopyContent = value; }
        }

        public bool AllowEditAnnotations
        {
	        get { return allowEditAnnotations; }
	        set { allowEditAnnotations = value; }
        }

        public bool AllowEditContent
        {
	        get { return allowEditContent; }
	        set { allowEditContent = value; }
        }

        public bool AllowFormFilling
        {
            get { return allowFormFilling; }
            set { allowFormFilling = value; }
        }

        public bool AllowHighResolutionPrinting
        {
            get { return allowHighResolutionPrinting; }
            set { allowHighResolutionPrinting = value; }
        }

        public bool AllowCopyAccessibilityContent
        {
            get { return allowCopyAccessibilityContent; }
            set { allowCopyAccessibilityContent = value; }
        }

        #endregion
    }
}
