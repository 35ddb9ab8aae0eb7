using System;
using System.Collections;
using System.IO;
using System.Text;

namespace LanriVia
{
	internal sealed partial class FontTableReader
	{
		public ElementList BuildSegments(Hashtable A_0, ArrayList A_1)
		{
			if (A_0 == null)
			{
				throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.b("RepeatingCanvasInPdfPageEventParams.", 9));
			}
			ElementList elementList = new ElementList();
			ArrayList arrayList = new ArrayList();
			IDictionaryEnumerator dictionaryEnumerator = A_0.GetEnumerator();
			while (dictionaryEnumerator.MoveNext())
			{
				DictionaryEntry dictionaryEntry = (DictionaryEntry)dictionaryEnumerator.Current;
				int num = (char)dictionaryEntry.Key;
				TableEntry tableEntry = this.FindCachedEntry(num);
				if (tableEntry != null)
				{
					arrayList.Add(tableEntry);
				}
			}
			if (A_1 != null)
			{
				int num2 = 0;
				while (num2 < A_1.Count)
				{
					try
					{
						int num3 = (int)A_1[num2];
						TableEntry tableEntry2 = new TableEntry();
						tableEntry2.SetGlyphId(num3);
						tableEntry2.SetCharCode(32);
						tableEntry2.SetWidth(this.GetTableValue(num3));
						arrayList.Add(tableEntry2);
					}
					catch
					{
					}
					num2++;
				}
			}
			arrayList.Sort();
			int num4 = 0;
			int num5 = 0;
			bool flag = false;
			ElementList elementList2 = new ElementList();
			int num6 = 0;
			int count = arrayList.Count;
			while (num6 < count)
			{
				TableEntry tableEntry3 = arrayList[num6] as TableEntry;
				if (!flag)
				{
					flag = true;
					num4 = tableEntry3.GetGlyphId();
					num5 = tableEntry3.GetGlyphId() - 1;
				}
				if ((num5 + 1 != tableEntry3.GetGlyphId() || num6 + 1 == count) && count > 1)
				{
					elementList.AddItem(new IntegerElement((long)num4));
					if (num6 != 0)
					{
						elementList.AddItem(elementList2);
					}
					num4 = tableEntry3.GetGlyphId();
					elementList2 = new ElementList();
				}
				elementList2.AddItem(new IntegerElement((long)tableEntry3.GetWidth()));
				if (num6 + 1 == count)
				{
					elementList.AddItem(new IntegerElement((long)num4));
					elementList.AddItem(elementList2);
				}
				num5 = tableEntry3.GetGlyphId();
				num6++;
			}
			return elementList;
		}

		public string EscapeString(string A_0)
		{
			if (A_0 == null)
			{
				throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.b("RepeatingCanvasInPdfPageEventParams.", 14));
			}
			char[] array = new char[A_0.Length];
			int num = 0;
			for (int i = 0; i < A_0.Length; i++)
			{
				char c = A_0[i];
				TableEntry tableEntry = this.FindCachedEntry((int)c);
				bool flag = tableEntry == null;
				if (!flag)
				{
					array[num++] = (char)tableEntry.GetGlyphId();
				}
			}
			return new string(array, 0, num);
		}

		private int RoundUpToFour(int A_0)
		{
			return A_0 + 3 & -4;
		}

		private string ReadUnicodeString(BinaryReader A_0, int A_1)
		{
			if (A_0 == null)
			{
				throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.b("RepeatingCanvasInPdfPageEventParams.", 17));
			}
			StringBuilder stringBuilder = new StringBuilder();
			int num = 0;
			while (num < A_1 / 2)
			{
				stringBuilder.Append(this.ReadUnicodeChar(A_0));
				num++;
			}
			return stringBuilder.ToString();
		}

		private string ReadAsciiString(BinaryReader A_0, int A_1)
		{
			if (A_0 == null)
			{
				throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.b("RepeatingCanvasInPdfPageEventParams.", 10));
			}
			byte[] array = new byte[A_1];
			this.ReadFully(A_0, array, 0, array.Length);
			return FontTableReader.DefaultEncoding.GetString(array);
		}

		private void ReadFully(BinaryReader A_0, byte[] A_1, int A_2, int A_3)
		{
			int num = 0;
			do
			{
				int num2 = A_0.Read(A_1, A_2 + num, A_3 - num);
				if (num2 < 0 || (num2 == 0 && num < A_3))
				{
					throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.b("RepeatingCanvasInPdfPageEventParams.", 9));
				}
				num += num2;
			}
			while (num < A_3);
		}

		private char ReadUnicodeChar(BinaryReader A_0)
		{
			if (A_0 == null)
			{
				throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.b("RepeatingCanvasInPdfPageEventParams.", 10));
			}
			return (char)this.BytesToBigEndianInt32(A_0.ReadBytes(2));
		}

		private ushort ReadUInt16(BinaryReader A_0)
		{
			if (A_0 == null)
			{
				throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.b("RepeatingCanvasInPdfPageEventParams.", 2));
			}
			return (ushort)this.BytesToBigEndianInt32(A_0.ReadBytes(2));
		}

		private short ReadInt16(BinaryReader A_0)
		{
			if (A_0 == null)
			{
				throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.b("RepeatingCanvasInPdfPageEventParams.", 14));
			}
			return (short)this.BytesToBigEndianInt32(A_0.ReadBytes(2));
		}

		private int ReadInt32(BinaryReader A_0)
		{
			if (A_0 == null)
			{
				throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.b("RepeatingCanvasInPdfPageEventParams.", 5));
			}
			return this.BytesToBigEndianInt32(A_0.ReadBytes(4));
		}

		private long ReadInt64(BinaryReader A_0)
		{
			if (A_0 == null)
			{
				throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.b("RepeatingCanvasInPdfPageEventParams.", 1));
			}
			return this.BytesToBigEndianInt32(A_0.ReadBytes(8));
		}

		private FontTable ReadTableRecord(BinaryReader A_0, string A_1)
		{
			if (A_0 == null)
			{
				throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.b("RepeatingCanvasInPdfPageEventParams.", 19));
			}
			if (A_1 == null)
			{
				throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.b("RepeatingCanvasInPdfPageEventParams.", 19));
			}
			FontTable fontTable = this.FindTableRecord(A_1);
			this.SeekTo(A_0, fontTable.GetOffset());
			return fontTable;
		}

		private int ComputeChecksum(byte[] A_0)
		{
			if (A_0 == null)
			{
				throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.b("RepeatingCanvasInPdfPageEventParams.", 18));
			}
			int num = 0;
			int num2 = 0;
			int num3 = 0;
			int num4 = 0;
			int num5 = 0;
			int num6 = (A_0.Length + 1) / 4;
			int num7 = 0;
			while (num7 < num6)
			{
				num5 += A_0[num++] & 255;
				num4 += A_0[num++] & 255;
				num3 += A_0[num++] & 255;
				num2 += A_0[num++] & 255;
				num7++;
			}
			return num2 + (num3 << 8) + (num4 << 16) + (num5 << 24);
		}
	}
}
