using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Drawing.Drawing2D;
using DradaVexPdf;

namespace LanriVia
{
	internal sealed class DashPattern : ICloneable
	{
		private float[] dashArray;

		private float phase;

		public void SetPhase(float value)
		{
			if (value == this.phase)
			{
				return;
			}
			this.phase = value;
		}

		public void SetDashArray(float[] value)
		{
			if (value == this.dashArray)
			{
				return;
			}
			this.dashArray = value;
		}

		public int GetItemCount()
		{
			return this.dashArray.Length;
		}

		public DashPattern(float[] dashArray, float phase)
		{
			int num = 4;
			bool flag = dashArray == null;
			if (flag)
			{
				string text = RepeatingCanvasInPdfPageEventParams.DecodeString("\ua874\uac82\ub633\ub0c3\ubba5\ubce6\ud94b\uffe3\uf662\ufd69\uf26b\ue9d2\uaaba\uf185\ud9b5\ud3bc\ucf34", num);
				Exception ex;
				ex = new Exception(text);
				throw ex;
			}
			this.SetDashArray(dashArray);
			this.SetPhase(phase);
		}

		public static float[] CreateDashArray(DashStyle style, float width)
		{
			float[] array;
			switch (style)
			{
			case DashStyle.Dash:
				array = new float[]
				{
					3f * width,
					1.3f * width
				};
				break;
			case DashStyle.Dot:
				array = new float[]
				{
					1f * width,
					1.3f * width
				};
				break;
			case DashStyle.DashDot:
				array = new float[]
				{
					3f * width,
					1.3f * width,
					1f * width,
					1.3f * width
				};
				break;
			case DashStyle.DashDotDot:
				array = new float[]
				{
					3f * width,
					1.3f * width,
					1f * width,
					1.3f * width,
					1f * width,
					1.3f * width
				};
				break;
			case DashStyle.Solid:
			default:
				array = new float[0];
				break;
			}
			return array;
		}

		public static DashPattern FromStyle(DashStyle style, float width)
		{
			return FromArray(CreateDashArray(style, width));
		}

		public static DashPattern FromArray(float[] dashArray)
		{
			return Create(dashArray, 0f);
		}

		public static DashPattern Create(float[] dashArray, float phase)
		{
			int num = 15;
			if (dashArray == null)
			{
				throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("\ua831\uac94\ub617\ub09e\ubbe3\ubcb3\ud991\uffe7\uf663\ufd69\uf26b\ue9d2\uaaaa\uf183", num));
			}
			return new DashPattern(dashArray, phase);
		}

		public static float[] Scale(float[] dashArray, float factor)
		{
			int num = 19;
			if (dashArray == null)
			{
				throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("\ua841\uac80\ub64d\ub096\ubbed\ubce8\ud9af\uffb4\uf653\ufd61\uf25b\ue9d2\uaaba\uf195\ud9bc\ud3ad\ucf3d", num));
			}
			float[] result = new float[dashArray.Length];
			for (int j = 0; j < dashArray.Length; j++)
			{
				result[j] = dashArray[j] * factor;
			}
			return result;
		}

		public override string ToString()
		{
			int num = 13;
			string result = string.Empty;
			using (MemoryStream memoryStream = new MemoryStream())
			{
				using (PdfStreamWriter writer = new PdfStreamWriter(memoryStream))
				{
					ElementList.CreateFromFloats(this.dashArray).WriteTo(writer);
					writer.WriteString(RepeatingCanvasInPdfPageEventParams.DecodeString("\ua84f\uac82\ub60b\ub0e1\ubbed\ubcba\ud9b5\ud3bc\ucf34", num));
					PdfNumber number;
					number = new PdfNumber(this.phase);
					number.WriteTo(writer);
					writer.Flush();
					result = new string(writer.Encoding.GetChars(memoryStream.ToArray()));
				}
			}
			return result;
		}

		public object Clone()
		{
			DashPattern dashPattern = (DashPattern)base.MemberwiseClone();
			dashPattern.dashArray = new float[this.dashArray.Length];
			this.dashArray.CopyTo(dashPattern.dashArray, 0);
			return dashPattern;
		}
	}
}
