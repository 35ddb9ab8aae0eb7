/*
 * Parses PDF syntax into object trees by pulling tokens from a PdfLexer that reads from a
 * PdfSeekableReader. One lookahead token is kept in currentToken: each Read method starts on the
 * first token of its value and leaves currentToken on the token after it. Telling an integer apart
 * from an indirect reference "N G R" needs two tokens of lookahead, so an integer read too early
 * is parked in pendingNumbers and returned first by the next ReadNextObject. SeekAndReadObject and
 * JumpTo reposition and prime the lookahead. ReadStream uses the ObjectResolver when a stream
 * length is given as a reference.
 */
using System;
using System.Collections;
using System.Globalization;
using System.Text;

namespace LanriVia
{
	internal class PdfObjectReader
	{
		/// <summary>
		/// Selects the message passed to ThrowParseError.
		/// </summary>
		private enum PdfParseError
		{
			None,
			UnexpectedToken,
			InvalidReal,
			InvalidInteger,
			Ignored,
			InvalidReference,
			MissingValue
		}

		/// <summary>
		/// Pairs a dictionary key with its value. Empty, with both parts null, is the sentinel
		/// ReadDictionaryEntry returns to end a dictionary.
		/// </summary>
		private struct DictionaryEntry2
		{
			public static readonly PdfObjectReader.DictionaryEntry2 Empty = new PdfObjectReader.DictionaryEntry2(null, null);

			public TextElement Key;

			public IPdfObject Value;

			public static bool IsEqual(PdfObjectReader.DictionaryEntry2 entry, object other)
			{
				if (other == null)
				{
					return false;
				}
				if (!(other is PdfObjectReader.DictionaryEntry2))
				{
					return false;
				}
				PdfObjectReader.DictionaryEntry2 otherEntry = (PdfObjectReader.DictionaryEntry2)other;
				// Keys are compared with TextElement.ValueEquals. Values are compared with == on
				// the IPdfObject interface, which is reference equality.
				return TextElement.ValueEquals(otherEntry.Key, entry.Key) && entry.Value == otherEntry.Value;
			}

			public static bool IsNotEqual(PdfObjectReader.DictionaryEntry2 entry, object other)
			{
				return !PdfObjectReader.DictionaryEntry2.IsEqual(entry, other);
			}

			public DictionaryEntry2(TextElement key, IPdfObject value)
			{
				this.Key = key;
				this.Value = value;
			}

			public override bool Equals(object obj)
			{
				return PdfObjectReader.DictionaryEntry2.IsEqual(this, obj);
			}

			public override int GetHashCode()
			{
				return base.GetHashCode();
			}
		}

		/// <summary>
		/// Used only by ReadStream, to resolve a /Length given as an indirect reference.
		/// </summary>
		private ObjectResolver resolver;

		private PdfSeekableReader reader;

		private PdfLexer lexer;

		/// <summary>
		/// Lookahead token. Most readers call Expect on it first, so it must be set before any Read
		/// method runs.
		/// </summary>
		private PdfTokenType currentToken;

		/// <summary>
		/// Holds an integer that ReadNumberOrReference consumed while checking for a reference. It
		/// must be returned before currentToken, because the lexer has already moved past it.
		/// </summary>
		private Queue pendingNumbers = new Queue();

		public PdfObjectReader(ObjectResolver resolver, PdfSeekableReader reader)
		{
			// Both arguments are checked before any field is assigned, so a failed construction
			// leaves no half-built reader.
			if (reader == null)
			{
				throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 14));
			}
			if (resolver == null)
			{
				throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 14));
			}
			this.reader = reader;
			this.resolver = resolver;
			this.lexer = new PdfLexer(reader);
		}

		public IPdfObject SeekAndReadObject(long offset, long objectNumber, bool rejectMismatch, ref bool skipped, bool ignoreNumber)
		{
			// Priming the lookahead here is required, because ReadObject expects currentToken to
			// already hold the object number.
			this.SeekToOffset(offset);
			this.NextToken();
			return this.ReadObject(objectNumber, rejectMismatch, ref skipped, ignoreNumber);
		}

		public IPdfObject ReadObject(long objectNumber, bool rejectMismatch, ref bool skipped, bool ignoreNumber)
		{
			skipped = false;
			// Reading the header "N G obj": the first ReadNextObject reads N, reads G, sees
			// ObjectStart instead of Reference, queues G and returns N. The second call dequeues
			// G, leaving ObjectStart current.
			this.Expect(this.currentToken, PdfTokenType.Number);
			IntegerElement number = this.ReadNextObject() as IntegerElement;
			this.ReadNextObject();
			this.Expect(this.currentToken, PdfTokenType.ObjectStart);
			this.NextToken();
			// The number check runs only when a non-negative number was requested and ignoreNumber
			// is false. A mismatch skips the object when rejectMismatch is set, or when the
			// requested number is exactly one above the found one. For example, asking for 12 and
			// finding 11 sets skipped, while asking for 12 and finding 15 without rejectMismatch
			// still parses the body.
			if (objectNumber >= 0L && number.ᜄ() != objectNumber && !ignoreNumber)
			{
				if (rejectMismatch || objectNumber - number.ᜄ() == 1L)
				{
					skipped = true;
					return null;
				}
			}
			IPdfObject result = this.ReadNextObject();
			// The endobj keyword is consumed only if present, so a missing endobj does not throw.
			if (this.currentToken == PdfTokenType.ObjectEnd)
			{
				this.NextToken();
			}
			return result;
		}

		public IPdfObject ReadTrailer()
		{
			this.Expect(this.currentToken, PdfTokenType.Trailer);
			this.NextToken();
			return this.ReadDictionary();
		}

		public long ReadStartXRefOffset()
		{
			// Advances before checking, so whatever token was current on entry is discarded.
			this.NextToken();
			this.Expect(this.currentToken, PdfTokenType.StartXRef);
			this.NextToken();
			return (this.ReadNumberOrReference() as IntegerElement).ᜄ();
		}

		public void SeekToOffset(long offset)
		{
			// Only repositions. currentToken is left unchanged until NextToken is called, which is
			// what JumpTo adds.
			this.reader.ᜁ(offset);
			this.lexer.ᜋ();
		}

		public IPdfObject ReadCrossReferences(Hashtable table, ObjectResolver xrefResolver)
		{
			IPdfObject result = null;
			this.NextToken();
			// A classic "xref" table is followed by a trailer dictionary. Anything else is read as
			// an indirect object with number -1, which bypasses the number check, and is passed to
			// xrefResolver.ᜀ as a ContentBase.
			if (this.currentToken == PdfTokenType.XRef)
			{
				this.ReadXRefTable(xrefResolver, table);
				result = this.ReadTrailer();
			}
			else
			{
				bool skipped = false;
				result = this.ReadObject(-1L, false, ref skipped, false);
				xrefResolver.ᜀ(result as ContentBase, table);
			}
			return result;
		}

		internal void ClearPendingObjects()
		{
			// A stale queued integer would be returned by the next ReadNextObject ahead of the
			// current token.
			this.pendingNumbers.Clear();
		}

		internal IPdfObject ReadNextObject()
		{
			// Checked before the switch because currentToken already points past the queued
			// integer. For example, in "[1 2]" the 2 is queued and is returned even though
			// ArrayEnd is current.
			if (this.pendingNumbers.Count != 0)
			{
				return this.ReadNumberOrReference();
			}
			IPdfObject result;
			switch (this.currentToken)
			{
				case PdfTokenType.DictionaryStart:
					result = this.ReadDictionary();
					break;
				case PdfTokenType.HexStringStart:
					result = this.ReadHexString();
					break;
				case PdfTokenType.String:
					result = this.ReadLiteralString();
					break;
				case PdfTokenType.UnicodeString:
					result = this.ReadUnicodeString();
					break;
				case PdfTokenType.Number:
					result = this.ReadNumberOrReference();
					break;
				case PdfTokenType.Real:
					result = this.ReadReal();
					break;
				case PdfTokenType.Name:
					result = this.ReadName();
					break;
				case PdfTokenType.ArrayStart:
					result = this.ReadArray();
					break;
				case PdfTokenType.Boolean:
					result = this.ReadBoolean();
					break;
				case PdfTokenType.Null:
					result = new ContainerElement();
					this.NextToken();
					break;
				// Any token that cannot begin a value (ArrayEnd, DictionaryEnd, keywords) gives
				// null. ReadArray and ReadDictionaryEntry use that null as their end marker.
				default:
					result = null;
					break;
			}
			return result;
		}

		internal char ReadTypeCode()
		{
			this.Expect(this.currentToken, PdfTokenType.ObjectType);
			char typeCode = this.lexer.ᜉ()[0];
			this.NextToken();
			return typeCode;
		}

		internal void JumpTo(long offset)
		{
			this.SeekToOffset(offset);
			this.NextToken();
		}

		private void ReadXRefTable(ObjectResolver xrefResolver, Hashtable table)
		{
			this.NextToken();
			// Each xrefResolver.ᜀ call must advance currentToken. Otherwise the loop keeps seeing
			// the same Number token and never ends.
			while (this.HasXRefSubsection())
			{
				xrefResolver.ᜀ(this, table);
			}
		}

		private bool HasXRefSubsection()
		{
			if (this.currentToken == PdfTokenType.Trailer)
			{
				return false;
			}
			if (this.currentToken != PdfTokenType.Number)
			{
				throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 11));
			}
			return true;
		}

		/// <summary>
		/// Always throws an ApplicationException, so callers can treat the code after it as
		/// unreachable. The detail, when given, is appended to the message.
		/// </summary>
		private void ThrowParseError(PdfObjectReader.PdfParseError error, string detail)
		{
			string message;
			switch (error)
			{
				case PdfObjectReader.PdfParseError.MissingValue:
					message = DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 10);
					break;
				case PdfObjectReader.PdfParseError.UnexpectedToken:
					message = DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 10);
					break;
				case PdfObjectReader.PdfParseError.InvalidReference:
					message = DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 10);
					break;
				case PdfObjectReader.PdfParseError.InvalidInteger:
					message = DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 10);
					break;
				case PdfObjectReader.PdfParseError.InvalidReal:
					message = DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 10);
					break;
				default:
					message = DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 10);
					break;
			}
			if (detail != null)
			{
				message += detail;
			}
			throw new ApplicationException(message);
		}

		private void Expect(PdfTokenType actual, PdfTokenType expected)
		{
			if (actual != expected)
			{
				this.ThrowParseError(PdfObjectReader.PdfParseError.UnexpectedToken, actual.ToString());
			}
		}

		private void NextToken()
		{
			this.currentToken = this.lexer.ᜏ();
		}

		private IPdfObject ReadName()
		{
			this.Expect(this.currentToken, PdfTokenType.Name);
			// Drops the first character of the token text, the solidus that begins a PDF name.
			TextElement name = new TextElement(this.lexer.ᜉ().Substring(1));
			this.NextToken();
			return name;
		}

		private IPdfObject ReadBoolean()
		{
			this.Expect(this.currentToken, PdfTokenType.Boolean);
			// The value is true exactly when the token text equals the decoded constant.
			RepeatingCanvas value = new RepeatingCanvas(this.lexer.ᜉ() == DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 8));
			this.NextToken();
			return value;
		}

		private IPdfObject ReadUnicodeString()
		{
			// The token text still includes its enclosing parentheses, which are stripped further
			// down by taking all but the first and last characters.
			char[] chars = this.lexer.ᜉ().ToCharArray();
			int position = this.lexer.ᜃ;
			try
			{
				if (this.RecoverUnbalancedString(chars))
				{
					chars = this.lexer.ᜉ().ToCharArray();
				}
			}
			catch
			{
				// If recovery throws, the lexer's ᜃ is restored to the value saved before the
				// attempt, and chars keeps the original token text.
				this.lexer.ᜃ = position;
				this.lexer.ᜐ();
			}
			string text = new string(chars, 1, chars.Length - 2);
			text = this.UnescapeLiteral(text);
			string raw = text;
			text = this.DecodeUtf16BigEndian(text);
			PdfString result = new PdfString(text);
			result.Raw = raw;
			this.NextToken();
			return result;
		}

		/// <summary>
		/// Scans the token for the parenthesis that closes the opening one, ignoring any
		/// parenthesis right after a backslash. If balance is reached before the last character,
		/// the lexer is moved to just past that point and true is returned so the caller re-reads a
		/// shorter token. If the text ends with parentheses still open, the remaining depth is
		/// passed to the lexer's ᜁ. For example, "(a(b)" ends with depth 1.
		/// </summary>
		private bool RecoverUnbalancedString(char[] chars)
		{
			if (chars == null || chars.Length == 0)
			{
				return false;
			}
			if (chars[0] != '(')
			{
				return false;
			}
			int depth = 1;
			bool escaped = false;
			for (int i = 1; i < chars.Length; i++)
			{
				char c = chars[i];
				if (c == '(')
				{
					if (!escaped)
					{
						depth++;
					}
					escaped = false;
				}
				else if (c == ')')
				{
					if (!escaped)
					{
						depth--;
						if (depth == 0)
						{
							if (i >= chars.Length - 1)
							{
								return false;
							}
							this.lexer.ᜃ = this.lexer.ᜅ + i + 1;
							this.lexer.ᜐ();
							return true;
						}
					}
					escaped = false;
				}
				else if (c == '\\')
				{
					escaped = true;
				}
				else
				{
					escaped = false;
				}
			}
			if (depth <= 0)
			{
				return false;
			}
			this.lexer.ᜁ(depth);
			return true;
		}

		private string DecodeUtf16BigEndian(string text)
		{
			StringBuilder builder = new StringBuilder(text.Length / 2);
			bool highByte = true;
			char current = '\0';
			foreach (char c in text)
			{
				if (highByte)
				{
					current = (char)(c << 8);
				}
				else
				{
					current += c;
					builder.Append(current);
				}
				highByte = !highByte;
			}
			return builder.ToString();
		}

		private IPdfObject ReadLiteralString()
		{
			this.Expect(this.currentToken, PdfTokenType.String);
			string text = this.lexer.ᜊ().ToString();
			// Line breaks are normalized before unescaping, so a backslash-newline continuation
			// still reaches UnescapeLiteral as a backslash followed by a line break.
			text = this.NormalizeLineBreaks(text);
			string decoded = this.UnescapeLiteral(text);
			string raw = decoded;
			// Only text that starts with the UTF-16BE byte order mark 0xFE 0xFF and is longer than
			// two characters is decoded as UTF-16. Raw keeps the unescaped text from before that
			// step.
			if (decoded.Length > 2 && decoded[0] == '\u00FE' && decoded[1] == '\u00FF')
			{
				decoded = this.DecodeUtf16BigEndian(decoded);
			}
			PdfString result = new PdfString(decoded);
			result.Raw = raw;
			this.NextToken();
			return result;
		}

		/// <summary>
		/// Unescaped CR, LF, CRLF and LFCR each become a single '\n'. For example, "a\r\nb" gives
		/// "a\nb". "\r\r" counts as two breaks, because a pair is merged only when its characters
		/// differ. An escaped break is copied as is, with its partner.
		/// </summary>
		private string NormalizeLineBreaks(string text)
		{
			StringBuilder builder = new StringBuilder(text.Length);
			bool escaped = false;
			int length = text.Length;
			for (int i = 0; i < length; i++)
			{
				char c = text[i];
				if (c == '\\')
				{
					escaped = true;
					builder.Append(c);
					continue;
				}
				if (c == '\r' || c == '\n')
				{
					if (escaped)
					{
						builder.Append(c);
						if (i < length - 1 && (text[i + 1] == '\r' || text[i + 1] == '\n') && c != text[i + 1])
						{
							builder.Append(text[i + 1]);
							i++;
						}
					}
					else
					{
						builder.Append('\n');
						if (i < length - 1 && (text[i + 1] == '\r' || text[i + 1] == '\n') && c != text[i + 1])
						{
							i++;
						}
					}
				}
				else
				{
					builder.Append(c);
				}
				escaped = false;
			}
			return builder.ToString();
		}

		private string UnescapeLiteral(string text)
		{
			StringBuilder builder = new StringBuilder(text.Length);
			bool escaped = false;
			int length = text.Length;
			for (int i = 0; i < length; i++)
			{
				char c = text[i];
				if (!escaped)
				{
					if (c == '\\')
					{
						escaped = true;
					}
					else
					{
						builder.Append(c);
					}
					continue;
				}
				switch (c)
				{
					case '\n':
					case '\r':
						// A backslash before a line break is a continuation. Both the break and
						// its CRLF or LFCR partner are dropped.
						if (i < length - 1 && (text[i + 1] == '\r' || text[i + 1] == '\n') && c != text[i + 1])
						{
							i++;
						}
						break;
					case '(':
					case ')':
					case '\\':
						builder.Append(c);
						break;
					case 'n':
						builder.Append('\n');
						break;
					case 'r':
						builder.Append('\r');
						break;
					case 't':
						builder.Append('\t');
						break;
					case 'b':
						builder.Append('\u0008');
						break;
					case 'f':
						builder.Append('\u000C');
						break;
					default:
						// Any other escaped character is kept without its backslash, unless it is
						// an octal digit.
						if (c >= '0' && c <= '7')
						{
							c = this.ReadOctalChar(text, ref i);
						}
						builder.Append(c);
						break;
				}
				escaped = false;
			}
			return builder.ToString();
		}

		/// <summary>
		/// Reads up to three octal digits starting at index. For example, "\101" gives 1*64 + 0*8 +
		/// 1 = 65, 'A'. Index is then stepped back onto the last digit so the caller's loop
		/// increment lands on the next character. At the end of the text no step back is made, and
		/// the loop ends.
		/// </summary>
		private char ReadOctalChar(string text, ref int index)
		{
			int length = text.Length;
			int digits = 0;
			int value = 0;
			while (index < length && digits < 3)
			{
				char c = text[index];
				if (c > '7' || c < '0')
				{
					break;
				}
				value <<= 3;
				value += c - '0';
				digits++;
				index++;
			}
			if (index < length)
			{
				index--;
			}
			return (char)value;
		}

		private IPdfObject ReadHexString()
		{
			this.Expect(this.currentToken, PdfTokenType.HexStringStart);
			this.NextToken();
			StringBuilder builder = new StringBuilder(100);
			bool isHex = true;
			// Concatenates token texts until HexStringEnd. Any irregular token clears isHex, and
			// for the escape variant its first character is dropped. PdfString receives !isHex as
			// its second argument.
			while (this.currentToken != PdfTokenType.HexStringEnd)
			{
				string part = this.lexer.ᜉ();
				if (this.currentToken == PdfTokenType.HexStringWeird)
				{
					isHex = false;
				}
				else if (this.currentToken == PdfTokenType.HexStringWeirdEscape)
				{
					isHex = false;
					part = part.Substring(1);
				}
				builder.Append(part);
				this.NextToken();
			}
			this.Expect(this.currentToken, PdfTokenType.HexStringEnd);
			this.NextToken();
			return new PdfString(builder.ToString(), !isHex);
		}

		private IPdfObject ReadNumberOrReference()
		{
			IntegerElement first;
			if (this.pendingNumbers.Count > 0)
			{
				first = this.pendingNumbers.Dequeue() as IntegerElement;
			}
			else
			{
				this.Expect(this.currentToken, PdfTokenType.Number);
				first = this.ReadInteger();
			}
			IPdfObject result = first;
			// Two integers in a row may start a reference. For example, in "[1 2 3 R]": 1 is
			// returned with 2 queued, then the next call dequeues 2, reads 3, sees R and builds
			// ScalarElement(2, 3).
			if (this.currentToken == PdfTokenType.Number)
			{
				IntegerElement second = this.ReadInteger();
				if (this.currentToken == PdfTokenType.Reference)
				{
					result = new ScalarElement(first.ᜄ(), (int)second.ᜄ());
					this.NextToken();
				}
				else
				{
					this.pendingNumbers.Enqueue(second);
				}
			}
			return result;
		}

		private IntegerElement ReadInteger()
		{
			double value;
			IntegerElement result = null;
			// Parsed as a double using the integer number style and the invariant culture, so no
			// decimal point is accepted. The result is then cast to long.
			if (double.TryParse(this.lexer.ᜉ(), NumberStyles.Integer, CultureInfo.InvariantCulture, out value))
			{
				result = new IntegerElement((long)value);
			}
			else
			{
				this.ThrowParseError(PdfObjectReader.PdfParseError.InvalidInteger, this.lexer.ᜉ());
			}
			this.NextToken();
			return result;
		}

		private IPdfObject ReadReal()
		{
			this.Expect(this.currentToken, PdfTokenType.Real);
			double value;
			PdfRealValue result = null;
			if (double.TryParse(this.lexer.ᜉ(), NumberStyles.Float, CultureInfo.InvariantCulture, out value))
			{
				result = new PdfRealValue(value);
			}
			else
			{
				this.ThrowParseError(PdfObjectReader.PdfParseError.InvalidReal, this.lexer.ᜉ());
			}
			this.NextToken();
			return result;
		}

		private IPdfObject ReadArray()
		{
			this.Expect(this.currentToken, PdfTokenType.ArrayStart);
			this.NextToken();
			ElementList list = new ElementList();
			IPdfObject item;
			// Elements are read until ReadNextObject returns null. The token that stopped the loop
			// must be ArrayEnd, otherwise Expect throws.
			while ((item = this.ReadNextObject()) != null)
			{
				list.Add(item);
			}
			this.Expect(this.currentToken, PdfTokenType.ArrayEnd);
			this.NextToken();
			return list;
		}

		private IPdfObject ReadDictionary()
		{
			this.Expect(this.currentToken, PdfTokenType.DictionaryStart);
			this.NextToken();
			PdfDictionary dictionary = new PdfDictionary();
			PdfObjectReader.DictionaryEntry2 entry;
			while (PdfObjectReader.DictionaryEntry2.IsNotEqual(entry = this.ReadDictionaryEntry(), PdfObjectReader.DictionaryEntry2.Empty))
			{
				dictionary.ᜮ(entry.Key, entry.Value);
			}
			this.Expect(this.currentToken, PdfTokenType.DictionaryEnd);
			this.NextToken();
			// A dictionary followed directly by the stream keyword becomes the header of a stream
			// object.
			if (this.currentToken != PdfTokenType.StreamStart)
			{
				return dictionary;
			}
			return this.ReadStream(dictionary);
		}

		private IPdfObject ReadStream(PdfDictionary dictionary)
		{
			this.Expect(this.currentToken, PdfTokenType.StreamStart);
			// These three lexer calls come before the /Length lookup, so the lexer is prepared for
			// raw data before any bytes are taken.
			this.lexer.ᜎ();
			this.lexer.ᜍ();
			this.lexer.ᜌ();
			IPdfObject lengthObject = dictionary.jr(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 10));
			IntegerElement length = lengthObject as IntegerElement;
			ScalarElement lengthReference = lengthObject as ScalarElement;
			if (length == null && lengthReference == null)
			{
				this.ThrowParseError(PdfObjectReader.PdfParseError.MissingValue, null);
			}
			if (lengthReference != null)
			{
				// While the reference is resolved, the reader position and this lexer are saved. A
				// fresh PdfLexer is installed, and both are restored afterwards, so the data is
				// then read from where the stream keyword left off.
				PdfLexer savedLexer = this.lexer;
				long savedPosition = this.reader.ᜁ();
				this.lexer = new PdfLexer(this.reader);
				length = this.resolver.ᜀ((IPdfObject)lengthReference) as IntegerElement;
				this.reader.ᜁ(savedPosition);
				this.lexer = savedLexer;
			}
			if (length == null)
			{
				this.ThrowParseError(PdfObjectReader.PdfParseError.MissingValue, null);
			}
			long lengthValue = length.ᜄ();
			// The range check must come before the cast to int: only 0 to int.MaxValue bytes can
			// be read.
			if (lengthValue < 0L || lengthValue > int.MaxValue)
			{
				this.ThrowParseError(PdfObjectReader.PdfParseError.InvalidInteger, lengthValue.ToString(CultureInfo.InvariantCulture));
			}
			int byteCount = (int)lengthValue;
			byte[] data = this.lexer.ᜀ(byteCount);
			ContentBase stream = new ContentBase(dictionary, data);
			stream.ᜠ = true;
			this.NextToken();
			this.Expect(this.currentToken, PdfTokenType.StreamEnd);
			this.NextToken();
			return stream;
		}

		private PdfObjectReader.DictionaryEntry2 ReadDictionaryEntry()
		{
			IPdfObject keyObject = this.ReadNextObject();
			if (keyObject == null)
			{
				return PdfObjectReader.DictionaryEntry2.Empty;
			}
			TextElement key = keyObject as TextElement;
			// The value passed is the key cast to TextElement, which is null when the key object
			// is of another type such as a number.
			if (TextElement.ValueEquals(keyObject as TextElement, null))
			{
				this.ThrowParseError(PdfObjectReader.PdfParseError.InvalidReference, DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 18));
			}
			IPdfObject value = this.ReadNextObject();
			return new PdfObjectReader.DictionaryEntry2(key, value);
		}
	}
}
