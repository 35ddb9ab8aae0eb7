/*
 * Writes PDF bytes to an output stream and keeps a list of stream codecs keyed by their Kind. Text
 * is turned into bytes with the chosen encoding, ASCII by default, before it is written. When the
 * output cannot seek, all writes go to a MemoryStream that is copied to the output only in
 * Dispose, so Dispose must be called for that output to receive anything. The codec list starts
 * with one PdfPlainObject. Later additions first check HasObject, so each kind is added at most
 * once, and only the Flate kind gets a FlateStreamFilter.
 */
using System;
using System.Collections;
using System.IO;
using System.Runtime.CompilerServices;
using System.Text;

namespace LanriVia
{
    internal class PdfStreamWriter : TextWriter, IDisposable
    {
        private Stream stream;

        private ArrayList codecs;

        private Encoding encoding;

        private bool leaveOpen;

        private long position;

        /// <summary>
        /// Walker that the written elements belong to; PageWrapper and PdfString read it while
        /// writing, and the setter refuses null.
        /// </summary>
        private ElementWalker owner;

        /// <summary>
        /// Holds the caller's stream when it cannot seek; it stays null otherwise.
        /// </summary>
        private Stream targetStream;

        public ElementWalker Owner
        {
            get
            {
                return owner;
            }
            set
            {
                if (value == null)
                {
                    throw new Exception("");
                }
                owner = value;
            }
        }

        /// <summary>
        /// Reads through PdfHelper from the working stream, which for non-seekable output is the
        /// buffer and not the caller's stream.
        /// </summary>
        public byte[] Bytes
        {
            get
            {
                return PdfHelper.ReadStreamBytes(BaseStream);
            }
        }

        /// <summary>
        /// Returns the existing codec for the kind, or creates and registers one: Flate gives a
        /// FlateStreamFilter, and any other kind a PdfPlainObject.
        /// </summary>
        public CodecBase GetOrAddObject(DecoderStatus kind)
        {
            CodecBase codec = FindObject(kind);
            if (codec == null)
            {
                codec = CreateObject(kind);
                AddObject(codec);
            }
            return codec;
        }

        public long Position
        {
            // Uses the stream's own position when it can seek, and the stored counter otherwise.
            get
            {
                long result;
                if (!stream.CanSeek)
                {
                    result = position;
                }
                else
                {
                    result = stream.Position;
                }
                return result;
            }
            set
            {
                if (stream.CanSeek)
                {
                    stream.Position = value;
                }
                else
                {
                    position = value;
                }
            }
        }

        public Stream BaseStream
        {
            get
            {
                return stream;
            }
        }

        public long Length
        {
            get
            {
                // For non-seekable output this is the length of the buffer written so far.
                return BaseStream.Length;
            }
        }

        public override Encoding Encoding
        {
            get
            {
                return encoding;
            }
        }

        /// <summary>
        /// Every writer starts with one plain codec in its list, before the public constructors run
        /// their checks.
        /// </summary>
        private PdfStreamWriter()
        {
            codecs = new ArrayList();
            CodecBase codec = new PdfPlainObject();
            codecs.Add(codec);
        }

        public PdfStreamWriter(Stream output)
            : this(output, Encoding.ASCII)
        {
        }

        /// <summary>
        /// Example: for a network stream, which cannot seek, targetStream keeps the stream and all
        /// writes go to a new MemoryStream until Dispose.
        /// </summary>
        public PdfStreamWriter(Stream output, Encoding textEncoding)
            : this()
        {
            if (output == null)
            {
                throw new Exception("");
            }
            if (textEncoding == null)
            {
                throw new Exception("");
            }
            if (output.CanSeek)
            {
                stream = output;
            }
            else
            {
                targetStream = output;
                stream = new MemoryStream();
            }
            encoding = textEncoding;
            // Set here, so Dispose does not close a seekable caller stream.
            leaveOpen = true;
        }

        public void Dispose()
        {
            if (stream != null && !leaveOpen)
            {
                stream.Close();
                stream = null;
            }
            // Buffered output reaches the caller's stream only here: the buffer is copied and then
            // closed, and the caller's stream itself is left open.
            if (targetStream != null && stream != null && leaveOpen)
            {
                ((MemoryStream)stream).WriteTo(targetStream);
                stream.Close();
                stream = null;
            }
            GC.SuppressFinalize(this);
        }

        public long WriteString(string text)
        {
            // With the default ASCII encoding, characters above U+007F are written as '?'.
            return WriteBytes(encoding.GetBytes(text));
        }

        /// <summary>
        /// Writes the bytes as they are, with no codec applied, and returns the count written.
        /// </summary>
        public long WriteBytes(byte[] bytes)
        {
            BaseStream.Write(bytes, 0, bytes.Length);
            return bytes.Length;
        }

        public void AddObject(CodecBase codec)
        {
            if (codec == null)
            {
                throw new Exception("");
            }
            if (!HasObject(codec.Kind))
            {
                codecs.Add(codec);
            }
        }

        public void EnsureObject(DecoderStatus kind)
        {
            // The default kind needs no codec, and HasObject already reports it as present.
            if (kind == default(DecoderStatus))
            {
                return;
            }
            if (!HasObject(kind))
            {
                CodecBase codec = CreateObject(kind);
                codecs.Add(codec);
            }
        }

        /// <summary>
        /// The default kind is always reported as present. Other kinds are found by a linear search
        /// on Kind that skips entries which are not CodecBase.
        /// </summary>
        public bool HasObject(DecoderStatus kind)
        {
            if (kind == default(DecoderStatus))
            {
                return true;
            }
            CodecBase codec = null;
            int index = 0;
            int count = codecs.Count;
            while (true)
            {
                if (index >= count)
                {
                    return false;
                }
                codec = (codecs[index] as CodecBase);
                if (codec != null)
                {
                    if (codec.Kind == kind)
                    {
                        break;
                    }
                }
                index++;
            }
            return true;
        }

        private CodecBase CreateObject(DecoderStatus kind)
        {
            if (kind == DecoderStatus.Flate)
            {
                return new FlateStreamFilter();
            }
            return new PdfPlainObject();
        }

        /// <summary>
        /// Returns the first codec whose Kind matches, or null; unlike HasObject it gives no
        /// special answer for the default kind.
        /// </summary>
        private CodecBase FindObject(DecoderStatus kind)
        {
            CodecBase codec = null;
            int index = 0;
            int count = codecs.Count;
            while (true)
            {
                if (index < count)
                {
                    codec = (codecs[index] as CodecBase);
                    if (codec != null && codec.Kind == kind)
                    {
                        break;
                    }
                    index++;
                    continue;
                }
                return null;
            }
            return codec;
        }
    }

    /// <summary>
    /// Pass-through codec: encoding and decoding return the same array, and the string helpers
    /// defer to PdfHelper.EncodeText. Only null input is rejected.
    /// </summary>
    internal class PdfPlainObject : CodecBase
    {
        public string Name
        {
            get
            {
                return string.Empty;
            }
        }

        public DecoderStatus Kind
        {
            get
            {
                // Reports the None kind, so FindObject for None returns the plain codec placed
                // first in every writer's list.
                return DecoderStatus.None;
            }
        }

        public PdfPlainObject()
        {
        }

        byte[] CodecBase.Encode(byte[] data)
        {
            return ProcessBytes(data);
        }

        byte[] CodecBase.Decode(byte[] data)
        {
            return PassBytes(data);
        }

        public byte[] PassBytes(byte[] bytes)
        {
            if (bytes == null)
            {
                throw new Exception("");
            }
            return bytes;
        }

        public Stream PassStream(Stream input)
        {
            if (input == null)
            {
                throw new Exception("");
            }
            return input;
        }

        public byte[] EncodeString(string text)
        {
            if (text == null)
            {
                throw new Exception("");
            }
            return PdfHelper.EncodeText(text);
        }

        public byte[] EncodeText(string text)
        {
            if (text == null)
            {
                throw new Exception("");
            }
            return PdfHelper.EncodeText(text);
        }

        public byte[] ProcessBytes(byte[] bytes)
        {
            if (bytes == null)
            {
                throw new Exception("");
            }
            return bytes;
        }

        public Stream ProcessStream(Stream input)
        {
            if (input == null)
            {
                throw new Exception("");
            }
            return input;
        }
    }
}
