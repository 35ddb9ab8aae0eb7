using System;
using System.Collections;
using System.IO;
using System.Text;

using DradaVexPdf;

namespace LanriVia
{
	/// <summary>
	/// Summary description for PdfString.
	/// </summary>
	[Serializable]
	internal class PdfString : PdfObject, IPdfObject
	{
		#region private fields

		private bool isUnicode = false;

		// the string data
		private string text = null;
		private string asciiText = null;

		// the bytes data
		private byte[] rawBytes = null;

		private bool isPrepared = true;

		private bool isEncrypted = false;

		// the string encoding
		private EncodingKind encoding = EncodingKind.Default;

		private bool isEmpty = false;

		private FlagResult cipher;

		private ColorKind filter;

		private bool shouldEncrypt = true;

		#endregion

		#region constructors

		public PdfString()
		{
			this.Initialize();
		}

		public PdfString(string str)
		{
			if (str == null)
				throw new Exception(PdfDocumentControl.DecryptString("ᜋ킊嬳뉛̜", 14));

			if (str.Length > 0)
			{
				if (str[0] == 0xFEFF)
				{
					// we need to skip the unicode prefix
					this.text = str.Substring(1);
				}
				else
				{
					this.text = str;
				}
			}
			else
				this.text = str;

			this.Initialize();
		}

		public PdfString(string str, bool isUnicode)
		{
			if (str == null)
				throw new Exception(PdfDocumentControl.DecryptString("ᜋ打斁奃⛅伋ᚧ", 16));

			if (str == string.Empty)
			{
				this.text = str;
				this.isUnicode = true;
				this.Initialize();
				return ;
			}

			if (isUnicode == false)
			{
				this.rawBytes = this.HexToBytes(str);

				if (this.rawBytes.Length > 2 && this.rawBytes[0] == 0xFE && this.rawBytes[1] == 0xFF)
				{
					this.text = System.Text.Encoding.BigEndianUnicode.GetString(this.rawBytes, 2, this.rawBytes.Length - 2);
				}
				else
				{
					this.text = PdfNumberFormatter.ᜀ(this.rawBytes);
				}
			}
			else
				this.text = str;

			this.isUnicode = true;
			this.Initialize();
		}

		public PdfString(byte[] bytes)
		{
			if (bytes == null)
				throw new Exception(PdfDocumentControl.DecryptString("ᜋ打斁奃⛅伋ᚡ", 2));

			this.rawBytes = bytes;

			if (this.rawBytes.Length > 2 && this.rawBytes[0] == 0xFE && this.rawBytes[1] == 0xFF)
			{
				this.text = System.Text.Encoding.BigEndianUnicode.GetString(this.rawBytes, 2, this.rawBytes.Length - 2);
			}
			else
			{
				this.text = PdfNumberFormatter.ᜀ(this.rawBytes);
			}

			this.isUnicode = true;
			this.Initialize();
		}

		#endregion

		public void DecodeText()
		{
			if (this.isUnicode == true)
				return ;

			byte[] bytes = this.BuildBytes();
			this.Text(PdfString.ToHexString(bytes));
			this.isUnicode = true;
		}

		public void Decrypt(PdfEncryptionKey key, long objectNumber)
		{
			if (this.isEmpty == true)
				return ;

			this.isEmpty = true;

			byte[] bytes = null;

			if (this.rawBytes != null)
				bytes = this.rawBytes;
			else if (this.asciiText != null)
				bytes = PdfNumberFormatter.ᜀ(this.asciiText);
			else
				bytes = this.BuildBytes();

			bytes = key.ᝮ(objectNumber, bytes);

			if (this.IsUnicode())
			{
				if (this.rawBytes != null)
					this.rawBytes = bytes;

				if (bytes.Length > 2 && bytes[0] == 0xFE && bytes[1] == 0xFF)
					this.text = System.Text.Encoding.BigEndianUnicode.GetString(bytes, 2, bytes.Length - 2);
				else
					this.text = PdfNumberFormatter.ᜀ(bytes);
			}
			else
			{
				// check if it is a Unicode string
				if (bytes.Length > 2 && bytes[0] == 0xFE && bytes[1] == 0xFF)
					this.Text(System.Text.Encoding.BigEndianUnicode.GetString(bytes, 2, bytes.Length - 2));
				else
					this.Text(PdfNumberFormatter.ᜀ(bytes));
			}
		}

		public void MarkEmpty()
		{
			this.isEmpty = true;
		}

		#region private implementation

		internal byte[] ToPdfBytes(DocumentContext context)
		{
			string markData;

			byte[] bytes = null;

			if (context == null)
				throw new Exception(PdfDocumentControl.DecryptString("킋嬰뉙̮됸믜⑟", 12));

			if (this.IsUnicode() == false)
				bytes = this.BuildBytes();
			else
			{
				if (this.rawBytes != null)
					bytes = this.rawBytes;
				else
					bytes = this.BuildBytes();
			}

			MemoryStream stream = new MemoryStream(bytes.Length + 2);

			if (!this.IsUnicode())
				markData = PdfDocumentControl.DecryptString("킀嬵뉖̟됶뭙", 12);
			else
				markData = PdfDocumentControl.DecryptString("킋嬰뉙̮됸믜⑱斜᜾䄅", 12);

			bytes = this.EncodeBytes(bytes, context, this.IsUnicode());

			if (this.IsUnicode())
				bytes = this.GetBytes(PdfString.ToHexString(bytes));

			stream.WriteByte((byte)markData[0]);
			stream.Write(bytes, 0, bytes.Length);
			stream.WriteByte((byte)markData[1]);

			return stream.ToArray();
		}

		// converts a string to byte array corresponding to the pdfdocencoding
		private byte[] GetBytes(string str)
		{
			byte[] bytes = null;

            int i = 0, length = 0;

            if (str == null)
                throw new Exception(PdfDocumentControl.DecryptString("", 5));

            bytes = new byte[str.Length];

            for (i = 0, length = str.Length; i < length; i ++)
            {
                bytes[i] = (byte)str[i];
            }

            return bytes;
        }

        private void Initialize()
        {
			this.isPrepared = true;
        }

		private byte[] EncodeBytes(byte[] bytes, DocumentContext context, bool isHex)
		{
			if (bytes == null)
				throw new Exception(PdfDocumentControl.DecryptString("킓嬫뉎", 19));

			if (context == null)
				throw new Exception(PdfDocumentControl.DecryptString("킐嬍뉈́돞믒⁀䁖", 19));

			ExclusiveLock securityLock = context.ᜭ() as ExclusiveLock;

			if (securityLock != null && this.IsPrepared() == true && securityLock.ᜋ() == true)
			{
				long objectNumber = context.ajk().ᜅ();
				bytes = securityLock.ᜍ().ᝮ(objectNumber, bytes);
			}

            if (isHex == false)
                bytes = this.EscapeBytes(bytes);

			return bytes;
		}

		// escapes the special characters of a literal string
		private byte[] EscapeBytes(byte[] bytes)
		{
			if (bytes == null)
				throw new Exception(PdfDocumentControl.DecryptString("", 0));

			System.IO.MemoryStream stream = new System.IO.MemoryStream();

			byte b = 0;
			byte c = 0;
			int i = 0, length = 0;

			for (i = 0, length = bytes.Length; i < length; i ++)
			{
				b = bytes[i];
                c = (byte)b;

                switch (b)
                {
                    case (byte)'(':
                    case (byte)')':
						stream.WriteByte((byte)'\\');
						stream.WriteByte(c);
                        break;
                    case (byte)8:
						stream.WriteByte((byte)'\\');
						stream.WriteByte((byte)'b');
                        break;
                    case (byte)12:
						stream.WriteByte((byte)'\\');
						stream.WriteByte((byte)'f');
                        break;
                    case (byte)10:
						stream.WriteByte((byte)'\\');
						stream.WriteByte((byte)'n');
                        break;
                    case (byte)13:
						stream.WriteByte((byte)'\\');
						stream.WriteByte((byte)'r');
                        break;
                    case (byte)'\t':
						stream.WriteByte((byte)'\\');
						stream.WriteByte((byte)'t');
                        break;
                    case (byte)'\\':
						stream.WriteByte((byte)'\\');
						stream.WriteByte(c);
                        break;
                    default:
                        stream.WriteByte(c);
                        break;
                }
			}

			byte[] result = PdfNumberFormatter.ᜀ(stream);
			stream.Close();

			return result;
        }

		// checks if all the characters of a string fit in a single byte
		private bool IsSingleByte(string str)
		{
			if (str == null)
				throw new Exception(PdfDocumentControl.DecryptString("", 17));

			bool result = true;

			for (int i = 0, length = str.Length; i < length; i ++)
			{
				if (str[i] > 0xFF)
				{
					result = false;
					break;
				}
			}

			return result;
		}

		// retrieves the bytes corresponding to the string, with conversions depending on string type
		private byte[] BuildBytes()
		{
			bool unicode;

			if (this.IsEncrypted() == false)
				unicode = !this.IsSingleByte(this.text);
			else
				unicode = false;

			if (this.Encoding() == EncodingKind.Literal)
				unicode = false;
			else if (this.Encoding() == EncodingKind.Hex)
				unicode = true;

			return this.GetStringBytes(unicode);
		}

		// build a byte array corresponding to a string, either as Unicode or corresponding to the pdfdocencoding
		private byte[] GetStringBytes(bool unicode)
		{
			byte[] bytes;

			if (unicode == true)
				bytes = PdfNumberFormatter.ᜀ(this.text, !this.IsEncrypted());
			else
				bytes = this.GetBytes(this.text);

			return bytes;
		}

        // convert a byte array to a hex string
        internal static string ToHexString(byte[] bytes)
        {
            StringBuilder result;

            int i = 0, length = 0;

            if (bytes == null)
                return string.Empty;

            result = new StringBuilder();

            for (i = 0, length = bytes.Length; i < length; i++)
            {
                result.AppendFormat(PdfDocumentControl.DecryptString("킜嬬", 1), bytes[i]);
            }

            return result.ToString();
        }

        // converts a hex string into a byte array
		private byte[] HexToBytes(string str)
		{
			ArrayList bytes;
			byte b;

			// first convert to the array of hex digits
			bytes = new ArrayList(str.Length);

			foreach (char c in str)
			{
				if (!char.IsLetterOrDigit(c))
					continue;

				b = this.HexDigitValue(c);
				bytes.Add(b);
			}

			// convert the array list into a byte array and return it
			return this.PackHexDigits(bytes);
		}

		// converts a hex digit to its value
        private byte HexDigitValue(char ch)
        {
			byte b;

            // convert the byte
			if (ch >= '0' && ch <= '9')
			{
				b = (byte)(ch - (char)'0');
			}
			else if (ch >= 'a' && ch <= 'f')
			{
				b = (byte)(ch - (char)'a' + 10);
			}
			else if (ch >= 'A' && ch <= 'F')
			{
				b = (byte)(ch - (char)'A' + 10);
			}
			else
			{
				b = (byte)0;
			}

			return b;
		}

		// convert a hex byte array to its bytes
		private byte[] PackHexDigits(ArrayList bytes)
		{
			bool isOdd = true;
			byte b = (byte)0;
			byte newb = (byte)0;

			ArrayList result = new ArrayList(bytes.Count / 2 + 1);
			IEnumerator enumerator = bytes.GetEnumerator();

			while (enumerator.MoveNext())
			{
				newb = (byte)enumerator.Current;
				if (isOdd == false)
				{
					b += newb;
					result.Add(b);
					isOdd = true;
				}
				else
				{
					b = (byte)(newb << (byte)4);
					isOdd = false;
				}
			}

			// the last unpaired symbol is treated as if it ended in zero
			if (isOdd == false)
				result.Add(b);

			// convert the result to byte array
			return (byte[])result.ToArray(typeof(byte));
		}

		// compares the bytes of two strings
		internal static int Compare(PdfString first, PdfString second)
		{
			byte[] firstBytes, secondBytes;

			firstBytes = first.RawBytes();
			secondBytes = second.RawBytes();

			int minLength = Math.Min(firstBytes.Length, secondBytes.Length);

			int result = 0;

			for (int i = 0; i < minLength; i ++)
			{
				byte a = firstBytes[i];
				byte b = secondBytes[i];

				result = a - b;

				if (result != 0)
					break;
			}

			if (result == 0)
				result = firstBytes.Length - secondBytes.Length;

			return result;
		}

		public void TransformStream(RenderContext context)
		{
			if (context == null)
				throw new Exception(PdfDocumentControl.DecryptString("킙嬴뉞̆됭믹➩", 6));

			context.ᜇ(this.ToPdfBytes(context.ᜇ()));
		}

        #endregion

		#region public properties

		// Gets the string
		[System.Runtime.CompilerServices.SpecialName]
		public string Text()
		{
			return this.text;
		}

		// Sets the string
		[System.Runtime.CompilerServices.SpecialName]
		public void Text(string value)
		{
			if (value != this.text)
			{
				this.text = value;
				this.rawBytes = null;
			}
		}

		[System.Runtime.CompilerServices.SpecialName]
		public void AsciiText(string value)
		{
			this.asciiText = value;
		}

		[System.Runtime.CompilerServices.SpecialName]
		internal bool IsUnicode()
		{
			return this.isUnicode;
		}

		[System.Runtime.CompilerServices.SpecialName]
		internal bool IsPrepared()
		{
			return this.isPrepared;
		}

		[System.Runtime.CompilerServices.SpecialName]
		internal void IsPrepared(bool value)
		{
			if (this.isPrepared != value)
				this.isPrepared = value;
		}

		[System.Runtime.CompilerServices.SpecialName]
		internal bool IsEncrypted()
		{
			return this.isEncrypted;
		}

		[System.Runtime.CompilerServices.SpecialName]
		internal void IsEncrypted(bool value)
		{
			if (this.isUnicode == false)
				this.isEncrypted = value;
		}

		// Gets the encoding of the string
		[System.Runtime.CompilerServices.SpecialName]
		internal PdfString.EncodingKind Encoding()
		{
			return this.encoding;
		}

		// Sets the encoding of the string
		[System.Runtime.CompilerServices.SpecialName]
		internal void Encoding(PdfString.EncodingKind value)
		{
			this.encoding = value;
		}

		[System.Runtime.CompilerServices.SpecialName]
		public FlagResult Cipher()
		{
			return this.cipher;
		}

		[System.Runtime.CompilerServices.SpecialName]
		public void Cipher(FlagResult value)
		{
			this.cipher = value;
		}

		[System.Runtime.CompilerServices.SpecialName]
		public bool ShouldEncrypt()
		{
			return this.shouldEncrypt;
		}

		[System.Runtime.CompilerServices.SpecialName]
		public void ShouldEncrypt(bool value)
		{
			this.shouldEncrypt = value;
		}

		[System.Runtime.CompilerServices.SpecialName]
		public bool IsEmpty()
		{
			return this.isEmpty;
		}

		// Gets the data associated with a bytes string
		[System.Runtime.CompilerServices.SpecialName]
		internal byte[] RawBytes()
		{
			if (this.rawBytes == null)
				this.rawBytes = this.BuildBytes();

			return this.rawBytes;
		}

		[System.Runtime.CompilerServices.SpecialName]
		public ColorKind Filter()
		{
			return this.filter;
		}

		[System.Runtime.CompilerServices.SpecialName]
		public void Filter(ColorKind value)
		{
			this.filter = value;
		}

		#endregion

		#region internal types

		// possible encodings for the pdf strings
		internal enum EncodingKind
        {
			Default,

			Literal,

			Hex
        }

		#endregion
	}
}
