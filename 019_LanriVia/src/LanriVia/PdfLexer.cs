using System;
using System.IO;
using System.Text;

namespace LanriVia
{
	/// <summary>
	/// Splits the bytes of a PDF file into tokens for the parser. It reads one character at a time
	/// from the parser's stream reader, so the reader's position is always the end of the last token.
	/// </summary>
	internal class PdfLexer
	{
		private TextReader reader;

		private PdfStreamReader streamReader;

		private StringBuilder text = new StringBuilder();

		private StringBuilder stringBuffer = new StringBuilder();

		private bool inHexString;

		private int tokenStart;

		public PdfLexer(TextReader reader)
		{
			this.reader = reader;
			streamReader = reader as PdfStreamReader;
		}

		/// <summary>Position of the reader in the file</summary>
		public int Position
		{
			get { return streamReader == null ? 0 : (int)streamReader.StreamPosition; }
			set
			{
				if (streamReader != null)
				{
					streamReader.StreamPosition = value;
				}
			}
		}

		/// <summary>Position of the first character of the current token</summary>
		public int TokenStart
		{
			get { return tokenStart; }
		}

		public string GetTokenText()
		{
			return text.ToString();
		}

		/// <summary>The characters between the parentheses of the current literal string, escapes kept</summary>
		public StringBuilder GetStringBuffer()
		{
			return stringBuffer;
		}

		/// <summary>Forgets the state of the current token after the reader was moved</summary>
		public void ResetState()
		{
			text.Length = 0;
			stringBuffer.Length = 0;
			inHexString = false;
		}

		/// <summary>Continues lexing at Position, after the parser moved it</summary>
		public void Resync()
		{
			inHexString = false;
		}

		public PdfToken NextToken()
		{
			text.Length = 0;
			stringBuffer.Length = 0;
			if (inHexString)
			{
				return NextHexToken();
			}
			int c = SkipWhitespaceAndComments();
			tokenStart = Position - 1;
			if (c == -1)
			{
				return PdfToken.Eof;
			}
			char ch = (char)c;
			text.Append(ch);
			switch (ch)
			{
			case '[':
				return PdfToken.ArrayStart;
			case ']':
				return PdfToken.ArrayEnd;
			case '<':
				if (reader.Peek() == '<')
				{
					text.Append((char)reader.Read());
					return PdfToken.DictionaryStart;
				}
				inHexString = true;
				return PdfToken.HexStringStart;
			case '>':
				if (reader.Peek() == '>')
				{
					text.Append((char)reader.Read());
				}
				return PdfToken.DictionaryEnd;
			case '(':
				return ReadLiteralString();
			case '/':
				while (IsRegular(reader.Peek()))
				{
					text.Append((char)reader.Read());
				}
				return PdfToken.Name;
			}
			if (ch == '+' || ch == '-' || ch == '.' || char.IsDigit(ch))
			{
				bool real = ch == '.';
				while (IsRegular(reader.Peek()))
				{
					char next = (char)reader.Read();
					real |= next == '.';
					text.Append(next);
				}
				return real ? PdfToken.Real : PdfToken.Number;
			}
			while (IsRegular(reader.Peek()))
			{
				text.Append((char)reader.Read());
			}
			switch (text.ToString())
			{
			case "R":
				return PdfToken.Reference;
			case "obj":
				return PdfToken.ObjectStart;
			case "endobj":
				return PdfToken.ObjectEnd;
			case "stream":
				return PdfToken.StreamStart;
			case "endstream":
				return PdfToken.StreamEnd;
			case "xref":
				return PdfToken.XRef;
			case "trailer":
				return PdfToken.Trailer;
			case "startxref":
				return PdfToken.StartXRef;
			case "true":
			case "false":
				return PdfToken.Boolean;
			case "null":
				return PdfToken.Null;
			case "f":
			case "n":
				return PdfToken.ObjectType;
			}
			return PdfToken.None;
		}

		/// <summary>Reads on until the parentheses of the current string balance</summary>
		public void ContinueString(int depth)
		{
			ReadStringBody(depth);
		}

		/// <summary>Moves the reader to the end of the stream keyword</summary>
		public void SkipStreamKeyword()
		{
			Position = tokenStart + "stream".Length;
		}

		/// <summary>Skips the end of line that follows the stream keyword</summary>
		public void SkipLineBreak()
		{
			int c = reader.Peek();
			if (c == '\r')
			{
				reader.Read();
				c = reader.Peek();
			}
			if (c == '\n')
			{
				reader.Read();
			}
		}

		/// <summary>Starts reading the raw data of a stream</summary>
		public void BeginStreamData()
		{
			ResetState();
		}

		public byte[] ReadStreamData(int length)
		{
			byte[] data = new byte[length];
			int count = 0;
			while (count < length)
			{
				int c = reader.Read();
				if (c == -1)
				{
					break;
				}
				data[count++] = (byte)c;
			}
			if (count < length)
			{
				Array.Resize(ref data, count);
			}
			return data;
		}

		private PdfToken NextHexToken()
		{
			int c = reader.Read();
			while (c != -1 && IsWhiteSpace(c))
			{
				c = reader.Read();
			}
			tokenStart = Position - 1;
			if (c == -1 || c == '>')
			{
				inHexString = false;
				if (c != -1)
				{
					text.Append('>');
				}
				return PdfToken.HexStringEnd;
			}
			text.Append((char)c);
			if (c == '\\')
			{
				if (reader.Peek() != -1)
				{
					text.Append((char)reader.Read());
				}
				return PdfToken.HexStringWeirdEscape;
			}
			if (!IsHexDigit(c))
			{
				return PdfToken.HexStringWeird;
			}
			while (IsHexDigit(reader.Peek()))
			{
				text.Append((char)reader.Read());
			}
			return PdfToken.HexString;
		}

		private PdfToken ReadLiteralString()
		{
			ReadStringBody(1);
			string body = stringBuffer.ToString();
			if (body.Length >= 2 && body[0] == '\u00FE' && body[1] == '\u00FF')
			{
				return PdfToken.UnicodeString;
			}
			return PdfToken.String;
		}

		private void ReadStringBody(int depth)
		{
			bool escaped = false;
			while (depth > 0)
			{
				int c = reader.Read();
				if (c == -1)
				{
					break;
				}
				char ch = (char)c;
				text.Append(ch);
				if (escaped)
				{
					escaped = false;
				}
				else if (ch == '\\')
				{
					escaped = true;
				}
				else if (ch == '(')
				{
					depth++;
				}
				else if (ch == ')')
				{
					depth--;
					if (depth == 0)
					{
						break;
					}
				}
				stringBuffer.Append(ch);
			}
		}

		private int SkipWhitespaceAndComments()
		{
			int c = reader.Read();
			while (c != -1)
			{
				if (c == '%')
				{
					while (c != -1 && c != '\r' && c != '\n')
					{
						c = reader.Read();
					}
				}
				else if (!IsWhiteSpace(c))
				{
					break;
				}
				c = reader.Read();
			}
			return c;
		}

		private static bool IsWhiteSpace(int c)
		{
			return c == ' ' || c == '\r' || c == '\n' || c == '\t' || c == '\f' || c == 0;
		}

		private static bool IsHexDigit(int c)
		{
			return (c >= '0' && c <= '9') || (c >= 'a' && c <= 'f') || (c >= 'A' && c <= 'F');
		}

		private static bool IsRegular(int c)
		{
			if (c == -1 || IsWhiteSpace(c))
			{
				return false;
			}
			return "()<>[]{}/%".IndexOf((char)c) < 0;
		}
	}
}
