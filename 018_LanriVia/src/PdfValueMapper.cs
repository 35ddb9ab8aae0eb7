/*
 * Maps pairs of enums for color space, color profile, status flags, layout and viewer panels
 * through stateless static switches. Each method stands alone, and each ends in a default branch
 * that returns its first listed target (Rgb, Default, None, UseNone, Normal or SinglePage), so
 * out-of-range input never throws.
 */
using DradaVexPdf;
using System.Diagnostics.CodeAnalysis;

namespace LanriVia
{
	internal class PdfValueMapper
	{
		public static ColorKind ConvertColorKind(ColorSpaceInfo value)
		{
			switch (value)
			{
			case ColorSpaceInfo.Rgb:
				return ColorKind.Rgb;
			case ColorSpaceInfo.Cmyk:
				return ColorKind.Cmyk;
			case ColorSpaceInfo.Grayscale:
				return ColorKind.Grayscale;
			default:
				return ColorKind.Rgb;
			}
		}

		/// <summary>
		/// Only Default and Custom are listed, so any other profile kind is treated as Default.
		/// </summary>
		public static ConversionResult ConvertMode(ColorProfileKind value)
		{
			switch (value)
			{
			case ColorProfileKind.Default:
				return ConversionResult.Default;
			case ColorProfileKind.Custom:
				return ConversionResult.Custom;
			default:
				return ConversionResult.Default;
			}
		}

		public static FlagResult ConvertFlag(FlagKind value)
		{
			switch (value)
			{
			case FlagKind.None:
				return FlagResult.None;
			case FlagKind.Ready:
				return FlagResult.Ready;
			case FlagKind.Done:
				return FlagResult.Done;
			default:
				return FlagResult.None;
			}
		}

		/// <summary>
		/// ItemOptions has four listed cases and, unlike ToPageMode, no Attachments or FullScreen
		/// case, so only UseNone, UseOutlines, UseThumbs or UseOC can come out.
		/// </summary>
		public static OutlineViewMode ToOutlineView(ItemOptions value)
		{
			switch (value)
			{
			case ItemOptions.None:
				return OutlineViewMode.UseNone;
			case ItemOptions.Outlines:
				return OutlineViewMode.UseOutlines;
			case ItemOptions.Thumbnails:
				return OutlineViewMode.UseThumbs;
			case ItemOptions.OptionalContent:
				return OutlineViewMode.UseOC;
			default:
				return OutlineViewMode.UseNone;
			}
		}

		public static LayoutResult ConvertLayoutState(ItemLayout value)
		{
			switch (value)
			{
			case ItemLayout.Normal:
				return LayoutResult.Normal;
			case ItemLayout.Alternate:
				return LayoutResult.Alternate;
			default:
				return LayoutResult.Normal;
			}
		}

		/// <summary>
		/// Four layouts are listed, and any other value returns SinglePage.
		/// </summary>
		public static PageLayout3 ToPageLayout(ItemMode value)
		{
			switch (value)
			{
			case ItemMode.SinglePage:
				return PageLayout3.SinglePage;
			case ItemMode.OneColumn:
				return PageLayout3.OneColumn;
			case ItemMode.TwoColumnLeft:
				return PageLayout3.TwoColumnLeft;
			case ItemMode.TwoColumnRight:
				return PageLayout3.TwoColumnRight;
			default:
				return PageLayout3.SinglePage;
			}
		}

		/// <summary>
		/// Extends the ToOutlineView mapping with Attachments and FullScreen for six listed cases,
		/// and anything else becomes UseNone.
		/// </summary>
		public static PageMode ToPageMode(ItemFrame value)
		{
			switch (value)
			{
			case ItemFrame.None:
				return PageMode.UseNone;
			case ItemFrame.Outlines:
				return PageMode.UseOutlines;
			case ItemFrame.Thumbnails:
				return PageMode.UseThumbs;
			case ItemFrame.OptionalContent:
				return PageMode.UseOC;
			case ItemFrame.Attachments:
				return PageMode.UseAttachments;
			case ItemFrame.FullScreen:
				return PageMode.FullScreen;
			default:
				return PageMode.UseNone;
			}
		}
	}
}
