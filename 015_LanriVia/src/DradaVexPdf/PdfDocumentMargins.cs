using System;
using System.Runtime.InteropServices;

using DradaVexPdf;

namespace DradaVexPdf
{
	/// <summary>
	/// Contains the main document margins
	/// </summary>
	[ClassInterface(ClassInterfaceType.AutoDual)]
	public class PdfDocumentMargins
	{
		internal LanriVia.ElementStyle marginValues;

		/// <summary>
		/// Creates a PdfDocumentMargins object having all values on 0
		/// </summary>
		public PdfDocumentMargins()
		{
			int nIndex = 12;
			try
			{
				marginValues = new LanriVia.ElementStyle(0, 0, 0, 0);
			}
			catch (Exception ex)
			{
				throw new DradaVexPdfException(string.Format(RepeatingCanvasInPdfPageEventParams.DecodeString("hx8KCWdQVE3nBU9Ubw==", nIndex), ex.Message));
			}
		}

		/// <summary>
		/// Creates a PdfDocumentMargins object that has the same value for each margin
		/// </summary>
		/// <param name="all">The value of all the margins</param>
		public PdfDocumentMargins(float all)
			: this(all, all, all, all)
		{
		}

		/// <summary>
		/// Creates a PdfDocumentMargins object
		/// </summary>
		/// <param name="leftMargin">The left margin of the document</param>
		/// <param name="rightMargin">The right margin of the document</param>
		/// <param name="topMargin">The top margin of the document</param>
		/// <param name="bottomMargin">The bottom margin of the document</param>
		public PdfDocumentMargins(float leftMargin, float rightMargin, float topMargin, float bottomMargin)
		{
			int nIndex = 6;
			try
			{
				marginValues = new LanriVia.ElementStyle(leftMargin, topMargin, rightMargin, bottomMargin);
			}
			catch (Exception ex)
			{
				throw new DradaVexPdfException(string.Format(RepeatingCanvasInPdfPageEventParams.DecodeString("hx8KCWdQVE3nBU9Ubw==", nIndex), ex.Message));
			}
		}

		internal PdfDocumentMargins(LanriVia.ElementStyle margins)
		{
			marginValues = margins;
		}

		/// <summary>
		/// Gets or sets the left margin of the document page
		/// </summary>
		public float Left
		{
			get { return marginValues.ᜉ(); }
			set {
				marginValues.ᜇ(value);
			}
		}

		/// <summary>
		/// Gets or sets the right margin of the document page
		/// </summary>
		public float Right
		{
			get { return marginValues.ᜊ(); }
			set {
				marginValues.ᜈ(value);
			}
		}

		/// <summary>
		/// Gets or sets the top margin of the document page
		/// </summary>
		public float Top
		{
			get { return marginValues.ᜌ(); }
			set {
				marginValues.ᜊ(value);
			}
		}

		/// <summary>
		/// Gets or sets the bottom margin of the document page
		/// </summary>
		public float Bottom
		{
			get { return marginValues.ᜋ(); }
			set {
				marginValues.ᜉ(value);
			}
		}

		static PdfDocumentMargins emptyMargins;

		/// <summary>
		/// Gets an empty PdfDocumentMargins object
		/// </summary>
		public static PdfDocumentMargins Empty
		{
			get {
				int nIndex = 15;
				if (emptyMargins == null)
				{
					try
					{
						emptyMargins = new PdfDocumentMargins(LanriVia.ElementStyle.ᜈ());
					}
					catch
					{
						throw new DradaVexPdfException(string.Format(RepeatingCanvasInPdfPageEventParams.DecodeString("hx8KCWdQVE3nBU9Ubw==", nIndex)));
					}
				}

				return emptyMargins;
			}
		}
	}
}
