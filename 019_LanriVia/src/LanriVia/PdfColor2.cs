using System;
using System.Collections;
using System.Drawing;
using System.Globalization;
using System.Text;
using System.Threading;
using DradaVexPdf;

namespace LanriVia
{
	internal struct PdfColor2
	{
		private const float MaxComponent = 255f;

		private static readonly object rgbCacheLock = new object();

		private static Hashtable rgbCache;

		private static readonly object grayCacheLock = new object();

		private static Hashtable strokeGrayCache;

		private static Hashtable fillGrayCache;

		private static readonly PdfColor2 empty;

		private byte red;

		private float cyan;

		private byte green;

		private float magenta;

		private byte blue;

		private float yellow;

		private float black;

		private float brightness;

		private byte alpha;

		private bool isSet;

		public static PdfColor2 Empty
		{
			get
			{
				return empty;
			}
		}

		public bool IsEmpty
		{
			get
			{
				return !isSet;
			}
		}

		public byte Blue
		{
			get
			{
				return blue;
			}
			set
			{
				blue = value;
				UpdateCmykFromRgb(red, green, blue);
				isSet = true;
			}
		}

		public float Cyan
		{
			get
			{
				return cyan;
			}
			set
			{
				if (value > 1f)
				{
					value = 1f;
				}
				else if (value < 0f)
				{
					value = 0f;
				}
				cyan = value;
				UpdateRgbFromCmyk(cyan, magenta, yellow, black);
				isSet = true;
			}
		}

		public byte Green
		{
			get
			{
				return green;
			}
			set
			{
				green = value;
				UpdateCmykFromRgb(red, green, blue);
				isSet = true;
			}
		}

		public float Brightness
		{
			get
			{
				return ((float)red + (float)green + (float)blue) / 765f;
			}
			set
			{
				if (value > 1f)
				{
					value = 1f;
				}
				else if (value < 0f)
				{
					value = 0f;
				}
				brightness = value;
				Red = (byte)(brightness * 255f);
				Green = (byte)(brightness * 255f);
				Blue = (byte)(brightness * 255f);
				UpdateCmykFromRgb(red, green, blue);
				isSet = true;
			}
		}

		public float Black
		{
			get
			{
				return black;
			}
			set
			{
				if (value > 1f)
				{
					value = 1f;
				}
				else if (value < 0f)
				{
					value = 0f;
				}
				black = value;
				UpdateRgbFromCmyk(cyan, magenta, yellow, black);
				isSet = true;
			}
		}

		public float Magenta
		{
			get
			{
				return magenta;
			}
			set
			{
				if (value > 1f)
				{
					value = 1f;
				}
				else if (value < 0f)
				{
					value = 0f;
				}
				magenta = value;
				UpdateRgbFromCmyk(cyan, magenta, yellow, black);
				isSet = true;
			}
		}

		public byte Red
		{
			get
			{
				return red;
			}
			set
			{
				red = value;
				UpdateCmykFromRgb(red, green, blue);
				isSet = true;
			}
		}

		public float Yellow
		{
			get
			{
				return yellow;
			}
			set
			{
				if (value > 1f)
				{
					value = 1f;
				}
				else if (value < 0f)
				{
					value = 0f;
				}
				yellow = value;
				UpdateRgbFromCmyk(cyan, magenta, yellow, black);
				isSet = true;
			}
		}

		internal byte Alpha
		{
			get
			{
				return alpha;
			}
			set
			{
				if (alpha != value)
				{
					alpha = value;
				}
				isSet = true;
			}
		}

		public PdfColor2(PdfColor2 source)
		{
			red = source.Red;
			cyan = source.Cyan;
			green = source.Green;
			magenta = source.Magenta;
			blue = source.Blue;
			yellow = source.Yellow;
			black = source.Black;
			brightness = source.Brightness;
			alpha = source.alpha;
			isSet = alpha != 0;
		}

		public PdfColor2(Color color)
			: this(color.A, color.R, color.G, color.B)
		{
			if (color == Color.Empty || ColorsEqual(color, Color.Empty))
			{
				isSet = false;
			}
		}

		public PdfColor2(float gray)
		{
			if (gray < 0f)
			{
				gray = 0f;
			}
			else if (gray > 1f)
			{
				gray = 1f;
			}
			red = (byte)(gray * 255f);
			green = (byte)(gray * 255f);
			blue = (byte)(gray * 255f);
			cyan = 0f;
			magenta = 0f;
			yellow = 0f;
			black = 1f - gray;
			brightness = gray;
			alpha = byte.MaxValue;
			isSet = true;
		}

		public PdfColor2(byte red, byte green, byte blue)
			: this(byte.MaxValue, red, green, blue)
		{
		}

		public PdfColor2(float cyan, float magenta, float yellow, float black)
		{
			red = 0;
			this.cyan = cyan;
			green = 0;
			this.magenta = magenta;
			blue = 0;
			this.yellow = yellow;
			this.black = black;
			brightness = 0f;
			alpha = byte.MaxValue;
			isSet = true;
			UpdateRgbFromCmyk(cyan, magenta, yellow, black);
		}

		internal PdfColor2(byte alpha, byte red, byte green, byte blue)
		{
			black = 0f;
			cyan = 0f;
			magenta = 0f;
			yellow = 0f;
			brightness = 0f;
			this.red = red;
			this.green = green;
			this.blue = blue;
			this.alpha = alpha;
			isSet = this.alpha != 0;
			UpdateCmykFromRgb(red, green, blue);
		}

		public int ToArgb()
		{
			Color color = Color.FromArgb(Red, Green, Blue);
			return color.ToArgb();
		}

		public static PdfColor2 FromArgb(int argb)
		{
			return new PdfColor2(Color.FromArgb(argb));
		}

		public static PdfColor2 FromColor(Color color)
		{
			return new PdfColor2(color);
		}

		public static Color ToColor(PdfColor2 color)
		{
			return Color.FromArgb(color.Alpha, color.Red, color.Green, color.Blue);
		}

		public static bool AreEqual(PdfColor2 first, PdfColor2 second)
		{
			return first.MatchesColor(second);
		}

		public static bool AreNotEqual(PdfColor2 first, PdfColor2 second)
		{
			return !AreEqual(first, second);
		}

		public override bool Equals(object obj)
		{
			if (obj is PdfColor2)
			{
				return MatchesColor((PdfColor2)obj);
			}
			return base.Equals(obj);
		}

		public bool MatchesColor(PdfColor2 other)
		{
			bool different = false;
			if (IsEmpty && other.IsEmpty)
			{
				return false;
			}
			different |= black != other.black;
			different |= cyan != other.cyan;
			different |= magenta != other.magenta;
			different |= yellow != other.yellow;
			different |= brightness != other.brightness;
			different |= red != other.red;
			different |= green != other.green;
			different |= blue != other.blue;
			different |= alpha != other.alpha;
			return !different;
		}

		public override int GetHashCode()
		{
			return base.GetHashCode();
		}

		private string FormatRgb(bool stroke)
		{
			bool lockTaken = false;
			byte r = Red;
			byte g = Green;
			byte b = Blue;
			int key = r << 16;
			key += g << 8;
			key += b;
			if (stroke)
			{
				key += 16777216;
			}
			object lockObject = rgbCacheLock;
			string text;
			try
			{
				Monitor.Enter(lockObject, ref lockTaken);
				object value = rgbCache[key];
				if (value != null)
				{
					text = value.ToString();
				}
				else
				{
					float redValue = (float)r / 255f;
					float greenValue = (float)g / 255f;
					float blueValue = (float)b / 255f;
					text = string.Format(CultureInfo.InvariantCulture, RepeatingCanvasInPdfPageEventParams.DecodeString("], 9", 6), redValue, greenValue, blueValue, stroke ? RepeatingCanvasInPdfPageEventParams.DecodeString("z9}", 6) : RepeatingCanvasInPdfPageEventParams.DecodeString("{9", 6), RepeatingCanvasInPdfPageEventParams.DecodeString("", 6));
					rgbCache[key] = text;
				}
			}
			finally
			{
				if (lockTaken)
				{
					Monitor.Exit(lockObject);
				}
			}
			return text;
		}

		private string FormatGray(bool stroke)
		{
			bool lockTaken = false;
			float key = Brightness;
			object lockObject = grayCacheLock;
			string text;
			try
			{
				Monitor.Enter(lockObject, ref lockTaken);
				object value = stroke ? strokeGrayCache[key] : fillGrayCache[key];
				if (value != null)
				{
					text = value.ToString();
				}
				else
				{
					text = string.Format(CultureInfo.InvariantCulture, RepeatingCanvasInPdfPageEventParams.DecodeString("z9\u0087", 5), key, stroke ? RepeatingCanvasInPdfPageEventParams.DecodeString("h9È", 5) : RepeatingCanvasInPdfPageEventParams.DecodeString("{9", 5), RepeatingCanvasInPdfPageEventParams.DecodeString("", 5));
					if (stroke)
					{
						strokeGrayCache[key] = text;
					}
					else
					{
						fillGrayCache[key] = text;
					}
				}
			}
			finally
			{
				if (lockTaken)
				{
					Monitor.Exit(lockObject);
				}
			}
			return text;
		}

		private string FormatCmyk(bool stroke)
		{
			return string.Format(CultureInfo.InvariantCulture, RepeatingCanvasInPdfPageEventParams.DecodeString("³9³", 9), cyan, magenta, yellow, black, stroke ? RepeatingCanvasInPdfPageEventParams.DecodeString("y9\t", 9) : RepeatingCanvasInPdfPageEventParams.DecodeString("y9\t", 9), RepeatingCanvasInPdfPageEventParams.DecodeString("y9\t", 9));
		}

		private void AppendRgb(StringBuilder builder, bool stroke)
		{
			float redValue = (float)(int)Red / 255f;
			float greenValue = (float)(int)Green / 255f;
			float blueValue = (float)(int)Blue / 255f;
			builder.Append(PdfHelper.FormatNumber(redValue));
			builder.Append(RepeatingCanvasInPdfPageEventParams.DecodeString("£9;", 15));
			builder.Append(PdfHelper.FormatNumber(greenValue));
			builder.Append(RepeatingCanvasInPdfPageEventParams.DecodeString("£9;", 15));
			builder.Append(PdfHelper.FormatNumber(blueValue));
			builder.Append(RepeatingCanvasInPdfPageEventParams.DecodeString("£9;", 15));
			if (stroke)
			{
				builder.Append(RepeatingCanvasInPdfPageEventParams.DecodeString("´9;", 15));
			}
			else
			{
				builder.Append(RepeatingCanvasInPdfPageEventParams.DecodeString("´9;", 15));
			}
		}

		private void AppendCmyk(StringBuilder builder, bool stroke)
		{
			builder.Append(PdfHelper.FormatNumber(Cyan));
			builder.Append(RepeatingCanvasInPdfPageEventParams.DecodeString("E9}", 3));
			builder.Append(PdfHelper.FormatNumber(Magenta));
			builder.Append(RepeatingCanvasInPdfPageEventParams.DecodeString("E9}", 3));
			builder.Append(PdfHelper.FormatNumber(Yellow));
			builder.Append(RepeatingCanvasInPdfPageEventParams.DecodeString("E9}", 3));
			builder.Append(PdfHelper.FormatNumber(Black));
			builder.Append(RepeatingCanvasInPdfPageEventParams.DecodeString("E9}", 3));
			if (stroke)
			{
				builder.Append(RepeatingCanvasInPdfPageEventParams.DecodeString("zw}", 3));
			}
			else
			{
				builder.Append(RepeatingCanvasInPdfPageEventParams.DecodeString("zw}", 3));
			}
		}

		private void AppendGray(StringBuilder builder, bool stroke)
		{
			builder.Append(PdfHelper.FormatNumber(Brightness));
			builder.Append(RepeatingCanvasInPdfPageEventParams.DecodeString("&9£", 17));
			if (stroke)
			{
				builder.Append(RepeatingCanvasInPdfPageEventParams.DecodeString("$9£", 17));
			}
			else
			{
				builder.Append(RepeatingCanvasInPdfPageEventParams.DecodeString("$9£", 17));
			}
		}

		internal string FormatAs(ColorSpaceKind colorSpace, bool stroke)
		{
			if (IsEmpty)
			{
				return string.Empty;
			}
			switch (colorSpace)
			{
			case ColorSpaceKind.Gray:
				return FormatGray(stroke);
			case ColorSpaceKind.Cmyk:
				return FormatCmyk(stroke);
			case ColorSpaceKind.Rgb:
				return FormatRgb(stroke);
			default:
				return string.Empty;
			}
		}

		internal ElementList ToElementList()
		{
			ElementList list = new ElementList();
			list.AddElement(new PdfNumber((float)(int)Red / 255f));
			list.AddElement(new PdfNumber((float)(int)Green / 255f));
			list.AddElement(new PdfNumber((float)(int)Blue / 255f));
			return list;
		}

		internal void AppendTo(StringBuilder builder, ColorSpaceKind colorSpace, bool stroke)
		{
			if (builder == null)
			{
				throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("é9Ï", 10));
			}
			if (IsEmpty)
			{
				builder.Append(string.Empty);
				return;
			}
			switch (colorSpace)
			{
			case ColorSpaceKind.Gray:
				AppendGray(builder, stroke);
				break;
			case ColorSpaceKind.Cmyk:
				AppendCmyk(builder, stroke);
				break;
			case ColorSpaceKind.Rgb:
				AppendRgb(builder, stroke);
				break;
			}
		}

		private void UpdateCmykFromRgb(byte redValue, byte greenValue, byte blueValue)
		{
			float r = (float)(int)redValue / 255f;
			float g = (float)(int)greenValue / 255f;
			float b = (float)(int)blueValue / 255f;
			float k = PdfHelper.MinOfThree(1f - r, 1f - g, 1f - b);
			float c = (k == 1f) ? 0f : ((1f - r - k) / (1f - k));
			float m = (k == 1f) ? 0f : ((1f - g - k) / (1f - k));
			float y = (k == 1f) ? 0f : ((1f - b - k) / (1f - k));
			black = k;
			cyan = c;
			magenta = m;
			yellow = y;
		}

		private void UpdateRgbFromCmyk(float cyanValue, float magentaValue, float yellowValue, float blackValue)
		{
			float k = blackValue * 255f;
			float r = cyanValue * (255f - k) + k;
			float g = magentaValue * (255f - k) + k;
			float b = yellowValue * (255f - k) + k;
			red = (byte)(255f - Math.Min(255f, r));
			green = (byte)(255f - Math.Min(255f, g));
			blue = (byte)(255f - Math.Min(255f, b));
		}

		private static bool ColorsEqual(Color first, Color second)
		{
			return ((uint)(first.A == second.A ? 1 : 0) & (uint)((first.R == second.R) ? 1 : 0) & (uint)((first.G == second.G) ? 1 : 0) & (uint)((first.B == second.B) ? 1 : 0)) != 0;
		}

		static PdfColor2()
		{
			rgbCache = new Hashtable();
			strokeGrayCache = new Hashtable();
			fillGrayCache = new Hashtable();
			empty = default(PdfColor2);
		}
	}
}
