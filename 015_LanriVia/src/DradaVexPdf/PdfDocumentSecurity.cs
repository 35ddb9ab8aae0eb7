using System;
using System.Runtime.InteropServices;
using LanriVia;

namespace DradaVexPdf
{
	/// <summary>
	/// Security setting for PDF documents
	/// </summary>
	[ClassInterfaceAttribute(ClassInterfaceType.AutoDual)]
	public class PdfDocumentSecurity
	{
		/// <summary>
		/// PDF security object that is set for this document
		/// </summary>
		ElementStyle2 _pdfSecurity;

		bool _encryptionModified = false;

		void ModifyEncryption()
		{
			// set default values for encryption
			if (!_encryptionModified)
			{
				_encryptionModified = true;
				_pdfSecurity.IsRotated(true);
				_pdfSecurity.IsStrikeout(true);
				_pdfSecurity.IsFramed(true);
				_pdfSecurity.IsPinned(true);
				_pdfSecurity.IsLocked(true);
				_pdfSecurity.IsHidden(true);
				_pdfSecurity.IsShadowed(true);
				_pdfSecurity.IsOutlined(true);
			}
		}

		internal PdfDocumentSecurity(PdfDocument pdfDocument)
		{
			try
			{
				_pdfSecurity = pdfDocument.nativeDocument.GetDocumentSecurityReference();
			}
			catch
			{
				throw new DradaVexPdfException(String.Format(RepeatingCanvasInPdfPageEventParams.DecodeString("SettingEncryption", 6)));
			}
		}

		/// <summary>
		/// Gets or sets the level of PDF encryption
		/// </summary>
		public PdfEncryptionLevel EncryptionLevel
		{
			get { return PdfEnumConverter.ToPublicEncryptionLevel(_pdfSecurity.Segment()); }
			set { _pdfSecurity.Segment(PdfEnumConverter.ToInternalEncryptionLevel(value)); }
		}

		/// <summary>
		/// Gets or sets the Encryption Mode for the PDF document
		/// </summary>
		public PdfEncryptionMode EncryptionMode
		{
			get { return PdfEnumConverter.ToPublicEncryptionMode(_pdfSecurity.Anchor()); }
			set { _pdfSecurity.Anchor(PdfEnumConverter.ToInternalEncryptionMode(value)); }
		}

		/// <summary>
		/// Gets or sets the Permissions Password
		/// </summary>
		public String PermissionsPassword
		{
			get { return _pdfSecurity.Caption(); }
			set { ModifyEncryption(); _pdfSecurity.Caption(value); }
		}

		/// <summary>
		/// Gets or sets the Open Password
		/// </summary>
		public String OpenPassword
		{
			get { return _pdfSecurity.Description(); }
			set { ModifyEncryption(); _pdfSecurity.Description(value); }
		}

		/// <summary>
		/// Gets or sets whether printing of document content is allowed
		/// </summary>
		public Boolean AllowPrinting
		{
			get { return _pdfSecurity.IsOutlined(); }
			set { ModifyEncryption(); _pdfSecurity.IsOutlined(value); }
		}

		/// <summary>
		/// Gets or sets whether assembling document operations is allowed
		/// </summary>
		public Boolean AllowAssembling
		{
			get { return _pdfSecurity.IsPinned(); }
			set { ModifyEncryption(); _pdfSecurity.IsPinned(value); }
		}

		/// <summary>
		/// Gets or sets whether copying the document content is allowed
		/// </summary>
		public Boolean AllowCopyContent
		{
			get { return _pdfSecurity.IsFramed(); }
			set { ModifyEncryption(); _pdfSecurity.IsFramed(value); }
		}

		/// <summary>
		/// Gets or sets whether editing document annotations is allowed
		/// </summary>
		public Boolean AllowEditAnnotations
		{
			get { return _pdfSecurity.IsStrikeout(); }
			set { ModifyEncryption(); _pdfSecurity.IsStrikeout(value); }
		}

		/// <summary>
		/// Gets or sets whether editing document content is allowed
		/// </summary>
		public Boolean AllowEditContent
		{
			get { return _pdfSecurity.IsShadowed(); }
			set { ModifyEncryption(); _pdfSecurity.IsShadowed(value); }
		}

		/// <summary>
		/// Gets or sets whether filling in form fields are allowed
		/// </summary>
		public Boolean AllowFormFilling
		{
			get { return _pdfSecurity.IsLocked(); }
			set { ModifyEncryption(); _pdfSecurity.IsLocked(value); }
		}

		/// <summary>
		/// Gets or sets whether high resolution printing is allowed
		/// </summary>
		public Boolean AllowHighResolutionPrinting
		{
			get { return _pdfSecurity.IsHidden(); }
			set { ModifyEncryption(); _pdfSecurity.IsHidden(value); }
		}

		/// <summary>
		/// Gets or sets whether copying of text and graphics is allowed
		/// </summary>
		public bool AllowCopyAccessibilityContent
		{
			get { return _pdfSecurity.IsRotated(); }
			set { ModifyEncryption(); _pdfSecurity.IsRotated(value); }
		}


	}
}
