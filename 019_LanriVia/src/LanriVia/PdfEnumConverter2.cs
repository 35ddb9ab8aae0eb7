using System.Drawing.Drawing2D;
using DradaVexPdf;

namespace LanriVia
{
    internal class PdfEnumConverter2
    {
        public static ColorSpaceKind ColorSpaceToKind(PdfColorSpace colorSpace)
        {
            switch (colorSpace)
            {
                case PdfColorSpace.GrayScale:
                    return ColorSpaceKind.Gray;
                case PdfColorSpace.Cmyk:
                    return ColorSpaceKind.Cmyk;
                case PdfColorSpace.Rgb:
                default:
                    return ColorSpaceKind.Rgb;
            }
        }

        public static ColorProfileKind ColorProfileToKind(PdfColorProfile colorProfile)
        {
            if (colorProfile == PdfColorProfile.Custom)
            {
                return ColorProfileKind.Custom;
            }
            return ColorProfileKind.Default;
        }

        public static ColorMode StandardToKind(PdfStandard standard)
        {
            switch (standard)
            {
                case PdfStandard.PdfA:
                    return ColorMode.PdfA;
                case PdfStandard.PdfX:
                    return ColorMode.PdfX;
                case PdfStandard.Pdf:
                default:
                    return ColorMode.Pdf;
            }
        }

        public static FullScreenExitAction FullScreenExitToAction(PdfFullScreenExitMode exitMode)
        {
            switch (exitMode)
            {
                case PdfFullScreenExitMode.Outlines:
                    return FullScreenExitAction.UseOutlines;
                case PdfFullScreenExitMode.OptionalContent:
                    return FullScreenExitAction.UseOC;
                case PdfFullScreenExitMode.Thumbnails:
                    return FullScreenExitAction.UseThumbs;
                case PdfFullScreenExitMode.None:
                default:
                    return FullScreenExitAction.UseNone;
            }
        }

        public static PagePosition ReadingOrderToKind(PdfReadingOrder readingOrder)
        {
            if (readingOrder == PdfReadingOrder.RightToLeft)
            {
                return PagePosition.RightToLeft;
            }
            return PagePosition.LeftToRight;
        }

        public static PageContent PageLayoutToKind(PdfPageLayout pageLayout)
        {
            switch (pageLayout)
            {
                case PdfPageLayout.TwoColumnLeft:
                    return PageContent.TwoColumnLeft;
                case PdfPageLayout.TwoColumnRight:
                    return PageContent.TwoColumnRight;
                case PdfPageLayout.OneColumn:
                    return PageContent.OneColumn;
                case PdfPageLayout.SinglePage:
                default:
                    return PageContent.SinglePage;
            }
        }

        public static PageMode PageModeToKind(PdfPageMode pageMode)
        {
            switch (pageMode)
            {
                case PdfPageMode.Outlines:
                    return PageMode.UseOutlines;
                case PdfPageMode.OptionalContent:
                    return PageMode.UseOC;
                case PdfPageMode.FullScreen:
                    return PageMode.FullScreen;
                case PdfPageMode.Thumbnails:
                    return PageMode.UseThumbs;
                case PdfPageMode.Attachments:
                    return PageMode.UseAttachments;
                case PdfPageMode.None:
                default:
                    return PageMode.UseNone;
            }
        }

        public static LinearGradientMode GradientDirectionToMode(PdfGradientDirection direction)
        {
            switch (direction)
            {
                case PdfGradientDirection.Vertical:
                    return LinearGradientMode.Vertical;
                case PdfGradientDirection.ForwardDiagonal:
                    return LinearGradientMode.ForwardDiagonal;
                case PdfGradientDirection.BackwardDiagonal:
                    return LinearGradientMode.BackwardDiagonal;
                case PdfGradientDirection.Horizontal:
                default:
                    return LinearGradientMode.Horizontal;
            }
        }

        public static PdfGradientDirection GradientModeToDirection(LinearGradientMode gradientMode)
        {
            switch (gradientMode)
            {
                case LinearGradientMode.Vertical:
                    return PdfGradientDirection.Vertical;
                case LinearGradientMode.ForwardDiagonal:
                    return PdfGradientDirection.ForwardDiagonal;
                case LinearGradientMode.BackwardDiagonal:
                    return PdfGradientDirection.BackwardDiagonal;
                case LinearGradientMode.Horizontal:
                default:
                    return PdfGradientDirection.Horizontal;
            }
        }

    }
}
