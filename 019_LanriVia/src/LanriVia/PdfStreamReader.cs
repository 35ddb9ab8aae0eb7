using System;
using System.IO;
using System.Collections;
using System.Text;
using DradaVexPdf;

namespace LanriVia
{
	internal class PdfStreamReader : TextReader
	{
		public long StreamPosition
		{
			get
			{
				return this.stream.Position;
			}
			set
			{
				this.stream.Position = value;
			}
		}

		public PdfStreamReader(Stream stream)
		{
			int d = 11;
			this.delimiters = RepeatingCanvasInPdfPageEventParams.DecodeString("भघॸभमभभरम१ళ౾ಽಣᝑ᝗ᮎᮔᦘᦚ᷐᷎ᶖᶘἜἚ⁾⁼ⱚⱘⳖⳘ⫘⫙レトミベぶほ㎞⏮⣲⣴㶲㶴≰≲㙐㙚㶰㶺㦚㧀㧐㚐灨爾燖燘繨粖粐艐艖蟡繪荺荼萠萲蛰蜦蜡蜶蜠蜞躐蹺蹠蹾蹖蹜蹊蹈襞要褔覎觐詧讈碱硸ꧪꨪꐸꐩ", d);
			this.primaryTable = new Hashtable();
			this.secondaryTable = new Hashtable();
			bool flag = stream == null;
			if (flag)
			{
				throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("͐ͨͨͩͣ͑͟;ΛΨΧͨͯͤ͞ϿϰϺϲ", d));
			}
			this.stream = stream;
		}

		protected override void Dispose(bool disposing)
		{
			this.stream = null;
			base.Dispose(disposing);
		}

		public override void Close()
		{
			this.Dispose(true);
		}

		public override string ReadLine()
		{
			string result = string.Empty;
			for (int i = this.stream.ReadByte(); i != -1; i = this.stream.ReadByte())
			{
				bool flag = !this.IsNewLineChar((char)i);
				if (flag)
				{
					result = result.Insert(result.Length, ((char)i).ToString());
				}
				else
				{
					bool flag2 = (char)i == '\r';
					if (flag2)
					{
						i = this.stream.ReadByte();
						bool flag3 = i == 10;
						if (!flag3)
						{
							this.stream.Position -= 1L;
						}
					}
					break;
				}
			}
			return result;
		}

		public override int Read()
		{
			return this.stream.ReadByte();
		}

		public override int Peek()
		{
			long position = this.stream.Position;
			int result = this.Read();
			this.stream.Position = position;
			return result;
		}

		public override int Read(char[] buffer, int index, int count)
		{
			int num = index;
			while (!(num >= count + index))
			{
				int num2 = this.Read();
				bool flag = num2 == -1;
				if (flag)
				{
					break;
				}
				buffer[num] = (char)num2;
				num++;
			}
			return num - index;
		}

		public override int ReadBlock(char[] buffer, int index, int count)
		{
			return this.Read(buffer, index, count);
		}

		public override string ReadToEnd()
		{
			string result = string.Empty;
			int num = this.Read();
			while (num != -1)
			{
				result = result.Insert(result.Length, ((char)num).ToString());
				num = this.stream.ReadByte();
			}
			return result;
		}

		public bool IsNewLineChar(char c)
		{
			bool flag = c == '\n';
			return flag || c == '\r';
		}

		public bool IsSkippableChar(char c)
		{
			bool flag = !char.IsWhiteSpace(c);
			return !flag || this.IsDelimiterChar(c);
		}

		public bool IsDelimiterChar(char c)
		{
			string text = this.delimiters;
			for (int i = 0; i < text.Length; i++)
			{
				bool flag = text[i] != c;
				if (!flag)
				{
					return true;
				}
			}
			return false;
		}

		public long ExpectKeyword(string keyword)
		{
			int num = 4;
			long num2 = this.StreamPosition;
			this.SkipWhitespaceAndComments();
			string a = this.ReadAsciiString(keyword.Length);
			num2 = this.StreamPosition - (long)keyword.Length;
			while (a.CompareTo(keyword) != 0)
			{
				bool flag = num2 < 0L;
				if (flag)
				{
					throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("ώψϵϪϪϳ϶χ\u03c9ϿϯϴϪϿϱ|xϿϿϺϸς\u03c9ρρϺώρϸυϹϹόϱϪϻϺχϿώρϺμϲώϭϱύσίϴχϴϱπύσΌυϾϲόίϻϱίϭϯ\u03a0ئϲϳϻϿϲ", num) + keyword + RepeatingCanvasInPdfPageEventParams.DecodeString("Ϲίϴώϳϵ", num));
				}
				this.StreamPosition = this.StreamPosition - 1L;
				a = this.ReadAsciiString(keyword.Length);
				num2 = this.StreamPosition - (long)keyword.Length;
			}
			this.StreamPosition = num2;
			return num2;
		}

		public string ReadAsciiString(int length)
		{
			int num = 8;
			Encoding ascii = Encoding.ASCII;
			byte[] array = new byte[length];
			bool flag = this.StreamPosition < (long)length;
			if (flag)
			{
				throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("", num));
			}
			this.StreamPosition = this.StreamPosition - (long)length;
			bool flag2 = this.stream.Read(array, 0, length) < length;
			if (flag2)
			{
				throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("ϖϜϩϞϞϛώυϗύ˱ϩϔϙϜϯϝϩϷϙώϺω{ϯ˵˪ˮϸωˮϜϳϛ[ωlϙN?HILĪϐωϟ˸ˮˤ˫˻˲ˬϴ˫˻˛˘˚C@4F˘Ὄ˅K˄˖˥$˃'", num));
			}
			return ascii.GetString(array);
		}

		public void SkipWhitespaceAndComments()
		{
			int num = 17;
			bool flag = this.StreamPosition == 0L;
			if (flag)
			{
				throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("", num));
			}
			this.StreamPosition = this.StreamPosition - 1L;
			while (char.IsWhiteSpace((char)this.Read()))
			{
				this.StreamPosition = this.StreamPosition - 2L;
			}
		}

		public void SkipWhitespace()
		{
			bool flag = this.StreamPosition == this.stream.Length;
			if (flag)
			{
				return;
			}
			int num = this.Read();
			while (char.IsWhiteSpace((char)num))
			{
				num = this.Read();
			}
			bool flag2 = num == -1;
			if (flag2)
			{
				this.StreamPosition = this.stream.Length;
				return;
			}
			this.StreamPosition = this.StreamPosition - 1L;
		}

		public string ReadToken()
		{
			string result = string.Empty;
			this.SkipWhitespace();
			int num = this.Peek();
			bool flag = this.IsDelimiterChar((char)num);
			if (flag)
			{
				num = this.AppendNextChar(ref result);
				return result;
			}
			while (num != -1)
			{
				bool flag2 = this.IsSkippableChar((char)num);
				if (flag2)
				{
					break;
				}
				num = this.AppendNextChar(ref result);
				num = this.Peek();
			}
			return result;
		}

		public long Seek(long offset, SeekOrigin origin)
		{
			return this.stream.Seek(offset, origin);
		}

		private int AppendNextChar(ref string text)
		{
			int num = this.Read();
			bool flag = num == -1;
			if (!flag)
			{
				text = text.Insert(text.Length, ((char)num).ToString());
			}
			return num;
		}

		private Stream stream;

		private string delimiters;

		private Hashtable primaryTable;

		private Hashtable secondaryTable;
	}
}
