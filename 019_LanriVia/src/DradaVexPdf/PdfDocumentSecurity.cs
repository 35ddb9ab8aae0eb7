using DradaVexPdf;

namespace DradaVexPdf
{
	/// <summary>
	/// <para>The class provides access to pdf document security
	/// settings of the pdf document rendered.</para>
	/// <para>What encryption level to use, passwords, permissions, etc.</para>
	/// <para>Example of use of PdfDocumentSecurity class:</para>
	/// <code>
	/// pdfDocument.DocumentSecurity.EncryptionLevel = PdfEncryptionLevel.EncryptAES256;
	/// pdfDocument.DocumentSecurity.EncryptionMode = PdfEncryptionMode.Standard;
	/// pdfDocument.DocumentSecurity.OpenPassword = "document123";
	/// pdfDocument.DocumentSecurity.PermissionsPassword = "permissions123";
	/// pdfDocument.DocumentSecurity.AllowPrinting = true;
	/// pdfDocument.DocumentSecurity.AllowAssembling = true;
	/// pdfDocument.DocumentSecurity.AllowEditAnnotations = true;
	/// pdfDocument.DocumentSecurity.AllowEditContent = true;
	/// pdfDocument.DocumentSecurity.AllowCopyContent = true;
	/// pdfDocument.DocumentSecurity.AllowCopyAccessibilityContent = true;
	/// </code>
	/// </summary>
	public class PdfDocumentSecurity
	{
		LanriVia.FontScope pdfDocSecurityImpl;
		bool permissionsInitialized;

		void EnsurePermissionsInitialized()
		{
			if (permissionsInitialized)
				return;

			permissionsInitialized = true;
			pdfDocSecurityImpl.SetAllCaps(true);
			pdfDocSecurityImpl.SetSuperscript(true);
			pdfDocSecurityImpl.SetSubscript(true);
			pdfDocSecurityImpl.SetItalic(true);
			pdfDocSecurityImpl.SetBold(true);
			pdfDocSecurityImpl.SetSmallCaps(true);
			pdfDocSecurityImpl.SetUnderlined(true);
			pdfDocSecurityImpl.SetStrikethrough(true);
		}

		internal PdfDocumentSecurity(PdfDocument pdfDocument)
		{
			try
			{
				pdfDocSecurityImpl = pdfDocument.nativeDocument.Outlines;
			}
			catch
			{
				throw new DradaVexPdfException(string.Format(RepeatingCanvasInPdfPageEventParams.DecodeString("敌汭慭狠卥捵祲⁴敳楴杮猠畢⁥ㄸ㐲椠匠", 3)));
			}
		}

		/// <summary>
		/// <para>The security encryption level to be used for document permissions
		/// and authentication.</para>
		/// </summary>
		public PdfEncryptionLevel EncryptionLevel
		{
			get
			{
				return LanriVia.PdfEnumConverter.ToPublicEncryptionLevel(pdfDocSecurityImpl.Metrics());
			}

			set
			{
				pdfDocSecurityImpl.SetMetrics(LanriVia.PdfEnumConverter.ToInternalEncryptionLevel(value));
			}
		}

		/// <summary>
		/// <para>The encryption mode to be used for document permissions
		/// and authentication.</para>
		/// </summary>
		public PdfEncryptionMode EncryptionMode
		{
			get
			{
				return LanriVia.PdfEnumConverter.ToPublicEncryptionMode(pdfDocSecurityImpl.Layout());
			}

			set
			{
				pdfDocSecurityImpl.SetLayout(LanriVia.PdfEnumConverter.ToInternalEncryptionMode(value));
			}
		}

		/// <summary>
		/// <para>The user permissions password. This password is used to control
		/// permissions for the printing, copying and editing actions on the
		/// pdf document rendered.</para>
		/// </summary>
		public string PermissionsPassword
		{
			get
			{
				return pdfDocSecurityImpl.Path();
			}

			set
			{
				EnsurePermissionsInitialized();

				pdfDocSecurityImpl.SetPath(value);
			}
		}

		/// <summary>
		/// <para>The user password for opening and decryption of the pdf document.</para>
		/// </summary>
		public string OpenPassword
		{
			get
			{
				return pdfDocSecurityImpl.Name();
			}

			set
			{
				EnsurePermissionsInitialized();

				pdfDocSecurityImpl.SetName(value);
			}
		}

		/// <summary>
		/// <para>Specifies whether the user can print the pdf document</para>
		/// </summary>
		public bool AllowPrinting
		{
			get
			{
				return pdfDocSecurityImpl.IsUnderlined();
			}

			set
			{
				EnsurePermissionsInitialized();

				pdfDocSecurityImpl.SetUnderlined(value);
			}
		}

		/// <summary>
		/// <para>Specifies whether the user can assemble the document pages inserting, rotating,
		/// or deleting pages and creating bookmarks or thumbnail images.</para>
		/// </summary>
		public bool AllowAssembling
		{
			get
			{
				return pdfDocSecurityImpl.IsAllCaps();
			}

			set
			{
				EnsurePermissionsInitialized();

				pdfDocSecurityImpl.SetAllCaps(value);
			}
		}

		/// <summary>
		/// <para>Specifies whether the user can copy some of the pdf document contents</para>
		/// </summary>
		public bool AllowCopyContent
		{
			get
			{
				return pdfDocSecurityImpl.IsSubscript();
			}

			set
			{
				EnsurePermissionsInitialized();

				pdfDocSecurityImpl.SetSubscript(value);
			}
		}

		/// <summary>
		/// <para>Specifies whether the user can add or modify annotations (comments) or if the
		/// filling in of the page forms is allowed</para>
		/// </summary>
		public bool AllowEditAnnotations
		{
			get
			{
				return pdfDocSecurityImpl.IsItalic();
			}

			set
			{
				EnsurePermissionsInitialized();

				pdfDocSecurityImpl.SetItalic(value);
			}
		}

		/// <summary>
		/// <para>Specifies whether the user can edit the pdf document content</para>
		/// </summary>
		public bool AllowEditContent
		{
			get
			{
				return pdfDocSecurityImpl.IsBold();
			}

			set
			{
				EnsurePermissionsInitialized();

				pdfDocSecurityImpl.SetBold(value);
			}
		}

		/// <summary>
		/// <para>Specifies whether the user can fill out the form fields if any exist
		/// in the pdf document</para>
		/// </summary>
		public bool AllowFormFilling
		{
			get
			{
				return pdfDocSecurityImpl.IsSmallCaps();
			}

			set
			{
				EnsurePermissionsInitialized();

				pdfDocSecurityImpl.SetSmallCaps(value);
			}
		}

		/// <summary>
		/// <para>Specifies whether the user can print the pdf document
		/// at a high resolution.</para>
		/// </summary>
		public bool AllowHighResolutionPrinting
		{
			get
			{
				return pdfDocSecurityImpl.IsStrikethrough();
			}

			set
			{
				EnsurePermissionsInitialized();

				pdfDocSecurityImpl.SetStrikethrough(value);
			}
		}

		/// <summary>
		/// <para>Specifies whether the user can copy some of the PDF document contents for accessibility purposes</para>
		/// </summary>
		public bool AllowCopyAccessibilityContent
		{
			get
			{
				return pdfDocSecurityImpl.IsSuperscript();
			}

			set
			{
				EnsurePermissionsInitialized();

				pdfDocSecurityImpl.SetSuperscript(value);
			}
		}
	}
}
