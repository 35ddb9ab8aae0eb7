/*
 * Holds a PDF string as text, optionally with bytes, and produces the bytes written to output. The
 * constructors fill the text from plain text, from hex text or from bytes. A leading U+FEFF
 * character is dropped, and a FE FF byte prefix is decoded as big-endian UTF-16. Bytes derives
 * bytes from the text on demand and caches them, and changing Text clears that cache. Write runs
 * the bytes once through an encryption handler, guarded by the ready flag that Flush also sets.
 * Serialize and Assign encrypt through the output context, then escape literal bytes or hex-encode
 * Unicode ones, and wrap the result in two delimiter characters.
 */
using System;
using System.Collections;
using System.Text;
using DradaVexPdf;

namespace LanriVia
{
    /// <summary>
    /// A PDF string object kept as text or as bytes and written in literal or hexadecimal form
    /// </summary>
    [Serializable]
    internal class PdfString : IByteSink, IPdfObject
    {
        /// <summary>
        /// Set to true by the text/flag and byte-array constructors and by Decode. While it is
        /// true, the IsLiteral setter is ignored and Serialize hex-encodes the bytes.
        /// </summary>
        private bool isUnicode;
        private string content;
        /// <summary>
        /// Set only through Raw; Write falls back to it when no cached bytes exist.
        /// </summary>
        private string rawContent;
        /// <summary>
        /// Cached bytes; the Text setter clears this cache, and Bytes or Write fill it again.
        /// </summary>
        private byte[] contentBytes;
        private bool isParsed;
        private bool isLiteral;
        private StringMode mode;
        /// <summary>
        /// Makes Write a one-time operation; Flush sets it without doing any work.
        /// </summary>
        private bool ready;
        private BoxMode boxMode;
        private CanvasOptions cipher;

        #region unpublic methods and properties
        public BoxMode Value
        {
            get { return boxMode; }
            set { boxMode = value; }
        }

        public CanvasOptions Cipher
        {
            get { return this.cipher; }
            set { this.cipher = value; }
        }

        public bool IsLoaded
        {
            get { return isLoaded; }
            set { isLoaded = value; }
        }

        public string Text
        {
            get { return this.content; }
            set
            {
                // Only a different value resets the byte cache, so assigning the same string keeps
                // bytes that came from a constructor or from Write.
                if (value != this.content)
                {
                    this.content = value;
                    this.contentBytes = null;
                }
            }
        }

        public string Raw
        {
            set { this.rawContent = value; }
        }

        internal bool IsUnicode
        {
            get { return this.isUnicode; }
        }

        internal bool IsParsed
        {
            get { return this.isParsed; }
            set { this.isParsed = value; }
        }

        internal bool IsLiteral
        {
            get { return this.isLiteral; }
            set
            {
                // Once the string is Unicode, the literal flag is frozen.
                if (!this.isUnicode)
                    this.isLiteral = value;
            }
        }

        internal StringMode Mode
        {
            get { return this.mode; }
            set { this.mode = value; }
        }

        public bool IsReady()
        {
            return this.ready;
        }

        internal byte[] Bytes
        {
            get
            {
                // Built lazily from the current text and mode; Compare reads it, so comparing can
                // fill the cache.
                if (this.contentBytes == null)
                    this.contentBytes = this.GetTextBytes();
                return this.contentBytes;
            }
        }

        /// <summary>
        /// Defaults to true and backs IsLoaded.
        /// </summary>
        bool isLoaded = true;
        #endregion

        #region constructors
        public PdfString() { this.Initialize(); }

        public PdfString(string text)
        {
            // A null argument throws; the string is left non-Unicode.
            if (text == null)
                throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("áú˜", 13));
            else
            {
                if (text.Length > 0 && text[0] == '\xFEFF')
                    this.content = text.Substring(1);
                else
                    this.content = text;
            }

            this.Initialize();
        }

        public PdfString(string text, bool is_text_unicode)
        {
            if (text == null)
                throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("áú˜", 1));
            
            // When the flag is true, the text is stored as is. When it is false, non-empty text is
            // read as hex. For example, "FE FF 00 41" parses to bytes FE FF 00 41, which decode to
            // "A". In every case the string ends up Unicode.
            if (is_text_unicode)
                this.content = text;
            else if (text == String.Empty)
                this.content = text;
            else
            {
                this.contentBytes = this.ParseHex(text);

                // The length must be over 2, so a lone FE FF pair goes through BytesToString
                // rather than being read as an empty UTF-16 string.
                if (this.contentBytes.Length > 2 && this.contentBytes[0] == 0xFE && this.contentBytes[1] == 0xFF)
                    this.content = System.Text.Encoding.BigEndianUnicode.GetString(this.contentBytes, 2, this.contentBytes.Length - 2);
                else
                    this.content = PdfUtilities.BytesToString(this.contentBytes);
            }

            this.isUnicode = true;

            this.Initialize();
        }

        public PdfString(byte[] text)
        {
            if (text == null)
                throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("áú‰", 0));
            else
            {
                // The caller's array is stored by reference, so later changes to it show up in
                // this string.
                this.contentBytes = text;
                if (this.contentBytes.Length > 2 && this.contentBytes[0] == 0xFE && this.contentBytes[1] == 0xFF)
                    this.content = System.Text.Encoding.BigEndianUnicode.GetString(this.contentBytes, 2, this.contentBytes.Length - 2);
                else
                    this.content = PdfUtilities.BytesToString(this.contentBytes);
            }

            this.isUnicode = true;

            this.Initialize();
        }

        #endregion

        #region decoding
        /// <summary>
        /// Replaces the text with its hexadecimal form.
        /// </summary>        
        public void Decode()
        {
            // Only non-Unicode strings are converted. Afterwards isUnicode is true, so calling it
            // a second time does nothing. Going through Text also clears the byte cache.
            if (!this.IsUnicode)
            {
                byte[] bytes = this.GetTextBytes();
                this.Text = ToHexString(bytes);
                this.isUnicode = true;
            }
        }

        #endregion

        #region IByteSink Interface Methods
        /// <summary>
        /// Runs the string bytes once through the encryption handler.
        /// </summary>
        /// <param name="handler">The encryption handler.</param>
        /// <param name="objectNumber">The number of the object holding the string.</param>
        public void Write(EncryptionHandler handler, long objectNumber)
        {
            if (this.ready)
                return;

            // Set before encryption, so even a failing handler call does not allow a second pass.
            this.ready = true;

            byte[] bytes;
            // Source priority is cached bytes first, then raw content, then bytes derived from the
            // text.
            if (this.contentBytes != null)
                bytes = this.contentBytes;
            else if (this.rawContent != null)
                bytes = PdfUtilities.ToRawBytes(this.rawContent);
            else
                bytes = this.GetTextBytes();

            try
            {
                // If the handler throws, the exception is discarded and the bytes keep their
                // pre-call value.
                bytes = handler.DeriveObjectKey(objectNumber, bytes, false);
            }
            catch { }

            // Unicode strings update the cache only if it already existed. They write content
            // directly, bypassing the Text setter so the cache is kept.
            if (this.IsUnicode)
            {
                if (this.contentBytes != null)
                    this.contentBytes = bytes;

                if (bytes.Length > 2 && bytes[0] == 0xFE && bytes[1] == 0xFF)
                    this.content = System.Text.Encoding.BigEndianUnicode.GetString(bytes, 2, bytes.Length - 2);
                else
                    this.content = PdfUtilities.BytesToString(bytes);
            }
            else
            {
                // Non-Unicode strings go through Text, which drops the cache when the text
                // changes, so Bytes re-derives it later.
                if (bytes.Length > 2 && bytes[0] == 0xFE && bytes[1] == 0xFF)
                    this.Text = System.Text.Encoding.BigEndianUnicode.GetString(bytes, 2, bytes.Length - 2);
                else
                    this.Text = PdfUtilities.BytesToString(bytes);
            }
        }

        /// <summary>
        /// Marks the string as already processed
        /// </summary>
        public void Flush() { this.ready = true; }

        #endregion

        #region internal methods
        internal byte[] Serialize(PdfContext output)
        {
            if (output == null)
                throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("áú‰", 0));

            byte[] bytes;

            // Cached bytes are reused only for Unicode strings; literal strings are always rebuilt
            // from the text.
            if (this.IsUnicode && this.contentBytes != null)
                bytes = this.contentBytes;
            else
                bytes = this.GetTextBytes();

            // The capacity covers the bytes plus the two delimiters; hex output is larger, and the
            // stream grows to fit.
            System.IO.MemoryStream ms = new System.IO.MemoryStream(bytes.Length + 2);
            char[] sarr;
            if (this.IsUnicode)
                sarr = RepeatingCanvasInPdfPageEventParams.DecodeString("áú‰", 0).ToCharArray();
            else
                sarr = RepeatingCanvasInPdfPageEventParams.DecodeString("áú‰", 0).ToCharArray();

            // Encryption happens before escaping or hex conversion, so the escaped or hex form
            // describes the encrypted bytes.
            bytes = this.Encode(bytes, output, this.IsUnicode);

            ms.WriteByte((byte)sarr[0]);
            // Each encrypted byte is turned into ToHexString's text form, then narrowed back to
            // bytes.
            if (this.IsUnicode)
                bytes = this.ToByteArray(ToHexString(bytes));
            ms.Write(bytes, 0, bytes.Length);
            ms.WriteByte((byte)sarr[1]);

            return ms.ToArray();
        }
        #endregion

        #region private methods   
        private byte[] ToByteArray(string text)
        {
            byte[] bytes = null;

            if (text != null)
            {
                bytes = new byte[text.Length];
                for (int i = 0; i < text.Length; i++)
                {
                    bytes[i] = (byte)text[i];
                }
            }
            else
                throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("áú˘", 15));

            return bytes;
        }

        private void Initialize()
        {
            // Every constructor sets this, so Encode encrypts unless IsParsed is later set to
            // false.
            this.isParsed = true;
        }

        private byte[] Encode(byte[] bytes, PdfContext output, bool is_text_unicode)
        {
            if (bytes == null)
                throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("áú‚", 7));

            if (output == null)
                throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("áú‚", 7));

            ElementStyle2 crypto = output.GetEncryption();

            // Encryption needs all three: an encryption object on the context, IsParsed, and an
            // attached state. The key input is the number of the object being written.
            if (crypto != null && this.IsParsed && crypto.IsAttached())
            {
                long object_number = output.GetCurrentObject().GetObjectNumber();
                bytes = crypto.Children().DeriveObjectKey(object_number, bytes, true);
            }

            // Only non-Unicode output is escaped; hex output needs no escaping.
            if (!is_text_unicode)
                bytes = this.Escape(bytes);

            return bytes;
        }

        /// <summary>
        /// Parentheses and backslash get a backslash in front. Form feed, backspace, newline,
        /// carriage return and tab become \f, \b, \n, \r and \t. For example, the bytes a ( b LF
        /// become a \( b \n. All other bytes pass through unchanged.
        /// </summary>
        private byte[] Escape(byte[] bytes)
        {
            if (bytes == null)
                throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("áú˛", 17));

            System.IO.MemoryStream ms = new System.IO.MemoryStream();
            for (int i = 0; i < bytes.Length; i++)
            {
                byte val = bytes[i];
                switch (val)
                {
                    case (byte)'(':
                    case (byte)')':
                    case (byte)'\\':
                        ms.WriteByte((byte)'\\');
                        ms.WriteByte(val);
                        break;
                    case (byte)'\f':
                        ms.WriteByte((byte)'\\');
                        ms.WriteByte((byte)'f');
                        break;
                    case (byte)'\b':
                        ms.WriteByte((byte)'\\');
                        ms.WriteByte((byte)'b');
                        break;
                    case (byte)'\n':
                        ms.WriteByte((byte)'\\');
                        ms.WriteByte((byte)'n');
                        break;
                    case (byte)'\r':
                        ms.WriteByte((byte)'\\');
                        ms.WriteByte((byte)'r');
                        break;
                    case (byte)'\t':
                        ms.WriteByte((byte)'\\');
                        ms.WriteByte((byte)'t');
                        break;
                    default:
                        ms.WriteByte(val);
                        break;
                }
            }

            byte[] bytes_result = PdfUtilities.ReadStreamBytes(ms);
            ms.Close();
            return bytes_result;
        }

        //checks if every character of the text fits in a single byte
        private bool IsSingleByte(string text)
        {
            if (text == null)
                throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("áú˘", 15));

            // Empty text counts as single-byte.
            for (int i = 0; i < text.Length; i++)
            {
                if (text[i] > 255)
                    return false;
            }

            return true;
        }

        private byte[] GetTextBytes()
        {
            bool as_unicode;

            // Literal strings stay single-byte. Otherwise Unicode bytes are used only if some char
            // is above 255.
            if (this.IsLiteral)
                as_unicode = false;
            else
                as_unicode = !this.IsSingleByte(this.content);

            // An explicit Mode overrides the choice above. For example, "Ł" with Mode Literal is
            // truncated to one byte, while "A" with Mode Hex gets Unicode bytes.
            if (this.Mode == StringMode.Literal)
                as_unicode = false;
            else if (this.Mode == StringMode.Hex)
                as_unicode = true;

            return this.GetTextBytes(as_unicode);
        }

        private byte[] GetTextBytes(bool as_unicode)
        {
            if (!as_unicode)
                return this.ToByteArray(this.content);

            return PdfUtilities.ToUnicodeBytes(this.content, !this.IsLiteral);
        }

        internal static string ToHexString(byte[] bytes)
        {
            // Null yields an empty string; otherwise each byte is appended through the same format
            // string.
            if (bytes == null)
                return string.Empty;

            System.Text.StringBuilder sb = new System.Text.StringBuilder();
            for (int i = 0; i < bytes.Length; i++)
            {
                sb.AppendFormat(RepeatingCanvasInPdfPageEventParams.DecodeString("áú˙", 11), bytes[i]);
            }

            return sb.ToString();
        }

        private byte[] ParseHex(string text)
        {
            char ch;
            ArrayList result = new ArrayList(text.Length);

            for (int i = 0; i < text.Length; i++)
            {
                ch = text[i];
                // Every letter or digit is kept and everything else is skipped. HexValue maps
                // letters outside A–F to 0.
                if (Char.IsLetterOrDigit(ch))
                    result.Add(HexValue(ch));
            }

            return this.CombineNibbles(result);
        }

        private byte HexValue(char ch)
        {
            byte val = 0;
            if (ch >= '0' && ch <= '9')
                val = (byte)(ch - '0');
            else if (ch >= 'A' && ch <= 'F')
                val = (byte)(ch - 'A' + 10);
            else if (ch >= 'a' && ch <= 'f')
                val = (byte)(ch - 'a' + 10);

            return val;
        }

        private byte[] CombineNibbles(System.Collections.ArrayList a)
        {
            // Values are paired as high then low nibble, e.g. [4,1,7,0] gives 0x41 0x70. An odd
            // trailing nibble becomes a high nibble with a zero low nibble, so [4,1,7] also ends
            // with 0x70.
            System.Collections.ArrayList res = new System.Collections.ArrayList(a.Count / 2 + 1);
            byte c = 0;
            bool high_first = true;
            foreach (byte b in a)
            {
                if (high_first == true)
                {
                    c = (byte)(b << 4);
                    high_first = false;
                }
                else
                {
                    c = unchecked((byte)(c + b));
                    res.Add(c);
                    high_first = true;
                }
            }

            if (!high_first)
                res.Add(c);

            return (byte[])res.ToArray(typeof(byte));
        }

        #endregion

        #region GetHashCode, Equals, CompateTo
        /// <summary>
        /// Compares bytes in order and returns the first difference. If one array is a prefix of
        /// the other, the length difference decides, e.g. bytes "ab" vs "abc" gives -1.
        /// </summary>
        internal static int Compare(PdfString obj1, PdfString obj2)
        {
            int result;
            byte[] bytes1 = obj1.Bytes;
            byte[] bytes2 = obj2.Bytes;
            int l = Math.Min(bytes1.Length, bytes2.Length);
            result = 0;
            for (int i = 0; i < l; i++)
            {
                byte b1 = bytes1[i];
                byte b2 = bytes2[i];
                result = b1 - b2;
                if (result != 0)
                    break;
            }

            if (result == 0)
                result = bytes1.Length - bytes2.Length;

            return result;
        }

        #endregion

        #region text encoding
        /// <summary>
        /// Writes the serialized string to the given writer
        /// </summary>
        public void Assign(FilteredStreamWriter value)
        {
            // A null writer throws; otherwise the string is serialized with the writer's own
            // context.
            if (value == null)
                throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("áú‚", 7));

            value.WriteBytes(this.Serialize(value.GetContext()));
        }

        internal static string BytesToString(byte[] bytes, int chars_count)
        {
            char[] result;

            // Each of the first chars_count bytes becomes one char. A null array, or a count
            // larger than the array, throws.
            if (bytes != null)
            {
                if (chars_count > bytes.Length)
                    throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("áú½", 16));

                result = new char[chars_count];
                for (int i = 0; i < chars_count; i++)
                {
                    result[i] = (char)bytes[i];
                }
            }
            else
                throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("áú½", 16));

            return new string(result);
        }
        #endregion

        /// <summary>
        /// Default2 leaves the byte form to IsLiteral and the character range; Literal forces
        /// single-byte output and Hex forces Unicode bytes.
        /// </summary>
        internal enum StringMode
        {
            Default2 = 0,
            Literal = 1,
            Hex = 2
        }
    }
}
