/*
 * Stores a color as a value type that keeps RGB bytes next to CMYK and gray floats, rebuilding
 * CMYK from RGB through SetRGB and RGB from CMYK through SetCMYK whenever a component is assigned.
 * Setters clamp CMYK and gray inputs to 0..1 and set the changed flag, and that flag alone is what
 * separates a real color from the empty default. FormatAs returns PDF color operator text (rg/RG,
 * k/K, g/G) for a chosen color space, and AppendTo writes the same operators into a StringBuilder.
 * RGB and gray operator strings are cached in static hashtables that all instances share under
 * locks.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Globalization;
using System.Text;

using DradaVexPdf;



namespace LanriVia
{
	// color value keeping the RGB, CMYK and gray components in sync
	// color components are formatted using "invariant" culture
	internal struct PdfColor2
    {
		private const float ColorScale = 255;

		#region Fields

		/// <summary>
		/// The cache key packs the RGB bytes into 24 bits and uses bit 24 for stroke, so fill and
		/// stroke strings for one color get separate entries.
		/// </summary>
		private static object sCacheRGBSyncRoot = new object();
		private static Hashtable sCacheRGB = new Hashtable();

		/// <summary>
		/// The gray key is the boxed luminance float and carries no stroke bit, which is why stroke
		/// and fill each have their own table.
		/// </summary>
		private static object sCacheGraySyncRoot = new object();
		private static Hashtable sCacheGrayStroke = new Hashtable();
		private static Hashtable sCacheGrayFill = new Hashtable();

		/// <summary>
		/// Every field is zero and mChanged is false here, so IsEmpty is true.
		/// </summary>
		private static PdfColor2 sEmpty = default(PdfColor2);

		// RGB components values are from 0 to 255, CMYK and gray components values are from 0.0 to 1.0
		private byte mR;
		private float mC;
		private byte mG;
		private float mM;
		private byte mB;
		private float mY;
		private float mK;
		private float mGray;
		private byte mAlpha;
		/// <summary>
		/// False means empty: any setter turns it on, and the alpha-based constructors leave it off
		/// when alpha is 0.
		/// </summary>
		private bool mChanged;

		#endregion

		#region Color properties

		public static PdfColor2 Empty { get { return (sEmpty); } }

		public bool IsEmpty { get { return (!mChanged); } }

		public byte Blue
		{
			get { return mB; }
			// SetRGB rebuilds C, M, Y and K from the new RGB; mGray is left as it was.
			set { mB = value; SetRGB(mR, mG, mB); mChanged = true; }
		}

		public float Cyan
		{
			get { return mC; }
			set
			{
				// Out-of-range input is clamped, not rejected, so 1.5 becomes 1 and -0.2 becomes
				// 0.
				if (value < 0.0f) value = 0.0f;
				if (value > 1.0f) value = 1.0f;

				mC = value;
				SetCMYK(mC, mM, mY, mK);
				mChanged = true;
			}
		}

		public byte Green
		{
			get { return mG; }
			set { mG = value; SetRGB(mR, mG, mB); mChanged = true; }
		}

		public float Luminance
		{
			// The getter averages RGB and ignores mGray, so (255, 0, 0) reads as 255/765, about
			// 0.333.
			get { return ((mR + mG + mB) / 765f); }
			set
			{
				if (value < 0.0f) value = 0.0f;
				if (value > 1.0f) value = 1.0f;

				mGray = value;

				// The byte cast truncates, so a gray of 0.5 gives 127.5 and stores 127; each
				// assignment runs through a setter that calls SetRGB.
				Red = (byte)(mGray * 255.0f);
				Green = (byte)(mGray * 255.0f);
				Blue = (byte)(mGray * 255.0f);

				SetRGB(mR, mG, mB);
				mChanged = true;
			}
		}

		public float Black
		{
			get { return mK; }
			set
			{
				if (value < 0.0f) value = 0.0f;
				if (value > 1.0f) value = 1.0f;

				mK = value;
				SetCMYK(mC, mM, mY, mK);
				mChanged = true;
			}
		}

		public float Magenta
		{
			get { return mM; }
			set
			{
				if (value < 0.0f) value = 0.0f;
				if (value > 1.0f) value = 1.0f;

				mM = value;
				SetCMYK(mC, mM, mY, mK);
				mChanged = true;
			}
		}

		public byte Red
		{
			get { return mR; }
			set { mR = value; SetRGB(mR, mG, mB); mChanged = true; }
		}

		public float Yellow
		{
			get { return mY; }
			set
			{
				if (value < 0.0f) value = 0.0f;
				if (value > 1.0f) value = 1.0f;

				mY = value;
				SetCMYK(mC, mM, mY, mK);
				mChanged = true;
			}
		}

		internal byte Alpha
		{
			get { return mAlpha; }
			set { mAlpha = value; mChanged = true; }
		}

		#endregion

		#region Structure init methods

		public PdfColor2(PdfColor2 src)
		{
			// Reads go through the properties, so mGray is taken from the RGB average and not from
			// the source's mGray.
			mR = src.Red;
			mC = src.Cyan;
			mG = src.Green;
			mM = src.Magenta;
			mB = src.Blue;
			mY = src.Yellow;
			mK = src.Black;
			mGray = src.Luminance;
			mAlpha = src.mAlpha;
			// The changed flag is rebuilt from alpha, so a source that is not empty but has alpha
			// 0 gives an empty copy.
			mChanged = (mAlpha != 0);
		}

		/// <summary>
		/// The chained ARGB constructor already marks alpha 0 as empty; the checks below also clear
		/// the flag for Color.Empty and for any color whose ARGB equals it, since Color's == also
		/// compares whether a color is named.
		/// </summary>
		public PdfColor2(Color color)
			: this(color.A, color.R, color.G, color.B)
		{
			if (color == Color.Empty)
			{
				mChanged = false;
				return;
			}

			if (SameArgb(color, Color.Empty))
				mChanged = false;
		}

		// note: a single color component value represents a gray color
		public PdfColor2(float value)
		{
			if (value < 0.0f) value = 0.0f;
			if (value > 1.0f) value = 1.0f;

			// CMYK is set directly instead of through SetRGB; for example 0.25 gives RGB bytes of
			// 63 and K = 0.75 with C, M and Y at 0.
			mR = (byte)(value * 255f);
			mG = (byte)(value * 255f);
			mB = (byte)(value * 255f);

			mC = 0.0f;
			mM = 0.0f;
			mY = 0.0f;
			mK = 1.0f - value;
			mGray = value;
			mAlpha = 255;

			mChanged = true;
		}

		public PdfColor2(byte r, byte g, byte b)
			: this(255, r, g, b)
		{
		}

		/// <summary>
		/// Components are not clamped here; SetCMYK derives RGB, so (1, 0, 0, 0) gives R = 0, G =
		/// 255, B = 255.
		/// </summary>
		public PdfColor2(float c, float m, float y, float k)
		{
			mR = 0;
			mC = c;
			mG = 0;
			mM = m;
			mB = 0;
			mY = y;
			mK = k;
			mGray = 0.0f;
			mAlpha = 255;

			mChanged = true;

			SetCMYK(c, m, y, k);
		}

		internal PdfColor2(byte alpha, byte r, byte g, byte b)
		{
			mK = 0.0f;
			mC = 0.0f;
			mM = 0.0f;
			mY = 0.0f;
			mGray = 0.0f;

			mR = r;
			mG = g;
			mB = b;
			mAlpha = alpha;

			mChanged = (mAlpha != 0);

			SetRGB(r, g, b);
		}
		#endregion

        #region ARGB Value

        /// <summary>
        /// Alpha is dropped: Color.FromArgb with three components builds an opaque color.
        /// </summary>
        public int ToArgb()
        {
			Color c = Color.FromArgb(Red, Green, Blue);

			return (c.ToArgb());
        }

        public static PdfColor2 FromArgb(int argb)
		{
			return (new PdfColor2(Color.FromArgb(argb)));
        }

		#endregion

		#region Conversion methods

        public static PdfColor2 FromColor(Color color)
        {
			return new PdfColor2(color);
        }

        public static Color ToColor(PdfColor2 color)
        {
			// Unlike ToArgb, this keeps the stored alpha.
			return Color.FromArgb(color.Alpha, color.Red, color.Green, color.Blue);
        }

		#endregion

		#region Equality methods

		public static bool AreEqual(PdfColor2 left, PdfColor2 right)
		{
			return left.MatchesColor(right);
		}

		public static bool AreNotEqual(PdfColor2 left, PdfColor2 right)
		{
			return !AreEqual(left, right);
		}

		public override bool Equals(object obj)
		{
			if (obj is PdfColor2)
				return this.MatchesColor((PdfColor2)obj);
			else
				return base.Equals(obj);

		}

		// two empty colors are never reported as equal
		public bool MatchesColor(PdfColor2 source)
		{
			if (this.IsEmpty && source.IsEmpty)
				return false;

			bool result = false;
			result |= (this.mK != source.mK);
			result |= (this.mC != source.mC);
			result |= (this.mM != source.mM);
			result |= (this.mY != source.mY);
			result |= (this.mGray != source.mGray);
			result |= (this.mR != source.mR);
			result |= (this.mG != source.mG);
			result |= (this.mB != source.mB);
			result |= (this.mAlpha != source.mAlpha);

			return !result;
		}

		public override int GetHashCode()
		{
			return base.GetHashCode();
		}

		#endregion

		#region PDF string methods

		private string ToRGB(bool stroke)
		{
			byte red = Red;
			byte green = Green;
			byte blue = Blue;
			// For example (255, 128, 0) gives key 0xFF8000, and stroke raises it to 0x1FF8000.
			int key = (red << 16) + (green << 8) + blue;
			string result = null;

			if (stroke)
				key += 0x1000000;

			// uses string cache to minimize string memory overhead
			lock (sCacheRGBSyncRoot)
			{
				object cached = sCacheRGB[key];

				if (cached != null)
				{
					result = cached.ToString();
				}
				else
				{
					// Each component is divided by 255 and the operator ends in a trailing space,
					// so text can be concatenated without separators.
					result = string.Format(CultureInfo.InvariantCulture, "{0} {1} {2} {3}{4}", red / 255f, green / 255f, blue / 255f, stroke ? "RG" : "rg", " ");
					sCacheRGB[key] = result;
				}
			}

			return (result);
		}

		private string ToGray(bool stroke)
		{
			// The gray value is the RGB average, not the stored mGray.
			float gray = Luminance;
			string result = null;

			// uses string cache to minimize string memory overhead
			lock (sCacheGraySyncRoot)
			{
				object cached = stroke ? sCacheGrayStroke[gray] : sCacheGrayFill[gray];

				if (cached != null)
				{
					result = cached.ToString();
				}
				else
				{
					result = string.Format(CultureInfo.InvariantCulture, "{0} {1}{2}", gray, stroke ? "G" : "g", " ");

					if (stroke)
						sCacheGrayStroke[gray] = result;
					else
						sCacheGrayFill[gray] = result;
				}
			}

			return (result);
		}

		private string ToCMYK(bool stroke)
		{
			// CMYK text is built on every call; there is no cache for it.
			return (string.Format(CultureInfo.InvariantCulture, "{0} {1} {2} {3} {4}{5}", mC, mM, mY, mK, stroke ? "K" : "k", " "));
		}

		/// <summary>
		/// The StringBuilder variants format through PdfUtilities.FormatFloat and add no trailing
		/// space after the operator, unlike the string forms.
		/// </summary>
		private void ToRGB(StringBuilder builder, bool stroke)
		{
			float red = Red / 255.0f;
			float green = Green / 255.0f;
			float blue = Blue / 255.0f;

			builder.Append(PdfUtilities.FormatFloat(red));
			builder.Append(" ");
			builder.Append(PdfUtilities.FormatFloat(green));
			builder.Append(" ");
			builder.Append(PdfUtilities.FormatFloat(blue));
			builder.Append(" ");

			if (stroke)
			{
				builder.Append("RG");
				return;
			}

			builder.Append("rg");
		}

		private void ToCMYK(StringBuilder builder, bool stroke)
		{
			builder.Append(PdfUtilities.FormatFloat(mC));
			builder.Append(" ");
			builder.Append(PdfUtilities.FormatFloat(mM));
			builder.Append(" ");
			builder.Append(PdfUtilities.FormatFloat(mY));
			builder.Append(" ");
			builder.Append(PdfUtilities.FormatFloat(mK));
			builder.Append(" ");

			if (stroke)
			{
				builder.Append("K");
				return;
			}

			builder.Append("k");
		}

		private void ToGray(StringBuilder builder, bool stroke)
		{
			builder.Append(PdfUtilities.FormatFloat(Luminance));
			builder.Append(" ");

			if (stroke)
			{
				builder.Append("G");
				return;
			}

			builder.Append("g");
		}

		// returns an empty string for an empty color or an unknown color space
		internal string FormatAs(ColorSpace colorSpace, bool stroke)
		{
			// Returns an empty string for an empty color or an unmatched color space.
			if (IsEmpty)
				return string.Empty;

			switch (colorSpace)
			{
				case ColorSpace.Rgb2:
					return (ToRGB(stroke));

				case ColorSpace.Cmyk2:
					return (ToCMYK(stroke));

				case ColorSpace.Gray2:
					return (ToGray(stroke));
			}

			return string.Empty;
		}

        /// <summary>
        /// Only the three RGB components, each scaled to 0..1, go into the array; alpha and CMYK
        /// are left out.
        /// </summary>
        internal ElementList ToPdfArray()
        {
            var list = new ElementList();
            list.Add(new PdfRealValue(Red / 255f));
            list.Add(new PdfRealValue(Green / 255f));
            list.Add(new PdfRealValue(Blue / 255f));
            return list;
        }

		internal void AppendTo(StringBuilder builder, ColorSpace colorSpace, bool stroke)
		{
			// A null builder throws even for an empty color, because this check runs before the
			// empty check.
			if (builder == null)
				throw new Exception("The string builder cannot be null");

			if (IsEmpty)
			{
				builder.Append(string.Empty);
				return;
			}

			// An unmatched color space appends nothing.
			switch (colorSpace)
			{
				case ColorSpace.Rgb2:
					ToRGB(builder, stroke);
					return;

				case ColorSpace.Cmyk2:
					ToCMYK(builder, stroke);
					return;

				case ColorSpace.Gray2:
					ToGray(builder, stroke);
					return;
			}
		}

		#endregion

		#region Private calculation methods

		private void SetRGB(byte r, byte g, byte b)
		{
			float red = r / 255f;
			float green = g / 255f;
			float blue = b / 255f;
			// K is one minus the largest RGB fraction; for (255, 128, 0) K is 0, giving C = 0, M
			// of about 0.498 and Y = 1.
			float black = PdfUtilities.MinOfThree(1.0f - red, 1.0f - green, 1.0f - blue);
			float cyan, magenta, yellow;

			// prevents div0
			if (black == 1.0f)
			{
				cyan = 0.0f;
				magenta = 0.0f;
				yellow = 0.0f;
			}
			else
			{
				cyan = (1.0f - red - black) / (1.0f - black);
				magenta = (1.0f - green - black) / (1.0f - black);
				yellow = (1.0f - blue - black) / (1.0f - black);
			}

			mK = black;
			mC = cyan;
			mM = magenta;
			mY = yellow;
		}

		private void SetCMYK(float c, float m, float y, float k)
		{
			// Each RGB byte is 255 minus the min of 255 and the component's ink, where ink is
			// c·(255 − 255k) + 255k; for c = 0.5 and k = 0.5, ink is 191.25 and the byte becomes
			// 63.
			float intensity = k * 255.0f;

			float red = (c * (255.0f - intensity)) + intensity;
			float green = (m * (255.0f - intensity)) + intensity;
			float blue = (y * (255.0f - intensity)) + intensity;

			mR = (byte)(255.0f - Math.Min(255.0f, red));
			mG = (byte)(255.0f - Math.Min(255.0f, green));
			mB = (byte)(255.0f - Math.Min(255.0f, blue));
		}

		/// <summary>
		/// Compares only the four channels, ignoring the named or known state that Color's == also
		/// compares.
		/// </summary>
		private static bool SameArgb(Color left, Color right)
		{
			return (left.A == right.A) && (left.R == right.R) && (left.G == right.G) && (left.B == right.B);
		}
		#endregion
	}
}
