/*
 * Converts values between the public DradaVexPdf enumerations and the types the LanriVia layer
 * uses internally, one value per call. Methods named ToInternal take a public value and return an
 * internal one, and methods named ToPublic go the other way. Several kinds, such as text
 * alignment, colour space, blend mode and fonts, are converted only inbound here. Each method is a
 * stateless switch or if-chain with no shared state and no required call order. A value a method
 * does not list, for example an integer cast to the enum type, gets a fixed fallback result rather
 * than an exception.
 */
namespace LanriVia
{
    /// <summary>
    /// The class has no fields and every member shown is static, so callers reach each conversion
    /// through the type name and never need an instance.
    /// </summary>
    internal class PdfEnumConverter
    {
        public static global::PageOrientation ToInternalPageOrientation(global::DradaVexPdf.PdfPageOrientation value)
        {
            if (value == global::DradaVexPdf.PdfPageOrientation.Landscape)
            {
                return global::PageOrientation.Portrait2;
            }

            return global::PageOrientation.Landscape2;
        }

        public static global::DradaVexPdf.PdfPageOrientation ToPublicPageOrientation(global::PageOrientation value)
        {
            if (value == global::PageOrientation.Portrait2)
            {
                return global::DradaVexPdf.PdfPageOrientation.Landscape;
            }

            return global::DradaVexPdf.PdfPageOrientation.Portrait;
        }

        /// <summary>
        /// Each of the six named public docking modes maps to its own layout mode, and
        /// ToPublicDockingMode maps each of those back to the value it came from, so a named value
        /// survives a round trip unchanged. Only a value that no case names falls through to None.
        /// A member added to either enum needs a case in both methods, or it will be turned into
        /// None with no error.
        /// </summary>
        public static global::LanriVia.LayoutMode ToInternalDockingMode(global::DradaVexPdf.PdfDockingMode value)
        {
            switch (value)
            {
                case global::DradaVexPdf.PdfDockingMode.None:
                    return global::LanriVia.LayoutMode.None;
                case global::DradaVexPdf.PdfDockingMode.LeftEdge:
                    return global::LanriVia.LayoutMode.Left;
                case global::DradaVexPdf.PdfDockingMode.BottomEdge:
                    return global::LanriVia.LayoutMode.Bottom;
                case global::DradaVexPdf.PdfDockingMode.TopEdge:
                    return global::LanriVia.LayoutMode.Top;
                case global::DradaVexPdf.PdfDockingMode.RightEdge:
                    return global::LanriVia.LayoutMode.Right;
                case global::DradaVexPdf.PdfDockingMode.Fill:
                    return global::LanriVia.LayoutMode.Fill;
                // The fallback gives the same result as the explicit None case, so out-of-range
                // input means no docking rather than an exception.
                default:
                    return global::LanriVia.LayoutMode.None;
            }
        }

        /// <summary>
        /// Mirrors ToInternalDockingMode case for case: the internal names Left, Bottom, Top and
        /// Right go back to LeftEdge, BottomEdge, TopEdge and RightEdge. Any unlisted internal
        /// value becomes None.
        /// </summary>
        public static global::DradaVexPdf.PdfDockingMode ToPublicDockingMode(global::LanriVia.LayoutMode value)
        {
            switch (value)
            {
                case global::LanriVia.LayoutMode.None:
                    return global::DradaVexPdf.PdfDockingMode.None;
                case global::LanriVia.LayoutMode.Left:
                    return global::DradaVexPdf.PdfDockingMode.LeftEdge;
                case global::LanriVia.LayoutMode.Bottom:
                    return global::DradaVexPdf.PdfDockingMode.BottomEdge;
                case global::LanriVia.LayoutMode.Top:
                    return global::DradaVexPdf.PdfDockingMode.TopEdge;
                case global::LanriVia.LayoutMode.Right:
                    return global::DradaVexPdf.PdfDockingMode.RightEdge;
                case global::LanriVia.LayoutMode.Fill:
                    return global::DradaVexPdf.PdfDockingMode.Fill;
                // An unlisted layout mode gives the same result as the None case.
                default:
                    return global::DradaVexPdf.PdfDockingMode.None;
            }
        }

        /// <summary>
        /// Six named anchoring modes map one to one onto placement anchors. Centered becomes
        /// Center, and that is the only pair whose names differ. Any value not listed becomes None,
        /// the same as the explicit None case, so the round trip through ToPublicAnchoringMode
        /// keeps every named value.
        /// </summary>
        public static global::LanriVia.PlacementAnchor ToInternalAnchoringMode(global::DradaVexPdf.PdfAnchoringMode value)
        {
            switch (value)
            {
                case global::DradaVexPdf.PdfAnchoringMode.None:
                    return global::LanriVia.PlacementAnchor.None;
                case global::DradaVexPdf.PdfAnchoringMode.Centered:
                    return global::LanriVia.PlacementAnchor.Center;
                case global::DradaVexPdf.PdfAnchoringMode.BottomLeft:
                    return global::LanriVia.PlacementAnchor.BottomLeft;
                case global::DradaVexPdf.PdfAnchoringMode.TopRight:
                    return global::LanriVia.PlacementAnchor.TopRight;
                case global::DradaVexPdf.PdfAnchoringMode.TopLeft:
                    return global::LanriVia.PlacementAnchor.TopLeft;
                case global::DradaVexPdf.PdfAnchoringMode.BottomRight:
                    return global::LanriVia.PlacementAnchor.BottomRight;
                default:
                    return global::LanriVia.PlacementAnchor.None;
            }
        }

        /// <summary>
        /// The inverse of ToInternalAnchoringMode: Center goes back to Centered and the four
        /// corners keep their names. An unlisted anchor becomes the public None.
        /// </summary>
        public static global::DradaVexPdf.PdfAnchoringMode ToPublicAnchoringMode(global::LanriVia.PlacementAnchor value)
        {
            switch (value)
            {
                case global::LanriVia.PlacementAnchor.None:
                    return global::DradaVexPdf.PdfAnchoringMode.None;
                case global::LanriVia.PlacementAnchor.Center:
                    return global::DradaVexPdf.PdfAnchoringMode.Centered;
                case global::LanriVia.PlacementAnchor.BottomLeft:
                    return global::DradaVexPdf.PdfAnchoringMode.BottomLeft;
                case global::LanriVia.PlacementAnchor.TopRight:
                    return global::DradaVexPdf.PdfAnchoringMode.TopRight;
                case global::LanriVia.PlacementAnchor.TopLeft:
                    return global::DradaVexPdf.PdfAnchoringMode.TopLeft;
                case global::LanriVia.PlacementAnchor.BottomRight:
                    return global::DradaVexPdf.PdfAnchoringMode.BottomRight;
                default:
                    return global::DradaVexPdf.PdfAnchoringMode.None;
            }
        }

        /// <summary>
        /// Five public horizontal alignments map to identically named Alignment2 members. Default
        /// is handled by its own case and also by the fallback, so an unknown input gets exactly
        /// the result an explicit Default would.
        /// </summary>
        public static global::Alignment2 ToInternalTextHAlign(global::DradaVexPdf.PdfTextHAlign value)
        {
            switch (value)
            {
                case global::DradaVexPdf.PdfTextHAlign.Center:
                    return global::Alignment2.Center;
                case global::DradaVexPdf.PdfTextHAlign.Left:
                    return global::Alignment2.Left;
                case global::DradaVexPdf.PdfTextHAlign.Justify:
                    return global::Alignment2.Justify;
                case global::DradaVexPdf.PdfTextHAlign.Default:
                    return global::Alignment2.Default;
                case global::DradaVexPdf.PdfTextHAlign.Right:
                    return global::Alignment2.Right;
                // Anything other than the five named alignments ends here, giving the same result
                // as Default.
                default:
                    return global::Alignment2.Default;
            }
        }

        /// <summary>
        /// Only three vertical positions are recognised. The fallback is Top, the same as the
        /// explicit Top case, so an unknown or added public value places text at the top until a
        /// case is written for it.
        /// </summary>
        public static global::Direction ToInternalTextVAlign(global::DradaVexPdf.PdfTextVAlign value)
        {
            switch (value)
            {
                case global::DradaVexPdf.PdfTextVAlign.Middle:
                    return global::Direction.Middle;
                case global::DradaVexPdf.PdfTextVAlign.Bottom:
                    return global::Direction.Bottom;
                case global::DradaVexPdf.PdfTextVAlign.Top:
                    return global::Direction.Top;
                default:
                    return global::Direction.Top;
            }
        }

        /// <summary>
        /// Cmyk and Rgb keep their names and GrayScale becomes Gray. Any other value falls back to
        /// Rgb, so an added public colour space would be treated as RGB without any warning.
        /// </summary>
        public static global::LanriVia.ColorSpaceKind ToInternalColorSpace(global::DradaVexPdf.PdfColorSpace value)
        {
            switch (value)
            {
                case global::DradaVexPdf.PdfColorSpace.Cmyk:
                    return global::LanriVia.ColorSpaceKind.Cmyk;
                case global::DradaVexPdf.PdfColorSpace.Rgb:
                    return global::LanriVia.ColorSpaceKind.Rgb;
                case global::DradaVexPdf.PdfColorSpace.GrayScale:
                    return global::LanriVia.ColorSpaceKind.Gray;
                default:
                    return global::LanriVia.ColorSpaceKind.Rgb;
            }
        }

        /// <summary>
        /// Only Custom is tested. Every other value, named or not, becomes Default, so this acts as
        /// a two-way choice whatever the public enum holds.
        /// </summary>
        public static global::LanriVia.ColorProfileKind ToInternalColorProfile(global::DradaVexPdf.PdfColorProfile value)
        {
            if (value == global::DradaVexPdf.PdfColorProfile.Custom)
            {
                return global::LanriVia.ColorProfileKind.Custom;
            }

            return global::LanriVia.ColorProfileKind.Default;
        }

        /// <summary>
        /// Sixteen public blend modes are listed. Burn becomes ColorBurn and Dodge becomes
        /// ColorDodge; those are the only two whose internal names differ, and the other fourteen
        /// keep their names. Any unlisted value becomes Normal, the same result as the explicit
        /// Normal case.
        /// </summary>
        public static global::BlendMode ToInternalBlendingMode(global::DradaVexPdf.PdfBlendingMode value)
        {
            switch (value)
            {
                case global::DradaVexPdf.PdfBlendingMode.Luminosity:
                    return global::BlendMode.Luminosity;
                case global::DradaVexPdf.PdfBlendingMode.Hue:
                    return global::BlendMode.Hue;
                case global::DradaVexPdf.PdfBlendingMode.Burn:
                    return global::BlendMode.ColorBurn;
                case global::DradaVexPdf.PdfBlendingMode.Saturation:
                    return global::BlendMode.Saturation;
                case global::DradaVexPdf.PdfBlendingMode.Normal:
                    return global::BlendMode.Normal;
                case global::DradaVexPdf.PdfBlendingMode.Multiply:
                    return global::BlendMode.Multiply;
                case global::DradaVexPdf.PdfBlendingMode.Screen:
                    return global::BlendMode.Screen;
                case global::DradaVexPdf.PdfBlendingMode.Exclusion:
                    return global::BlendMode.Exclusion;
                case global::DradaVexPdf.PdfBlendingMode.Dodge:
                    return global::BlendMode.ColorDodge;
                case global::DradaVexPdf.PdfBlendingMode.Overlay:
                    return global::BlendMode.Overlay;
                case global::DradaVexPdf.PdfBlendingMode.SoftLight:
                    return global::BlendMode.SoftLight;
                case global::DradaVexPdf.PdfBlendingMode.Darken:
                    return global::BlendMode.Darken;
                case global::DradaVexPdf.PdfBlendingMode.Color:
                    return global::BlendMode.Color;
                case global::DradaVexPdf.PdfBlendingMode.Difference:
                    return global::BlendMode.Difference;
                case global::DradaVexPdf.PdfBlendingMode.HardLight:
                    return global::BlendMode.HardLight;
                case global::DradaVexPdf.PdfBlendingMode.Lighten:
                    return global::BlendMode.Lighten;
                // An unknown blending mode is drawn as Normal, the same as the explicit Normal
                // case.
                default:
                    return global::BlendMode.Normal;
            }
        }

        /// <summary>
        /// The first test splits on the integer value of the input. Above 90, only R180 and R270
        /// can match, and anything else there becomes Rotate0. At 90 or below, only R90 can match
        /// and everything else becomes Rotate0. R0 and every unlisted value therefore end up as
        /// Rotate0, and whichever side of 90 a member falls on decides which comparison can find
        /// it.
        /// </summary>
        public static global::ElementKind ToInternalPageRotation(global::DradaVexPdf.PdfPageRotation value)
        {
            if ((int)value > 90)
            {
                if (value == global::DradaVexPdf.PdfPageRotation.R180)
                {
                    return global::ElementKind.Rotate180;
                }

                if (value == global::DradaVexPdf.PdfPageRotation.R270)
                {
                    return global::ElementKind.Rotate270;
                }

                // A value above 90 that is neither R180 nor R270 is treated as no rotation.
                return global::ElementKind.Rotate0;
            }

            if (value == global::DradaVexPdf.PdfPageRotation.R90)
            {
                return global::ElementKind.Rotate90;
            }

            // R0, and any value at or below 90 that is not R90, lands here as Rotate0.
            return global::ElementKind.Rotate0;
        }

        /// <summary>
        /// Uses the same split on 90 as ToInternalPageRotation. Above 90, only Rotate180 and
        /// Rotate270 return at once. At or below 90, an integer value of 0 gives R0 before Rotate90
        /// is compared. Any input that no named comparison catches drops to the two checks at the
        /// end, which pick the result by sign.
        /// </summary>
        public static global::DradaVexPdf.PdfPageRotation ToPublicPageRotation(global::ElementKind value)
        {
            if ((int)value > 90)
            {
                if (value == global::ElementKind.Rotate180)
                {
                    return global::DradaVexPdf.PdfPageRotation.R180;
                }

                if (value == global::ElementKind.Rotate270)
                {
                    return global::DradaVexPdf.PdfPageRotation.R270;
                }
            }
            else
            {
                // This test is on the raw integer 0, not on a named member, so any ElementKind
                // member whose value is 0 gives R0.
                if ((int)value == 0)
                {
                    return global::DradaVexPdf.PdfPageRotation.R0;
                }

                if (value == global::ElementKind.Rotate90)
                {
                    return global::DradaVexPdf.PdfPageRotation.R90;
                }
            }

            // A non-negative value that matched no named member gives R0. For example, an integer
            // 45 or 200 cast to ElementKind returns R0 here.
            if ((int)value >= 0)
            {
                return global::DradaVexPdf.PdfPageRotation.R0;
            }

            // A negative value is shifted by 360 and cast straight to the public type. For -90 the
            // result has integer value 270, and for -30 it is 330. No named member is looked up
            // for this result.
            return (global::DradaVexPdf.PdfPageRotation)(360 + (int)value);
        }

        /// <summary>
        /// Miter, Bevel and Round drop the Join suffix on the way in. Default has its own case and
        /// is also the fallback, so any unlisted join style gets the same result as Default.
        /// </summary>
        public static global::LanriVia.PdfLineJoin ToInternalLineJoin(global::DradaVexPdf.PdfLineJoinStyle value)
        {
            switch (value)
            {
                case global::DradaVexPdf.PdfLineJoinStyle.MiterJoin:
                    return global::LanriVia.PdfLineJoin.Miter;
                case global::DradaVexPdf.PdfLineJoinStyle.BevelJoin:
                    return global::LanriVia.PdfLineJoin.Bevel;
                case global::DradaVexPdf.PdfLineJoinStyle.RoundJoin:
                    return global::LanriVia.PdfLineJoin.Round;
                case global::DradaVexPdf.PdfLineJoinStyle.Default:
                    return global::LanriVia.PdfLineJoin.Default;
                default:
                    return global::LanriVia.PdfLineJoin.Default;
            }
        }

        /// <summary>
        /// RoundCap and ButtCap become Round and Butt, and ProjectingSquareCap becomes Square.
        /// Default and any unlisted cap style both give Default.
        /// </summary>
        public static global::LanriVia.PdfLineCap ToInternalLineCap(global::DradaVexPdf.PdfLineCapStyle value)
        {
            switch (value)
            {
                case global::DradaVexPdf.PdfLineCapStyle.RoundCap:
                    return global::LanriVia.PdfLineCap.Round;
                case global::DradaVexPdf.PdfLineCapStyle.ButtCap:
                    return global::LanriVia.PdfLineCap.Butt;
                case global::DradaVexPdf.PdfLineCapStyle.ProjectingSquareCap:
                    return global::LanriVia.PdfLineCap.Square;
                case global::DradaVexPdf.PdfLineCapStyle.Default:
                    return global::LanriVia.PdfLineCap.Default;
                default:
                    return global::LanriVia.PdfLineCap.Default;
            }
        }

        /// <summary>
        /// Maps onto System.Drawing's DashStyle instead of a LanriVia type. Default, Solid and any
        /// unlisted pattern all give Solid, so the result cannot show which of those three came in.
        /// Only five DashStyle values can come out: Solid, Dash, Dot, DashDot and DashDotDot.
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
                // An unknown pattern is drawn as a solid line.
                default:
                    return global::System.Drawing.Drawing2D.DashStyle.Solid;
            }
        }

        /// <summary>
        /// Low, High and VeryHigh keep their names. The fallback is High rather than Low, so an
        /// unlisted public level gets the same cipher as an explicit High.
        /// </summary>
        public static global::CipherAlgorithm ToInternalEncryptionLevel(global::DradaVexPdf.PdfEncryptionLevel value)
        {
            switch (value)
            {
                case global::DradaVexPdf.PdfEncryptionLevel.High:
                    return global::CipherAlgorithm.High;
                case global::DradaVexPdf.PdfEncryptionLevel.VeryHigh:
                    return global::CipherAlgorithm.VeryHigh;
                case global::DradaVexPdf.PdfEncryptionLevel.Low:
                    return global::CipherAlgorithm.Low;
                default:
                    return global::CipherAlgorithm.High;
            }
        }

        /// <summary>
        /// The inverse of ToInternalEncryptionLevel, with the same High fallback. Each of the three
        /// named levels therefore comes back as itself.
        /// </summary>
        public static global::DradaVexPdf.PdfEncryptionLevel ToPublicEncryptionLevel(global::CipherAlgorithm value)
        {
            switch (value)
            {
                case global::CipherAlgorithm.High:
                    return global::DradaVexPdf.PdfEncryptionLevel.High;
                case global::CipherAlgorithm.VeryHigh:
                    return global::DradaVexPdf.PdfEncryptionLevel.VeryHigh;
                case global::CipherAlgorithm.Low:
                    return global::DradaVexPdf.PdfEncryptionLevel.Low;
                default:
                    return global::DradaVexPdf.PdfEncryptionLevel.High;
            }
        }

        /// <summary>
        /// Only AES is tested. Every other value, including any not named in the enum, becomes RC4,
        /// and ToPublicEncryptionMode applies the same rule in the other direction.
        /// </summary>
        public static global::CryptFilterKind ToInternalEncryptionMode(global::DradaVexPdf.PdfEncryptionMode value)
        {
            if (value == global::DradaVexPdf.PdfEncryptionMode.AES)
            {
                return global::CryptFilterKind.AES;
            }

            return global::CryptFilterKind.RC4;
        }

        /// <summary>
        /// The mirror of ToInternalEncryptionMode: only AES is kept, and all other inputs go out as
        /// RC4.
        /// </summary>
        public static global::DradaVexPdf.PdfEncryptionMode ToPublicEncryptionMode(global::CryptFilterKind value)
        {
            if (value == global::CryptFilterKind.AES)
            {
                return global::DradaVexPdf.PdfEncryptionMode.AES;
            }

            return global::DradaVexPdf.PdfEncryptionMode.RC4;
        }

        /// <summary>
        /// Seven public view modes map to identically named DestinationType members. An unlisted
        /// mode becomes XYZ, the same result as the explicit XYZ case.
        /// </summary>
        public static global::DestinationType ToInternalDestinationViewMode(global::DradaVexPdf.PdfDestinationViewMode value)
        {
            switch (value)
            {
                case global::DradaVexPdf.PdfDestinationViewMode.FitH:
                    return global::DestinationType.FitH;
                case global::DradaVexPdf.PdfDestinationViewMode.FitBV:
                    return global::DestinationType.FitBV;
                case global::DradaVexPdf.PdfDestinationViewMode.Fit:
                    return global::DestinationType.Fit;
                case global::DradaVexPdf.PdfDestinationViewMode.XYZ:
                    return global::DestinationType.XYZ;
                case global::DradaVexPdf.PdfDestinationViewMode.FitV:
                    return global::DestinationType.FitV;
                case global::DradaVexPdf.PdfDestinationViewMode.FitBH:
                    return global::DestinationType.FitBH;
                case global::DradaVexPdf.PdfDestinationViewMode.FitB:
                    return global::DestinationType.FitB;
                default:
                    return global::DestinationType.XYZ;
            }
        }

        /// <summary>
        /// The inverse of ToInternalDestinationViewMode, case for case, with XYZ as the fallback.
        /// Each of the seven named modes therefore survives a round trip.
        /// </summary>
        public static global::DradaVexPdf.PdfDestinationViewMode ToPublicDestinationViewMode(global::DestinationType value)
        {
            switch (value)
            {
                case global::DestinationType.FitH:
                    return global::DradaVexPdf.PdfDestinationViewMode.FitH;
                case global::DestinationType.FitBV:
                    return global::DradaVexPdf.PdfDestinationViewMode.FitBV;
                case global::DestinationType.Fit:
                    return global::DradaVexPdf.PdfDestinationViewMode.Fit;
                case global::DestinationType.XYZ:
                    return global::DradaVexPdf.PdfDestinationViewMode.XYZ;
                case global::DestinationType.FitV:
                    return global::DradaVexPdf.PdfDestinationViewMode.FitV;
                case global::DestinationType.FitBH:
                    return global::DradaVexPdf.PdfDestinationViewMode.FitBH;
                case global::DestinationType.FitB:
                    return global::DradaVexPdf.PdfDestinationViewMode.FitB;
                default:
                    return global::DradaVexPdf.PdfDestinationViewMode.XYZ;
            }
        }

        /// <summary>
        /// Seven note icons map by identical name. Any unlisted icon becomes Note, the same as the
        /// explicit Note case.
        /// </summary>
        public static global::LanriVia.IconType ToInternalTextNoteIcon(global::DradaVexPdf.PdfTextNoteIconType value)
        {
            switch (value)
            {
                case global::DradaVexPdf.PdfTextNoteIconType.NewParagraph:
                    return global::LanriVia.IconType.NewParagraph;
                case global::DradaVexPdf.PdfTextNoteIconType.Key:
                    return global::LanriVia.IconType.Key;
                case global::DradaVexPdf.PdfTextNoteIconType.Comment:
                    return global::LanriVia.IconType.Comment;
                case global::DradaVexPdf.PdfTextNoteIconType.Paragraph:
                    return global::LanriVia.IconType.Paragraph;
                case global::DradaVexPdf.PdfTextNoteIconType.Note:
                    return global::LanriVia.IconType.Note;
                case global::DradaVexPdf.PdfTextNoteIconType.Insert:
                    return global::LanriVia.IconType.Insert;
                case global::DradaVexPdf.PdfTextNoteIconType.Help:
                    return global::LanriVia.IconType.Help;
                default:
                    return global::LanriVia.IconType.Note;
            }
        }

        /// <summary>
        /// The inverse of ToInternalTextNoteIcon, with the same seven pairs and the same Note
        /// fallback.
        /// </summary>
        public static global::DradaVexPdf.PdfTextNoteIconType ToPublicTextNoteIcon(global::LanriVia.IconType value)
        {
            switch (value)
            {
                case global::LanriVia.IconType.NewParagraph:
                    return global::DradaVexPdf.PdfTextNoteIconType.NewParagraph;
                case global::LanriVia.IconType.Key:
                    return global::DradaVexPdf.PdfTextNoteIconType.Key;
                case global::LanriVia.IconType.Comment:
                    return global::DradaVexPdf.PdfTextNoteIconType.Comment;
                case global::LanriVia.IconType.Paragraph:
                    return global::DradaVexPdf.PdfTextNoteIconType.Paragraph;
                case global::LanriVia.IconType.Note:
                    return global::DradaVexPdf.PdfTextNoteIconType.Note;
                case global::LanriVia.IconType.Insert:
                    return global::DradaVexPdf.PdfTextNoteIconType.Insert;
                case global::LanriVia.IconType.Help:
                    return global::DradaVexPdf.PdfTextNoteIconType.Help;
                default:
                    return global::DradaVexPdf.PdfTextNoteIconType.Note;
            }
        }

        /// <summary>
        /// Public names gain a Use prefix on the way in: Outlines becomes UseOutlines,
        /// OptionalContent becomes UseOC, Thumbnails becomes UseThumbs and None becomes UseNone.
        /// Any unlisted value gives UseNone.
        /// </summary>
        public static global::LanriVia.FullScreenExitAction ToInternalFullScreenExitMode(global::DradaVexPdf.PdfFullScreenExitMode value)
        {
            switch (value)
            {
                case global::DradaVexPdf.PdfFullScreenExitMode.Outlines:
                    return global::LanriVia.FullScreenExitAction.UseOutlines;
                case global::DradaVexPdf.PdfFullScreenExitMode.OptionalContent:
                    return global::LanriVia.FullScreenExitAction.UseOC;
                case global::DradaVexPdf.PdfFullScreenExitMode.Thumbnails:
                    return global::LanriVia.FullScreenExitAction.UseThumbs;
                case global::DradaVexPdf.PdfFullScreenExitMode.None:
                    return global::LanriVia.FullScreenExitAction.UseNone;
                default:
                    return global::LanriVia.FullScreenExitAction.UseNone;
            }
        }

        /// <summary>
        /// The inverse of ToInternalFullScreenExitMode, with the same four pairs. Any unlisted
        /// internal value becomes None.
        /// </summary>
        public static global::DradaVexPdf.PdfFullScreenExitMode ToPublicFullScreenExitMode(global::LanriVia.FullScreenExitAction value)
        {
            switch (value)
            {
                case global::LanriVia.FullScreenExitAction.UseOutlines:
                    return global::DradaVexPdf.PdfFullScreenExitMode.Outlines;
                case global::LanriVia.FullScreenExitAction.UseOC:
                    return global::DradaVexPdf.PdfFullScreenExitMode.OptionalContent;
                case global::LanriVia.FullScreenExitAction.UseThumbs:
                    return global::DradaVexPdf.PdfFullScreenExitMode.Thumbnails;
                case global::LanriVia.FullScreenExitAction.UseNone:
                    return global::DradaVexPdf.PdfFullScreenExitMode.None;
                default:
                    return global::DradaVexPdf.PdfFullScreenExitMode.None;
            }
        }

        /// <summary>
        /// Only RightToLeft is tested. Every other value, named or not, becomes LeftToRight.
        /// </summary>
        public static global::LanriVia.PagePosition ToInternalReadingOrder(global::DradaVexPdf.PdfReadingOrder value)
        {
            if (value == global::DradaVexPdf.PdfReadingOrder.RightToLeft)
            {
                return global::LanriVia.PagePosition.RightToLeft;
            }

            return global::LanriVia.PagePosition.LeftToRight;
        }

        /// <summary>
        /// The mirror of ToInternalReadingOrder: only RightToLeft is kept, and all other inputs
        /// become LeftToRight.
        /// </summary>
        public static global::DradaVexPdf.PdfReadingOrder ToPublicReadingOrder(global::LanriVia.PagePosition value)
        {
            if (value == global::LanriVia.PagePosition.RightToLeft)
            {
                return global::DradaVexPdf.PdfReadingOrder.RightToLeft;
            }

            return global::DradaVexPdf.PdfReadingOrder.LeftToRight;
        }

        /// <summary>
        /// Four page layouts map by identical name onto PageContent. Any unlisted layout becomes
        /// SinglePage, the same as the explicit SinglePage case.
        /// </summary>
        public static global::LanriVia.PageContent ToInternalPageLayout(global::DradaVexPdf.PdfPageLayout value)
        {
            switch (value)
            {
                case global::DradaVexPdf.PdfPageLayout.TwoColumnLeft:
                    return global::LanriVia.PageContent.TwoColumnLeft;
                case global::DradaVexPdf.PdfPageLayout.SinglePage:
                    return global::LanriVia.PageContent.SinglePage;
                case global::DradaVexPdf.PdfPageLayout.TwoColumnRight:
                    return global::LanriVia.PageContent.TwoColumnRight;
                case global::DradaVexPdf.PdfPageLayout.OneColumn:
                    return global::LanriVia.PageContent.OneColumn;
                default:
                    return global::LanriVia.PageContent.SinglePage;
            }
        }

        /// <summary>
        /// The inverse of ToInternalPageLayout, with the same four pairs and the same SinglePage
        /// fallback.
        /// </summary>
        public static global::DradaVexPdf.PdfPageLayout ToPublicPageLayout(global::LanriVia.PageContent value)
        {
            switch (value)
            {
                case global::LanriVia.PageContent.TwoColumnLeft:
                    return global::DradaVexPdf.PdfPageLayout.TwoColumnLeft;
                case global::LanriVia.PageContent.SinglePage:
                    return global::DradaVexPdf.PdfPageLayout.SinglePage;
                case global::LanriVia.PageContent.TwoColumnRight:
                    return global::DradaVexPdf.PdfPageLayout.TwoColumnRight;
                case global::LanriVia.PageContent.OneColumn:
                    return global::DradaVexPdf.PdfPageLayout.OneColumn;
                default:
                    return global::DradaVexPdf.PdfPageLayout.SinglePage;
            }
        }

        /// <summary>
        /// Six public page modes map to internal members, and all but FullScreen gain a Use prefix.
        /// For example, Thumbnails becomes UseThumbs and Attachments becomes UseAttachments. Any
        /// unlisted value becomes UseNone, the same as the None case.
        /// </summary>
        public static global::LanriVia.PageMode ToInternalPageMode(global::DradaVexPdf.PdfPageMode value)
        {
            switch (value)
            {
                case global::DradaVexPdf.PdfPageMode.None:
                    return global::LanriVia.PageMode.UseNone;
                case global::DradaVexPdf.PdfPageMode.Thumbnails:
                    return global::LanriVia.PageMode.UseThumbs;
                case global::DradaVexPdf.PdfPageMode.OptionalContent:
                    return global::LanriVia.PageMode.UseOC;
                case global::DradaVexPdf.PdfPageMode.Attachments:
                    return global::LanriVia.PageMode.UseAttachments;
                case global::DradaVexPdf.PdfPageMode.FullScreen:
                    return global::LanriVia.PageMode.FullScreen;
                case global::DradaVexPdf.PdfPageMode.Outlines:
                    return global::LanriVia.PageMode.UseOutlines;
                default:
                    return global::LanriVia.PageMode.UseNone;
            }
        }

        /// <summary>
        /// The cases are in a different order from ToInternalPageMode but form the same six pairs,
        /// so each named mode comes back as itself. An unlisted value becomes None.
        /// </summary>
        public static global::DradaVexPdf.PdfPageMode ToPublicPageMode(global::LanriVia.PageMode value)
        {
            switch (value)
            {
                case global::LanriVia.PageMode.UseNone:
                    return global::DradaVexPdf.PdfPageMode.None;
                case global::LanriVia.PageMode.UseThumbs:
                    return global::DradaVexPdf.PdfPageMode.Thumbnails;
                case global::LanriVia.PageMode.FullScreen:
                    return global::DradaVexPdf.PdfPageMode.FullScreen;
                case global::LanriVia.PageMode.UseOC:
                    return global::DradaVexPdf.PdfPageMode.OptionalContent;
                case global::LanriVia.PageMode.UseAttachments:
                    return global::DradaVexPdf.PdfPageMode.Attachments;
                case global::LanriVia.PageMode.UseOutlines:
                    return global::DradaVexPdf.PdfPageMode.Outlines;
                default:
                    return global::DradaVexPdf.PdfPageMode.None;
            }
        }

        /// <summary>
        /// PdfA, Pdf and PdfX map to internal members of the same names. Any unlisted standard
        /// becomes Pdf, the same as the explicit Pdf case.
        /// </summary>
        public static global::LanriVia.ColorMode ToInternalStandard(global::DradaVexPdf.PdfStandard value)
        {
            switch (value)
            {
                case global::DradaVexPdf.PdfStandard.PdfA:
                    return global::LanriVia.ColorMode.PdfA;
                case global::DradaVexPdf.PdfStandard.Pdf:
                    return global::LanriVia.ColorMode.Pdf;
                case global::DradaVexPdf.PdfStandard.PdfX:
                    return global::LanriVia.ColorMode.PdfX;
                default:
                    return global::LanriVia.ColorMode.Pdf;
            }
        }

        /// <summary>
        /// NoBorder becomes None, and FixedSingle and Fixed3D keep their names. Any unlisted style
        /// also becomes None.
        /// </summary>
        public static global::InternalBorderStyle ToInternalBorderStyle(global::DradaVexPdf.PdfBorderStyle value)
        {
            switch (value)
            {
                case global::DradaVexPdf.PdfBorderStyle.FixedSingle:
                    return global::InternalBorderStyle.FixedSingle;
                case global::DradaVexPdf.PdfBorderStyle.NoBorder:
                    return global::InternalBorderStyle.None;
                case global::DradaVexPdf.PdfBorderStyle.Fixed3D:
                    return global::InternalBorderStyle.Fixed3D;
                default:
                    return global::InternalBorderStyle.None;
            }
        }

        /// <summary>
        /// The inverse of ToInternalBorderStyle: None goes back to NoBorder, and any unlisted
        /// internal style also gives NoBorder.
        /// </summary>
        public static global::DradaVexPdf.PdfBorderStyle ToPublicBorderStyle(global::InternalBorderStyle value)
        {
            switch (value)
            {
                case global::InternalBorderStyle.FixedSingle:
                    return global::DradaVexPdf.PdfBorderStyle.FixedSingle;
                case global::InternalBorderStyle.None:
                    return global::DradaVexPdf.PdfBorderStyle.NoBorder;
                case global::InternalBorderStyle.Fixed3D:
                    return global::DradaVexPdf.PdfBorderStyle.Fixed3D;
                default:
                    return global::DradaVexPdf.PdfBorderStyle.NoBorder;
            }
        }

        /// <summary>
        /// Fifteen public fonts are listed. Default does not fall through: it maps to Custom, while
        /// any value not listed falls back to Helvetica. A missing font and an explicit Default
        /// therefore give different results, and the order of these cases has no effect on that.
        /// </summary>
        public static global::LanriVia.BuiltInFont ToInternalStandardFont(global::DradaVexPdf.PdfStandardFont value)
        {
            switch (value)
            {
                case global::DradaVexPdf.PdfStandardFont.Default:
                    return global::LanriVia.BuiltInFont.Custom;
                case global::DradaVexPdf.PdfStandardFont.TimesRoman:
                    return global::LanriVia.BuiltInFont.TimesRoman;
                case global::DradaVexPdf.PdfStandardFont.Helvetica:
                    return global::LanriVia.BuiltInFont.Helvetica;
                case global::DradaVexPdf.PdfStandardFont.Courier:
                    return global::LanriVia.BuiltInFont.Courier;
                case global::DradaVexPdf.PdfStandardFont.Symbol:
                    return global::LanriVia.BuiltInFont.Symbol;
                case global::DradaVexPdf.PdfStandardFont.HelveticaBold:
                    return global::LanriVia.BuiltInFont.HelveticaBold;
                case global::DradaVexPdf.PdfStandardFont.CourierBold:
                    return global::LanriVia.BuiltInFont.CourierBold;
                case global::DradaVexPdf.PdfStandardFont.ZapfDingbats:
                    return global::LanriVia.BuiltInFont.ZapfDingbats;
                case global::DradaVexPdf.PdfStandardFont.TimesItalic:
                    return global::LanriVia.BuiltInFont.TimesItalic;
                case global::DradaVexPdf.PdfStandardFont.CourierOblique:
                    return global::LanriVia.BuiltInFont.CourierOblique;
                case global::DradaVexPdf.PdfStandardFont.TimesBoldItalic:
                    return global::LanriVia.BuiltInFont.TimesBoldItalic;
                // The internal member this case returns is spelled HelvetivaBoldOblique, so
                // searching for the public spelling will not find it.
                case global::DradaVexPdf.PdfStandardFont.HelveticaBoldOblique:
                    return global::LanriVia.BuiltInFont.HelvetivaBoldOblique;
                case global::DradaVexPdf.PdfStandardFont.CourierBoldOblique:
                    return global::LanriVia.BuiltInFont.CourierBoldOblique;
                case global::DradaVexPdf.PdfStandardFont.TimesBold:
                    return global::LanriVia.BuiltInFont.TimesBold;
                case global::DradaVexPdf.PdfStandardFont.HelveticaOblique:
                    return global::LanriVia.BuiltInFont.HelveticaOblique;
                // An unlisted font becomes Helvetica, not Custom as Default does.
                default:
                    return global::LanriVia.BuiltInFont.Helvetica;
            }
        }

        /// <summary>
        /// Maps four certificate store kinds onto ElementSpec members: Root becomes ROOT, Personal
        /// becomes MY, Publishers becomes SPC and CertificationAuthority becomes CA. Any unlisted
        /// kind becomes MY, the same as Personal.
        /// </summary>
        public static global::ElementSpec ToInternalCertificateStore(global::DradaVexPdf.CertificatesStoreTypes value)
        {
            switch (value)
            {
                case global::DradaVexPdf.CertificatesStoreTypes.Root:
                    return global::ElementSpec.ROOT;
                case global::DradaVexPdf.CertificatesStoreTypes.Personal:
                    return global::ElementSpec.MY;
                case global::DradaVexPdf.CertificatesStoreTypes.Publishers:
                    return global::ElementSpec.SPC;
                case global::DradaVexPdf.CertificatesStoreTypes.CertificationAuthority:
                    return global::ElementSpec.CA;
                default:
                    return global::ElementSpec.MY;
            }
        }
    }
}
