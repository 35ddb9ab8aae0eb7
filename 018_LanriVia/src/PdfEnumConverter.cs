/*
 * Translates between the program's own enums and the enums of the PDF library and
 * System.Drawing.Drawing2D, using one static switch per pair of types. Each method is stateless
 * and independent, so calls may come in any order. Every switch ends in a default branch, so a
 * value outside the listed cases, such as an arbitrary integer cast to the enum, yields a fixed
 * fallback instead of throwing.
 */
using DradaVexPdf;
using System.Diagnostics.CodeAnalysis;
using System.Drawing.Drawing2D;

namespace LanriVia
{
	internal class PdfEnumConverter
	{
		/// <summary>
		/// Unlisted orientation values fall back to Portrait, the same fallback FromOrientationKind
		/// uses, so a round trip of either listed value returns it unchanged.
		/// </summary>
		public static OrientationKind ToOrientationKind(PdfPageOrientation orientation)
		{
			switch (orientation)
			{
			case PdfPageOrientation.Portrait:
				return OrientationKind.Portrait;
			case PdfPageOrientation.Landscape:
				return OrientationKind.Landscape;
			default:
				return OrientationKind.Portrait;
			}
		}

		public static PdfPageOrientation FromOrientationKind(OrientationKind orientation)
		{
			switch (orientation)
			{
			case OrientationKind.Portrait:
				return PdfPageOrientation.Portrait;
			case OrientationKind.Landscape:
				return PdfPageOrientation.Landscape;
			default:
				return PdfPageOrientation.Portrait;
			}
		}

		/// <summary>
		/// Each of the sixteen listed BlendKind names maps to the BlendMode of the same name, and
		/// any other value becomes Normal.
		/// </summary>
		public static BlendMode ToBlendMode(BlendKind value)
		{
			switch (value)
			{
			case BlendKind.Normal:
				return BlendMode.Normal;
			case BlendKind.Multiply:
				return BlendMode.Multiply;
			case BlendKind.Screen:
				return BlendMode.Screen;
			case BlendKind.Overlay:
				return BlendMode.Overlay;
			case BlendKind.Darken:
				return BlendMode.Darken;
			case BlendKind.Lighten:
				return BlendMode.Lighten;
			case BlendKind.ColorDodge:
				return BlendMode.ColorDodge;
			case BlendKind.ColorBurn:
				return BlendMode.ColorBurn;
			case BlendKind.HardLight:
				return BlendMode.HardLight;
			case BlendKind.SoftLight:
				return BlendMode.SoftLight;
			case BlendKind.Difference:
				return BlendMode.Difference;
			case BlendKind.Exclusion:
				return BlendMode.Exclusion;
			case BlendKind.Hue:
				return BlendMode.Hue;
			case BlendKind.Saturation:
				return BlendMode.Saturation;
			case BlendKind.Color:
				return BlendMode.Color;
			case BlendKind.Luminosity:
				return BlendMode.Luminosity;
			default:
				return BlendMode.Normal;
			}
		}

		/// <summary>
		/// Returns an AlignValue rather than an AlignKind, and Left is both a listed case and the
		/// fallback.
		/// </summary>
		public static AlignValue ToAlignKind(AlignKind value)
		{
			switch (value)
			{
			case AlignKind.Left:
				return AlignValue.Left;
			case AlignKind.Center:
				return AlignValue.Center;
			case AlignKind.Right:
				return AlignValue.Right;
			case AlignKind.Justify:
				return AlignValue.Justify;
			default:
				return AlignValue.Left;
			}
		}

		/// <summary>
		/// Uses the same four-way mapping as ToAlignKind but into PdfFlagValue, with Left again as
		/// the fallback.
		/// </summary>
		public static PdfFlagValue ToTextAlignment(TextAlignKind value)
		{
			switch (value)
			{
			case TextAlignKind.Left:
				return PdfFlagValue.Left;
			case TextAlignKind.Center:
				return PdfFlagValue.Center;
			case TextAlignKind.Right:
				return PdfFlagValue.Right;
			case TextAlignKind.Justify:
				return PdfFlagValue.Justify;
			default:
				return PdfFlagValue.Left;
			}
		}

		public static DashStyle ToDashStyle(DashKind value)
		{
			switch (value)
			{
			// None has no dash counterpart, so it maps to Solid, the same result as Solid itself
			// and as the default branch.
			case DashKind.None:
				return DashStyle.Solid;
			case DashKind.Solid:
				return DashStyle.Solid;
			case DashKind.Dash:
				return DashStyle.Dash;
			case DashKind.Dot:
				return DashStyle.Dot;
			case DashKind.DashDot:
				return DashStyle.DashDot;
			case DashKind.DashDotDot:
				return DashStyle.DashDotDot;
			default:
				return DashStyle.Solid;
			}
		}

		/// <summary>
		/// The order is reversed: First yields Third, Third yields First, and Second stays Second.
		/// Any other value gets Third, the same result as First.
		/// </summary>
		public static RotationAngle ToRotationAngle(RotationKind value)
		{
			switch (value)
			{
			case RotationKind.First:
				return RotationAngle.Third;
			case RotationKind.Second:
				return RotationAngle.Second;
			case RotationKind.Third:
				return RotationAngle.First;
			default:
				return RotationAngle.Third;
			}
		}

		/// <summary>
		/// Maps each FontKind, including Custom, to the StandardFont member of matching name, but
		/// an unlisted value falls back to Helvetica rather than to Custom.
		/// </summary>
		public static StandardFont ToStandardFont(FontKind value)
		{
			switch (value)
			{
			case FontKind.Custom:
				return StandardFont.Custom;
			case FontKind.TimesRoman:
				return StandardFont.TimesRoman;
			case FontKind.Helvetica:
				return StandardFont.Helvetica;
			case FontKind.Courier:
				return StandardFont.Courier;
			case FontKind.Symbol:
				return StandardFont.Symbol;
			case FontKind.TimesBold:
				return StandardFont.TimesBold;
			case FontKind.HelveticaBold:
				return StandardFont.HelveticaBold;
			case FontKind.CourierBold:
				return StandardFont.CourierBold;
			case FontKind.ZapfDingbats:
				return StandardFont.ZapfDingbats;
			case FontKind.TimesItalic:
				return StandardFont.TimesItalic;
			case FontKind.HelveticaOblique:
				return StandardFont.HelveticaOblique;
			case FontKind.CourierOblique:
				return StandardFont.CourierOblique;
			case FontKind.TimesBoldItalic:
				return StandardFont.TimesBoldItalic;
			case FontKind.HelveticaBoldOblique:
				return StandardFont.HelvetivaBoldOblique;
			case FontKind.CourierBoldOblique:
				return StandardFont.CourierBoldOblique;
			default:
				return StandardFont.Helvetica;
			}
		}
	}
}
