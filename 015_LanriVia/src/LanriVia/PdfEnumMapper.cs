/*
 * Converts enumeration values in both directions between the DradaVexPdf library's PDF option
 * types and the program's own code enums, plus one conversion onto the System.Drawing dash style.
 * Each method is a self-contained switch or if chain over its single argument, A_0, and returns a
 * fixed fallback member for any value no case names. That includes integers cast into the enum
 * type. Most settings have a To and From pair that reverse each other member for member, but
 * several only go from the library type to the program type. No method reads or writes shared
 * state, so the calls need no particular order.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Drawing2D;
using System.Drawing.Text;

using System.Resources;

using System.Data.Common;
using System.Security.Cryptography;
using System.Drawing.Design;
using System.Drawing.Printing;

using DradaVexPdf;

namespace LanriVia
{
    /// <summary>
    /// Holds only static methods and no fields, so callers use it without creating an instance, and
    /// no call can affect the result of another.
    /// </summary>
    class PdfEnumMapper
    {
        /// <summary>
        /// Maps Portrait and Landscape by name, so a value converted here and back through
        /// FromPageOrientationCode comes out unchanged.
        /// </summary>
        public static PageOrientationCode ToPageOrientationCode(PdfPageOrientation A_0)
        {
            if (A_0 == PdfPageOrientation.Portrait)
                return PageOrientationCode.Portrait;
            else if (A_0 == PdfPageOrientation.Landscape)
                return PageOrientationCode.Landscape;
            // Any other value, for example an integer cast to PdfPageOrientation that names no
            // member, ends here as Portrait instead of throwing.
            return PageOrientationCode.Portrait;
        }


        /// <summary>
        /// Reverses ToPageOrientationCode for its two named members.
        /// </summary>
        public static PdfPageOrientation FromPageOrientationCode(PageOrientationCode A_0)
        {
            if (A_0 == PageOrientationCode.Portrait)
                return PdfPageOrientation.Portrait;
            else if (A_0 == PageOrientationCode.Landscape)
                return PdfPageOrientation.Landscape;
            // An unmatched code falls back to Portrait, matching the fallback of the opposite
            // direction.
            return PdfPageOrientation.Portrait;
        }
        /// <summary>
        /// The library names its sides with an Edge suffix, which is dropped here: LeftEdge becomes
        /// Left and TopEdge becomes Top, while None and Fill keep their names.
        /// </summary>
        public static DockingCode ToDockingCode(PdfDockingMode A_0)
        {
            switch (A_0)
            {
                case (PdfDockingMode.None):
                    return DockingCode.None;
                case (PdfDockingMode.LeftEdge):
                    return DockingCode.Left;


                case (PdfDockingMode.BottomEdge):
                    return DockingCode.Bottom;


                case (PdfDockingMode.TopEdge):
                    return DockingCode.Top;


                case (PdfDockingMode.RightEdge):
                    return DockingCode.Right;


                case (PdfDockingMode.Fill):
                    return DockingCode.Fill;
            }
            // Values outside the six cases yield None rather than an exception, so a bad input
            // cannot be told apart from an explicit None after conversion.
            return DockingCode.None;
        }


        public static PdfDockingMode FromDockingCode(DockingCode A_0)
        {
            switch (A_0)
            {
                case (DockingCode.None):
                    return PdfDockingMode.None;


                case (DockingCode.Left):
                    return PdfDockingMode.LeftEdge;


                case (DockingCode.Bottom):
                    return PdfDockingMode.BottomEdge;


                case (DockingCode.Top):
                    return PdfDockingMode.TopEdge;


                case (DockingCode.Right):
                    return PdfDockingMode.RightEdge;


                case (DockingCode.Fill):
                    return PdfDockingMode.Fill;
            }
            // Unmatched codes become PdfDockingMode.None, the same fallback as the opposite
            // direction.
            return PdfDockingMode.None;
        }

        /// <summary>
        /// Translates anchoring positions; the four corners keep their names and only the centre
        /// case is renamed.
        /// </summary>
        public static AnchoringCode ToAnchoringCode(PdfAnchoringMode A_0)
        {
            switch (A_0)
            {
                case (PdfAnchoringMode.None):
                    return AnchoringCode.None;
                case (PdfAnchoringMode.Centered):
                    // The library's Centered corresponds to the program's Center.
                    return AnchoringCode.Center;
                case (PdfAnchoringMode.BottomLeft):
                    return AnchoringCode.BottomLeft;
                case (PdfAnchoringMode.TopRight):
                    return AnchoringCode.TopRight;
                case (PdfAnchoringMode.TopLeft):
                    return AnchoringCode.TopLeft;
                case (PdfAnchoringMode.BottomRight):
                    return AnchoringCode.BottomRight;
            }

            // Any value not listed yields None.
            return AnchoringCode.None;
        }


        /// <summary>
        /// Reverses ToAnchoringCode for all six members, with Center going back to Centered.
        /// </summary>
        public static PdfAnchoringMode FromAnchoringCode(AnchoringCode A_0)
        {
            switch (A_0)
            {
                case (AnchoringCode.None):
                    return PdfAnchoringMode.None;
                case (AnchoringCode.Center):
                    return PdfAnchoringMode.Centered;
                case (AnchoringCode.BottomLeft):
                    return PdfAnchoringMode.BottomLeft;
                case (AnchoringCode.TopRight):
                    return PdfAnchoringMode.TopRight;
                case (AnchoringCode.TopLeft):
                    return PdfAnchoringMode.TopLeft;
                case (AnchoringCode.BottomRight):
                    return PdfAnchoringMode.BottomRight;
            }

            // Unmatched codes fall back to PdfAnchoringMode.None.
            return PdfAnchoringMode.None;
        }
        /// <summary>
        /// Converts a horizontal text alignment into PdfTextAlignment, despite the Code in its
        /// name; the five members keep their names. No reverse method exists in this class.
        /// </summary>
        public static PdfTextAlignment ToTextHAlignCode(PdfTextHAlign A_0)
        {
            switch (A_0)
            {
                case (DradaVexPdf.PdfTextHAlign.Default):
                    return PdfTextAlignment.Default;
                case (DradaVexPdf.PdfTextHAlign.Left):
                    return PdfTextAlignment.Left;
                case (DradaVexPdf.PdfTextHAlign.Center):
                    return PdfTextAlignment.Center;
                case (DradaVexPdf.PdfTextHAlign.Right):
                    return PdfTextAlignment.Right;
                case (DradaVexPdf.PdfTextHAlign.Justify):
                    return PdfTextAlignment.Justify;

            }
            // The fallback equals the result for PdfTextHAlign.Default, so after conversion a
            // caller cannot distinguish Default from an unrecognised value.
            return PdfTextAlignment.Default;
        }
        /// <summary>
        /// Converts the three vertical alignments Top, Middle and Bottom into the same-named
        /// members of Orientation.
        /// </summary>
        public static Orientation ToTextVAlignCode(PdfTextVAlign A_0)
        {
            switch (A_0)
            {
                case (DradaVexPdf.PdfTextVAlign.Top):
                    return Orientation.Top;
                case (DradaVexPdf.PdfTextVAlign.Middle):
                    return Orientation.Middle;
                case (DradaVexPdf.PdfTextVAlign.Bottom):
                    return Orientation.Bottom;
            }
            // An unmatched value is treated as Top, the same as PdfTextVAlign.Top.
            return Orientation.Top;
        }
        /// <summary>
        /// Maps the three colour spaces; only GrayScale is renamed, to Gray.
        /// </summary>
        public static ColorModel ToColorSpaceCode(PdfColorSpace A_0)
        {
            switch (A_0)
            {
                case (DradaVexPdf.PdfColorSpace.Rgb):
                    return ColorModel.Rgb;
                case (DradaVexPdf.PdfColorSpace.Cmyk):
                    return ColorModel.Cmyk;
                case (DradaVexPdf.PdfColorSpace.GrayScale):
                    return ColorModel.Gray;
            }
            // Any other colour space value is reported as Rgb.
            return ColorModel.Rgb;
        }

        /// <summary>
        /// Only None and Custom have cases; every other library value takes the fallback.
        /// </summary>
        public static ColorProfileCode ToColorProfileCode(PdfColorProfile A_0)
        {
            switch (A_0)
            {
                case (PdfColorProfile.None):
                    return ColorProfileCode.None;
                case (PdfColorProfile.Custom):
                    return ColorProfileCode.Custom;
            }
            // The fallback None is also the result for PdfColorProfile.None.
            return ColorProfileCode.None;
        }

        /// <summary>
        /// Translates all sixteen blend modes by name, except that the library's Dodge and Burn
        /// become ColorDodge and ColorBurn.
        /// </summary>
        public static BlendingModeCode ToBlendingModeCode(PdfBlendingMode A_0)
        {
            switch (A_0)
            {
                case (PdfBlendingMode.Normal):
                    return BlendingModeCode.Normal;
                case (PdfBlendingMode.Multiply):
                    return BlendingModeCode.Multiply;
                case (PdfBlendingMode.Screen):
                    return BlendingModeCode.Screen;
                case (PdfBlendingMode.Overlay):
                    return BlendingModeCode.Overlay;
                case (PdfBlendingMode.Darken):
                    return BlendingModeCode.Darken;
                case (PdfBlendingMode.Lighten):
                    return BlendingModeCode.Lighten;
                case (PdfBlendingMode.Dodge):
                    // Renamed case: the library's Dodge is the program's ColorDodge, as Burn is
                    // ColorBurn below.
                    return BlendingModeCode.ColorDodge;
                case (PdfBlendingMode.Burn):
                    return BlendingModeCode.ColorBurn;
                case (PdfBlendingMode.HardLight):
                    return BlendingModeCode.HardLight;
                case (PdfBlendingMode.SoftLight):
                    return BlendingModeCode.SoftLight;
                case (PdfBlendingMode.Difference):
                    return BlendingModeCode.Difference;
                case (PdfBlendingMode.Exclusion):
                    return BlendingModeCode.Exclusion;
                case (PdfBlendingMode.Hue):
                    return BlendingModeCode.Hue;
                case (PdfBlendingMode.Saturation):
                    return BlendingModeCode.Saturation;
                case (PdfBlendingMode.Color):
                    return BlendingModeCode.Color;
                case (PdfBlendingMode.Luminosity):
                    return BlendingModeCode.Luminosity;
            }
            // Unrecognised blend values become Normal.
            return BlendingModeCode.Normal;
        }

        /// <summary>
        /// Maps the four quarter-turn rotations; no other angle has a case.
        /// </summary>
        public static PageRotationCode ToPageRotationCode(PdfPageRotation A_0)
        {
            switch (A_0)
            {
                case (PdfPageRotation.R0):
                    return PageRotationCode.Rotate0;
                case (PdfPageRotation.R90):
                    return PageRotationCode.Rotate90;
                case (PdfPageRotation.R180):
                    return PageRotationCode.Rotate180;
                case (PdfPageRotation.R270):
                    return PageRotationCode.Rotate270;
            }
            // Any rotation outside the four cases is reported as no rotation, Rotate0.
            return PageRotationCode.Rotate0;
        }


        /// <summary>
        /// Reverses ToPageRotationCode for the four named codes, then handles unnamed integer codes
        /// below.
        /// </summary>
        public static PdfPageRotation FromPageRotationCode(PageRotationCode A_0)
        {
            switch (A_0)
            {
                case (PageRotationCode.Rotate0):
                    return PdfPageRotation.R0;
                case (PageRotationCode.Rotate90):
                    return PdfPageRotation.R90;
                case (PageRotationCode.Rotate180):
                    return PdfPageRotation.R180;
                case (PageRotationCode.Rotate270):
                    return PdfPageRotation.R270;
            }
            // For a negative code, 360 is added and the sum is cast. For example, an underlying
            // value of -90 gives 360 + -90 = 270, and the cast produces whichever PdfPageRotation
            // has integer value 270. The cast is not range-checked, so a sum that names no member
            // still passes through as an unnamed value. A value below -360, such as -450, stays
            // negative after one addition (-90).
            if ((int)A_0 < 0)
            {
                return (PdfPageRotation)(360 + ((int)A_0));
            }
            else
            {
                // A non-negative code that matched no case, for example 45, is not reduced modulo
                // 360 but becomes R0.
                return PdfPageRotation.R0;
            }
        }


        /// <summary>
        /// Converts the line join style into the Index enum, dropping the Join suffix, so MiterJoin
        /// becomes Miter.
        /// </summary>
        public static Index ToLineJoinCode(PdfLineJoinStyle A_0)
        {
            switch (A_0)
            {
                case (PdfLineJoinStyle.Default):
                    return Index.Default;
                case (PdfLineJoinStyle.MiterJoin):
                    return Index.Miter;
                case (PdfLineJoinStyle.BevelJoin):
                    return Index.Bevel;
                case (PdfLineJoinStyle.RoundJoin):
                    return Index.Round;
            }
            // Unknown join styles map to Default, the same as PdfLineJoinStyle.Default.
            return Index.Default;
        }
        /// <summary>
        /// Converts line caps by dropping the Cap suffix: ButtCap becomes Butt and
        /// ProjectingSquareCap becomes ProjectingSquare.
        /// </summary>
        public static LineCapCode ToLineCapCode(PdfLineCapStyle A_0)
        {
            switch (A_0)
            {
                case (PdfLineCapStyle.Default):
                    return LineCapCode.Default;
                case (PdfLineCapStyle.ButtCap):
                    return LineCapCode.Butt;
                case (PdfLineCapStyle.RoundCap):
                    return LineCapCode.Round;
                case (PdfLineCapStyle.ProjectingSquareCap):
                    return LineCapCode.ProjectingSquare;
            }
            // Unknown cap styles map to Default.
            return LineCapCode.Default;
        }

        /// <summary>
        /// Produces a System.Drawing.Drawing2D.DashStyle for drawing with GDI+ pens. Both Default
        /// and Solid give DashStyle.Solid, so the mapping cannot be reversed uniquely.
        /// </summary>
        public static System.Drawing.Drawing2D.DashStyle ToDashStyle(PdfLineDashPattern A_0)
        {
            switch (A_0)
            {
                case (PdfLineDashPattern.Default):
                    return System.Drawing.Drawing2D.DashStyle.Solid;
                case (PdfLineDashPattern.Solid):
                    return System.Drawing.Drawing2D.DashStyle.Solid;
                case (PdfLineDashPattern.Dash):
                    return System.Drawing.Drawing2D.DashStyle.Dash;
                case (PdfLineDashPattern.Dot):
                    return System.Drawing.Drawing2D.DashStyle.Dot;
                case (PdfLineDashPattern.DashDot):
                    return System.Drawing.Drawing2D.DashStyle.DashDot;
                case (PdfLineDashPattern.DashDotDot):
                    return System.Drawing.Drawing2D.DashStyle.DashDotDot;
            }
            // Unrecognised dash patterns are also drawn as Solid, so this method never returns
            // DashStyle.Custom.
            return System.Drawing.Drawing2D.DashStyle.Solid;
        }

        /// <summary>
        /// Maps the three encryption levels by name.
        /// </summary>
        public static EncryptionLevelCode ToEncryptionLevelCode(PdfEncryptionLevel A_0)
        {
            switch (A_0)
            {
                case (PdfEncryptionLevel.Low):
                    return EncryptionLevelCode.Low;
                case (PdfEncryptionLevel.High):
                    return EncryptionLevelCode.High;
                case (PdfEncryptionLevel.VeryHigh):
                    return EncryptionLevelCode.VeryHigh;
            }
            // The fallback is High, not Low, the first level listed, so an unrecognised value gets
            // the middle level.
            return EncryptionLevelCode.High;
        }


        /// <summary>
        /// Reverses ToEncryptionLevelCode for Low, High and VeryHigh.
        /// </summary>
        public static PdfEncryptionLevel FromEncryptionLevelCode(EncryptionLevelCode A_0)
        {
            switch (A_0)
            {
                case (EncryptionLevelCode.Low):
                    return PdfEncryptionLevel.Low;
                case (EncryptionLevelCode.High):
                    return PdfEncryptionLevel.High;
                case (EncryptionLevelCode.VeryHigh):
                    return PdfEncryptionLevel.VeryHigh;
            }
            // Unmatched codes again fall back to High, keeping both directions consistent.
            return PdfEncryptionLevel.High;
        }
        /// <summary>
        /// Only the letter case differs between the two enums: RC4 becomes Rc4 and AES becomes Aes.
        /// </summary>
        public static EncryptionModeCode ToEncryptionModeCode(PdfEncryptionMode A_0)
        {
            switch (A_0)
            {
                case (PdfEncryptionMode.RC4):
                    return EncryptionModeCode.Rc4;
                case (PdfEncryptionMode.AES):
                    return EncryptionModeCode.Aes;
            }
            // Any other mode is reported as Rc4.
            return EncryptionModeCode.Rc4;
        }
        /// <summary>
        /// Reverses ToEncryptionModeCode for both members.
        /// </summary>
        public static DradaVexPdf.PdfEncryptionMode FromEncryptionModeCode(EncryptionModeCode A_0)
        {
            switch (A_0)
            {
                case (EncryptionModeCode.Rc4):
                    return PdfEncryptionMode.RC4;
                case (EncryptionModeCode.Aes):
                    return PdfEncryptionMode.AES;
            }
            // Unmatched codes fall back to RC4.
            return PdfEncryptionMode.RC4;
        }
        /// <summary>
        /// Translates the seven destination view modes, whose names are identical in both enums.
        /// </summary>
        public static DestinationViewCode ToDestinationViewCode(PdfDestinationViewMode A_0)
        {
            switch (A_0)
            {
                case (PdfDestinationViewMode.XYZ):
                    return DestinationViewCode.XYZ;
                case (PdfDestinationViewMode.Fit):
                    return DestinationViewCode.Fit;
                case (PdfDestinationViewMode.FitH):
                    return DestinationViewCode.FitH;
                case (PdfDestinationViewMode.FitBH):
                    return DestinationViewCode.FitBH;
                case (PdfDestinationViewMode.FitV):
                    return DestinationViewCode.FitV;
                case (PdfDestinationViewMode.FitBV):
                    return DestinationViewCode.FitBV;
                case (PdfDestinationViewMode.FitB):
                    return DestinationViewCode.FitB;
            }
            // Any other view mode becomes XYZ, the first case.
            return DestinationViewCode.XYZ;
        }
        /// <summary>
        /// Reverses ToDestinationViewCode for all seven members.
        /// </summary>
        public static DradaVexPdf.PdfDestinationViewMode FromDestinationViewCode(DestinationViewCode A_0)
        {
            switch (A_0)
            {
                case (DestinationViewCode.XYZ):
                    return PdfDestinationViewMode.XYZ;
                case (DestinationViewCode.Fit):
                    return PdfDestinationViewMode.Fit;
                case (DestinationViewCode.FitH):
                    return PdfDestinationViewMode.FitH;
                case (DestinationViewCode.FitBH):
                    return PdfDestinationViewMode.FitBH;
                case (DestinationViewCode.FitV):
                    return PdfDestinationViewMode.FitV;
                case (DestinationViewCode.FitBV):
                    return PdfDestinationViewMode.FitBV;
                case (DestinationViewCode.FitB):
                    return PdfDestinationViewMode.FitB;
            }
            // Unmatched codes fall back to XYZ.
            return PdfDestinationViewMode.XYZ;
        }


        /// <summary>
        /// Maps the seven note icon types by identical names.
        /// </summary>
        public static TextNoteIconCode ToTextNoteIconCode(PdfTextNoteIconType A_0)
        {
            switch (A_0)
            {
                case (PdfTextNoteIconType.Comment):
                    return TextNoteIconCode.Comment;
                case (PdfTextNoteIconType.Key):
                    return TextNoteIconCode.Key;
                case (PdfTextNoteIconType.Note):
                    return TextNoteIconCode.Note;
                case (PdfTextNoteIconType.Help):
                    return TextNoteIconCode.Help;
                case (PdfTextNoteIconType.NewParagraph):
                    return TextNoteIconCode.NewParagraph;
                case (PdfTextNoteIconType.Paragraph):
                    return TextNoteIconCode.Paragraph;
                case (PdfTextNoteIconType.Insert):
                    return TextNoteIconCode.Insert;
            }
            // The fallback is Note, the third case, rather than the first case, Comment.
            return TextNoteIconCode.Note;
        }
        /// <summary>
        /// Reverses ToTextNoteIconCode for all seven icons.
        /// </summary>
        public static PdfTextNoteIconType FromTextNoteIconCode(TextNoteIconCode A_0)
        {
            switch (A_0)
            {
                case (TextNoteIconCode.Comment):
                    return PdfTextNoteIconType.Comment;
                case (TextNoteIconCode.Key):
                    return PdfTextNoteIconType.Key;
                case (TextNoteIconCode.Note):
                    return PdfTextNoteIconType.Note;
                case (TextNoteIconCode.Help):
                    return PdfTextNoteIconType.Help;
                case (TextNoteIconCode.NewParagraph):
                    return PdfTextNoteIconType.NewParagraph;
                case (TextNoteIconCode.Paragraph):
                    return PdfTextNoteIconType.Paragraph;
                case (TextNoteIconCode.Insert):
                    return PdfTextNoteIconType.Insert;
            }
            // Unmatched codes also become Note, the same fallback as the opposite direction.
            return PdfTextNoteIconType.Note;
        }
        /// <summary>
        /// Adds a Use prefix on the program side and abbreviates two names: Thumbnails becomes
        /// UseThumbs and OptionalContent becomes UseOC.
        /// </summary>
        public static FullScreenExitCode ToFullScreenExitCode(PdfFullScreenExitMode A_0)
        {
            switch (A_0)
            {
                case (PdfFullScreenExitMode.None):
                    return FullScreenExitCode.UseNone;
                case (PdfFullScreenExitMode.Outlines):
                    return FullScreenExitCode.UseOutlines;
                case (PdfFullScreenExitMode.Thumbnails):
                    return FullScreenExitCode.UseThumbs;
                case (PdfFullScreenExitMode.OptionalContent):
                    return FullScreenExitCode.UseOC;
            }
            // Unknown values become UseNone.
            return FullScreenExitCode.UseNone;
        }
        /// <summary>
        /// Reverses ToFullScreenExitCode for the four members.
        /// </summary>
        public static PdfFullScreenExitMode FromFullScreenExitCode(FullScreenExitCode A_0)
        {
            switch (A_0)
            {
                case (FullScreenExitCode.UseNone):
                    return PdfFullScreenExitMode.None;
                case (FullScreenExitCode.UseOutlines):
                    return PdfFullScreenExitMode.Outlines;
                case (FullScreenExitCode.UseThumbs):
                    return PdfFullScreenExitMode.Thumbnails;
                case (FullScreenExitCode.UseOC):
                    return PdfFullScreenExitMode.OptionalContent;
            }
            // Unmatched codes fall back to None.
            return PdfFullScreenExitMode.None;
        }

        /// <summary>
        /// Maps the two reading directions by identical names.
        /// </summary>
        public static ReadingOrderCode ToReadingOrderCode(PdfReadingOrder A_0)
        {
            switch (A_0)
            {
                case (PdfReadingOrder.LeftToRight):
                    return ReadingOrderCode.LeftToRight;
                case (PdfReadingOrder.RightToLeft):
                    return ReadingOrderCode.RightToLeft;
            }
            // Anything else is read as LeftToRight.
            return ReadingOrderCode.LeftToRight;
        }
        /// <summary>
        /// Reverses ToReadingOrderCode.
        /// </summary>
        public static PdfReadingOrder FromReadingOrderCode(ReadingOrderCode A_0)
        {
            switch (A_0)
            {
                case (ReadingOrderCode.LeftToRight):
                    return PdfReadingOrder.LeftToRight;
                case (ReadingOrderCode.RightToLeft):
                    return PdfReadingOrder.RightToLeft;
            }
            // Unmatched codes fall back to LeftToRight.
            return PdfReadingOrder.LeftToRight;
        }
        /// <summary>
        /// Maps the four page layouts by identical names.
        /// </summary>
        public static PageLayoutCode ToPageLayoutCode(PdfPageLayout A_0)
        {
            switch (A_0)
            {
                case (PdfPageLayout.SinglePage):
                    return PageLayoutCode.SinglePage;
                case (PdfPageLayout.OneColumn):
                    return PageLayoutCode.OneColumn;
                case (PdfPageLayout.TwoColumnLeft):
                    return PageLayoutCode.TwoColumnLeft;
                case (PdfPageLayout.TwoColumnRight):
                    return PageLayoutCode.TwoColumnRight;
            }
            // Unknown layouts become SinglePage.
            return PageLayoutCode.SinglePage;
        }
        /// <summary>
        /// Reverses ToPageLayoutCode for the four layouts.
        /// </summary>
        public static PdfPageLayout FromPageLayoutCode(PageLayoutCode A_0)
        {
            switch (A_0)
            {
                case (PageLayoutCode.SinglePage):
                    return PdfPageLayout.SinglePage;
                case (PageLayoutCode.OneColumn):
                    return PdfPageLayout.OneColumn;
                case (PageLayoutCode.TwoColumnLeft):
                    return PdfPageLayout.TwoColumnLeft;
                case (PageLayoutCode.TwoColumnRight):
                    return PdfPageLayout.TwoColumnRight;
            }
            // Unmatched codes fall back to SinglePage.
            return PdfPageLayout.SinglePage;
        }
        /// <summary>
        /// Adds a Use prefix to five of the six modes, for example Attachments becomes
        /// UseAttachments and OptionalContent becomes UseOC. FullScreen keeps its plain name.
        /// </summary>
        public static PageModeCode ToPageModeCode(PdfPageMode A_0)
        {
            switch (A_0)
            {
                case (PdfPageMode.None):
                    return PageModeCode.UseNone;
                case (PdfPageMode.Outlines):
                    return PageModeCode.UseOutlines;
                case (PdfPageMode.FullScreen):
                    return PageModeCode.FullScreen;
                case (PdfPageMode.OptionalContent):
                    return PageModeCode.UseOC;
                case (PdfPageMode.Attachments):
                    return PageModeCode.UseAttachments;
                case (PdfPageMode.Thumbnails):
                    return PageModeCode.UseThumbs;
            }
            // Unknown page modes become UseNone.
            return PageModeCode.UseNone;
        }
        /// <summary>
        /// Reverses ToPageModeCode for all six members.
        /// </summary>
        public static PdfPageMode FromPageModeCode(PageModeCode A_0)
        {
            switch (A_0)
            {
                case (PageModeCode.UseNone):
                    return PdfPageMode.None;
                case (PageModeCode.UseOutlines):
                    return PdfPageMode.Outlines;
                case (PageModeCode.FullScreen):
                    return PdfPageMode.FullScreen;
                case (PageModeCode.UseOC):
                    return PdfPageMode.OptionalContent;
                case (PageModeCode.UseAttachments):
                    return PdfPageMode.Attachments;
                case (PageModeCode.UseThumbs):
                    return PdfPageMode.Thumbnails;
            }
            // Unmatched codes fall back to None.
            return PdfPageMode.None;
        }
        /// <summary>
        /// Converts the three document standards Pdf, PdfA and PdfX into the same-named members of
        /// FloatMode.
        /// </summary>
        public static FloatMode ToStandardCode(PdfStandard A_0)
        {
            switch (A_0)
            {
                case (PdfStandard.Pdf):
                    return FloatMode.Pdf;
                case (PdfStandard.PdfA):
                    return FloatMode.PdfA;
                case (PdfStandard.PdfX):
                    return FloatMode.PdfX;
            }
            // Any other standard is reported as plain Pdf.
            return FloatMode.Pdf;
        }
        /// <summary>
        /// Only NoBorder is renamed, to None; the two fixed styles keep their names.
        /// </summary>
        public static BorderStyleCode ToBorderStyleCode(PdfBorderStyle A_0)
        {
            switch (A_0)
            {
                case (PdfBorderStyle.Fixed3D):
                    return BorderStyleCode.Fixed3D;
                case (PdfBorderStyle.FixedSingle):
                    return BorderStyleCode.FixedSingle;
                case (PdfBorderStyle.NoBorder):
                    return BorderStyleCode.None;
            }
            // Unknown values fall back to None, the same result as NoBorder.
            return BorderStyleCode.None;
        }

        /// <summary>
        /// Reverses ToBorderStyleCode for all three styles.
        /// </summary>
        public static PdfBorderStyle FromBorderStyleCode(BorderStyleCode A_0)
        {
            switch (A_0)
            {
                case (BorderStyleCode.Fixed3D):
                    return PdfBorderStyle.Fixed3D;
                case (BorderStyleCode.FixedSingle):
                    return PdfBorderStyle.FixedSingle;
                case (BorderStyleCode.None):
                    return PdfBorderStyle.NoBorder;
            }
            // Unmatched codes fall back to NoBorder.
            return PdfBorderStyle.NoBorder;
        }
        /// <summary>
        /// Fourteen named base fonts map onto their program counterparts. The library's Default
        /// becomes Custom, while a value matching no case becomes Helvetica, so Default and an
        /// unknown value give different results.
        /// </summary>
        public static StandardFontCode ToStandardFontCode(PdfStandardFont A_0)
        {
            switch (A_0)
            {
                case (PdfStandardFont.TimesRoman):
                    return StandardFontCode.TimesRoman;
                case (PdfStandardFont.TimesBold):
                    return StandardFontCode.TimesBold;
                case (PdfStandardFont.TimesItalic):
                    return StandardFontCode.TimesItalic;
                case (PdfStandardFont.TimesBoldItalic):
                    return StandardFontCode.TimesBoldItalic;
                case (PdfStandardFont.Helvetica):
                    return StandardFontCode.Helvetica;
                case (PdfStandardFont.HelveticaBold):
                    return StandardFontCode.HelveticaBold;
                case (PdfStandardFont.HelveticaOblique):
                    return StandardFontCode.HelveticaOblique;
                case (PdfStandardFont.HelveticaBoldOblique):
                    return StandardFontCode.HelvetivaBoldOblique;
                case (PdfStandardFont.Courier):
                    return StandardFontCode.Courier;
                case (PdfStandardFont.CourierBold):
                    return StandardFontCode.CourierBold;
                case (PdfStandardFont.CourierOblique):
                    return StandardFontCode.CourierOblique;
                case (PdfStandardFont.CourierBoldOblique):
                    return StandardFontCode.CourierBoldOblique;
                case (PdfStandardFont.Symbol):
                    return StandardFontCode.Symbol;
                case (PdfStandardFont.ZapfDingbats):
                    return StandardFontCode.ZapfDingbats;
                // Default is the one case that does not map to a font of the same name.
                case (PdfStandardFont.Default):
                    return StandardFontCode.Custom;
            }
            // Unrecognised fonts fall back to Helvetica, not Custom.
            return StandardFontCode.Helvetica;
        }
        /// <summary>
        /// Maps certificate store kinds onto short store codes: Personal to MY, Root to ROOT,
        /// Publishers to SPC and CertificationAuthority to CA.
        /// </summary>
        public static CertificateStoreCode ToCertificateStoreCode(CertificatesStoreTypes A_0)
        {
            switch (A_0)
            {
                case (CertificatesStoreTypes.Personal):
                    return CertificateStoreCode.MY;
                case (CertificatesStoreTypes.Root):
                    return CertificateStoreCode.ROOT;
                case (CertificatesStoreTypes.Publishers):
                    return CertificateStoreCode.SPC;
                case (CertificatesStoreTypes.CertificationAuthority):
                    return CertificateStoreCode.CA;
            }
            // Any other store type falls back to MY, the same result as Personal.
            return CertificateStoreCode.MY;
        }

    }
}
