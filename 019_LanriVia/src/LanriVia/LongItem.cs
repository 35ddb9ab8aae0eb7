using System;
using System.Globalization;
using DradaVexPdf;

namespace LanriVia
{
	[Serializable]
	internal class LongItem : IPdfElement
	{
		public ColorMode GetOwner()
		{
			return this.owner;
		}

		public void SetOwner(ColorMode A_0)
		{
			this.owner = A_0;
		}

		public ColorSpaceKind GetParent()
		{
			return this.parent;
		}

		public void SetParent(ColorSpaceKind A_0)
		{
			this.parent = A_0;
		}

		public bool GetIsActive()
		{
			return this.isActive;
		}

		public void SetIsActive(bool A_0)
		{
			this.isActive = A_0;
		}

		public long GetValue()
		{
			return this.value;
		}

		public void SetValue(long A_0)
		{
			if (A_0 != this.value)
			{
				this.value = A_0;
			}
		}

		public LongItem()
		{
		}

		public LongItem(long A_0)
		{
			this.value = A_0;
		}

		public static LongItem[] CreateArray(int[] A_0)
		{
			if (A_0 == null)
			{
				throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("", 7));
			}
			LongItem[] b = new LongItem[A_0.Length];
			for (int i = 0; i < A_0.Length; i++)
			{
				b[i] = new LongItem((long)A_0[i]);
			}
			return b;
		}

		public static LongItem CreateOne(int A_0)
		{
			return new LongItem((long)A_0);
		}

		public void WriteValue(PdfStreamWriter A_0)
		{
			if (A_0 == null)
			{
				throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("", 11));
			}
			A_0.WriteString(this.GetValue().ToString(CultureInfo.InvariantCulture));
		}

		private long value;

		private ColorMode owner;

		private ColorSpaceKind parent;

		private bool isActive = true;
	}
}
