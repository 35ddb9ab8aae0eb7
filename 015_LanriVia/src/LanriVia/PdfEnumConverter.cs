/*
 * Converts option values set on the public API into the matching internal enums, and for most
 * option families converts internal values back so the public side can report what is stored.
 * Every method is a static lookup, either a switch or a single equality test, with no shared
 * fields, so the result depends only on the argument and calls can come in any order. Named
 * members map one to one, sometimes under a different name, and any unmatched value, such as an
 * integer cast to the enum, falls to a fixed default chosen per family. Because of those defaults,
 * a round trip through an internal value and back keeps only the named members; text alignment,
 * color space, color profile, blending, line styles, standard, fonts and certificate stores only
 * go inward here.
 */
namespace LanriVia
{
    /// <summary>
    /// Every member is static and reads no field, so the same input always gives the same output.
    /// </summary>
    internal class PdfEnumConverter
    {
        /// <summary>
        /// Two-way test, not a full switch: only Landscape becomes internal Landscape, and Portrait
        /// or any other value, including an undefined integer cast to the enum, becomes Portrait.
        /// </summary>
        public static Alignment ToInternalPageOrientation(global::DradaVexPdf.PdfPageOrientation value)
        {
            if (value == global::DradaVexPdf.PdfPageOrientation.Landscape)
            {
                return Alignment.Landscape;
            }

            return Alignment.Portrait;
        }

        /// <summary>
        /// Mirror of ToInternalPageOrientation with the same Portrait fallback, so any value that
        /// reached the internal side through that method comes back unchanged.
        /// </summary>
        public static global::DradaVexPdf.PdfPageOrientation ToPublicPageOrientation(Alignment value)
        {
            if (value == Alignment.Landscape)
            {
                return global::DradaVexPdf.PdfPageOrientation.Landscape;
            }

            return global::DradaVexPdf.PdfPageOrientation.Portrait;
        }

        /// <summary>
        /// The public edge names are shortened on the internal side, so LeftEdge becomes Left and
        /// TopEdge becomes Top, while None and Fill keep their names.
        /// </summary>
        public static DockingModeKind ToInternalDockingMode(global::DradaVexPdf.PdfDockingMode value)
        {
            switch (value)
            {
            case global::DradaVexPdf.PdfDockingMode.None:
                return DockingModeKind.None;
            case global::DradaVexPdf.PdfDockingMode.LeftEdge:
                return DockingModeKind.Left;
            case global::DradaVexPdf.PdfDockingMode.BottomEdge:
                return DockingModeKind.Bottom;
            case global::DradaVexPdf.PdfDockingMode.TopEdge:
                return DockingModeKind.Top;
            case global::DradaVexPdf.PdfDockingMode.RightEdge:
                return DockingModeKind.Right;
            case global::DradaVexPdf.PdfDockingMode.Fill:
                return DockingModeKind.Fill;
            // Unmatched input means no docking rather than an exception, which matches the None
            // fallback in ToPublicDockingMode so both directions agree on unknown values.
            default:
                return DockingModeKind.None;
            }
        }

        /// <summary>
        /// Inverse of ToInternalDockingMode: each internal kind maps back to the same public member
        /// it came from, e.g. Bottom returns BottomEdge.
        /// </summary>
        public static global::DradaVexPdf.PdfDockingMode ToPublicDockingMode(DockingModeKind value)
        {
            switch (value)
            {
            case DockingModeKind.None:
                return global::DradaVexPdf.PdfDockingMode.None;
            case DockingModeKind.Left:
                return global::DradaVexPdf.PdfDockingMode.LeftEdge;
            case DockingModeKind.Bottom:
                return global::DradaVexPdf.PdfDockingMode.BottomEdge;
            case DockingModeKind.Top:
                return global::DradaVexPdf.PdfDockingMode.TopEdge;
            case DockingModeKind.Right:
                return global::DradaVexPdf.PdfDockingMode.RightEdge;
            case DockingModeKind.Fill:
                return global::DradaVexPdf.PdfDockingMode.Fill;
            default:
                return global::DradaVexPdf.PdfDockingMode.None;
            }
        }

        /// <summary>
        /// Centered is the only renamed member, becoming Center; the four corners keep their names.
        /// </summary>
        public static AnchoringModeKind ToInternalAnchoringMode(global::DradaVexPdf.PdfAnchoringMode value)
        {
            switch (value)
            {
            case global::DradaVexPdf.PdfAnchoringMode.None:
                return AnchoringModeKind.None;
            case global::DradaVexPdf.PdfAnchoringMode.Centered:
                return AnchoringModeKind.Center;
            case global::DradaVexPdf.PdfAnchoringMode.BottomLeft:
                return AnchoringModeKind.BottomLeft;
            case global::DradaVexPdf.PdfAnchoringMode.TopRight:
                return AnchoringModeKind.TopRight;
            case global::DradaVexPdf.PdfAnchoringMode.TopLeft:
                return AnchoringModeKind.TopLeft;
            case global::DradaVexPdf.PdfAnchoringMode.BottomRight:
                return AnchoringModeKind.BottomRight;
            // An unknown anchoring value becomes None, the same result an explicit None gives.
            default:
                return AnchoringModeKind.None;
            }
        }

        /// <summary>
        /// Reverses ToInternalAnchoringMode member for member, with None as the fallback on both
        /// sides, so a round trip returns the starting value for every named member.
        /// </summary>
        public static global::DradaVexPdf.PdfAnchoringMode ToPublicAnchoringMode(AnchoringModeKind value)
        {
            switch (value)
            {
            case AnchoringModeKind.None:
                return global::DradaVexPdf.PdfAnchoringMode.None;
            case AnchoringModeKind.Center:
                return global::DradaVexPdf.PdfAnchoringMode.Centered;
            case AnchoringModeKind.BottomLeft:
                return global::DradaVexPdf.PdfAnchoringMode.BottomLeft;
            case AnchoringModeKind.TopRight:
                return global::DradaVexPdf.PdfAnchoringMode.TopRight;
            case AnchoringModeKind.TopLeft:
                return global::DradaVexPdf.PdfAnchoringMode.TopLeft;
            case AnchoringModeKind.BottomRight:
                return global::DradaVexPdf.PdfAnchoringMode.BottomRight;
            default:
                return global::DradaVexPdf.PdfAnchoringMode.None;
            }
        }

        /// <summary>
        /// Only the inward direction exists for horizontal alignment; Default is mapped on purpose
        /// and is also the fallback, so an unknown value and an explicit Default give the same
        /// result.
        /// </summary>
        public static TextAlignment ToInternalTextHAlign(global::DradaVexPdf.PdfTextHAlign value)
        {
            switch (value)
            {
            case global::DradaVexPdf.PdfTextHAlign.Center:
                return TextAlignment.Center;
            case global::DradaVexPdf.PdfTextHAlign.Left:
                return TextAlignment.Left;
            case global::DradaVexPdf.PdfTextHAlign.Justify:
                return TextAlignment.Justify;
            case global::DradaVexPdf.PdfTextHAlign.Default:
                return TextAlignment.Default;
            case global::DradaVexPdf.PdfTextHAlign.Right:
                return TextAlignment.Right;
            default:
                return TextAlignment.Default;
            }
        }

        /// <summary>
        /// Vertical alignment goes into the FlagMode enum; Top is both an explicit case and the
        /// fallback, so an undefined value gives top alignment rather than an error.
        /// </summary>
        public static FlagMode ToInternalTextVAlign(global::DradaVexPdf.PdfTextVAlign value)
        {
            switch (value)
            {
            case global::DradaVexPdf.PdfTextVAlign.Middle:
                return FlagMode.Middle;
            case global::DradaVexPdf.PdfTextVAlign.Bottom:
                return FlagMode.Bottom;
            case global::DradaVexPdf.PdfTextVAlign.Top:
                return FlagMode.Top;
            default:
                return FlagMode.Top;
            }
        }

        /// <summary>
        /// GrayScale is the one renamed member, becoming Gray; an unmatched value is treated as
        /// Rgb.
        /// </summary>
        public static CanvasOptions ToInternalColorSpace(global::DradaVexPdf.PdfColorSpace value)
        {
            switch (value)
            {
            case global::DradaVexPdf.PdfColorSpace.Cmyk:
                return CanvasOptions.Cmyk;
            case global::DradaVexPdf.PdfColorSpace.Rgb:
                return CanvasOptions.Rgb;
            case global::DradaVexPdf.PdfColorSpace.GrayScale:
                return CanvasOptions.Gray;
            default:
                return CanvasOptions.Rgb;
            }
        }

        /// <summary>
        /// Only Custom survives: every other public profile value, whatever it is, becomes None, so
        /// the internal side keeps just the choice of using a custom profile or not.
        /// </summary>
        public static ColorProfileKind ToInternalColorProfile(global::DradaVexPdf.PdfColorProfile value)
        {
            if (value == global::DradaVexPdf.PdfColorProfile.Custom)
            {
                return ColorProfileKind.Custom;
            }

            return ColorProfileKind.None;
        }

        /// <summary>
        /// Two members are renamed, Burn to ColorBurn and Dodge to ColorDodge; the other fourteen
        /// keep their names.
        /// </summary>
        public static BlendModeKind ToInternalBlendMode(global::DradaVexPdf.PdfBlendingMode value)
        {
            switch (value)
            {
            case global::DradaVexPdf.PdfBlendingMode.Luminosity:
                return BlendModeKind.Luminosity;
            case global::DradaVexPdf.PdfBlendingMode.Hue:
                return BlendModeKind.Hue;
            case global::DradaVexPdf.PdfBlendingMode.Burn:
                return BlendModeKind.ColorBurn;
            case global::DradaVexPdf.PdfBlendingMode.Saturation:
                return BlendModeKind.Saturation;
            case global::DradaVexPdf.PdfBlendingMode.Normal:
                return BlendModeKind.Normal;
            case global::DradaVexPdf.PdfBlendingMode.Multiply:
                return BlendModeKind.Multiply;
            case global::DradaVexPdf.PdfBlendingMode.Screen:
                return BlendModeKind.Screen;
            case global::DradaVexPdf.PdfBlendingMode.Exclusion:
                return BlendModeKind.Exclusion;
            case global::DradaVexPdf.PdfBlendingMode.Dodge:
                return BlendModeKind.ColorDodge;
            case global::DradaVexPdf.PdfBlendingMode.Overlay:
                return BlendModeKind.Overlay;
            case global::DradaVexPdf.PdfBlendingMode.SoftLight:
                return BlendModeKind.SoftLight;
            case global::DradaVexPdf.PdfBlendingMode.Darken:
                return BlendModeKind.Darken;
            case global::DradaVexPdf.PdfBlendingMode.Color:
                return BlendModeKind.Color;
            case global::DradaVexPdf.PdfBlendingMode.Difference:
                return BlendModeKind.Difference;
            case global::DradaVexPdf.PdfBlendingMode.HardLight:
                return BlendModeKind.HardLight;
            case global::DradaVexPdf.PdfBlendingMode.Lighten:
                return BlendModeKind.Lighten;
            // An unknown blending value falls back to Normal, the same as an explicit Normal.
            default:
                return BlendModeKind.Normal;
            }
        }

        /// <summary>
        /// Each named rotation maps to the internal kind of the same angle, e.g. R180 becomes
        /// Rotate180; any other value becomes Rotate0, so no rotation is applied.
        /// </summary>
        public static PageRotationKind ToInternalPageRotation(global::DradaVexPdf.PdfPageRotation value)
        {
            switch (value)
            {
            case global::DradaVexPdf.PdfPageRotation.R0:
                return PageRotationKind.Rotate0;
            case global::DradaVexPdf.PdfPageRotation.R90:
                return PageRotationKind.Rotate90;
            case global::DradaVexPdf.PdfPageRotation.R180:
                return PageRotationKind.Rotate180;
            case global::DradaVexPdf.PdfPageRotation.R270:
                return PageRotationKind.Rotate270;
            default:
                return PageRotationKind.Rotate0;
            }
        }

        /// <summary>
        /// The switch handles the four named kinds; anything else falls through to the integer
        /// checks below, so unlike the other inverses the fallback depends on the sign of the
        /// value.
        /// </summary>
        public static global::DradaVexPdf.PdfPageRotation ToPublicPageRotation(PageRotationKind value)
        {
            switch (value)
            {
            case PageRotationKind.Rotate0:
                return global::DradaVexPdf.PdfPageRotation.R0;
            case PageRotationKind.Rotate90:
                return global::DradaVexPdf.PdfPageRotation.R90;
            case PageRotationKind.Rotate180:
                return global::DradaVexPdf.PdfPageRotation.R180;
            case PageRotationKind.Rotate270:
                return global::DradaVexPdf.PdfPageRotation.R270;
            }

            // A nonnegative value that matched no case is treated as no rotation; an internal
            // value cast from 45, for example, returns R0.
            if ((int)value >= 0)
            {
                return global::DradaVexPdf.PdfPageRotation.R0;
            }

            // A negative value gets 360 added to its underlying integer and is cast back, e.g. -90
            // gives 270 and -180 gives 180; the result is a named public member only if the public
            // enum uses those integers, and a value below -360 stays negative, e.g. -450 gives
            // -90.
            return (global::DradaVexPdf.PdfPageRotation)(360 + (int)value);
        }

        /// <summary>
        /// Round, Miter and Bevel lose their Join suffix on the internal side; Default is explicit
        /// and is also the fallback.
        /// </summary>
        public static LineJoinKind ToInternalLineJoin(global::DradaVexPdf.PdfLineJoinStyle value)
        {
            switch (value)
            {
            case global::DradaVexPdf.PdfLineJoinStyle.Default:
                return LineJoinKind.Default;
            case global::DradaVexPdf.PdfLineJoinStyle.RoundJoin:
                return LineJoinKind.Round;
            case global::DradaVexPdf.PdfLineJoinStyle.MiterJoin:
                return LineJoinKind.Miter;
            case global::DradaVexPdf.PdfLineJoinStyle.BevelJoin:
                return LineJoinKind.Bevel;
            default:
                return LineJoinKind.Default;
            }
        }

        /// <summary>
        /// ProjectingSquareCap, RoundCap and ButtCap drop the Cap suffix; Default is both a case
        /// and the fallback.
        /// </summary>
        public static LineCapKind ToInternalLineCap(global::DradaVexPdf.PdfLineCapStyle value)
        {
            switch (value)
            {
            case global::DradaVexPdf.PdfLineCapStyle.Default:
                return LineCapKind.Default;
            case global::DradaVexPdf.PdfLineCapStyle.ProjectingSquareCap:
                return LineCapKind.ProjectingSquare;
            case global::DradaVexPdf.PdfLineCapStyle.RoundCap:
                return LineCapKind.Round;
            case global::DradaVexPdf.PdfLineCapStyle.ButtCap:
                return LineCapKind.Butt;
            default:
                return LineCapKind.Default;
            }
        }

        /// <summary>
        /// Returns a System.Drawing DashStyle rather than an internal enum; both Default and Solid
        /// give Solid, as does any unknown value, so DashStyle.Custom is never returned.
        /// </summary>
        public static global::System.Drawing.Drawing2D.DashStyle ToDashStyle(global::DradaVexPdf.PdfLineDashPattern value)
        {
            switch (value)
            {
            case global::DradaVexPdf.PdfLineDashPattern.Dot:
                return global::System.Drawing.Drawing2D.DashStyle.Dot;
            case global::DradaVexPdf.PdfLineDashPattern.DashDotDot:
                return global::System.Drawing.Drawing2D.DashStyle.DashDotDot;
            case global::DradaVexPdf.PdfLineDashPattern.Dash:
                return global::System.Drawing.Drawing2D.DashStyle.Dash;
            case global::DradaVexPdf.PdfLineDashPattern.Default:
                return global::System.Drawing.Drawing2D.DashStyle.Solid;
            case global::DradaVexPdf.PdfLineDashPattern.Solid:
                return global::System.Drawing.Drawing2D.DashStyle.Solid;
            case global::DradaVexPdf.PdfLineDashPattern.DashDot:
                return global::System.Drawing.Drawing2D.DashStyle.DashDot;
            default:
                return global::System.Drawing.Drawing2D.DashStyle.Solid;
            }
        }

        /// <summary>
        /// Names match on both sides; High is the fallback, so an undefined level still gives High
        /// rather than Low.
        /// </summary>
        public static EncryptionLevelKind ToInternalEncryptionLevel(global::DradaVexPdf.PdfEncryptionLevel value)
        {
            switch (value)
            {
            case global::DradaVexPdf.PdfEncryptionLevel.High:
                return EncryptionLevelKind.High;
            case global::DradaVexPdf.PdfEncryptionLevel.VeryHigh:
                return EncryptionLevelKind.VeryHigh;
            case global::DradaVexPdf.PdfEncryptionLevel.Low:
                return EncryptionLevelKind.Low;
            default:
                return EncryptionLevelKind.High;
            }
        }

        /// <summary>
        /// Reverse of ToInternalEncryptionLevel with the same High fallback, so an unknown internal
        /// level also reports as High.
        /// </summary>
        public static global::DradaVexPdf.PdfEncryptionLevel ToPublicEncryptionLevel(EncryptionLevelKind value)
        {
            switch (value)
            {
            case EncryptionLevelKind.High:
                return global::DradaVexPdf.PdfEncryptionLevel.High;
            case EncryptionLevelKind.VeryHigh:
                return global::DradaVexPdf.PdfEncryptionLevel.VeryHigh;
            case EncryptionLevelKind.Low:
                return global::DradaVexPdf.PdfEncryptionLevel.Low;
            default:
                return global::DradaVexPdf.PdfEncryptionLevel.High;
            }
        }

        /// <summary>
        /// The mode is stored in the ElementAnchor enum: only AES becomes Aes, and RC4 or any other
        /// value becomes Rc4.
        /// </summary>
        public static ElementAnchor ToInternalEncryptionMode(global::DradaVexPdf.PdfEncryptionMode value)
        {
            if (value == global::DradaVexPdf.PdfEncryptionMode.AES)
            {
                return ElementAnchor.Aes;
            }

            return ElementAnchor.Rc4;
        }

        /// <summary>
        /// Mirror of ToInternalEncryptionMode: Aes returns AES and every other internal value
        /// returns RC4.
        /// </summary>
        public static global::DradaVexPdf.PdfEncryptionMode ToPublicEncryptionMode(ElementAnchor value)
        {
            if (value == ElementAnchor.Aes)
            {
                return global::DradaVexPdf.PdfEncryptionMode.AES;
            }

            return global::DradaVexPdf.PdfEncryptionMode.RC4;
        }

        /// <summary>
        /// All seven members keep their names; XYZ is the fallback for any other value.
        /// </summary>
        public static DestinationViewKind ToInternalDestinationViewMode(global::DradaVexPdf.PdfDestinationViewMode value)
        {
            switch (value)
            {
            case global::DradaVexPdf.PdfDestinationViewMode.FitH:
                return DestinationViewKind.FitH;
            case global::DradaVexPdf.PdfDestinationViewMode.FitBV:
                return DestinationViewKind.FitBV;
            case global::DradaVexPdf.PdfDestinationViewMode.Fit:
                return DestinationViewKind.Fit;
            case global::DradaVexPdf.PdfDestinationViewMode.XYZ:
                return DestinationViewKind.XYZ;
            case global::DradaVexPdf.PdfDestinationViewMode.FitV:
                return DestinationViewKind.FitV;
            case global::DradaVexPdf.PdfDestinationViewMode.FitBH:
                return DestinationViewKind.FitBH;
            case global::DradaVexPdf.PdfDestinationViewMode.FitB:
                return DestinationViewKind.FitB;
            default:
                return DestinationViewKind.XYZ;
            }
        }

        /// <summary>
        /// Inverse of ToInternalDestinationViewMode with the same XYZ fallback, so named members
        /// survive a round trip unchanged.
        /// </summary>
        public static global::DradaVexPdf.PdfDestinationViewMode ToPublicDestinationViewMode(DestinationViewKind value)
        {
            switch (value)
            {
            case DestinationViewKind.FitH:
                return global::DradaVexPdf.PdfDestinationViewMode.FitH;
            case DestinationViewKind.FitBV:
                return global::DradaVexPdf.PdfDestinationViewMode.FitBV;
            case DestinationViewKind.Fit:
                return global::DradaVexPdf.PdfDestinationViewMode.Fit;
            case DestinationViewKind.XYZ:
                return global::DradaVexPdf.PdfDestinationViewMode.XYZ;
            case DestinationViewKind.FitV:
                return global::DradaVexPdf.PdfDestinationViewMode.FitV;
            case DestinationViewKind.FitBH:
                return global::DradaVexPdf.PdfDestinationViewMode.FitBH;
            case DestinationViewKind.FitB:
                return global::DradaVexPdf.PdfDestinationViewMode.FitB;
            default:
                return global::DradaVexPdf.PdfDestinationViewMode.XYZ;
            }
        }

        /// <summary>
        /// The seven icon names match on both sides; Note is the fallback.
        /// </summary>
        public static NoteIconKind ToInternalNoteIconType(global::DradaVexPdf.PdfTextNoteIconType value)
        {
            switch (value)
            {
            case global::DradaVexPdf.PdfTextNoteIconType.NewParagraph:
                return NoteIconKind.NewParagraph;
            case global::DradaVexPdf.PdfTextNoteIconType.Key:
                return NoteIconKind.Key;
            case global::DradaVexPdf.PdfTextNoteIconType.Comment:
                return NoteIconKind.Comment;
            case global::DradaVexPdf.PdfTextNoteIconType.Paragraph:
                return NoteIconKind.Paragraph;
            case global::DradaVexPdf.PdfTextNoteIconType.Note:
                return NoteIconKind.Note;
            case global::DradaVexPdf.PdfTextNoteIconType.Insert:
                return NoteIconKind.Insert;
            case global::DradaVexPdf.PdfTextNoteIconType.Help:
                return NoteIconKind.Help;
            default:
                return NoteIconKind.Note;
            }
        }

        /// <summary>
        /// Maps each internal icon back to the public member of the same name, again falling back
        /// to Note for an unknown value.
        /// </summary>
        public static global::DradaVexPdf.PdfTextNoteIconType ToPublicNoteIconType(NoteIconKind value)
        {
            switch (value)
            {
            case NoteIconKind.NewParagraph:
                return global::DradaVexPdf.PdfTextNoteIconType.NewParagraph;
            case NoteIconKind.Key:
                return global::DradaVexPdf.PdfTextNoteIconType.Key;
            case NoteIconKind.Comment:
                return global::DradaVexPdf.PdfTextNoteIconType.Comment;
            case NoteIconKind.Paragraph:
                return global::DradaVexPdf.PdfTextNoteIconType.Paragraph;
            case NoteIconKind.Note:
                return global::DradaVexPdf.PdfTextNoteIconType.Note;
            case NoteIconKind.Insert:
                return global::DradaVexPdf.PdfTextNoteIconType.Insert;
            case NoteIconKind.Help:
                return global::DradaVexPdf.PdfTextNoteIconType.Help;
            default:
                return global::DradaVexPdf.PdfTextNoteIconType.Note;
            }
        }

        /// <summary>
        /// Public names are shortened on the internal side: Thumbnails becomes UseThumbs, Outlines
        /// becomes UseOutlines, OptionalContent becomes UseOC and None becomes UseNone, which is
        /// also the fallback.
        /// </summary>
        public static FullScreenExitKind ToInternalFullScreenExitMode(global::DradaVexPdf.PdfFullScreenExitMode value)
        {
            switch (value)
            {
            case global::DradaVexPdf.PdfFullScreenExitMode.None:
                return FullScreenExitKind.UseNone;
            case global::DradaVexPdf.PdfFullScreenExitMode.Thumbnails:
                return FullScreenExitKind.UseThumbs;
            case global::DradaVexPdf.PdfFullScreenExitMode.Outlines:
                return FullScreenExitKind.UseOutlines;
            case global::DradaVexPdf.PdfFullScreenExitMode.OptionalContent:
                return FullScreenExitKind.UseOC;
            default:
                return FullScreenExitKind.UseNone;
            }
        }

        /// <summary>
        /// Reverse of ToInternalFullScreenExitMode, e.g. UseOC gives OptionalContent; an unknown
        /// internal value gives None.
        /// </summary>
        public static global::DradaVexPdf.PdfFullScreenExitMode ToPublicFullScreenExitMode(FullScreenExitKind value)
        {
            switch (value)
            {
            case FullScreenExitKind.UseNone:
                return global::DradaVexPdf.PdfFullScreenExitMode.None;
            case FullScreenExitKind.UseThumbs:
                return global::DradaVexPdf.PdfFullScreenExitMode.Thumbnails;
            case FullScreenExitKind.UseOutlines:
                return global::DradaVexPdf.PdfFullScreenExitMode.Outlines;
            case FullScreenExitKind.UseOC:
                return global::DradaVexPdf.PdfFullScreenExitMode.OptionalContent;
            default:
                return global::DradaVexPdf.PdfFullScreenExitMode.None;
            }
        }

        /// <summary>
        /// Only RightToLeft is tested; LeftToRight and any other value give LeftToRight.
        /// </summary>
        public static ReadingOrderKind ToInternalReadingOrder(global::DradaVexPdf.PdfReadingOrder value)
        {
            if (value == global::DradaVexPdf.PdfReadingOrder.RightToLeft)
            {
                return ReadingOrderKind.RightToLeft;
            }

            return ReadingOrderKind.LeftToRight;
        }

        /// <summary>
        /// Mirror of ToInternalReadingOrder: everything that is not RightToLeft reports as
        /// LeftToRight.
        /// </summary>
        public static global::DradaVexPdf.PdfReadingOrder ToPublicReadingOrder(ReadingOrderKind value)
        {
            if (value == ReadingOrderKind.RightToLeft)
            {
                return global::DradaVexPdf.PdfReadingOrder.RightToLeft;
            }

            return global::DradaVexPdf.PdfReadingOrder.LeftToRight;
        }

        /// <summary>
        /// Four layouts map by name; any other value becomes SinglePage.
        /// </summary>
        public static PageLayoutKind ToInternalPageLayout(global::DradaVexPdf.PdfPageLayout value)
        {
            switch (value)
            {
            case global::DradaVexPdf.PdfPageLayout.TwoColumnLeft:
                return PageLayoutKind.TwoColumnLeft;
            case global::DradaVexPdf.PdfPageLayout.SinglePage:
                return PageLayoutKind.SinglePage;
            case global::DradaVexPdf.PdfPageLayout.TwoColumnRight:
                return PageLayoutKind.TwoColumnRight;
            case global::DradaVexPdf.PdfPageLayout.OneColumn:
                return PageLayoutKind.OneColumn;
            default:
                return PageLayoutKind.SinglePage;
            }
        }

        /// <summary>
        /// Inverse of ToInternalPageLayout with the same SinglePage fallback, so a round trip keeps
        /// each of the four named layouts.
        /// </summary>
        public static global::DradaVexPdf.PdfPageLayout ToPublicPageLayout(PageLayoutKind value)
        {
            switch (value)
            {
            case PageLayoutKind.TwoColumnLeft:
                return global::DradaVexPdf.PdfPageLayout.TwoColumnLeft;
            case PageLayoutKind.SinglePage:
                return global::DradaVexPdf.PdfPageLayout.SinglePage;
            case PageLayoutKind.TwoColumnRight:
                return global::DradaVexPdf.PdfPageLayout.TwoColumnRight;
            case PageLayoutKind.OneColumn:
                return global::DradaVexPdf.PdfPageLayout.OneColumn;
            default:
                return global::DradaVexPdf.PdfPageLayout.SinglePage;
            }
        }

        /// <summary>
        /// Unlike the full screen exit family, this set also includes FullScreen and Attachments;
        /// the names gain a Use prefix inside, e.g. Thumbnails becomes UseThumbs.
        /// </summary>
        public static PageModeKind ToInternalPageMode(global::DradaVexPdf.PdfPageMode value)
        {
            switch (value)
            {
            case global::DradaVexPdf.PdfPageMode.Outlines:
                return PageModeKind.UseOutlines;
            case global::DradaVexPdf.PdfPageMode.OptionalContent:
                return PageModeKind.UseOC;
            case global::DradaVexPdf.PdfPageMode.FullScreen:
                return PageModeKind.FullScreen;
            case global::DradaVexPdf.PdfPageMode.Thumbnails:
                return PageModeKind.UseThumbs;
            case global::DradaVexPdf.PdfPageMode.Attachments:
                return PageModeKind.UseAttachments;
            case global::DradaVexPdf.PdfPageMode.None:
                return PageModeKind.UseNone;
            // None is mapped explicitly and is also the fallback, so both give UseNone.
            default:
                return PageModeKind.UseNone;
            }
        }

        /// <summary>
        /// Reverse of ToInternalPageMode, e.g. UseAttachments gives Attachments; an unknown
        /// internal mode gives None.
        /// </summary>
        public static global::DradaVexPdf.PdfPageMode ToPublicPageMode(PageModeKind value)
        {
            switch (value)
            {
            case PageModeKind.UseOutlines:
                return global::DradaVexPdf.PdfPageMode.Outlines;
            case PageModeKind.UseOC:
                return global::DradaVexPdf.PdfPageMode.OptionalContent;
            case PageModeKind.FullScreen:
                return global::DradaVexPdf.PdfPageMode.FullScreen;
            case PageModeKind.UseThumbs:
                return global::DradaVexPdf.PdfPageMode.Thumbnails;
            case PageModeKind.UseAttachments:
                return global::DradaVexPdf.PdfPageMode.Attachments;
            case PageModeKind.UseNone:
                return global::DradaVexPdf.PdfPageMode.None;
            default:
                return global::DradaVexPdf.PdfPageMode.None;
            }
        }

        /// <summary>
        /// PdfA maps to BoxMode.None2 while Pdf and PdfX keep their names; an unknown standard is
        /// treated as Pdf.
        /// </summary>
        public static BoxMode ToInternalStandard(global::DradaVexPdf.PdfStandard value)
        {
            switch (value)
            {
            case global::DradaVexPdf.PdfStandard.PdfA:
                return BoxMode.None2;
            case global::DradaVexPdf.PdfStandard.Pdf:
                return BoxMode.Pdf;
            case global::DradaVexPdf.PdfStandard.PdfX:
                return BoxMode.PdfX;
            default:
                return BoxMode.Pdf;
            }
        }

        /// <summary>
        /// Three border styles map by name; NoBorder is the fallback, so an unknown style draws no
        /// border.
        /// </summary>
        public static BorderStyleKind ToInternalBorderStyle(global::DradaVexPdf.PdfBorderStyle value)
        {
            switch (value)
            {
            case global::DradaVexPdf.PdfBorderStyle.FixedSingle:
                return BorderStyleKind.FixedSingle;
            case global::DradaVexPdf.PdfBorderStyle.NoBorder:
                return BorderStyleKind.NoBorder;
            case global::DradaVexPdf.PdfBorderStyle.Fixed3D:
                return BorderStyleKind.Fixed3D;
            default:
                return BorderStyleKind.NoBorder;
            }
        }

        /// <summary>
        /// Inverse of ToInternalBorderStyle, also falling back to NoBorder.
        /// </summary>
        public static global::DradaVexPdf.PdfBorderStyle ToPublicBorderStyle(BorderStyleKind value)
        {
            switch (value)
            {
            case BorderStyleKind.FixedSingle:
                return global::DradaVexPdf.PdfBorderStyle.FixedSingle;
            case BorderStyleKind.NoBorder:
                return global::DradaVexPdf.PdfBorderStyle.NoBorder;
            case BorderStyleKind.Fixed3D:
                return global::DradaVexPdf.PdfBorderStyle.Fixed3D;
            default:
                return global::DradaVexPdf.PdfBorderStyle.NoBorder;
            }
        }

        /// <summary>
        /// The fourteen named standard fonts map to the internal member of the same name, except
        /// HelveticaBoldOblique, which maps to HelvetivaBoldOblique as spelled.
        /// </summary>
        public static FontReference ToInternalStandardFont(global::DradaVexPdf.PdfStandardFont value)
        {
            switch (value)
            {
            case global::DradaVexPdf.PdfStandardFont.TimesBold:
                return FontReference.TimesBold;
            case global::DradaVexPdf.PdfStandardFont.HelveticaOblique:
                return FontReference.HelveticaOblique;
            case global::DradaVexPdf.PdfStandardFont.CourierBold:
                return FontReference.CourierBold;
            case global::DradaVexPdf.PdfStandardFont.TimesItalic:
                return FontReference.TimesItalic;
            // Default is the one case that does not name a standard font: it gives
            // FontReference.Custom, while an unrecognized value gives Helvetica, so the two cases
            // differ.
            case global::DradaVexPdf.PdfStandardFont.Default:
                return FontReference.Custom;
            case global::DradaVexPdf.PdfStandardFont.Symbol:
                return FontReference.Symbol;
            case global::DradaVexPdf.PdfStandardFont.ZapfDingbats:
                return FontReference.ZapfDingbats;
            case global::DradaVexPdf.PdfStandardFont.HelveticaBold:
                return FontReference.HelveticaBold;
            case global::DradaVexPdf.PdfStandardFont.Courier:
                return FontReference.Courier;
            case global::DradaVexPdf.PdfStandardFont.TimesRoman:
                return FontReference.TimesRoman;
            case global::DradaVexPdf.PdfStandardFont.TimesBoldItalic:
                return FontReference.TimesBoldItalic;
            case global::DradaVexPdf.PdfStandardFont.CourierOblique:
                return FontReference.CourierOblique;
            case global::DradaVexPdf.PdfStandardFont.CourierBoldOblique:
                return FontReference.CourierBoldOblique;
            case global::DradaVexPdf.PdfStandardFont.Helvetica:
                return FontReference.Helvetica;
            case global::DradaVexPdf.PdfStandardFont.HelveticaBoldOblique:
                return FontReference.HelvetivaBoldOblique;
            default:
                return FontReference.Helvetica;
            }
        }

        /// <summary>
        /// Root becomes ROOT, Personal becomes MY, Publishers becomes SPC and
        /// CertificationAuthority becomes CA.
        /// </summary>
        public static CertificateStoreKind ToInternalCertificateStore(global::DradaVexPdf.CertificatesStoreTypes value)
        {
            switch (value)
            {
            case global::DradaVexPdf.CertificatesStoreTypes.Root:
                return CertificateStoreKind.ROOT;
            case global::DradaVexPdf.CertificatesStoreTypes.Personal:
                return CertificateStoreKind.MY;
            case global::DradaVexPdf.CertificatesStoreTypes.Publishers:
                return CertificateStoreKind.SPC;
            case global::DradaVexPdf.CertificatesStoreTypes.CertificationAuthority:
                return CertificateStoreKind.CA;
            // An unknown store type falls back to MY, the same store Personal selects.
            default:
                return CertificateStoreKind.MY;
            }
        }
    }
}
