using System;
using System.Collections;
using System.IO;
using DradaVexPdf;

namespace LanriVia
{
    internal class PdfDocumentReader
    {
        private Stream _stream;
        private ByteReader _reader;
        private ObjectParser _parser;
        private Hashtable _entries;
        private PageEventBase _trailer;
        private NameElement _pages;
        private long _xrefOffset;
        private PdfCatalog _catalog;
        private Hashtable _streamParsers = new Hashtable();
        private Hashtable _objectStreams = new Hashtable();

        public PdfDocumentReader(Stream stream)
        {
            if (stream == null)
                throw new Exception(RepeatingCanvasInPdfPageEventParams.b("", 7));
            if (!stream.CanSeek)
                throw new Exception(RepeatingCanvasInPdfPageEventParams.b("", 7));
            if (!stream.CanRead)
                throw new Exception(RepeatingCanvasInPdfPageEventParams.b("", 7));

            _stream = stream;
            _entries = new Hashtable();
            ByteReader reader = GetReader();
            ObjectParser parser = GetParser();

            // locate the start of the last cross-reference section from the end of the file
            reader.ᜁ(0L, SeekOrigin.End);
            reader.ᜁ(RepeatingCanvasInPdfPageEventParams.b("", 7));
            long position = reader.ᜁ(RepeatingCanvasInPdfPageEventParams.b("", 7));
            parser.ᜀ(position);
            position = parser.ᜎ();
            _xrefOffset = position;
            parser.ᜀ(position);
            _trailer = parser.ᜀ(_entries, this) as PageEventBase;

            // follow the chain of previous cross-reference sections
            PageEventBase section = _trailer;
            while (section.jt(RepeatingCanvasInPdfPageEventParams.b("", 7)))
            {
                position = (section.jr(RepeatingCanvasInPdfPageEventParams.b("", 7)) as IntegerElement).ᜄ();
                parser.ᜀ(position);
                section = parser.ᜀ(_entries, this) as PageEventBase;
            }
        }

        internal PageTreeNode this[long objectNumber]
        {
            get
            {
                object entry = _entries[objectNumber];
                if (entry == null)
                    return null;
                return entry as PageTreeNode;
            }
        }

        public NameElement GetPages()
        {
            if (NameElement.ᜆ(_pages, null))
            {
                IElement pages = GetTrailer().jr(RepeatingCanvasInPdfPageEventParams.b("", 10));
                if (!(pages is NameElement))
                    throw new Exception(RepeatingCanvasInPdfPageEventParams.b("", 10));
                _pages = pages as NameElement;
            }
            return _pages;
        }

        internal long GetXrefOffset()
        {
            return _xrefOffset;
        }

        public ByteReader GetReader()
        {
            if (_reader == null)
                _reader = new ByteReader(_stream);
            return _reader;
        }

        public ObjectParser GetParser()
        {
            if (_parser == null)
                _parser = new ObjectParser(this, GetReader());
            return _parser;
        }

        internal PageEventBase GetTrailer()
        {
            return _trailer;
        }

        internal PdfCatalog GetCatalog()
        {
            return _catalog;
        }

        internal void SetCatalog(PdfCatalog catalog)
        {
            if (catalog == null)
                throw new Exception(RepeatingCanvasInPdfPageEventParams.b("", 1));
            _catalog = catalog;
        }

        public IElement ResolveObject(IElement element)
        {
            if (element == null)
                throw new Exception(RepeatingCanvasInPdfPageEventParams.b("", 14));
            if (!(element is NameElement))
                return element;

            NameElement reference = element as NameElement;
            PageTreeNode entry = this[reference.ᜅ()];
            if (entry == null)
            {
                if (reference.ᜅ() != 1L)
                    return new PdfNull();

                // recovery: the first object is missing, try to read it at the position of the second one
                PageTreeNode second = this[2L];
                if (second == null || second.GetLazy() != null)
                    return new PdfNull();

                ObjectParser secondParser = second.GetParser();
                long secondOffset = second.GetPageCount();
                try
                {
                    bool secondFailed = false;
                    IElement recoveredObject = secondParser.ᜀ(secondOffset, 1L, true, ref secondFailed, false);
                    PageTreeNode recovered = new PageTreeNode(ObjectKind.InUse, secondOffset, null, this);
                    recovered.Node = recoveredObject;
                    _entries[1] = recovered;
                    return recoveredObject;
                }
                catch
                {
                    return new PdfNull();
                }
            }

            ObjectParser parser = entry.GetParser();
            long offset = entry.GetPageCount();
            IElement result;
            if (entry.Node != null)
            {
                result = entry.Node;
            }
            else if (entry.GetLazy() != null)
            {
                result = ParseAt(parser, offset);
                if (GetCatalog() != null)
                {
                    IPdfWritable writable = result as IPdfWritable;
                    if (writable != null)
                        writable.ᝧ();
                }
            }
            else
            {
                bool failed = false;
                result = parser.ᜀ(offset, reference.ᜅ(), false, ref failed, false);
                if (result == null && failed)
                {
                    PageTreeNode next = this[reference.ᜅ() + 1L];
                    if (next != null && next.GetLazy() == null)
                    {
                        // try to locate the object backwards from the start of the next object
                        long nextOffset = next.GetPageCount();
                        failed = false;
                        result = parser.ᜀ(nextOffset, reference.ᜅ(), true, ref failed, false);
                        if (result == null && failed)
                        {
                            failed = false;
                            result = parser.ᜀ(offset, reference.ᜅ(), false, ref failed, true);
                        }
                    }
                    else
                    {
                        failed = false;
                        result = parser.ᜀ(offset, reference.ᜅ(), false, ref failed, true);
                    }
                }
            }

            entry.Node = result;
            return result;
        }

        private IElement ParseAt(ObjectParser parser, long offset)
        {
            parser.ᜁ(offset);
            return parser.ᜐ();
        }

        internal void ReadXrefTable(PdfResource xrefStream, Hashtable entries)
        {
            if (xrefStream == null)
                throw new Exception(RepeatingCanvasInPdfPageEventParams.b("", 17));

            xrefStream.ᢑ();
            ArrayList subsections = GetSubsections(xrefStream);
            int position = 0;
            foreach (XrefSubsection subsection in subsections)
                position = ReadXrefStreamSection(xrefStream, subsection, entries, position);
        }

        internal void ReadXrefEntries(ObjectParser parser, Hashtable entries)
        {
            long firstNumber = (parser.ᜐ() as IntegerElement).ᜄ();
            long count = (parser.ᜐ() as IntegerElement).ᜄ();
            for (int i = 0; i < count; i++)
            {
                long offset = (parser.ᜐ() as IntegerElement).ᜄ();
                // generation number, not used
                (parser.ᜐ() as IntegerElement).ᜄ();
                if (parser.ᜑ() != 'n')
                    continue;

                PageTreeNode entry = new PageTreeNode(ObjectKind.InUse, offset, null, this);
                long objectNumber = firstNumber + i;
                if (!entries.ContainsKey(objectNumber))
                    entries[objectNumber] = entry;
            }
        }

        private ObjectParser GetParserFor(LazyObject lazy)
        {
            if (lazy == null)
                return _parser;

            PdfResource objectStream = lazy.GetValue();
            ObjectParser parser = _streamParsers[objectStream] as ObjectParser;
            if (parser == null)
            {
                ByteReader reader = new ByteReader(new MemoryStream(objectStream.ᢋ(), false));
                parser = new ObjectParser(this, reader);
                _streamParsers[objectStream] = parser;
            }
            return parser;
        }

        private PdfResource LoadObjectStream(long objectNumber)
        {
            PdfResource objectStream = _objectStreams[objectNumber] as PdfResource;
            if (objectStream != null)
                return objectStream;

            PageTreeNode entry = this[objectNumber];
            ObjectParser parser = entry.GetParser();
            bool failed = false;
            objectStream = parser.ᜀ(entry.GetPageCount(), -1L, false, ref failed, false) as PdfResource;
            objectStream.ᝦ(GetCatalog(), objectNumber);
            objectStream.ᢑ();
            _objectStreams[objectNumber] = objectStream;
            return objectStream;
        }

        private ArrayList GetSubsections(PdfResource xrefStream)
        {
            ArrayList subsections = new ArrayList();
            int size = (int)(xrefStream.jr(RepeatingCanvasInPdfPageEventParams.b("", 0)) as IntegerElement).ᜄ();
            if (size == 0)
                throw new Exception(RepeatingCanvasInPdfPageEventParams.b("", 0));

            IElement index = xrefStream.jr(RepeatingCanvasInPdfPageEventParams.b("", 0));
            if (index == null)
            {
                subsections.Add(new XrefSubsection(size));
                return subsections;
            }

            ElementList ranges = ResolveObject(index) as ElementList;
            if (ranges == null)
                throw new Exception(RepeatingCanvasInPdfPageEventParams.b("", 0));
            if ((ranges.Count & 1) != 0)
                throw new Exception(RepeatingCanvasInPdfPageEventParams.b("", 0));

            int i = 0;
            while (i < ranges.Count)
            {
                int start = (int)(ranges.ItemAt(i) as IntegerElement).ᜄ();
                i++;
                int count = (int)(ranges.ItemAt(i) as IntegerElement).ᜄ();
                subsections.Add(new XrefSubsection(start, count));
                i++;
            }
            return subsections;
        }

        private int ReadXrefStreamSection(PdfResource xrefStream, XrefSubsection subsection, Hashtable entries, int position)
        {
            int pos = position;
            ElementList widthList = ResolveObject(xrefStream.jr(RepeatingCanvasInPdfPageEventParams.b("", 7))) as ElementList;
            int fieldCount = widthList.Count;
            int[] widths = new int[fieldCount];
            long entryWidth = 0L;
            for (int i = 0; i < fieldCount; i++)
            {
                widths[i] = (int)(widthList.ItemAt(i) as IntegerElement).ᜄ();
                if (widths[i] < 0)
                    throw new Exception(RepeatingCanvasInPdfPageEventParams.b("", 7));
                entryWidth += widths[i];
            }

            long[] fields = new long[fieldCount];
            byte[] data = xrefStream.ᢋ();
            for (int entryIndex = 0; entryIndex < subsection.Count; entryIndex++)
            {
                if (pos < 0 || pos + entryWidth > data.Length)
                    throw new Exception(RepeatingCanvasInPdfPageEventParams.b("", 7));
                for (int field = 0; field < fieldCount; field++)
                {
                    int value = 0;
                    for (int k = 0; k < widths[field]; k++)
                    {
                        value <<= 8;
                        value += data[pos++];
                    }
                    fields[field] = value;
                }

                long offset = 0L;
                LazyObject lazy = null;
                if (fields[0] == 1L)
                    offset = fields[1];
                else if (fields[0] == 2L)
                    lazy = new LazyObject(fields[1], fields[2], new ObjectLoader(LoadObjectStream));

                PageTreeNode entry = null;
                if (fields[0] != 0L)
                    entry = new PageTreeNode((ObjectKind)(int)fields[0], offset, lazy, this);

                if (entry != null)
                {
                    long objectNumber = subsection.Start + entryIndex;
                    if (!entries.ContainsKey(objectNumber))
                        entries[objectNumber] = entry;
                }
            }
            return pos;
        }

        public class LazyObject
        {
            private long _streamNumber;
            private long _index;
            private PdfResource _stream;
            private ObjectLoader _loader;

            public LazyObject(long streamNumber, long index, ObjectLoader loader)
            {
                _streamNumber = streamNumber;
                _index = index;
                _loader = loader;
            }

            public PdfResource GetValue()
            {
                if (_stream == null)
                    _stream = _loader(_streamNumber);
                return _stream;
            }

            public long GetLength()
            {
                return _index;
            }

            internal long GetOffset()
            {
                return _streamNumber;
            }
        }

        internal class PageTreeNode
        {
            private ObjectKind _kind;
            private LazyObject _lazy;
            private ObjectParser _parser;
            private long _offset;
            private PdfDocumentReader _reader;
            public IElement Node;

            public PageTreeNode(ObjectKind kind, long offset, LazyObject lazy, PdfDocumentReader reader)
            {
                _kind = kind;
                _offset = offset;
                _lazy = lazy;
                _reader = reader;
            }

            public ObjectParser GetParser()
            {
                if (_parser == null)
                    _parser = _reader.GetParserFor(_lazy);
                return _parser;
            }

            public long GetPageCount()
            {
                if (_offset != 0L)
                    return _offset;
                if (GetLazy() == null)
                    return _offset;

                // read the object number / offset pairs from the start of the object stream
                ObjectParser parser = GetParser();
                parser.ᜁ(0L);
                int count = (int)(GetLazy().GetValue().jr(RepeatingCanvasInPdfPageEventParams.b("", 17)) as IntegerElement).ᜄ();
                long index = GetLazy().GetLength();
                if (index < 0L || index >= count)
                    throw new Exception(string.Concat(RepeatingCanvasInPdfPageEventParams.b("", 17), GetLazy().GetOffset()));

                parser.ᜏ();
                int objectOffset = 0;
                for (long i = 0; i <= index; i++)
                {
                    // object number, not used
                    (parser.ᜐ() as IntegerElement).ᜄ();
                    int pairOffset = (int)(parser.ᜐ() as IntegerElement).ᜄ();
                    if (i == index)
                        objectOffset = pairOffset;
                }

                _offset = objectOffset;
                long first = (int)(GetLazy().GetValue().jr(RepeatingCanvasInPdfPageEventParams.b("", 17)) as IntegerElement).ᜄ();
                _offset += first;
                return _offset;
            }

            public LazyObject GetLazy()
            {
                return _lazy;
            }
        }

        private struct XrefSubsection
        {
            public int Start;
            public int Count;

            public XrefSubsection(int start, int count)
            {
                Start = start;
                Count = count;
            }

            public XrefSubsection(int count)
            {
                Start = 0;
                Count = count;
            }
        }

        public enum ObjectKind
        {
            Free = 0,
            InUse = 1,
            Compressed = 2,
        }

        public delegate PdfResource ObjectLoader(long objectNumber);
    }
}
