using System.Drawing;

namespace DradaVexPdf
{
	/// <summary>
	/// Auto Pdf Form Field used to create form fields in the auto generated html string
	/// </summary>
	public class AutoPdfFormField
	{
		#region Private fields

		/// <summary>
		/// Null colors and the Default border style mean the setting is not set, and the field
		/// keeps its own value.
		/// </summary>
		PdfColor _backColor = null;
		PdfColor _foreColor = null;
		PdfColor _borderColor = null;

		internal Font CustomFont = null;
        internal bool EmbedFont = true;
		internal PdfStandardFont StandardFont = PdfStandardFont.Default;
		internal PdfFont FontObject = null;

		PdfBorderStyle _borderStyle = PdfBorderStyle.Default;

		bool _flatten = false;
		bool _readOnly = false;
		bool _required = false;
		bool _export = true;

        #endregion

        #region Properties

        /// <summary>
        /// Get or set the form fields border style
        /// </summary>
        public PdfBorderStyle BorderStyle
		{
			get { return _borderStyle; }
			set { _borderStyle = value; }
		}
		/// <summary>
		/// Get or set the form fields background color
		/// </summary>
		public PdfColor BackColor
		{
			get { return _backColor; }
			set { _backColor = value; }
		}
		/// <summary>
		/// Get or set the form fields fore color used for the form field text
		/// </summary>
		public PdfColor ForeColor
		{
			get { return _foreColor; }
			set { _foreColor = value; }
		}
		/// <summary>
		/// Get or set the form fields border color
		/// </summary>
		public PdfColor BorderColor
		{
			get { return _borderColor; }
			set { _borderColor = value; }
		}
		
		/// <summary>
		/// Set the form fields font. For text like fields
		/// </summary>
		/// <param name="font">Font</param>
		/// <param name="embed">Indicate the font is embedded in document</param>
		public void SetFont(Font font, bool embed)
		{
			CustomFont = font;
			EmbedFont = embed;
			// Helvetica stays in effect only when the font passed is null, because ResolveFont
			// checks CustomFont first and falls back to this standard font.
			StandardFont = PdfStandardFont.Helvetica;
			FontObject = null;
		}
		/// <summary>
		/// Set the form fields standard font
		/// </summary>
		/// <param name="font">Standard font</param>
		public void SetFont(PdfStandardFont font)
		{
			CustomFont = null;
			EmbedFont = false;
			StandardFont = font;
			FontObject = null;
		}
		/// <summary>
		/// Set the form fields embedded PDF font
		/// </summary>
		/// <param name="font">PDF font</param>
		public void SetFont(PdfFont font)
		{
			CustomFont = null;
			EmbedFont = false;
			StandardFont = PdfStandardFont.Default;
			FontObject = font;
		}

		/// <summary>
		/// Get or set value that indicate if the document generated will be flattened
		/// </summary>
		public bool Flatten
		{
			get { return _flatten; }
			set { _flatten = value; }
		}
		/// <summary>
		/// Get or set the form field read only flag
		/// </summary>
		public bool ReadOnly
		{
			get { return _readOnly; }
			set { _readOnly = value; }
		}
		/// <summary>
		/// Get or set the form field required flag
		/// </summary>
		public bool Required
		{
			get { return _required; }
			set { _required = value; }
		}
		/// <summary>
		/// Get or set the form field export flag
		/// </summary>
		public bool Export
		{
			get { return _export; }
			set { _export = value; }
		}

		#endregion

		#region Internal methods

		/// <summary>
		/// Must test the same conditions as ResolveFont, so that true means ResolveFont returns a
		/// font.
		/// </summary>
		internal bool HasFont()
		{
            if (CustomFont != null || StandardFont != PdfStandardFont.Default || FontObject != null)
				return true;

			return false;
		}

		internal PdfFont ResolveFont(PdfDocument pdfDocument)
		{
            PdfFont font = null;
			// Order matters: a custom font wins over a standard font, which wins over a PDF font
			// object. Each SetFont overload clears the other choices, so normally only one is set.
			if (CustomFont != null)
				font = pdfDocument.CreateFont(CustomFont, EmbedFont);
			else if (StandardFont != PdfStandardFont.Default)
				font = pdfDocument.CreateStandardFont(StandardFont);
			else if (FontObject != null)
				font = FontObject;

			// Null when no font was set, including after SetFont with a null PdfFont.
			return font;
		}

		/// <summary>
		/// Keep these tests in step with ApplyStyle.
		/// </summary>
		internal bool HasCustomStyle()
		{
			if (_backColor != null || _foreColor != null|| _borderColor != null || _borderStyle != PdfBorderStyle.Default)
				return true;

			return false;
		}

        /// <summary>
        /// Copies only the settings that are set, leaving the others on the style unchanged.
        /// </summary>
        internal void ApplyStyle(PdfFormFieldStyle pdfFormFieldStyle)
		{
			if (_backColor != null)
				pdfFormFieldStyle.BackColor = _backColor;
			if (_foreColor != null)
				pdfFormFieldStyle.ForeColor = _foreColor;
			if (_borderColor != null)
				pdfFormFieldStyle.BorderColor = _borderColor;
			if (_borderStyle != PdfBorderStyle.Default)
				pdfFormFieldStyle.BorderStyle = _borderStyle;
		}

        /// <summary>
        /// Unlike ApplyStyle, all four flags are always copied, so the defaults overwrite the
        /// field's own flags.
        /// </summary>
        internal void ApplyFlags(PdfFormField pdfFormField)
		{
			pdfFormField.Flatten = _flatten;
			pdfFormField.ReadOnly = _readOnly;
			pdfFormField.Required = _required;
			pdfFormField.Export = _export;
		}


		#endregion

	}
}
