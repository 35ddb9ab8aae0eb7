using System;
using DradaVexPdf;

namespace LanriVia
{
	[Serializable]
	internal class PdfString : IElement, IPdfWritable
	{
		internal enum StringFormat2
		{
			Raw,
			Literal,
			Hex
		}

		private bool isUnicode;

		private string text;

		private string fallbackText;

		private byte[] bytes;

		private bool isDirty;

		private bool isLiteral;

		private PdfString.StringFormat2 format;

		private bool isParsed;

		private IPageBox parent;

		private bool isValid = true;

		private IMetadata stream;

		public IPageBox Parent()
		{
			return this.parent;
		}

		public void Parent(IPageBox A_0)
		{
			this.parent = A_0;
		}

		public IMetadata Stream()
		{
			return this.stream;
		}

		public void Stream(IMetadata A_0)
		{
			this.stream = A_0;
		}

		public bool IsValid()
		{
			return this.isValid;
		}

		public void IsValid(bool A_0)
		{
			this.isValid = A_0;
		}

		public string Text()
		{
			return this.text;
		}

		public void Text(string A_0)
		{
			if (A_0 != this.text)
			{
				this.text = A_0;
				this.bytes = null;
			}
		}

		public void FallbackText(string A_0)
		{
			this.fallbackText = A_0;
		}

		internal bool IsUnicode()
		{
			return this.isUnicode;
		}

		internal bool IsDirty()
		{
			return this.isDirty;
		}

		internal void IsDirty(bool A_0)
		{
			this.isDirty = A_0;
		}

		internal bool IsLiteral()
		{
			return this.isLiteral;
		}

		internal void IsLiteral(bool A_0)
		{
			if (!this.isUnicode)
			{
				this.isLiteral = A_0;
			}
		}

		internal PdfString.StringFormat2 Format()
		{
			return this.format;
		}

		internal void Format(PdfString.StringFormat2 A_0)
		{
			this.format = A_0;
		}

		public bool IsParsed()
		{
			return this.isParsed;
		}

		internal byte[] GetBytes()
		{
			if (this.bytes == null)
			{
				this.bytes = this.Encode();
			}
			return this.bytes;
		}

		public PdfString()
		{
			this.MarkDirty();
		}

		public PdfString(string A_0)
		{
			if (A_0 != null)
			{
				if (A_0.Length > 0)
				{
					if (A_0[0] != '\uFEFF')
					{
						this.text = A_0;
					}
					else
					{
						this.text = A_0.Substring(1);
					}
				}
				else
				{
					this.text = A_0;
				}
			}
			else
			{
				throw new Exception(RepeatingCanvasInPdfPageEventParams.b("", 4));
			}
			this.MarkDirty();
		}

		public PdfString(string A_0, bool A_1)
		{
			if (A_0 != null)
			{
				if (!A_1)
				{
					if (A_0 == string.Empty)
					{
						this.text = A_0;
					}
					else
					{
						this.bytes = this.HexToBytes(A_0);
						if (this.bytes.Length > 2)
						{
							if (this.bytes[0] != 254 || this.bytes[1] != 255)
							{
								this.text = EnumHelper.ᜀ(this.bytes);
							}
							else
							{
								this.text = System.Text.Encoding.BigEndianUnicode.GetString(this.bytes, 2, this.bytes.Length - 2);
							}
						}
						else
						{
							this.text = EnumHelper.ᜀ(this.bytes);
						}
					}
				}
				else
				{
					this.text = A_0;
				}
			}
			else
			{
				throw new Exception(RepeatingCanvasInPdfPageEventParams.b("", 2));
			}
			this.isUnicode = true;
			this.MarkDirty();
		}

		public PdfString(byte[] A_0)
		{
			if (A_0 != null)
			{
				this.bytes = A_0;
				if (this.bytes.Length > 2)
				{
					if (this.bytes[0] != 254 || this.bytes[1] != 255)
					{
						this.text = EnumHelper.ᜀ(this.bytes);
					}
					else
					{
						this.text = System.Text.Encoding.BigEndianUnicode.GetString(this.bytes, 2, this.bytes.Length - 2);
					}
				}
				else
				{
					this.text = EnumHelper.ᜀ(this.bytes);
				}
			}
			else
			{
				throw new Exception(RepeatingCanvasInPdfPageEventParams.b("", 16));
			}
			this.isUnicode = true;
			this.MarkDirty();
		}

		public void Decode()
		{
			if (!this.IsUnicode())
			{
				this.Text(BytesToHex(this.Encode()));
				this.isUnicode = true;
			}
		}

		public void ReadFrom(PdfCatalog A_0, long A_1)
		{
			byte[] array = null;
			if (!this.isParsed)
			{
				this.isParsed = true;
				if (this.bytes != null)
				{
					array = this.bytes;
				}
				else if (this.fallbackText != null)
				{
					array = EnumHelper.ᜀ(this.fallbackText);
				}
				else
				{
					array = this.Encode();
				}
				try
				{
					array = A_0.ᜮ(A_1, array, false);
				}
				catch
				{
				}
				if (this.IsUnicode())
				{
					if (this.bytes != null)
					{
						this.bytes = array;
					}
					if (array.Length > 2 && array[0] == 254 && array[1] == 255)
					{
						this.text = System.Text.Encoding.BigEndianUnicode.GetString(array, 2, array.Length - 2);
					}
					else
					{
						this.text = EnumHelper.ᜀ(array);
					}
				}
				else
				{
					if (array.Length > 2 && array[0] == 254 && array[1] == 255)
					{
						this.Text(System.Text.Encoding.BigEndianUnicode.GetString(array, 2, array.Length - 2));
					}
					else
					{
						this.Text(EnumHelper.ᜀ(array));
					}
				}
			}
		}

		public void MarkParsed()
		{
			this.isParsed = true;
		}

		internal byte[] SerializeTo(PdfCanvas A_0)
		{
			byte[] array = null;
			if (A_0 != null)
			{
				if (this.IsUnicode())
				{
					if (this.bytes != null)
					{
						array = this.bytes;
					}
					else
					{
						array = this.Encode();
					}
				}
				else
				{
					array = this.Encode();
				}
			}
			else
			{
				throw new Exception(RepeatingCanvasInPdfPageEventParams.b("", 13));
			}
			System.IO.MemoryStream memoryStream = new System.IO.MemoryStream(array.Length + 2);
			string text;
			if (this.IsUnicode())
			{
				text = RepeatingCanvasInPdfPageEventParams.b("", 13);
			}
			else
			{
				text = RepeatingCanvasInPdfPageEventParams.b("", 13);
			}
			array = this.Encrypt(array, A_0, this.IsUnicode());
			if (this.IsUnicode())
			{
				array = this.ToLatinBytes(BytesToHex(array));
			}
			memoryStream.WriteByte((byte)text[0]);
			memoryStream.Write(array, 0, array.Length);
			memoryStream.WriteByte((byte)text[1]);
			return memoryStream.ToArray();
		}

		private byte[] ToLatinBytes(string A_0)
		{
			byte[] array = null;
			if (A_0 != null)
			{
				array = new byte[A_0.Length];
				int i = 0;
				int length = A_0.Length;
				while (i < length)
				{
					array[i] = (byte)A_0[i];
					i++;
				}
			}
			else
			{
				throw new Exception(RepeatingCanvasInPdfPageEventParams.b("", 17));
			}
			return array;
		}

		private void MarkDirty()
		{
			this.isDirty = true;
		}

		private byte[] Encrypt(byte[] A_0, PdfCanvas A_1, bool A_2)
		{
			if (A_0 != null)
			{
				if (A_1 != null)
				{
					PdfCryptFilter cryptFilter = A_1.ᜰ();
					if (cryptFilter != null && this.IsDirty())
					{
						if (cryptFilter.adu())
						{
							long num = A_1.ms().ᜅ();
							A_0 = cryptFilter.ᜡ().ᜮ(num, A_0, true);
						}
					}
					if (!A_2)
					{
						A_0 = this.Escape(A_0);
					}
					return A_0;
				}
				throw new Exception(RepeatingCanvasInPdfPageEventParams.b("", 5));
			}
			throw new Exception(RepeatingCanvasInPdfPageEventParams.b("", 5));
		}

		private byte[] Escape(byte[] A_0)
		{
			if (A_0 != null)
			{
				System.IO.MemoryStream memoryStream = new System.IO.MemoryStream();
				int i = 0;
				int num = A_0.Length;
				while (i < num)
				{
					byte b = A_0[i];
					switch (b)
					{
					case 8:
						memoryStream.WriteByte(92);
						memoryStream.WriteByte(98);
						break;
					case 9:
						memoryStream.WriteByte(92);
						memoryStream.WriteByte(116);
						break;
					case 10:
						memoryStream.WriteByte(92);
						memoryStream.WriteByte(110);
						break;
					case 11:
						memoryStream.WriteByte(b);
						break;
					case 12:
						memoryStream.WriteByte(92);
						memoryStream.WriteByte(102);
						break;
					case 13:
						memoryStream.WriteByte(92);
						memoryStream.WriteByte(114);
						break;
					default:
						if (b == 40 || b == 41 || b == 92)
						{
							memoryStream.WriteByte(92);
							memoryStream.WriteByte(b);
						}
						else
						{
							memoryStream.WriteByte(b);
						}
						break;
					}
					i++;
				}
				byte[] result = EnumHelper.ᜀ(memoryStream);
				memoryStream.Close();
				return result;
			}
			throw new Exception(RepeatingCanvasInPdfPageEventParams.b("", 4));
		}

		private bool IsLatin(string A_0)
		{
			if (A_0 != null)
			{
				int i = 0;
				int length = A_0.Length;
				while (i < length)
				{
					if (A_0[i] > 'ÿ')
					{
						return false;
					}
					i++;
				}
				return true;
			}
			throw new Exception(RepeatingCanvasInPdfPageEventParams.b("", 17));
		}

		private byte[] Encode()
		{
			bool flag;
			if (this.IsLiteral())
			{
				flag = false;
			}
			else
			{
				flag = !this.IsLatin(this.text);
			}
			if (this.Format() == PdfString.StringFormat2.Literal)
			{
				flag = false;
			}
			else if (this.Format() == PdfString.StringFormat2.Hex)
			{
				flag = true;
			}
			return this.Encode(flag);
		}

		private byte[] Encode(bool A_0)
		{
			if (!A_0)
			{
				return this.ToLatinBytes(this.text);
			}
			return EnumHelper.ᜀ(this.text, !this.IsLiteral());
		}

		internal static string BytesToHex(byte[] A_0)
		{
			if (A_0 != null)
			{
				System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder();
				int i = 0;
				int num = A_0.Length;
				while (i < num)
				{
					stringBuilder.AppendFormat(RepeatingCanvasInPdfPageEventParams.b("", 2), A_0[i]);
					i++;
				}
				return stringBuilder.ToString();
			}
			return string.Empty;
		}

		private byte[] HexToBytes(string A_0)
		{
			System.Collections.ArrayList arrayList = new System.Collections.ArrayList(A_0.Length);
			string text = A_0;
			int i = 0;
			while (i < text.Length)
			{
				char c = text[i];
				if (char.IsLetterOrDigit(c))
				{
					byte value = this.HexDigit(c);
					arrayList.Add(value);
				}
				i++;
			}
			return this.PackNibbles(arrayList);
		}

		private byte HexDigit(char A_0)
		{
			if (A_0 >= '0' && A_0 <= '9')
			{
				return (byte)(A_0 - '0');
			}
			if (A_0 >= 'a' && A_0 <= 'f')
			{
				return (byte)(A_0 - 'a' + '\n');
			}
			if (A_0 >= 'A' && A_0 <= 'F')
			{
				return (byte)(A_0 - 'A' + '\n');
			}
			return 0;
		}

		private byte[] PackNibbles(System.Collections.ArrayList A_0)
		{
			byte b = 0;
			bool flag = true;
			System.Collections.ArrayList arrayList = new System.Collections.ArrayList(A_0.Count / 2 + 1);
			System.Collections.IEnumerator enumerator = A_0.GetEnumerator();
			while (enumerator.MoveNext())
			{
				byte b2 = (byte)enumerator.Current;
				if (!flag)
				{
					b += b2;
					arrayList.Add(b);
					flag = true;
				}
				else
				{
					b = (byte)((int)b2 << 4);
					flag = false;
				}
			}
			if (!flag)
			{
				arrayList.Add(b);
			}
			return (byte[])arrayList.ToArray(typeof(byte));
		}

		internal static int Compare(PdfString A_0, PdfString A_1)
		{
			byte[] array = A_0.GetBytes();
			byte[] array2 = A_1.GetBytes();
			int num = System.Math.Min(array.Length, array2.Length);
			int num2 = 0;
			int num3 = 0;
			while (num3 < num)
			{
				byte b = array[num3];
				byte b2 = array2[num3];
				num2 = (int)(b - b2);
				if (num2 != 0)
				{
					break;
				}
				num3++;
			}
			if (num2 == 0)
			{
				num2 = array.Length - array2.Length;
			}
			return num2;
		}

		public void WriteTo(IVisitor A_0)
		{
			if (A_0 == null)
			{
				throw new Exception(RepeatingCanvasInPdfPageEventParams.b("", 1));
			}
			A_0.ᜇ(this.SerializeTo(A_0.ᜇ()));
		}

		internal static string FromBytes(byte[] A_0, int A_1)
		{
			if (A_0 != null)
			{
				if (A_1 > A_0.Length)
				{
					throw new Exception(RepeatingCanvasInPdfPageEventParams.b("", 1));
				}
				char[] array = new char[A_1];
				int i = 0;
				int num = A_1;
				while (i < num)
				{
					array[i] = (char)A_0[i];
					i++;
				}
				return new string(array);
			}
			throw new Exception(RepeatingCanvasInPdfPageEventParams.b("", 1));
		}
	}
}
