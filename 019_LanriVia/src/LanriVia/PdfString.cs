/*
 * Represents a PDF string value that can hold text, raw bytes or unparsed source, and turns it
 * into the bytes written into a PDF. Text becomes Latin-1 bytes or big-endian UTF-16, chosen from
 * its characters unless an encoding is forced, and bytes that start with FE FF are decoded as
 * UTF-16. ReadFrom passes incoming bytes once through a security handler. ToBytes passes outgoing
 * bytes through the walker's font scope when the value is dirty and the scope is ready, then
 * writes them between a delimiter pair, as hex when IsUnicode is set and as escaped literal bytes
 * otherwise. Encoded bytes are cached until the text changes.
 */
namespace LanriVia
{
    using System;
    using System.Collections;
    using System.Drawing;
    using System.IO;
    using System.Runtime.CompilerServices;
    using System.Text;

    [Serializable]
    internal class PdfString : IPdfElement, PdfArray
    {
        private string text;
        private string source;
        /// <summary>
        /// Cache of the encoded text, or the raw bytes given to a constructor; GetBytes fills it
        /// lazily and SetText clears it.
        /// </summary>
        private byte[] bytes;
        /// <summary>
        /// When set, output is written as hex and SetHexEncoded is ignored; the hex and byte
        /// constructors set it.
        /// </summary>
        private bool isUnicode;
        /// <summary>
        /// Set by every constructor; EncryptBytes only calls ComputeObjectKey while this is true.
        /// </summary>
        private bool dirty;
        private bool enabled = true;
        private bool hexEncoded;
        private PdfString.TextEncoding encoding;
        /// <summary>
        /// Once set, ReadFrom does nothing, and Close sets it without converting.
        /// </summary>
        private bool closed;
        private ColorMode filter;
        private ColorSpaceKind owner;

        public ColorMode GetFilter()
        {
            return this.filter;
        }

        public void SetFilter(ColorMode value)
        {
            this.filter = value;
        }

        public ColorSpaceKind GetOwner()
        {
            return this.owner;
        }

        public void SetOwner(ColorSpaceKind value)
        {
            this.owner = value;
        }

        public bool GetEnabled()
        {
            return this.enabled;
        }

        public void SetEnabled(bool value)
        {
            this.enabled = value;
        }

        public string GetText()
        {
            return this.text;
        }

        /// <summary>
        /// Only a real change drops the cached bytes, so setting equal text keeps them.
        /// </summary>
        public void SetText(string value)
        {
            if (value != this.text)
            {
                this.text = value;
                this.bytes = null;
            }
        }

        public void SetSource(string value)
        {
            this.source = value;
        }

        internal bool IsUnicode()
        {
            return this.isUnicode;
        }

        internal bool IsDirty()
        {
            return this.dirty;
        }

        internal void SetDirty(bool value)
        {
            if (this.dirty != value)
            {
                this.dirty = value;
            }
        }

        internal bool IsHexEncoded()
        {
            return this.hexEncoded;
        }

        /// <summary>
        /// Ignored once IsUnicode is set.
        /// </summary>
        internal void SetHexEncoded(bool value)
        {
            if (!this.isUnicode)
            {
                this.hexEncoded = value;
            }
        }

        internal PdfString.TextEncoding GetEncoding()
        {
            return this.encoding;
        }

        internal void SetEncoding(PdfString.TextEncoding value)
        {
            this.encoding = value;
        }

        public bool IsClosed()
        {
            return this.closed;
        }

        /// <summary>
        /// Caches the output of EncodeText; after the byte[] constructor this returns the raw bytes
        /// unchanged.
        /// </summary>
        internal byte[] GetBytes()
        {
            if (this.bytes == null)
            {
                this.bytes = this.EncodeText();
            }
            return this.bytes;
        }

        public PdfString()
        {
            this.MarkDirty();
        }

        public PdfString(string value)
        {
            if (value == null)
            {
                throw new System.Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("偻傜偻↼", 11));
            }
            // A leading U+FEFF byte-order mark is dropped, so the mark followed by AB stores just
            // AB.
            if (value.Length > 0 && value[0] == '\uFEFF')
            {
                this.text = value.Substring(1);
            }
            else
            {
                this.text = value;
            }
            this.MarkDirty();
        }

        public PdfString(string value, bool literal)
        {
            if (value == null)
            {
                throw new System.Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("偻傜偻↼", 12));
            }
            // With literal false the value is read as hex digits; the empty string is stored as it
            // is in both cases.
            if (literal || value == string.Empty)
            {
                this.text = value;
            }
            else
            {
                this.bytes = this.FromHexString(value);
                // More than two bytes starting FE FF are decoded as UTF-16 big-endian after the
                // mark; exactly FE FF alone falls through to PdfHelper.BytesToString.
                if (this.bytes.Length > 2 && (this.bytes[0] == 254 && this.bytes[1] == 255))
                {
                    this.text = System.Text.Encoding.BigEndianUnicode.GetString(this.bytes, 2, this.bytes.Length - 2);
                }
                else
                {
                    this.text = PdfHelper.BytesToString(this.bytes);
                }
            }
            // Both the literal and the hex form mark the value for hex output.
            this.isUnicode = true;
            this.MarkDirty();
        }

        public PdfString(byte[] value)
        {
            if (value == null)
            {
                throw new System.Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("偻傜偻↼", 9));
            }
            this.bytes = value;
            if (this.bytes.Length > 2 && (this.bytes[0] == 254 && this.bytes[1] == 255))
            {
                this.text = System.Text.Encoding.BigEndianUnicode.GetString(this.bytes, 2, this.bytes.Length - 2);
            }
            else
            {
                this.text = PdfHelper.BytesToString(this.bytes);
            }
            this.isUnicode = true;
            this.MarkDirty();
        }

        /// <summary>
        /// Switches a value that is not IsUnicode to hex form: its text becomes the hex string of
        /// its current encoding, and SetText drops the cached bytes. A second call does nothing.
        /// </summary>
        public void DecodeText()
        {
            if (!this.IsUnicode())
            {
                byte[] array = this.EncodeText();
                this.SetText(PdfString.ToHexString(array));
                this.isUnicode = true;
            }
        }

        public void ReadFrom(PdfSecurityHandler securityHandler, long objectNumber)
        {
            // Runs at most once per value.
            if (this.closed)
            {
                return;
            }
            this.closed = true;
            byte[] array;
            // Input priority: raw bytes first, then source text converted by
            // PdfHelper.ToByteArray, then freshly encoded text.
            if (this.bytes != null)
            {
                array = this.bytes;
            }
            else if (this.source != null)
            {
                array = PdfHelper.ToByteArray(this.source);
            }
            else
            {
                array = this.EncodeText();
            }
            // If ComputeObjectKey throws, the unconverted bytes are kept and decoding goes on with
            // them.
            try
            {
                array = securityHandler.ComputeObjectKey(objectNumber, array, false);
            }
            catch
            {
            }
            // For IsUnicode values the text is replaced directly. The byte cache is replaced only
            // when it already held bytes, which keeps it in step with the new text.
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
                    this.text = PdfHelper.BytesToString(array);
                }
                return;
            }
            // Otherwise SetText is used, which drops the cached bytes if the text changed.
            if (array.Length > 2 && array[0] == 254 && array[1] == 255)
            {
                this.SetText(System.Text.Encoding.BigEndianUnicode.GetString(array, 2, array.Length - 2));
            }
            else
            {
                this.SetText(PdfHelper.BytesToString(array));
            }
        }

        public void Close()
        {
            this.closed = true;
        }

        bool PdfArray.IsFinalized()
        {
            return this.IsClosed();
        }

        /// <summary>
        /// Builds the written form: choose the bytes, pass them through EncryptBytes, turn them
        /// into hex for IsUnicode, then frame them with the first and second characters of the
        /// delimiter pair.
        /// </summary>
        internal byte[] ToBytes(ElementWalker walker)
        {
            if (walker == null)
            {
                throw new System.Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 2));
            }
            byte[] array;
            // Values that are not IsUnicode are always encoded from the current text, never from
            // the cache.
            if (!this.IsUnicode())
            {
                array = this.EncodeText();
            }
            else if (this.bytes != null)
            {
                array = this.bytes;
            }
            else
            {
                array = this.EncodeText();
            }
            // Capacity covers the payload plus the two delimiters; the stream grows if the hex
            // form makes the payload larger.
            MemoryStream memoryStream = new MemoryStream(array.Length + 2);
            string delimiters;
            if (this.IsUnicode())
            {
                delimiters = DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("䍔䍰", 2);
            }
            else
            {
                delimiters = DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("䍔䍰", 2);
            }
            array = this.EncryptBytes(array, walker, this.IsUnicode());
            if (this.IsUnicode())
            {
                // The hex text is turned back into bytes, one byte per character.
                array = this.ToLatin1Bytes(PdfString.ToHexString(array));
            }
            memoryStream.WriteByte((byte)delimiters[0]);
            memoryStream.Write(array, 0, array.Length);
            memoryStream.WriteByte((byte)delimiters[1]);
            return memoryStream.ToArray();
        }

        /// <summary>
        /// Keeps only the low 8 bits of each character: U+00E9 gives 0xE9, and U+0141 gives 0x41.
        /// </summary>
        private byte[] ToLatin1Bytes(string value)
        {
            if (value == null)
            {
                throw new System.Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("䎊䏬", 17));
            }
            byte[] array = new byte[value.Length];
            int i = 0;
            int length = value.Length;
            while (i < length)
            {
                array[i] = (byte)value[i];
                i++;
            }
            return array;
        }

        private void MarkDirty()
        {
            this.dirty = true;
        }

        private byte[] EncryptBytes(byte[] data, ElementWalker walker, bool hex)
        {
            if (data == null)
            {
                throw new System.Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("⢮⢰⦯⡩⢳ⴻⴭ♸┮╰┲♸㼨㾚㾜㾲㾫㿺㾱㿳㿬㾢㾫㾽㾢㼠㿾㿡㾪㾢㾬日旬日汬早∫旫", 0));
            }
            if (walker == null)
            {
                throw new System.Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("≮≰⥉⢹", 0));
            }
            // The key step needs a font scope that is present and ready and a value that is dirty;
            // without all three the bytes go on unchanged.
            FontScope scope = walker.Outlines;
            if (scope != null && this.IsDirty() && scope.IsReady())
            {
                // The object number comes from the walker's template reference, not from this
                // string.
                long objectNumber = walker.Template().ObjectId;
                data = scope.Font().ComputeObjectKey(objectNumber, data, true);
            }
            // Hex output needs no escaping, so only literal output is escaped.
            if (!hex)
            {
                data = this.EscapeBytes(data);
            }
            return data;
        }

        /// <summary>
        /// Backspace, tab, line feed, form feed and carriage return become a backslash plus b, t,
        /// n, f or r. Parentheses and backslash get a leading backslash, and all other bytes,
        /// vertical tab (11) included, are copied. Example: the bytes of a(b become 61 5C 28 62.
        /// </summary>
        private byte[] EscapeBytes(byte[] data)
        {
            if (data == null)
            {
                throw new System.Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("偍偏健↹↯≱≡", 15));
            }
            MemoryStream memoryStream = new MemoryStream();
            int i = 0;
            int length = data.Length;
            while (i < length)
            {
                byte b = data[i];
                switch (b)
                {
                case 8:
                    memoryStream.WriteByte((byte)92);
                    memoryStream.WriteByte((byte)98);
                    break;
                case 9:
                    memoryStream.WriteByte((byte)92);
                    memoryStream.WriteByte((byte)116);
                    break;
                case 10:
                    memoryStream.WriteByte((byte)92);
                    memoryStream.WriteByte((byte)110);
                    break;
                case 11:
                    memoryStream.WriteByte(b);
                    break;
                case 12:
                    memoryStream.WriteByte((byte)92);
                    memoryStream.WriteByte((byte)102);
                    break;
                case 13:
                    memoryStream.WriteByte((byte)92);
                    memoryStream.WriteByte((byte)114);
                    break;
                default:
                    if (b == 40 || b == 41 || b == 92)
                    {
                        memoryStream.WriteByte((byte)92);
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
            byte[] result = PdfHelper.ReadStreamBytes(memoryStream);
            memoryStream.Close();
            return result;
        }

        /// <summary>
        /// True when every character is at most U+00FF; the empty string counts as Latin-1.
        /// </summary>
        private bool IsLatin1(string value)
        {
            if (value == null)
            {
                throw new System.Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("倊倆健⡸ⲺⲬ⤮ⴰⴲ⤮戰携戲戰↺⬜↡↡∔⌟∅⌒⌜⌣∈", 8));
            }
            int num = 0;
            while (num < value.Length)
            {
                if (value[num] > 'ÿ')
                {
                    return false;
                }
                num++;
            }
            return true;
        }

        /// <summary>
        /// Picks the byte form: UTF-16 only when the value is not hex-encoded and some character is
        /// above U+00FF, and a forced Ansi or Unicode encoding overrides that choice. Example: text
        /// containing U+0141 under the Default encoding is encoded as UTF-16.
        /// </summary>
        private byte[] EncodeText()
        {
            bool unicode;
            if (!this.IsHexEncoded())
            {
                unicode = !this.IsLatin1(this.text);
            }
            else
            {
                unicode = false;
            }
            if (this.GetEncoding() == PdfString.TextEncoding.Ansi)
            {
                unicode = false;
            }
            else if (this.GetEncoding() == PdfString.TextEncoding.Unicode)
            {
                unicode = true;
            }
            return this.EncodeText(unicode);
        }

        private byte[] EncodeText(bool unicode)
        {
            if (unicode)
            {
                return PdfHelper.EncodeUnicodeBigEndian(this.text, !this.IsHexEncoded());
            }
            return this.ToLatin1Bytes(this.text);
        }

        /// <summary>
        /// Appends each byte using one shared format string; null gives the empty string.
        /// </summary>
        internal static string ToHexString(byte[] data)
        {
            if (data == null)
            {
                return string.Empty;
            }
            StringBuilder stringBuilder = new StringBuilder();
            int i = 0;
            int num = data.Length;
            while (i < num)
            {
                stringBuilder.AppendFormat(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("䏎", 4), data[i]);
                i++;
            }
            return stringBuilder.ToString();
        }

        /// <summary>
        /// Only letters and digits are kept, so spaces and line breaks between digits are ignored;
        /// letters outside a to f count as 0.
        /// </summary>
        private byte[] FromHexString(string hex)
        {
            ArrayList digits = new ArrayList(hex.Length);
            int i = 0;
            while (i < hex.Length)
            {
                char c = hex[i];
                if (char.IsLetterOrDigit(c))
                {
                    digits.Add(this.HexDigitValue(c));
                }
                i++;
            }
            return this.PackNibbles(digits);
        }

        private byte HexDigitValue(char c)
        {
            if (c >= '0' && c <= '9')
            {
                return (byte)(c - '0');
            }
            if (c >= 'A' && c <= 'F')
            {
                return (byte)(c - 'A' + 10);
            }
            if (c >= 'a' && c <= 'f')
            {
                return (byte)(c - 'a' + 10);
            }
            return 0;
        }

        /// <summary>
        /// Digits are packed in pairs, high nibble first, and an odd final digit becomes a high
        /// nibble with a zero low half. Example: the digits 4, 10 and 6 give 0x4A and 0x60.
        /// </summary>
        private byte[] PackNibbles(System.Collections.ArrayList digits)
        {
            byte b = 0;
            bool flag = true;
            System.Collections.ArrayList arrayList = new System.Collections.ArrayList(digits.Count / 2 + 1);
            foreach (object obj in digits)
            {
                byte b2 = (byte)obj;
                if (flag)
                {
                    b = (byte)(b2 << 4);
                    flag = false;
                }
                else
                {
                    // Adding works because the stored high nibble leaves the low four bits zero
                    // and digit values are at most 15.
                    b += b2;
                    arrayList.Add(b);
                    flag = true;
                }
            }
            if (!flag)
            {
                arrayList.Add(b);
            }
            return (byte[])arrayList.ToArray(typeof(byte));
        }

        /// <summary>
        /// Orders by bytes: the difference at the first differing byte decides, and otherwise the
        /// shorter array sorts first. Example: [1,2] against [1,2,3] gives -1, and [1,5] against
        /// [1,2,9] gives 3.
        /// </summary>
        internal static int Compare(PdfString first, PdfString second)
        {
            byte[] array = first.GetBytes();
            byte[] array2 = second.GetBytes();
            int num = Math.Min(array.Length, array2.Length);
            int num2 = 0;
            while (num2 < num)
            {
                int result = array[num2] - array2[num2];
                if (result != 0)
                {
                    return result;
                }
                num2++;
            }
            return array.Length - array2.Length;
        }

        public void CopyFrom(PdfStreamWriter writer)
        {
            if (writer == null)
            {
                throw new System.Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("傈嘬嘔嘨嘺嘺嘜歰嬶", 11));
            }
            // Needs writer.Owner to be set, since ToBytes throws when the walker is null.
            writer.WriteBytes(this.ToBytes(writer.Owner));
        }

        /// <summary>
        /// Turns the first count bytes into characters one to one. A count larger than the array
        /// throws, and so does a negative count when the char array is created.
        /// </summary>
        internal static string ToLatin1String(byte[] data, int count)
        {
            if (data == null)
            {
                throw new System.Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("㥈㥖㥜㥆㥓㥎㥊㥜㥇㥇㥆㥫㥌㥊㥆●㥈嚂嚔嚜嚁嚔嚎嚊嚜嚇嚇✵", 12));
            }
            if (count > data.Length)
            {
                throw new System.Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("䑓", 12));
            }
            char[] array = new char[count];
            int i = 0;
            int num = count;
            while (i < num)
            {
                array[i] = (char)data[i];
                i++;
            }
            return new string(array);
        }


        /// <summary>
        /// Default lets EncodeText choose by content; Ansi forces Latin-1 bytes, and Unicode forces
        /// UTF-16.
        /// </summary>
        internal enum TextEncoding
        {
            Default = 0,
            Ansi = 1,
            Unicode = 2
        }
    }
}
