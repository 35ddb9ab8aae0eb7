/*
 * Reads a seekable stream one byte at a time as text, turning each byte straight into a char, for
 * parsing PDF-style content. ReadLine, ReadToken and SkipWhitespace move the stream position
 * forward. FindKeywordOffset, ReadAscii and SkipWhitespaceAndComments walk it backward, which
 * suits searching for a keyword from the end of a file. Every method reads and moves the one
 * Position of the wrapped stream, so each call's result depends on where the previous call left
 * it, and the stream must support seeking.
 */
namespace LanriVia
{
    using DradaVexPdf;
    using System;
    using System.Collections;
    using System.IO;
    using System.Text;

    internal class PdfSeekableReader : TextReader
    {
        /// <summary>
        /// Every read and seek goes to this stream; it is set to null on dispose, so any later call
        /// throws.
        /// </summary>
        private Stream stream;
        /// <summary>
        /// ReadToken returns these characters as single-character tokens, and they also end a
        /// multi-character token.
        /// </summary>
        private string delimiters;
        private Hashtable firstTable;
        private Hashtable secondTable;

        public long Position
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

        /// <summary>
        /// The delimiter set is decoded before the null check, and a null stream makes the
        /// constructor throw.
        /// </summary>
        public PdfSeekableReader(Stream A_0)
        {
            int stringKey = 0x10;
            this.delimiters = RepeatingCanvasInPdfPageEventParams.DecodeString("", stringKey);
            this.firstTable = new Hashtable();
            this.secondTable = new Hashtable();
            if (A_0 == null)
            {
                throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("", stringKey));
            }
            this.stream = A_0;
        }

        protected override void Dispose(bool disposing)
        {
            // This only drops the reference and does not dispose the stream, so whoever supplied
            // it must close it.
            this.stream = null;
            base.Dispose(disposing);
        }

        public override void Close()
        {
            this.Dispose(true);
        }

        public override string ReadLine()
        {
            string line = string.Empty;
            int ch = this.stream.ReadByte();
            // A CR, an LF or the end of the stream ends the line, and the terminator is not
            // included in the result.
            while (ch != -1 && !this.IsNewLineChar((char)ch))
            {
                line = line.Insert(line.Length, ((char)ch).ToString());
                ch = this.stream.ReadByte();
            }
            // After a CR one more byte is read; if it is an LF the pair counts as one line ending,
            // otherwise the position steps back one byte.
            if (ch == 13)
            {
                if (this.stream.ReadByte() != 10)
                {
                    this.stream.Position -= 1L;
                }
            }
            return line;
        }

        public override int Read()
        {
            return this.stream.ReadByte();
        }

        public override int Peek()
        {
            // Reads one byte and restores the saved position, so the next Read returns the same
            // byte.
            long position = this.stream.Position;
            int num = this.Read();
            this.stream.Position = position;
            return num;
        }

        /// <summary>
        /// Stores at most count chars starting at index and stops early at the end of the stream;
        /// for example, it returns 3 when only three bytes remain and count is 10.
        /// </summary>
        public override int Read(char[] buffer, int index, int count)
        {
            int num = index;
            while (num < (count + index))
            {
                int ch = this.Read();
                if (ch == -1)
                {
                    break;
                }
                buffer[num] = (char)ch;
                num++;
            }
            return (num - index);
        }

        public override int ReadBlock(char[] buffer, int index, int count)
        {
            return this.Read(buffer, index, count);
        }

        /// <summary>
        /// Consumes everything from the current position to the end and returns an empty string
        /// when already at the end.
        /// </summary>
        public override string ReadToEnd()
        {
            string str = string.Empty;
            int ch = this.Read();
            while (ch != -1)
            {
                str = str.Insert(str.Length, ((char)ch).ToString());
                ch = this.stream.ReadByte();
            }
            return str;
        }

        public bool IsNewLineChar(char A_0)
        {
            if (A_0 == '\n')
            {
                return true;
            }
            return A_0 == '\r';
        }

        public bool IsWhitespaceOrDelimiter(char A_0)
        {
            if (char.IsWhiteSpace(A_0))
            {
                return true;
            }
            return this.IsDelimiter(A_0);
        }

        public bool IsDelimiter(char A_0)
        {
            string chars = this.delimiters;
            for (int index = 0; index < chars.Length; index++)
            {
                if (chars[index] == A_0)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Searches backward from the current position for A_0. It first skips trailing whitespace
        /// backward, then compares the A_0.Length bytes that end at the position; on a mismatch the
        /// window ends one byte earlier. For example, with a 9-char keyword and the position at
        /// 100, the first window is bytes 91 to 99. On a match, Position and the return value are
        /// both set to the window's start.
        /// </summary>
        public long FindKeywordOffset(string A_0)
        {
            int stringKey = 4;
            this.SkipWhitespaceAndComments();
            string str = this.ReadAscii(A_0.Length);
            long num = this.Position - A_0.Length;
            while (str.CompareTo(A_0) != 0)
            {
                if (num < 0L)
                {
                    throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("", stringKey) + A_0 + RepeatingCanvasInPdfPageEventParams.DecodeString("", stringKey));
                }
                this.Position = this.Position - 1L;
                str = this.ReadAscii(A_0.Length);
                num = this.Position - A_0.Length;
            }
            this.Position = num;
            return num;
        }

        /// <summary>
        /// Decodes as ASCII the A_0 bytes that end at the current position, then leaves the
        /// position where it started. It throws when fewer than A_0 bytes come before the position
        /// or when the read comes up short.
        /// </summary>
        public string ReadAscii(int A_0)
        {
            int stringKey = 8;
            Encoding encoding = Encoding.ASCII;
            byte[] bytes = new byte[A_0];
            if (this.Position < A_0)
            {
                throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("", stringKey));
            }
            this.Position = this.Position - A_0;
            if (this.stream.Read(bytes, 0, A_0) < A_0)
            {
                throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("", stringKey));
            }
            return encoding.GetString(bytes);
        }

        /// <summary>
        /// Moves backward over whitespace: each step reads the byte before the position and, on
        /// whitespace, backs up two. With "obj\n\n" and the position at 5, it stops at 3, just past
        /// the 'j'. It throws at position 0.
        /// </summary>
        public void SkipWhitespaceAndComments()
        {
            int stringKey = 18;
            if (this.Position == 0L)
            {
                throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("", stringKey));
            }
            this.Position = this.Position - 1L;
            while (char.IsWhiteSpace((char)this.Read()))
            {
                this.Position = this.Position - 2L;
            }
        }

        /// <summary>
        /// Moves forward over whitespace so the next Read returns the first byte that is not
        /// whitespace.
        /// </summary>
        public void SkipWhitespace()
        {
            if (this.Position == this.stream.Length)
            {
                return;
            }
            int ch;
            do
            {
                ch = this.Read();
            }
            while (char.IsWhiteSpace((char)ch));
            // End of stream also ends the loop, because -1 cast to char is not whitespace; in that
            // case Position is pinned to Length instead of stepping back.
            if (ch == -1)
            {
                this.Position = this.stream.Length;
                return;
            }
            this.Position = this.Position - 1L;
        }

        /// <summary>
        /// Skips leading whitespace, then returns either one delimiter character or the run of
        /// bytes up to the next whitespace or delimiter, which is left unread. For example, "  obj
        /// 12" gives "obj" with the space next.
        /// </summary>
        public string ReadToken()
        {
            string token = string.Empty;
            this.SkipWhitespace();
            int ch = this.Peek();
            if (this.IsDelimiter((char)ch))
            {
                ch = this.ReadAndAppend(ref token);
                return token;
            }
            while (ch != -1 && !this.IsWhitespaceOrDelimiter((char)ch))
            {
                ch = this.ReadAndAppend(ref token);
                ch = this.Peek();
            }
            return token;
        }

        public long Seek(long A_0, SeekOrigin A_1)
        {
            return this.stream.Seek(A_0, A_1);
        }

        /// <summary>
        /// Reads one byte, appends it as a char unless it is -1, and returns the byte so callers
        /// can detect the end of the stream.
        /// </summary>
        private int ReadAndAppend(ref string A_0)
        {
            int num = this.Read();
            if (num != -1)
            {
                A_0 = A_0.Insert(A_0.Length, ((char)num).ToString());
            }
            return num;
        }
    }
}
