/*
 * Static helpers shared by the PDF-writing code: unit scaling through a factor table built once in
 * the static constructor, text-to-byte conversion that picks ASCII or UTF-16BE, stream and image
 * reading and writing, and conversion of colors and matrices into PDF value lists.
 * ClosestCurveDistance uses SolveQuadratic to find where a cubic curve's Y stops changing, and
 * EvaluateCubicBezier to get the Y there. The only shared state is the static fields, which are
 * assigned in the static constructor and only read afterwards.
 */
using System;
using System.IO;
using System.Drawing;
using System.Drawing.Imaging;
using System.Text;
using System.Collections;
using System.Text.RegularExpressions;
using System.Globalization;
using System.Drawing.Drawing2D;
namespace LanriVia
{
	internal class PdfUtilities
	{
		/// <summary>
		/// Scale factors indexed by the integer value of UnitKind; ToPoints multiplies by an entry
		/// and FromPoints divides by it.
		/// </summary>
		private static float[] unitFactors;
		public static string OpenMarker;
		public static string CloseMarker;
		/// <summary>
		/// Compiled once and shared by every ExtractMatches call.
		/// </summary>
		private static Regex assignmentRegex;
		static PdfUtilities()
		{
			float x = 96.0f;
			PdfUtilities.unitFactors = null;
			PdfUtilities.OpenMarker = "PdfToMvcView";
			PdfUtilities.CloseMarker = "PdfToRazor";
			PdfUtilities.assignmentRegex = new Regex("^\\s*=\\s*(.*)", RegexOptions.Compiled | RegexOptions.IgnoreCase);
			// Entry 5 is 1.0, so that kind leaves values unchanged; entry 6 is 96/72 ≈ 1.333, so
			// ToPoints(72, kind 6) gives 96.
			PdfUtilities.unitFactors = new float[7]
			{
				x / 75.0f, x / 300.0f, x, x / 25.4f, x / 2.54f, 1.0f, x / 72.0f
			};
		}
		public static TextFont Prepare(TextFont font)
		{
			if (font == null)
			{
				throw new Exception("HtmlToPdfElement: htmlToPdfElement must be specified");
			}
			return PdfUtilities.Resolve(font, false);
		}
		/// <summary>
		/// Precondition: font must be a FontMetrics2 whose ᜆ() returns a FontBase; otherwise an
		/// `as` cast yields null and the next call throws NullReferenceException.
		/// </summary>
		public static TextFont Resolve(TextFont font, bool loaded)
		{
			if (font == null)
			{
				throw new Exception("HtmlToPdfElement: htmlToPdfElement must be specified");
			}
			FontBase fontBase = (font as FontMetrics2).ᜆ() as FontBase;
			// The flag is written only while the font reports not loaded, so a font already loaded
			// keeps its state whatever `loaded` says.
			if (!fontBase.IsLoaded())
			{
				fontBase.SetLoaded(loaded);
			}
			return font;
		}
		/// <summary>
		/// Only the plain space counts; tabs and other whitespace return false.
		/// </summary>
		public static bool IsSpace(char c)
		{
			return c == ' ';
		}
		public static bool IsNewLine(char c)
		{
			if (c == '\r')
			{
				return true;
			}
			return c == '\n';
		}
		/// <summary>
		/// Substring(0, 5 - length) needs the lowercase hex form to have at most 5 digits, so value
		/// must lie in 0..0xFFFFF; for 0xAB, three prefix characters are kept.
		/// </summary>
		public static string ToPaddedHex(int value)
		{
			string text = Convert.ToString(value, 16);
			string text2 = "PdfToMvcView";
			return text2.Substring(0, 5 - text.Length) + text + "PdfToMvcView";
		}
		public static float MinYOfCorners(PointF first, PointF second, PointF third, PointF fourth)
		{
			float b = Math.Min(first.Y, second.Y);
			float num = Math.Min(third.Y, fourth.Y);
			return Math.Min(b, num);
		}
		public static float MinYOfPoints(PointF[] points)
		{
			if (points == null)
			{
				throw new Exception("HtmlToPdfElement: descent cannot be calculated");
			}
			if (points.Length == 0)
			{
				// An empty array gives -1 instead of throwing.
				return -1f;
			}
			float num3 = points[0].Y;
			for (int i = 1; i < points.Length; i++)
			{
				if (points[i].Y < num3)
				{
					num3 = points[i].Y;
				}
			}
			return num3;
		}
		public static void WriteContent(Stream stream, FrameSequence content)
		{
			if (content == null)
			{
				throw new Exception("HtmlToPdfElement: renderValue cannot be null");
			}
			if (stream == null)
			{
				throw new Exception("HtmlToPdfElement: stream cannot be null");
			}
			// An image takes precedence over the other content; if both are null nothing is
			// written.
			if (content.tb() != null)
			{
				PdfUtilities.SaveAsJpeg(stream, content.tb());
				return;
			}
			if (content.ᥑ() != null)
			{
				content.ᥑ().WriteTo(stream);
			}
		}
		public static void SaveAsJpeg(Stream imageStream, Image image)
		{
			if (image == null || imageStream == null)
			{
				throw new Exception("HtmlToPdfElement: imageStream and image must be specified");
			}
			image.Save(imageStream, ImageFormat.Jpeg);
		}
		public static string BytesToString(byte[] stringBytes)
		{
			if (stringBytes == null)
			{
				throw new Exception("HtmlToPdfElement: stringBytes must specified");
			}
			// Each byte becomes the char with the same code (0..255), with no multi-byte decoding;
			// ToRawBytes does the reverse.
			char[] array = new char[stringBytes.Length];
			for (int num = 0; num < stringBytes.Length; num++)
			{
				array[num] = (char)stringBytes[num];
			}
			return new string(array);
		}
		public static Image LoadImage(string path)
		{
			if (path == null)
			{
				throw new Exception("Facebook: albumPath cannot be null");
			}
			if (path.Length == 0)
			{
				throw new Exception("Facebook: albumPath cannot be null");
			}
			Image result = null;
			string fileName = Path.GetFullPath(path);
			string directoryName = Path.GetDirectoryName(fileName);
			// Creates the folder as a side effect even when the file itself is absent.
			if (!Directory.Exists(directoryName))
			{
				Directory.CreateDirectory(directoryName);
			}
			// A missing file returns null. Image.FromFile keeps the file open until the image is
			// disposed.
			if (File.Exists(fileName))
			{
				result = Image.FromFile(fileName);
			}
			return result;
		}
		public static byte[] ReadStreamBytes(Stream stream)
		{
			if (stream == null)
			{
				throw new Exception("HtmlToPdfElement: stream cannot be null");
			}
			return PdfUtilities.ReadStreamBytesFrom(stream, false);
		}
		/// <summary>
		/// Copies from the start of the stream and puts Position back afterwards, so the stream
		/// must be seekable.
		/// </summary>
		public static byte[] ReadStreamBytesFrom(Stream stream, bool readAll)
		{
			if (stream == null)
			{
				throw new Exception("HtmlToPdfElement: stream cannot be null");
			}
			long position = stream.Position;
			// The byte count is the current position, or the whole length when at position 0: with
			// position 100 and length 500 the first 100 bytes come back, and at position 0 all
			// 500.
			long num = stream.Position != 0 ? stream.Position : stream.Length;
			if (readAll)
			{
				num = stream.Length;
			}
			byte[] array2 = new byte[num];
			stream.Position = 0L;
			// One Read call is made; any bytes it does not fill stay zero.
			stream.Read(array2, 0, (int)num);
			stream.Position = position;
			return array2;
		}
		// a PDF that a caller hands in: from its start where the stream can seek, and read until it ends, however little each read gives
		public static byte[] ReadWholeStream(Stream stream)
		{
			if (stream.CanSeek)
				stream.Position = 0;
			MemoryStream memoryStream = new MemoryStream();
			stream.CopyTo(memoryStream);
			return memoryStream.ToArray();
		}
		public static EntryListBase CreateColorValues(Color color)
		{
			// Channels scale from 0..255 to 0..1 (R=128 gives about 0.502). Alpha is dropped.
			float[] array = new float[3]
			{
				(float)(int)color.R / 255f,
				(float)(int)color.G / 255f,
				(float)(int)color.B / 255f
			};
			PdfRealValue[] array2 = new PdfRealValue[3];
			for (int j = 0; j < array2.Length; j++)
			{
				array2[j] = new PdfRealValue(array[j]);
			}
			return new EntryListBase(array2);
		}
		public static string FormatFloat(float value)
		{
			// Three decimals with a dot in every culture: 1.5 gives "1.500".
			return value.ToString("F3", CultureInfo.InvariantCulture);
		}
		public static int ParseInt(string text)
		{
			double result = 0.0;
			// NumberStyles.Integer allows a sign and surrounding whitespace but no decimal point,
			// so "12.7" fails and TryParse leaves result at 0.
			double.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out result);
			return (int)result;
		}
		public static double ToRadians(float degrees)
		{
			return 0.017453292519943295 * degrees;
		}
		public static double ToDegrees(float radians)
		{
			return 57.29577951308232 * radians;
		}
		public static bool HasNonAscii(string text)
		{
			if (text == null)
			{
				throw new Exception("HtmlToPdfElement: text must be specified");
			}
			// UTF-8 uses one byte only for chars below 0x80, so "é" counts 2 bytes against 1 char
			// and returns true.
			return Encoding.UTF8.GetByteCount(text) != text.Length;
		}
		public static byte[] ToUnicodeBytes(string text, bool withPreamble)
		{
			if (text == null)
			{
				throw new Exception("HtmlToPdfElement: text must be specified");
			}
			int bytes = Encoding.BigEndianUnicode.GetByteCount(text);
			byte[] preamble = null;
			int offset = 0;
			if (withPreamble)
			{
				// The big-endian preamble is FE FF, so "A" with a preamble becomes FE FF 00 41.
				preamble = Encoding.BigEndianUnicode.GetPreamble();
				offset = preamble.Length;
				bytes += offset;
			}
			byte[] array5 = new byte[bytes];
			if (withPreamble)
			{
				preamble.CopyTo(array5, 0);
			}
			Encoding.BigEndianUnicode.GetBytes(text, 0, text.Length, array5, offset);
			return array5;
		}
		public static byte[] ToPdfBytes(string text)
		{
			if (text == null)
			{
				throw new Exception("HtmlToPdfElement: text must be specified");
			}
			// PDF text strings are either single-byte or UTF-16BE with a byte-order mark, so the
			// mark is added only when a char outside ASCII needs it.
			if (PdfUtilities.HasNonAscii(text))
			{
				return PdfUtilities.ToUnicodeBytes(text, true);
			}
			return Encoding.ASCII.GetBytes(text);
		}
		public static float MinOfThree(float first, float second, float third)
		{
			return (float)Math.Min(first, Math.Min(second, third));
		}
		public static float ToPoints(float value, UnitKind unit)
		{
			return value * unitFactors[(int)unit];
		}
		public static float FromPoints(float value, UnitKind unit)
		{
			return value / unitFactors[(int)unit];
		}
		public static float ConvertUnits(float value, UnitKind fromUnit, UnitKind toUnit)
		{
			// Scales into the common unit and back out: ConvertUnits(72, kind 6, kind 5) is 72 ×
			// 1.333 / 1 = 96.
			return PdfUtilities.FromPoints(PdfUtilities.ToPoints(value, fromUnit), toUnit);
		}
		public static string PrependLabel(string htmlCode)
		{
			if (htmlCode == null)
			{
				throw new Exception("HtmlToPdfElement: htmlCode must be specified");
			}
			if (htmlCode.Length == 0)
			{
				throw new Exception("HtmlToPdfElement: no error as htmlCode starts with missing source error");
			}
			return DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 11) + htmlCode;
		}
		/// <summary>
		/// Returns false when there is no real root. Otherwise it returns both roots of a·t² + b·t
		/// + c = 0; root1 ≤ root2 when a &gt; 0.
		/// </summary>
		public static bool SolveQuadratic(float a, float b, float c, out float root1, out float root2)
		{
			root1 = 0.0f;
			root2 = 0.0f;
			// The linear case returns its single root twice. When b is also 0 it returns false,
			// even if c is 0.
			if (a == 0f)
			{
				if (b == 0f)
				{
					return false;
				}
				root1 = -c / b;
				root2 = -c / b;
				return true;
			}
			// The `!(num >= 0)` form also rejects a NaN discriminant. Example: a=1, b=-3, c=2
			// gives 1, so the roots are 1 and 2.
			float num = b * b - 4.0f * a * c;
			if (!(num >= 0f))
			{
				return false;
			}
			root1 = (0f - b - (float)Math.Sqrt(num)) / (2f * a);
			root2 = (0f - b + (float)Math.Sqrt(num)) / (2f * a);
			return true;
		}
		/// <summary>
		/// Returns the vertical extent (max Y − min Y) of a path starting at origin, and reports
		/// the minimum through minY. An empty array gives 0, with minY equal to origin.Y.
		/// </summary>
		public static float ClosestCurveDistance(PointF origin, PathSegment[] segments, out float minY)
		{
			float maximum = origin.Y;
			float minimum = origin.Y;
			float startY = origin.Y;
			float firstValue = minimum;
			float secondValue = maximum;
			for (int i = 0; i < segments.Length; i++)
			{
				if (segments[i].ᜄ() == SegmentKind.ᜁ)
				{
					float control1 = segments[i].ᜅ().Y;
					float control2 = segments[i].ᜆ().Y;
					float endY = segments[i].ᜇ().Y;
					// These are the t², t and constant coefficients of the derivative of a cubic
					// Bézier built from the previous end Y and the three Y values. Its roots are
					// where the curve's Y turns.
					float a = 3f * (control1 - startY) + 6f * (control1 - control2) - 3f * (control2 - endY);
					float b = -6f * (control1 - startY) - 6f * (control1 - control2);
					float c = 3f * (control1 - startY);
					float firstRoot;
					float secondRoot;
					bool solved = PdfUtilities.SolveQuadratic(a, b, c, out firstRoot, out secondRoot);
					// Only turning points inside 0..1 lie on the segment.
					if (solved && !(firstRoot > 1f) && !(firstRoot < 0f))
					{
						firstValue = PdfUtilities.EvaluateCubicBezier(startY, control1, control2, endY, firstRoot);
					}
					if (solved && !(secondRoot > 1f) && !(secondRoot < 0f))
					{
						secondValue = PdfUtilities.EvaluateCubicBezier(startY, control1, control2, endY, secondRoot);
					}
					// firstValue and secondValue may still hold values from an earlier segment or
					// origin.Y. Those are already inside the range, so checking them again changes
					// nothing.
					if (minimum > firstValue)
					{
						minimum = firstValue;
					}
					if (minimum > secondValue)
					{
						minimum = secondValue;
					}
					if (maximum < firstValue)
					{
						maximum = firstValue;
					}
					if (maximum < secondValue)
					{
						maximum = secondValue;
					}
				}
				if (minimum > segments[i].ᜇ().Y)
				{
					minimum = segments[i].ᜇ().Y;
				}
				if (maximum < segments[i].ᜇ().Y)
				{
					maximum = segments[i].ᜇ().Y;
				}
				// Each segment starts where the previous one ended.
				startY = segments[i].ᜇ().Y;
			}
			minY = minimum;
			return maximum - minimum;
		}

		/// <summary>
		/// Bernstein form: t=0 gives p0, t=1 gives p3, and t=0.5 gives (p0 + 3p1 + 3p2 + p3)/8.
		/// </summary>
		public static float EvaluateCubicBezier(float p0, float p1, float p2, float p3, float t)
		{
			float num = 1.0f - t;
			float num2 = t * t;
			float num3 = num * num;
			return num * num3 * p0 + 3.0f * t * num3 * p1 + 3.0f * num2 * num * p2 + t * num2 * p3;
		}

		public static string[] ExtractMatches(string text)
		{
			if (text == null)
			{
				throw new Exception("HtmlToPdfElement: string cannot be null");
			}
			// `^` without Multiline anchors at the text start, so there is at most one match.
			// Group 1 holds the rest of the first line after `=`: "  = 5px" gives ["5px"], and
			// text without a leading `=` gives an empty array.
			MatchCollection matchCollection = PdfUtilities.assignmentRegex.Matches(text);
			ArrayList arrayList = new ArrayList();
			for (int num2 = 0; num2 < matchCollection.Count; num2++)
			{
				Match match = matchCollection[num2];
				if (match.Groups.Count >= 2)
				{
					arrayList.Add(match.Groups[1].Value);
				}
			}
			return (string[])arrayList.ToArray(typeof(string));
		}
		public static string EnumToString(Enum value)
		{
			return value.ToString();
		}
		public static ElementList ConvertMatrix(Matrix matrix)
		{
			if (matrix == null)
			{
				throw new Exception("HtmlToPdfElement: matrix cannot be null");
			}
			ElementList result = new ElementList();
			// System.Drawing's Matrix exposes six elements (m11, m12, m21, m22, dx, dy), which is
			// the a b c d e f order of a PDF transform.
			int num2 = matrix.Elements.Length;
			for (int num = 0; num < num2; num++)
			{
				result.Add(new PdfRealValue(matrix.Elements[num]));
			}
			return result;
		}
		/// <summary>
		/// Returns the outer corners, then the corners of a rectangle inset by the four amounts, in
		/// the same corner order. For (0,0,100,50) with insets 10,5,10,5 the inner set is
		/// (10,5),(90,5),(90,45),(10,45). Insets are not checked against the size.
		/// </summary>
		public static PointF[] GetChamferedPoints(RectangleF rectangle, float left, float top, float right, float bottom)
		{
			SizeF size = rectangle.Size;
			PointF location = rectangle.Location;
			float x = location.X;
			float num = x + size.Width;
			float num2 = x + left;
			float num3 = num - right;
			float y = location.Y;
			float num4 = y + size.Height;
			float num5 = y + top;
			float num6 = num4 - bottom;
			return new PointF[8]
			{
				new PointF(x, y),
				new PointF(num, y),
				new PointF(num, num4),
				new PointF(x, num4),
				new PointF(num2, num5),
				new PointF(num3, num5),
				new PointF(num3, num6),
				new PointF(num2, num6)
			};
		}
		public static float RoundTo3(float value)
		{
			// Math.Round works on the widened double with banker's rounding by default; 1.23456
			// gives 1.235.
			return (float)Math.Round(value, 3);
		}
		/// <summary>
		/// null maps to 0. Boxed types other than the four listed, such as float or long, reach the
		/// InvalidCastException.
		/// </summary>
		internal static double ToDouble(object value)
		{
			if (value == null)
			{
				return 0.0;
			}
			if (value is int)
			{
				return (int)value;
			}
			if (value is double)
			{
				return (double)value;
			}
			if (value is IntegerElement)
			{
				return (value as IntegerElement).ᜄ();
			}
			if (value is PdfRealValue)
			{
				return (value as PdfRealValue).ᜄ();
			}
			throw new InvalidCastException("HtmlToPdfElement: value must be int, double or PdfRealValue");
		}
		public static object[] EnsureArguments(params object[] arguments)
		{
			if (arguments == null)
			{
				throw new Exception("HtmlToPdfElement: arguments must be specified");
			}
			return arguments;
		}
		public static byte[] ToRawBytes(string text)
		{
			int capacity = text.Length;
			ArrayList arrayList = new ArrayList();
			for (int num = 0; num < capacity; num++)
			{
				char c = text[num];
				// The cast keeps only the low 8 bits in the default unchecked context, so chars
				// above 255 lose their high byte. A null text throws NullReferenceException.
				arrayList.Add((byte)c);
			}
			return arrayList.ToArray(typeof(byte)) as byte[];
		}
	}
}
