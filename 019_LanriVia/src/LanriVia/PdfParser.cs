using System;
using System.Collections;
using System.Globalization;
using System.IO;
using System.Text;
using DradaVexPdf;

namespace LanriVia
{
	internal class PdfParser
	{
		private PdfReader reader;

		private PdfStreamReader streamReader;

		private PdfLexer lexer;

		private PdfToken currentToken;

		private Queue pendingObjects = new Queue();

		public PdfParser(PdfReader reader, PdfStreamReader streamReader)
		{
			if (streamReader == null)
			{
				throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("", 3));
			}
			if (reader == null)
			{
				throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("", 3));
			}
			this.streamReader = streamReader;
			this.reader = reader;
			lexer = new PdfLexer((TextReader)streamReader);
		}

		public IPdfElement ReadObjectAt(long offset, long objectNumber, bool failOnMismatch, ref bool objectNumberMismatch, bool ignoreObjectNumber)
		{
			ResetToOffset(offset);
			AdvanceToken();
			return ReadObject(objectNumber, failOnMismatch, ref objectNumberMismatch, ignoreObjectNumber);
		}

		public IPdfElement ReadObject(long objectNumber, bool failOnMismatch, ref bool objectNumberMismatch, bool ignoreObjectNumber)
		{
			objectNumberMismatch = false;
			ExpectToken(currentToken, PdfToken.Number);
			LongItem number = ReadNextObject() as LongItem;
			ReadNextObject();
			ExpectToken(currentToken, PdfToken.ObjectStart);
			AdvanceToken();
			if (objectNumber >= 0 && number.GetValue() != objectNumber && !ignoreObjectNumber)
			{
				if (failOnMismatch)
				{
					objectNumberMismatch = true;
					return null;
				}
				if (objectNumber - number.GetValue() == 1)
				{
					objectNumberMismatch = true;
					return null;
				}
			}
			IPdfElement result = ReadNextObject();
			if (currentToken == PdfToken.ObjectEnd)
			{
				ExpectToken(currentToken, PdfToken.ObjectEnd);
				AdvanceToken();
			}
			return result;
		}

		public IPdfElement ReadTrailer()
		{
			ExpectToken(currentToken, PdfToken.Trailer);
			AdvanceToken();
			return ParseDictionary();
		}

		public long ReadStartXRef()
		{
			AdvanceToken();
			ExpectToken(currentToken, PdfToken.StartXRef);
			AdvanceToken();
			return (ParseNumberOrReference() as LongItem).GetValue();
		}

		public void ResetToOffset(long offset)
		{
			streamReader.StreamPosition = offset;
			lexer.ResetState();
		}

		public IPdfElement ReadObjectWithXRef(Hashtable table, PdfReader pdfReader)
		{
			IPdfElement result = null;
			AdvanceToken();
			if (currentToken == PdfToken.XRef)
			{
				ReadXrefSections(pdfReader, table);
				result = ReadTrailer();
			}
			else
			{
				bool objectNumberMismatch = false;
				result = ReadObject(-1L, false, ref objectNumberMismatch, false);
				pdfReader.IndexStreamObjects(result as ContentBuffer, table);
			}
			return result;
		}

		internal void ClearPendingObjects()
		{
			pendingObjects.Clear();
		}

		internal IPdfElement ReadNextObject()
		{
			if (pendingObjects.Count != 0)
			{
				return ParseNumberOrReference();
			}
			PdfToken token = currentToken;
			switch (token)
			{
			case PdfToken.DictionaryStart:
				return ParseDictionary();
			case PdfToken.DictionaryEnd:
			case PdfToken.StreamStart:
			case PdfToken.StreamEnd:
			case PdfToken.HexStringEnd:
			case PdfToken.ArrayEnd:
			case PdfToken.Reference:
			case PdfToken.ObjectStart:
			case PdfToken.ObjectEnd:
				return null;
			case PdfToken.HexStringStart:
				return ParseHexString();
			case PdfToken.String:
				return ParseLiteralString();
			case PdfToken.UnicodeString:
				return ParseUnicodeString();
			case PdfToken.Number:
				return ParseNumberOrReference();
			case PdfToken.Real:
				return ParseReal();
			case PdfToken.Name:
				return ParseName();
			case PdfToken.ArrayStart:
				return ParseArray();
			case PdfToken.Boolean:
				return ParseBoolean();
			}
			if (token == PdfToken.Null)
			{
				IPdfElement nullObject = new TextSink();
				AdvanceToken();
				return nullObject;
			}
			return null;
		}

		internal char ReadObjectType()
		{
			ExpectToken(currentToken, PdfToken.ObjectType);
			char objectType = lexer.GetTokenText()[0];
			AdvanceToken();
			return objectType;
		}

		internal void JumpToOffset(long offset)
		{
			ResetToOffset(offset);
			AdvanceToken();
		}

		private void ReadXrefSections(PdfReader pdfReader, Hashtable table)
		{
			AdvanceToken();
			while (HasXrefSection())
			{
				pdfReader.LoadXrefTable(this, table);
			}
		}

		private bool HasXrefSection()
		{
			if (currentToken == PdfToken.Trailer)
			{
				return false;
			}
			if (currentToken != PdfToken.Number)
			{
				throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("", 9));
			}
			return true;
		}

		private void ThrowParseError(ParseErrorKind kind, string detail)
		{
			string message;
			switch (kind)
			{
			case ParseErrorKind.UnexpectedStreamEnd:
				message = RepeatingCanvasInPdfPageEventParams.DecodeString("", 19);
				break;
			case ParseErrorKind.UnexpectedToken:
				message = RepeatingCanvasInPdfPageEventParams.DecodeString("", 19);
				break;
			case ParseErrorKind.DuplicateKey:
				message = RepeatingCanvasInPdfPageEventParams.DecodeString("", 19);
				break;
			case ParseErrorKind.InvalidNumber:
				message = RepeatingCanvasInPdfPageEventParams.DecodeString("", 19);
				break;
			case ParseErrorKind.InvalidValue:
				message = RepeatingCanvasInPdfPageEventParams.DecodeString("", 19);
				break;
			default:
				message = RepeatingCanvasInPdfPageEventParams.DecodeString("", 19);
				break;
			}
			if (detail != null)
			{
				message += detail;
			}
			throw new ApplicationException(message);
		}

		private void ExpectToken(PdfToken actual, PdfToken expected)
		{
			if (actual != expected)
			{
				ThrowParseError(ParseErrorKind.UnexpectedToken, actual.ToString());
			}
		}

		private void AdvanceToken()
		{
			currentToken = lexer.NextToken();
		}

		private IPdfElement ParseName()
		{
			ExpectToken(currentToken, PdfToken.Name);
			TextValue name = new TextValue(lexer.GetTokenText().Substring(1));
			AdvanceToken();
			return name;
		}

		private IPdfElement ParseBoolean()
		{
			ExpectToken(currentToken, PdfToken.Boolean);
			BooleanItem value = new BooleanItem(lexer.GetTokenText() == RepeatingCanvasInPdfPageEventParams.DecodeString("", 1));
			AdvanceToken();
			return value;
		}

		private IPdfElement ParseUnicodeString()
		{
			char[] chars = lexer.GetTokenText().ToCharArray();
			int position = lexer.Position;
			try
			{
				if (ExtendUnbalancedString(chars))
				{
					chars = lexer.GetTokenText().ToCharArray();
				}
			}
			catch
			{
				lexer.Position = position;
				lexer.Resync();
			}
			string text = new string(chars, 1, chars.Length - 2);
			text = UnescapeString(text);
			string source = text;
			text = DecodeUtf16(text);
			PdfString result = new PdfString(text);
			result.SetSource(source);
			AdvanceToken();
			return result;
		}

		private bool ExtendUnbalancedString(char[] chars)
		{
			if (chars == null)
			{
				return false;
			}
			if (chars.Length == 0)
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
							lexer.Position = lexer.TokenStart + i + 1;
							lexer.Resync();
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
			lexer.ContinueString(depth);
			return true;
		}

		private string DecodeUtf16(string text)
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
					current = (char)(current + c);
					builder.Append(current);
				}
				highByte = !highByte;
			}
			return builder.ToString();
		}

		private IPdfElement ParseLiteralString()
		{
			ExpectToken(currentToken, PdfToken.String);
			string raw = lexer.GetStringBuffer().ToString();
			raw = NormalizeLineBreaks(raw);
			string text = UnescapeString(raw);
			string source = text;
			if (text.Length > 2 && text[0] == '\u00FE' && text[1] == '\u00FF')
			{
				text = DecodeUtf16(text);
			}
			PdfString result = new PdfString(text);
			result.SetSource(source);
			AdvanceToken();
			return result;
		}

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
				if (c != '\r' && c != '\n')
				{
					builder.Append(c);
					escaped = false;
					continue;
				}
				bool pairedLineBreak = i < length - 1 && (text[i + 1] == '\r' || text[i + 1] == '\n') && c != text[i + 1];
				if (escaped)
				{
					builder.Append(c);
					if (pairedLineBreak)
					{
						builder.Append(text[i + 1]);
						i++;
					}
				}
				else
				{
					builder.Append('\n');
					if (pairedLineBreak)
					{
						i++;
					}
				}
				escaped = false;
			}
			return builder.ToString();
		}

		private string UnescapeString(string text)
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
					if (i < length - 1 && (text[i + 1] == '\r' || text[i + 1] == '\n') && c != text[i + 1])
					{
						i++;
					}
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
					builder.Append('\b');
					break;
				case 'f':
					builder.Append('\f');
					break;
				case '(':
				case ')':
				case '\\':
					builder.Append(c);
					break;
				default:
					if (c >= '0' && c <= '7')
					{
						c = ReadOctal(text, ref i);
					}
					builder.Append(c);
					break;
				}
				escaped = false;
			}
			return builder.ToString();
		}

		private char ReadOctal(string text, ref int index)
		{
			int length = text.Length;
			int count = 0;
			int value = 0;
			while (index < length && count < 3)
			{
				char c = text[index];
				if (c > '7' || c < '0')
				{
					break;
				}
				value <<= 3;
				value += c - '0';
				count++;
				index++;
			}
			if (index < length)
			{
				index--;
			}
			return (char)value;
		}

		private IPdfElement ParseHexString()
		{
			ExpectToken(currentToken, PdfToken.HexStringStart);
			AdvanceToken();
			StringBuilder builder = new StringBuilder(100);
			bool isHex = true;
			while (currentToken != PdfToken.HexStringEnd)
			{
				string text = lexer.GetTokenText();
				if (currentToken == PdfToken.HexStringWeird)
				{
					isHex = false;
				}
				else if (currentToken == PdfToken.HexStringWeirdEscape)
				{
					isHex = false;
					text = text.Substring(1);
				}
				builder.Append(text);
				AdvanceToken();
			}
			ExpectToken(currentToken, PdfToken.HexStringEnd);
			AdvanceToken();
			return new PdfString(builder.ToString(), !isHex);
		}

		private IPdfElement ParseNumberOrReference()
		{
			LongItem first;
			if (pendingObjects.Count > 0)
			{
				first = pendingObjects.Dequeue() as LongItem;
			}
			else
			{
				ExpectToken(currentToken, PdfToken.Number);
				first = ParseLong();
			}
			IPdfElement result = first;
			if (currentToken == PdfToken.Number)
			{
				LongItem second = ParseLong();
				if (currentToken == PdfToken.Reference)
				{
					result = new PdfReference(first.GetValue(), (int)second.GetValue());
					AdvanceToken();
				}
				else
				{
					pendingObjects.Enqueue(second);
				}
			}
			return result;
		}

		private LongItem ParseLong()
		{
			LongItem number = null;
			if (double.TryParse(lexer.GetTokenText(), NumberStyles.Integer, CultureInfo.InvariantCulture, out double value))
			{
				number = new LongItem((long)value);
			}
			else
			{
				ThrowParseError(ParseErrorKind.InvalidNumber, lexer.GetTokenText());
			}
			AdvanceToken();
			return number;
		}

		private IPdfElement ParseReal()
		{
			ExpectToken(currentToken, PdfToken.Real);
			PdfNumber number = null;
			if (double.TryParse(lexer.GetTokenText(), NumberStyles.Float, CultureInfo.InvariantCulture, out double value))
			{
				number = new PdfNumber(value);
			}
			else
			{
				ThrowParseError(ParseErrorKind.InvalidValue, lexer.GetTokenText());
			}
			AdvanceToken();
			return number;
		}

		private IPdfElement ParseArray()
		{
			ExpectToken(currentToken, PdfToken.ArrayStart);
			AdvanceToken();
			ElementList array = new ElementList();
			IPdfElement element;
			while ((element = ReadNextObject()) != null)
			{
				array.AddElement(element);
			}
			ExpectToken(currentToken, PdfToken.ArrayEnd);
			AdvanceToken();
			return array;
		}

		private IPdfElement ParseDictionary()
		{
			ExpectToken(currentToken, PdfToken.DictionaryStart);
			AdvanceToken();
			PdfDictionary dictionary = new PdfDictionary();
			NameValuePair entry;
			while (NameValuePair.IsNotEqualTo(entry = ReadEntry(), NameValuePair.Empty))
			{
				dictionary.SetElement(entry.Key, entry.Value);
			}
			ExpectToken(currentToken, PdfToken.DictionaryEnd);
			AdvanceToken();
			if (currentToken == PdfToken.StreamStart)
			{
				return ParseStream(dictionary);
			}
			return dictionary;
		}

		private IPdfElement ParseStream(PdfDictionary dictionary)
		{
			ExpectToken(currentToken, PdfToken.StreamStart);
			lexer.SkipStreamKeyword();
			lexer.SkipLineBreak();
			lexer.BeginStreamData();
			IPdfElement lengthValue = dictionary[RepeatingCanvasInPdfPageEventParams.DecodeString("", 1)];
			LongItem length = lengthValue as LongItem;
			PdfReference lengthReference = lengthValue as PdfReference;
			if (length == null && lengthReference == null)
			{
				ThrowParseError(ParseErrorKind.UnexpectedStreamEnd, null);
			}
			if (lengthReference != null)
			{
				PdfLexer savedLexer = lexer;
				long position = streamReader.StreamPosition;
				lexer = new PdfLexer((TextReader)streamReader);
				length = reader.ResolveObject(lengthReference) as LongItem;
				streamReader.StreamPosition = position;
				lexer = savedLexer;
			}
			if (length == null || length.GetValue() < 0 || length.GetValue() > int.MaxValue)
			{
				ThrowParseError(ParseErrorKind.InvalidValue, null);
			}
			int dataLength = (int)length.GetValue();
			byte[] data = lexer.ReadStreamData(dataLength);
			ContentBuffer stream = new ContentBuffer(dictionary, data);
			stream.isSerialized = true;
			AdvanceToken();
			ExpectToken(currentToken, PdfToken.StreamEnd);
			AdvanceToken();
			return stream;
		}

		private NameValuePair ReadEntry()
		{
			IPdfElement element = ReadNextObject();
			if (element == null)
			{
				return NameValuePair.Empty;
			}
			TextValue key = element as TextValue;
			if (TextValue.SameValue(element as TextValue, null))
			{
				ThrowParseError(ParseErrorKind.DuplicateKey, RepeatingCanvasInPdfPageEventParams.DecodeString("", 15));
			}
			element = ReadNextObject();
			return new NameValuePair(key, element);
		}

		private struct NameValuePair
		{
			public static readonly NameValuePair Empty;

			public TextValue Key;

			public IPdfElement Value;

			public static bool IsEqualTo(NameValuePair pair, object other)
			{
				if (other == null)
				{
					return false;
				}
				if (!(other is NameValuePair))
				{
					return false;
				}
				NameValuePair otherPair = (NameValuePair)other;
				if (!TextValue.SameValue(otherPair.Key, pair.Key))
				{
					return false;
				}
				return (object)pair.Value == (object)otherPair.Value;
			}

			public static bool IsNotEqualTo(NameValuePair pair, object other)
			{
				return !IsEqualTo(pair, other);
			}

			public NameValuePair(TextValue key, IPdfElement value)
			{
				Key = key;
				Value = value;
			}

			public override bool Equals(object obj)
			{
				return IsEqualTo(this, obj);
			}

			public override int GetHashCode()
			{
				return base.GetHashCode();
			}

			static NameValuePair()
			{
				Empty = new NameValuePair(null, null);
			}
		}

		private enum ParseErrorKind
		{
			None = 0,
			UnexpectedToken = 1,
			InvalidValue = 2,
			InvalidNumber = 3,
			Valid = 4,
			DuplicateKey = 5,
			UnexpectedStreamEnd = 6
		}
	}
}
