/*
 * Translates the Pdf option enums into the matching internal kind enums, and converts in both
 * directions between PdfGradientDirection and the GDI+ LinearGradientMode. Every method is a
 * single switch whose default branch catches any value not named in a case, including one cast
 * from an unlisted integer, so every input returns a value and none throws.
 */
using System.Drawing.Drawing2D;
using DradaVexPdf;

namespace LanriVia
{
	internal class PdfEnumMappings
	{
		public static CanvasOptions ToColorSpaceInfo(PdfColorSpace colorSpace)
		{
			switch (colorSpace)
			{
			// default is taken only after every case fails to match, so listing it first changes
			// no result; here it returns Rgb, the same as the Rgb case.
			default:
				return CanvasOptions.Rgb;
			case PdfColorSpace.Cmyk:
				return CanvasOptions.Cmyk;
			case PdfColorSpace.Rgb:
				return CanvasOptions.Rgb;
			case PdfColorSpace.GrayScale:
				return CanvasOptions.Gray;
			}
		}

		public static ColorProfileKind ToColorProfileInfo(PdfColorProfile colorProfile)
		{
			switch (colorProfile)
			{
			// Only Custom maps to a distinct kind; every other profile value becomes Default.
			case PdfColorProfile.Custom:
				return ColorProfileKind.Custom;
			default:
				return ColorProfileKind.Default;
			}
		}

		public static BoxMode ToStandardInfo(PdfStandard standard)
		{
			switch (standard)
			{
			default:
				return BoxMode.Pdf;
			case PdfStandard.Pdf:
				return BoxMode.Pdf;
			case PdfStandard.PdfA:
				// PdfA yields BoxMode.None2, while unlisted standards fall back to Pdf.
				return BoxMode.None2;
			case PdfStandard.PdfX:
				return BoxMode.PdfX;
			}
		}

		public static FullScreenExitKind ToFullScreenExitModeInfo(PdfFullScreenExitMode exitMode)
		{
			switch (exitMode)
			{
			// Unlisted exit modes give UseNone, the same result as None.
			default:
				return FullScreenExitKind.UseNone;
			case PdfFullScreenExitMode.Outlines:
				return FullScreenExitKind.UseOutlines;
			case PdfFullScreenExitMode.OptionalContent:
				return FullScreenExitKind.UseOC;
			case PdfFullScreenExitMode.Thumbnails:
				return FullScreenExitKind.UseThumbs;
			case PdfFullScreenExitMode.None:
				return FullScreenExitKind.UseNone;
			}
		}

		public static ReadingOrderKind ToReadingOrderInfo(PdfReadingOrder readingOrder)
		{
			switch (readingOrder)
			{
			// Only RightToLeft is distinct; every other value gives LeftToRight.
			case PdfReadingOrder.RightToLeft:
				return ReadingOrderKind.RightToLeft;
			default:
				return ReadingOrderKind.LeftToRight;
			}
		}

		public static PageLayoutKind ToPageLayoutInfo(PdfPageLayout pageLayout)
		{
			switch (pageLayout)
			{
			// Unlisted layouts fall back to SinglePage.
			default:
				return PageLayoutKind.SinglePage;
			case PdfPageLayout.TwoColumnLeft:
				return PageLayoutKind.TwoColumnLeft;
			case PdfPageLayout.SinglePage:
				return PageLayoutKind.SinglePage;
			case PdfPageLayout.TwoColumnRight:
				return PageLayoutKind.TwoColumnRight;
			case PdfPageLayout.OneColumn:
				return PageLayoutKind.OneColumn;
			}
		}

		public static PageModeKind ToPageModeInfo(PdfPageMode pageMode)
		{
			switch (pageMode)
			{
			// Unlisted page modes give UseNone, the same result as None.
			default:
				return PageModeKind.UseNone;
			case PdfPageMode.Outlines:
				return PageModeKind.UseOutlines;
			case PdfPageMode.OptionalContent:
				return PageModeKind.UseOC;
			case PdfPageMode.FullScreen:
				return PageModeKind.FullScreen;
			case PdfPageMode.Thumbnails:
				return PageModeKind.UseThumbs;
			case PdfPageMode.Attachments:
				return PageModeKind.UseAttachments;
			case PdfPageMode.None:
				return PageModeKind.UseNone;
			}
		}

		/// <summary>
		/// Each named direction maps to the GDI+ mode of the same name, and unlisted ones become
		/// Horizontal.
		/// </summary>
		public static LinearGradientMode ToLinearGradientMode(PdfGradientDirection direction)
		{
			switch (direction)
			{
			default:
				return LinearGradientMode.Horizontal;
			case PdfGradientDirection.ForwardDiagonal:
				return LinearGradientMode.ForwardDiagonal;
			case PdfGradientDirection.Vertical:
				return LinearGradientMode.Vertical;
			case PdfGradientDirection.BackwardDiagonal:
				return LinearGradientMode.BackwardDiagonal;
			case PdfGradientDirection.Horizontal:
				return LinearGradientMode.Horizontal;
			}
		}

		/// <summary>
		/// Inverse of ToLinearGradientMode for the four named modes, so Vertical converted there
		/// and back stays Vertical; an unlisted mode, such as one cast from an integer, becomes
		/// Horizontal.
		/// </summary>
		public static PdfGradientDirection ToGradientDirection(LinearGradientMode mode)
		{
			switch (mode)
			{
			default:
				return PdfGradientDirection.Horizontal;
			case LinearGradientMode.ForwardDiagonal:
				return PdfGradientDirection.ForwardDiagonal;
			case LinearGradientMode.Vertical:
				return PdfGradientDirection.Vertical;
			case LinearGradientMode.BackwardDiagonal:
				return PdfGradientDirection.BackwardDiagonal;
			case LinearGradientMode.Horizontal:
				return PdfGradientDirection.Horizontal;
			}
		}
	}
}
