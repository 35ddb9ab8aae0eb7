using System;
using System.Collections;
using System.Text;
using System.Text.RegularExpressions;
using System.Globalization;
using System.IO;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using DradaVexPdf;
namespace LanriVia
{
	internal class PdfHelper
	{
		
		
		private static float[] unitFactors;
		
		
		public static string FirstLiteral;

		
		public static string SecondLiteral;

		
		private static Regex groupPattern;

		
		static PdfHelper()
		{
			unitFactors = null;
			FirstLiteral = RepeatingCanvasInPdfPageEventParams.DecodeString("NLA&8+A0iAm))ulk-m|ppqknefo0Qs*{Hc,d`.$'H$_+,{gk`|k_c#xij}k$n+ayn~j(|ye2!yoo~c\"" +
				"f49(Jai.((opUx(&(*)I\"),,!m%'($_4~&.%#''m(~5)2><:<-;i,<+;|.:>~\".<+9i)|&,-+5?bw#|'lj'ujj" +
				"`*&l{}mc}bbb$cs~u#ywff#elj,.&%,'Tzzh/m`(.,,.*&4*,,0/$'(,,%_%%,,'',',,/1%))+%)%4)),)++.," +
				"(,(._-*+.4-quLw)4)&_f124((", 6);
			SecondLiteral = RepeatingCanvasInPdfPageEventParams.DecodeString("B@]ih|!\"%&&%gd&&HI!~}`{ppPQDCnouvabmel" +
				"jijijvy}pmpp&'wxyz{|}z{|z{|sr#}#'s$%rrmn%&()%&'&=>?ABCD?@ABnop[\\^_qrlm$%^_{|bcabcc#$" +
				"%bcr\'%\"{|rs{|}ijjbci.1-13-13%-/.!-/.! !6W]^^64&-/-/MN';VWSTTST&';V][\\-NOES-VW@T@<" +
				"45_g+~~~\\je\\je|v~~W_`&'; _g<{`&'###&&&XPC_W&'_`&{ !g_&'&,6uvwAB,5CD778AB67$-IM%$-._" +
				"kkbcl%._f_]ab$'._`1642#&*!\"#UP%'gfCD >?^_(JKz{UVca>= *,67DE%*)h], *|*+{*:;9:NS?@uur", 6);
			groupPattern = new Regex(RepeatingCanvasInPdfPageEventParams.DecodeString("@DnlffPklFGl7Q||`$ooChoyvp7r-`WigaL}2y`f&>`f\ufffd\ufffdr" +
				"Tb", 6), RegexOptions.IgnoreCase | RegexOptions.Compiled);
			float num = 96f;
			unitFactors = new float[]
			{
				num / 75f,
				num / 300f,
				num,
				num / 25.4f,
				num / 2.54f,
				1f,
				num / 72f
			};
		}

		
		public static FontHandle ResolveObject(FontHandle A_0)
		{
			bool flag = A_0 == null;

            if (flag)
			{
				throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("-A\t8%G5!\"|9*|+J+B \x007f'H&1", 8));
			}
			return ResolveObjectDeep(A_0, false);
		}

		
		public static FontHandle ResolveObjectDeep(FontHandle A_0, bool A_1)
		{
			bool flag = A_0 == null;
			if (flag)
			{
				throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("'@~{m56DWV", 6));
			}
			CanvasElement2 canvas = ((object)A_0 as CanvasProxy).GetSyncedCanvas() as CanvasElement2;
			if (!canvas.IsInitialized())
			{
				canvas.SetIsInitialized(A_1);
			}
			return A_0;
		}

		
		public static bool IsSpaceChar(char A_0)
		{
			return A_0 == ' ';
		}

		
		public static bool IsNewLineChar(char A_0)
		{
			return A_0 == '\r' || A_0 == '\n';
		}

		
		public static string FormatHexPadded(int A_0)
		{
			string text = Convert.ToString(A_0, 16);
			return RepeatingCanvasInPdfPageEventParams.DecodeString("[p\u007fu`pkx4", 17).Substring(0, 5 - text.Length) + text + RepeatingCanvasInPdfPageEventParams.DecodeString("(}~53<", 17);
		}

		
		public static float MinYOfFourPoints(PointF A_0, PointF A_1, PointF A_2, PointF A_3)
		{
			return (float)Math.Min(Math.Min(A_0.Y, A_1.Y), Math.Min(A_2.Y, A_3.Y));
		}

		
		public static float MinYOfPoints(PointF[] A_0)
		{
			bool flag = A_0 == null;
			if (flag)
			{
				throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("04%\x0012#0=\"", 7));
			}
			bool flag2 = A_0.Length == 0;
			if (flag2)
			{
				return -1f;
			}
			float num = A_0[0].Y;
			int num2 = 1;
			int num3 = A_0.Length;
			for (int i = num2; i < num3; i++)
			{
				bool flag3 = A_0[i].Y < num;
				if (flag3)
				{
					num = A_0[i].Y;
				}
			}
			return num;
		}

		
		public static void WriteContentToStream(Stream A_0, INode A_1)
		{
			bool flag2 = A_1 == null;
			if (flag2)
			{
				throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("\"\u001e?\u007f~9_\u007f=6\u007f:", 3));
			}
			bool flag = A_0 == null;
			if (flag)
			{
				throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("1{:=z?wh", 3));
			}
			bool flag3 = A_1.GetSourceImage() != null;
			if (flag3)
			{
				SaveImageAsJpeg(A_0, A_1.GetSourceImage());
			}
			else
			{
				bool flag4 = A_1.GetMemoryBuffer() != null;
				if (flag4)
				{
					A_1.GetMemoryBuffer().WriteTo(A_0);
				}
			}
		}

		
		public static void SaveImageAsJpeg(Stream A_0, Image A_1)
		{
			bool flag2 = A_1 == null;
			if (flag2)
			{
				throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("3~'7z\x007f>#z?'~1p~?.", 6));
			}
			bool flag = A_0 == null;
			if (flag)
			{
				throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("7y06&1x0-", 6));
			}
			A_1.Save(A_0, ImageFormat.Jpeg);
		}

		
		public static string BytesToString(byte[] A_0)
		{
			bool flag = A_0 == null;
			if (flag)
			{
				throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("", 17));
			}
			char[] array = new char[A_0.Length];
			int num = 0;
			int num2 = A_0.Length;
			while (num < num2)
			{
				array[num] = (char)A_0[num];
				num++;
			}
			return new string(array);
		}

		
		public static Image LoadImageFromFile(string A_0)
		{
			bool flag = A_0 == null;
			if (flag)
			{
				throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("%\u001b\u001f1\x0010\x001d't", 1));
			}
			bool flag2 = A_0.Length == 0;
			if (flag2)
			{
				throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("\x0003\x0005\x00177\x0014\x0017f\a'\x001a,1", 1));
			}
			Image image = null;
			string fileName = Path.GetFullPath(A_0);
			string directoryName = Path.GetDirectoryName(fileName);
			bool flag4 = !Directory.Exists(directoryName);
			if (flag4)
			{
				Directory.CreateDirectory(directoryName);
			}
			bool flag3 = File.Exists(fileName);
			if (flag3)
			{
				try
				{
					image = Image.FromFile(fileName);
				}
				catch (FileNotFoundException)
				{
					throw;
				}
				catch (Exception)
				{
					throw;
				}
			}
			return image;
		}

		
		public static byte[] ReadStreamBytes(Stream A_0)
		{
			bool flag = A_0 == null;
			if (flag)
			{
				throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("\0ee", 17));
			}
			return ReadAllStreamBytes(A_0, false);
		}

		
		public static byte[] ReadAllStreamBytes(Stream A_0, bool A_1)
		{
			bool flag = A_0 == null;
			if (flag)
			{
				throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("\0012\x0004\x001f\x001a\x001c2 \x001a!+7#z`n|lor$0", 11));
			}
			long position = A_0.Position;
			long num = (A_0.Position != 0L) ? A_0.Position : A_0.Length;
			long length = A_1 ? A_0.Length : num;
			byte[] buffer = new byte[length];
			A_0.Position = 0L;
			A_0.Read(buffer, 0, (int)length);
			A_0.Position = position;
			return buffer;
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

		
		public static RepeatingCanvasCollection ColorToDeviceColor(Color A_0)
		{
			float[] array = new float[]
			{
				(float)A_0.R / 255f,
				(float)A_0.G / 255f,
				(float)A_0.B / 255f
			};
			PdfNumber[] array2 = new PdfNumber[3];
			int num = 0;
			int num2 = array2.Length;
			while (num < num2)
			{
				array2[num] = new PdfNumber(array[num]);
				num++;
			}
			return new RepeatingCanvasCollection(array2);
		}

		
		public static string FormatNumber(float A_0)
		{
			return A_0.ToString(RepeatingCanvasInPdfPageEventParams.DecodeString("02", 14), CultureInfo.InvariantCulture);
		}

		
		public static int ParseInt(string A_0)
		{
			double num = 0.0;
			double.TryParse(A_0, NumberStyles.Integer, CultureInfo.InvariantCulture, out num);
			return (int)num;
		}

		
		public static double DegreesToRadians(float A_0)
		{
			return 0.017453292519943295 * (double)A_0;
		}

		
		public static double RadiansToDegrees(float A_0)
		{
			return 57.29577951308232 * (double)A_0;
		}

		
		public static bool HasMultiByteChars(string A_0)
		{
			bool flag = A_0 == null;
			if (flag)
			{
				throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("\x001a\x001265\x001e\x001d", 3));
			}
			return Encoding.UTF8.GetByteCount(A_0) != A_0.Length;
		}

		
		public static byte[] EncodeUnicodeBigEndian(string A_0, bool A_1)
		{
			bool flag = A_0 == null;
			if (flag)
			{
				throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("\x001a\x001265\x001e\x001d", 3));
			}
			int num = A_0.Length * 2;
			byte[] array = null;
			int num2 = 0;
			if (A_1)
			{
				array = Encoding.BigEndianUnicode.GetPreamble();
				num2 = array.Length;
				num += num2;
			}
			byte[] array2 = new byte[num];
			if (A_1)
			{
				array.CopyTo(array2, 0);
			}
			Encoding.BigEndianUnicode.GetBytes(A_0, 0, A_0.Length, array2, num2);
			return array2;
		}

		
		public static byte[] EncodeText(string A_0)
		{
			bool flag = A_0 == null;
			if (flag)
			{
				throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("\x001a\x001265\x001e\x001d", 0));
			}
			bool flag2 = HasMultiByteChars(A_0);
			byte[] result;
			if (flag2)
			{
				result = EncodeUnicodeBigEndian(A_0, true);
			}
			else
			{
				result = Encoding.ASCII.GetBytes(A_0);
			}
			return result;
		}

		
		public static float MinOfThree(float A_0, float A_1, float A_2)
		{
			return (float)Math.Min(A_0, Math.Min(A_1, A_2));
		}

		
		public static float ToPoints(float A_0, DpiSettings A_1)
		{
			return A_0 * unitFactors[(int)A_1];
		}

		
		public static float FromPoints(float A_0, DpiSettings A_1)
		{
			return A_0 / unitFactors[(int)A_1];
		}

		
		public static float ConvertUnits(float A_0, DpiSettings A_1, DpiSettings A_2)
		{
			return FromPoints(ToPoints(A_0, A_1), A_2);
		}

		
		public static string AddLiteralPrefix(string A_0)
		{
			bool flag = A_0 == null;
			if (flag)
			{
				throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("\"\"-\x001a1=3", 2));
			}
			bool flag2 = A_0.Length == 0;
			if (flag2)
			{
				throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("\"\"-\x001a1=3", 2));
			}
			return RepeatingCanvasInPdfPageEventParams.DecodeString("+# ", 2) + A_0;
		}

		
		public static bool SolveQuadratic(float A_0, float A_1, float A_2, out float A_3, out float A_4)
		{
			float num = 0f;
			A_3 = 0f;
			A_4 = 0f;
			bool result;
			if (A_0 == 0f)
			{
				if (A_1 == 0f)
				{
					result = false;
				}
				else
				{
					A_3 = -A_2 / A_1;
					A_4 = -A_2 / A_1;
					result = true;
				}
			}
			else
			{
				num = A_1 * A_1 - 4f * A_0 * A_2;
				bool flag = !(num >= 0f);
				if (flag)
				{
					result = false;
				}
				else
				{
					A_3 = (-A_1 - (float)Math.Sqrt((double)num)) / (2f * A_0);
					A_4 = (-A_1 + (float)Math.Sqrt((double)num)) / (2f * A_0);
					result = true;
				}
			}
			return result;
		}

		
		public static float MeasurePathExtent(PointF A_0, PathSegment[] A_1, out float A_2)
		{
			float num = A_0.Y;
			float num2 = A_0.Y;
			float num3 = A_0.Y;
			float num4 = num2;
			float num5 = num;
			int num6 = 0;
			int num7 = A_1.Length;
			while (num6 < num7)
			{
				if (A_1[num6].Kind == SegmentType.Bezier)
				{
					float num9 = A_1[num6].FirstPoint.Y;
					float num11 = A_1[num6].SecondPoint.Y;
					float num12 = A_1[num6].ThirdPoint.Y;
					float num13 = 3f * (num9 - num3) + 6f * (num9 - num11) - 3f * (num11 - num12);
					float num16 = -6f * (num9 - num3) - 6f * (num9 - num11);
					float num17 = 3f * (num9 - num3);
					float num14;
					float num15;
					bool flag = SolveQuadratic(num13, num16, num17, out num14, out num15);
					if (flag && !(num14 > 1f) && !(num14 < 0f))
					{
						num4 = EvaluateCubicBezier(num3, num9, num11, num12, num14);
					}
					if (flag && !(num15 > 1f) && !(num15 < 0f))
					{
						num5 = EvaluateCubicBezier(num3, num9, num11, num12, num15);
					}
					if (num2 > num4)
					{
						num2 = num4;
					}
					if (num2 > num5)
					{
						num2 = num5;
					}
					if (num < num4)
					{
						num = num4;
					}
					if (num < num5)
					{
						num = num5;
					}
				}
				PointF pointF = A_1[num6].ThirdPoint;
				if (num2 > pointF.Y)
				{
					num2 = pointF.Y;
				}
				if (num < pointF.Y)
				{
					num = pointF.Y;
				}
				num3 = pointF.Y;
				num6++;
			}
			A_2 = num2;
			return num - num2;
		}

		
		public static float EvaluateCubicBezier(float A_0, float A_1, float A_2, float A_3, float A_4)
		{
			float num = 1f - A_4;
			float num2 = A_4 * A_4;
			float num3 = num * num;
			return num * num3 * A_0 + 3f * A_4 * num3 * A_1 + 3f * num2 * num * A_2 + A_4 * num2 * A_3;
		}

		
		public static string[] MatchGroupValues(string A_0)
		{
			bool flag = A_0 == null;
			if (flag)
			{
				throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("|p,8*\a;\x001c5#:/,3n\"\"b/..", 19));
			}
			MatchCollection matchCollection = groupPattern.Matches(A_0);
			ArrayList arrayList = new ArrayList();
			int num = 0;
			int count = matchCollection.Count;
			while (num < count)
			{
				Match match = matchCollection[num];
				if (match.Groups.Count >= 2)
				{
					arrayList.Add(match.Groups[1].Value);
				}
				num++;
			}
			return (string[])arrayList.ToArray(typeof(string));
		}

		
		public static string EnumToString(Enum A_0)
		{
			return A_0.ToString();
		}

		
		public static ElementList ToMatrixValues(Matrix A_0)
		{
			bool flag = A_0 == null;
			if (flag)
			{
				throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("5::>-z==y", 8));
			}
			ElementList elementList = new ElementList();
			int num = 0;
			int num2 = A_0.Elements.Length;
			while (num < num2)
			{
				elementList.AddElement(new PdfNumber(A_0.Elements[num]));
				num++;
			}
			return elementList;
		}

		
		public static PointF[] GetOctagonPoints(RectangleF A_0, float A_1, float A_2, float A_3, float A_4)
		{
			SizeF size = A_0.Size;
			PointF location = A_0.Location;
			float num = location.X;
			float num2 = num + size.Width;
			float num3 = num + A_1;
			float num4 = num2 - A_3;
			float num5 = location.Y;
			float num6 = num5 + size.Height;
			float num7 = num5 + A_2;
			float num8 = num6 - A_4;
			return new PointF[]
			{
				new PointF(num, num5),
				new PointF(num2, num5),
				new PointF(num2, num6),
				new PointF(num, num6),
				new PointF(num3, num7),
				new PointF(num4, num7),
				new PointF(num4, num8),
				new PointF(num3, num8)
			};
		}

		
		public static float RoundTo3(float A_0)
		{
			return (float)Math.Round((double)A_0, 3);
		}

		
		internal static double ToDouble(object A_0)
		{
			
			bool flag = A_0 == null;
			if (flag)
			{
				return 0.0;
			}
			if (A_0 is int)
			{
				return (int)A_0;
			}
			if (A_0 is double)
			{
				return (double)A_0;
			}
			LongItem longItem = A_0 as LongItem;
			if (longItem != null)
			{
				return longItem.GetValue();
			}
			PdfNumber number = A_0 as PdfNumber;
			if (number == null)
			{
				throw new InvalidCastException(RepeatingCanvasInPdfPageEventParams.DecodeString(">+$!\'$&", 12));
			}
			return number.GetValue();
		}

		
		public static object[] RequireParams(params object[] A_0)
		{
			bool flag = A_0 == null;
			if (flag)
			{
				throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("bumn9", 5));
			}
			return A_0;
		}

		public static byte[] ToByteArray(string A_0)
		{
			byte[] result = new byte[A_0.Length];
			int num = 0;
			int num2 = A_0.Length;
			while (num < num2)
			{
				result[num] = (byte)A_0[num];
				num++ ;
			}
			return result;
		}

	}
}
