/*
 * Writes text and raw bytes to a stream and keeps a list of filters keyed by kind, where adding is
 * skipped if a filter of that kind is already listed. When the given stream cannot seek, writes go
 * to an in-memory buffer instead, and Dispose copies that buffer to the original stream, so the
 * caller's stream receives data only at disposal. Position reads and moves use the stream when it
 * can seek and a stored counter otherwise. Filters are found, created on demand and registered
 * through the same kind check.
 */
namespace LanriVia
{
    using System;
    using System.Collections;
    using System.IO;
    using System.Reflection;
    using System.Text;

    [DefaultMember("Item")]
    internal class FilteredStreamWriter : TextWriter, IDisposable
    {
        /// <summary>
        /// The stream every write targets: the caller's stream when it can seek, otherwise a
        /// MemoryStream this writer creates and later closes.
        /// </summary>
        private Stream stream;
        private ArrayList filters;
        private Encoding encoding;
        private bool keepOpen;
        /// <summary>
        /// Used in place of the stream's Position only when the stream cannot seek; it changes
        /// through MoveTo, never through writes.
        /// </summary>
        private long position;
        private PdfContext context;
        /// <summary>
        /// The caller's non-seekable stream, set only when buffering; Dispose copies the buffer
        /// into it.
        /// </summary>
        private Stream output;

        [System.Runtime.CompilerServices.SpecialName]
        public PdfContext GetContext() =>
            this.context;

        [System.Runtime.CompilerServices.SpecialName]
        public void SetContext(PdfContext value)
        {
            // Null is rejected, so once a context is set it stays non-null.
            if ((value != null))
            {
                this.context = value;
            }
            else
            {
                throw new System.Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString(string.Empty, 13));
            }
        }

        [System.Runtime.CompilerServices.SpecialName]
        public byte[] GetContentBytes() =>
            PdfUtilities.ReadStreamBytes(this.GetStream());

        [System.Runtime.CompilerServices.SpecialName]
        public Filter GetOrAddFilter(FilterKind kind)
        {
            // Returns the listed filter of this kind if there is one; otherwise creates it and
            // registers it through AddFilter, so later calls find the registered instance.
            Filter filter = this.FindFilter(kind);
            if ((filter == null))
            {
                filter = this.CreateFilter(kind);
                this.AddFilter(filter);
            }

            return filter;
        }

        [System.Runtime.CompilerServices.SpecialName]
        public long GetPosition()
        {
            if ((this.stream.CanSeek == false))
            {
                return this.position;
            }
            return this.stream.Position;
        }

        [System.Runtime.CompilerServices.SpecialName]
        public void MoveTo(long value)
        {
            if ((this.stream.CanSeek == false))
            {
                this.position = value;
            }
            else
            {
                this.stream.Position = value;
            }
        }

        [System.Runtime.CompilerServices.SpecialName]
        public Stream GetStream() =>
            this.stream;

        [System.Runtime.CompilerServices.SpecialName]
        public long GetLength() =>
            this.GetStream().Length;

        public override System.Text.Encoding Encoding =>
            this.encoding;

        private FilteredStreamWriter()
        {
            this.filters = new ArrayList();
            // Every writer starts with a passthrough filter already in its list.
            Filter filter = new PassthroughFilter();
            this.filters.Add(filter);
        }

        /// <summary>
        /// Text written through WriteText is encoded as ASCII unless another encoding is given.
        /// </summary>
        public FilteredStreamWriter(Stream A_0) : this(A_0, Encoding.ASCII)
        {
        }

        public FilteredStreamWriter(Stream A_0, Encoding A_1) : this()
        {
            if ((A_0 == null))
            {
                throw new System.Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString(string.Empty, 4));
            }
            else
            {
                if ((A_1 == null))
                {
                    throw new System.Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString(string.Empty, 4));
                }

                // A non-seekable stream is kept as output while writes go to a new MemoryStream,
                // so Position and Length stay available.
                if ((A_0.CanSeek == false))
                {
                    this.output = A_0;
                    this.stream = new MemoryStream();
                }
                else
                {
                    this.stream = A_0;
                }

                this.encoding = A_1;
                // Because keepOpen is true here, Dispose does not close a caller's seekable stream
                // and takes the buffered copy path when output is set.
                this.keepOpen = true;
            }
        }

        public void Dispose()
        {
            if ((this.stream != null) && (this.keepOpen == false))
            {
                this.stream.Close();
                this.stream = null;
            }

            // Copies the whole buffer to output, then closes and drops the buffer; with stream
            // null, later writes or GetPosition calls fail with a NullReferenceException.
            if ((this.output != null) && this.keepOpen && (this.stream != null))
            {
                (this.stream as MemoryStream).WriteTo(this.output);
                this.stream.Close();
                this.stream = null;
            }

            System.GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Returns the byte count, not the character count; under the default ASCII encoding, "abc"
        /// gives 3.
        /// </summary>
        public long WriteText(string A_0) =>
            this.WriteBytes(this.encoding.GetBytes(A_0));

        public long WriteBytes(byte[] A_0)
        {
            // Bytes go straight to the stream; no filter in the list is applied.
            this.GetStream().Write(A_0, 0, A_0.Length);
            return A_0.Length;
        }

        public void AddFilter(Filter A_0)
        {
            if ((A_0 == null))
            {
                throw new System.Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString(string.Empty, 7));
            }

            // A second filter of an already listed kind is ignored without error.
            if ((this.HasFilter(A_0.Kind()) == false))
            {
                this.filters.Add(A_0);
            }
        }

        public void AddFilterOfKind(FilterKind A_0)
        {
            // Kind 0 is never added.
            if ((A_0 == 0))
            {
                return;
            }

            if ((this.HasFilter(A_0) == false))
            {
                Filter filter = this.CreateFilter(A_0);
                this.filters.Add(filter);
            }
        }

        public bool HasFilter(FilterKind A_0)
        {
            // Kind 0 counts as always present, so AddFilter never adds a filter reporting kind 0.
            if ((A_0 == 0))
            {
                return true;
            }

            int count = this.filters.Count;
            for (int i = 0; i < count; i++)
            {
                Filter filter = this.filters[i] as Filter;
                if ((filter != null) && (filter.Kind() == A_0))
                {
                    return true;
                }
            }

            return false;
        }

        private Filter CreateFilter(FilterKind A_0)
        {
            // Only Flate maps to a global::StreamReader instance; every other kind gets a
            // PassthroughFilter, whose Kind is None.
            if ((A_0 == FilterKind.Flate))
            {
                return new global::StreamReader();
            }

            return new PassthroughFilter();
        }

        private Filter FindFilter(FilterKind A_0)
        {
            int count = this.filters.Count;
            for (int i = 0; i < count; i++)
            {
                // Entries that are not Filter are skipped, and the first match in list order is
                // returned.
                Filter filter = this.filters[i] as Filter;
                if ((filter != null) && (filter.Kind() == A_0))
                {
                    return filter;
                }
            }

            return null;
        }
    }
}
