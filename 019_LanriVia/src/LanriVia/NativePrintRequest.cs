using System.Runtime.InteropServices;

namespace LanriVia
{
	/// <summary>What PdfPrinter asks of the helper process</summary>
	internal enum PrintOperation
	{
		CountPages,
		Print
	}

	/// <summary>The printing request, followed by the owner and user passwords and then by the PDF document</summary>
	[StructLayout(LayoutKind.Sequential)]
	internal struct NativePrintRequest
	{
		public uint Operation;
		public uint FirstPageNumber;
		public uint LastPageNumber;
		public uint PdfDataLength;
		public byte PrintColor;
		public uint Dpi;
		public uint OwnerPasswordOffset;
		public uint OwnerPasswordLength;
		public uint UserPasswordOffset;
		public uint UserPasswordLength;
		public uint PasswordsLength;
	}

	/// <summary>The header of the image of the next page to print, followed by the image</summary>
	[StructLayout(LayoutKind.Sequential)]
	internal struct PageData
	{
		public uint DataLength;
	}
}
