namespace LanriVia
{
	/// <summary>
	/// The Windows account the helper process of the PDF readers runs under (the UserImpersonation of
	/// PdfRasterizer, PdfTextExtract, PdfToHtml, PdfPrinter and PdfImagesExtract); by default the current one.
	/// </summary>
	internal class DocumentInfo
	{
		public bool RunAsAnotherUser { get; set; }

		public string UserName { get; set; }

		public string UserDomain { get; set; }

		public string UserPassword { get; set; }

		public bool LoadUserProfile { get; set; }
	}
}
