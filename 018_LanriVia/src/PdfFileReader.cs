namespace LanriVia {
    using System;
    using System.Collections;
    using System.IO;
    using System.Reflection;

    [DefaultMember("Item")]
    internal class PdfFileReader
    {
        // Fields
        private Stream stream;
        private SourceReader reader;
        private ObjectParser objectTable;
        private Hashtable entries;
        private BaseElement trailer;
        private ObjectEntry catalog;
        private long startXrefOffset;
        private PdfEncryptionKey encryption;
        private Hashtable objectStreamParsers = new Hashtable();
        private Hashtable objectStreams = new Hashtable();

        // Methods
        public PdfFileReader(Stream stream)
        {
            int key = 14;
            if (stream == null)
            {
                throw new Exception(DradaVexPdf.PdfDocumentControl.DecryptString("", key));
            }
            if (!stream.CanSeek || !stream.CanRead)
            {
                throw new Exception(DradaVexPdf.PdfDocumentControl.DecryptString("", key));
            }
            this.stream = stream;
            this.entries = new Hashtable();
            SourceReader sourceReader = this.GetStreamReader();
            ObjectParser parser = this.GetObjectTable();
            sourceReader.ᜁ(0L, SeekOrigin.End);
            sourceReader.ᜁ(DradaVexPdf.PdfDocumentControl.DecryptString("", key));
            long offset = sourceReader.ᜁ(DradaVexPdf.PdfDocumentControl.DecryptString("", key));
            parser.ᜀ(offset);
            offset = parser.ᜎ();
            this.startXrefOffset = offset;
            parser.ᜀ(offset);
            this.trailer = parser.ᜀ(this.entries, this) as BaseElement;
            BaseElement section = this.trailer;
            while (section.ᡥ(DradaVexPdf.PdfDocumentControl.DecryptString("", key)))
            {
                offset = (section.ᡤ(DradaVexPdf.PdfDocumentControl.DecryptString("", key)) as CountEntry).ᜄ();
                parser.ᜀ(offset);
                section = parser.ᜀ(this.entries, this) as BaseElement;
            }
        }

        internal PdfObjectEntry FindEntry(long objectNumber)
        {
            return this.entries[objectNumber] as PdfObjectEntry;
        }

        public ObjectEntry GetCatalog()
        {
            int key = 15;
            if (ObjectEntry.ᜆ(this.catalog, (ObjectEntry)null))
            {
                BaseElement trailerElement = this.GetTrailer();
                PdfObject root = trailerElement.ᡤ(DradaVexPdf.PdfDocumentControl.DecryptString("", key));
                if (!(root is ObjectEntry))
                {
                    throw new Exception(DradaVexPdf.PdfDocumentControl.DecryptString("", key));
                }
                this.catalog = root as ObjectEntry;
            }
            return this.catalog;
        }

        internal long GetStartXrefOffset()
        {
            return this.startXrefOffset;
        }

        public SourceReader GetStreamReader()
        {
            if (this.reader == null)
            {
                this.reader = new SourceReader(this.stream);
            }
            return this.reader;
        }

        public ObjectParser GetObjectTable()
        {
            if (this.objectTable == null)
            {
                this.objectTable = new ObjectParser(this, this.GetStreamReader());
            }
            return this.objectTable;
        }

        internal BaseElement GetTrailer()
        {
            return this.trailer;
        }

        internal PdfEncryptionKey GetEncryption()
        {
            return this.encryption;
        }

        internal void SetEncryption(PdfEncryptionKey key)
        {
            if (key == null)
            {
                throw new Exception(DradaVexPdf.PdfDocumentControl.DecryptString("", 19));
            }
            this.encryption = key;
        }

        public PdfObject ResolveObject(PdfObject obj)
        {
            int key = 17;
            if (obj == null)
            {
                throw new Exception(DradaVexPdf.PdfDocumentControl.DecryptString("̹͞ȹȹй؅Ѹֺ۹ʼ̻ۺ̳̳˺", key));
            }
            if (!(obj is ObjectEntry))
            {
                return obj;
            }
            ObjectEntry reference = obj as ObjectEntry;
            PdfObjectEntry entry = this.FindEntry(reference.ᜅ());
            if (entry == null && reference.ᜅ() == 1L)
            {
                PdfObjectEntry nextEntry = this.FindEntry(2L);
                if (nextEntry == null || nextEntry.GetSource() != null)
                {
                    return new NullObject();
                }
                ObjectParser nextParser = nextEntry.GetTable();
                long nextOffset = nextEntry.ResolveOffset();
                try
                {
                    bool found = false;
                    PdfObject parsed = nextParser.ᜀ(nextOffset, 1L, true, ref found, false);
                    PdfObjectEntry recovered = new PdfObjectEntry(PdfEntryKind.InUse, nextOffset, null, this);
                    recovered.Value = parsed;
                    this.entries[1] = recovered;
                    return parsed;
                }
                catch
                {
                    return new NullObject();
                }
            }
            if (entry == null)
            {
                return new NullObject();
            }
            ObjectParser parser = entry.GetTable();
            long offset = entry.ResolveOffset();
            PdfObject result;
            if (entry.Value != null)
            {
                result = entry.Value;
            }
            else if (entry.GetSource() != null)
            {
                result = this.ParseObjectAt(parser, offset);
                if (this.GetEncryption() != null)
                {
                    IPdfObject item = result as IPdfObject;
                    if (item != null)
                    {
                        item.គ();
                    }
                }
            }
            else
            {
                bool retry = false;
                result = parser.ᜀ(offset, reference.ᜅ(), false, ref retry, false);
                if (result == null && retry)
                {
                    PdfObjectEntry following = this.FindEntry(reference.ᜅ() + 1L);
                    if (following == null || following.GetSource() != null)
                    {
                        retry = false;
                        result = parser.ᜀ(offset, reference.ᜅ(), false, ref retry, true);
                    }
                    else
                    {
                        long followingOffset = following.ResolveOffset();
                        retry = false;
                        result = parser.ᜀ(followingOffset, reference.ᜅ(), true, ref retry, false);
                        if (result == null && retry)
                        {
                            retry = false;
                            result = parser.ᜀ(offset, reference.ᜅ(), false, ref retry, true);
                        }
                    }
                }
            }
            entry.Value = result;
            return result;
        }

        private PdfObject ParseObjectAt(ObjectParser parser, long offset)
        {
            parser.ᜁ(offset);
            return parser.ᜐ();
        }

        internal void ResolveDependencies(PdfWriterBase xrefStream, Hashtable table)
        {
            if (xrefStream == null)
            {
                throw new Exception(DradaVexPdf.PdfDocumentControl.DecryptString("", 4));
            }
            xrefStream.ᡷ();
            ArrayList ranges = this.GetIndexRanges(xrefStream);
            int position = 0;
            foreach (PdfIntPair range in ranges)
            {
                position = this.ReadXrefStreamSection(xrefStream, range, table, position);
            }
        }

        internal void ParseXrefStream(ObjectParser parser, Hashtable table)
        {
            CountEntry number = parser.ᜐ() as CountEntry;
            long firstObject = number.ᜄ();
            number = parser.ᜐ() as CountEntry;
            long count = number.ᜄ();
            for (int i = 0; i < count; i++)
            {
                number = parser.ᜐ() as CountEntry;
                long offset = number.ᜄ();
                number = parser.ᜐ() as CountEntry;
                number.ᜄ();
                char kind = parser.ᜑ();
                if (kind == 'n')
                {
                    PdfObjectEntry entry = new PdfObjectEntry(PdfEntryKind.InUse, offset, null, this);
                    long objectNumber = firstObject + i;
                    if (!table.ContainsKey(objectNumber))
                    {
                        table[objectNumber] = entry;
                    }
                }
            }
        }

        private ObjectParser GetObjectStreamParser(PdfLazyObject source)
        {
            if (source == null)
            {
                return this.objectTable;
            }
            PdfWriterBase container = source.GetObject();
            ObjectParser parser = this.objectStreamParsers[container] as ObjectParser;
            if (parser == null)
            {
                SourceReader streamReader = new SourceReader(new MemoryStream(container.ᡳ(), false));
                parser = new ObjectParser(this, streamReader);
                this.objectStreamParsers[container] = parser;
            }
            return parser;
        }

        private PdfWriterBase LoadObjectStream(long objectNumber)
        {
            PdfWriterBase container = this.objectStreams[objectNumber] as PdfWriterBase;
            if (container == null)
            {
                PdfObjectEntry entry = this.FindEntry(objectNumber);
                ObjectParser parser = entry.GetTable();
                bool found = false;
                container = parser.ᜀ(entry.ResolveOffset(), -1L, false, ref found, false) as PdfWriterBase;
                container.ខ(this.GetEncryption(), objectNumber);
                container.ᡷ();
                this.objectStreams[objectNumber] = container;
            }
            return container;
        }

        private ArrayList GetIndexRanges(PdfWriterBase xrefStream)
        {
            int key = 12;
            ArrayList ranges = new ArrayList();
            int size = (int)(xrefStream.ᡤ(DradaVexPdf.PdfDocumentControl.DecryptString("", key)) as CountEntry).ᜄ();
            if (size == 0)
            {
                throw new Exception(DradaVexPdf.PdfDocumentControl.DecryptString("", key));
            }
            PdfObject index = xrefStream.ᡤ(DradaVexPdf.PdfDocumentControl.DecryptString("", key));
            if (index == null)
            {
                ranges.Add(new PdfIntPair(size));
                return ranges;
            }
            ItemList list = this.ResolveObject(index) as ItemList;
            if (list == null)
            {
                throw new Exception(DradaVexPdf.PdfDocumentControl.DecryptString("", key));
            }
            if ((list.Count & 1) != 0)
            {
                throw new Exception(DradaVexPdf.PdfDocumentControl.DecryptString("", key));
            }
            int i = 0;
            while (i < list.Count)
            {
                int first = (int)(list.ᜊ(i) as CountEntry).ᜄ();
                i++;
                int count = (int)(list.ᜊ(i) as CountEntry).ᜄ();
                ranges.Add(new PdfIntPair(first, count));
                i++;
            }
            return ranges;
        }

        private int ReadXrefStreamSection(PdfWriterBase xrefStream, PdfIntPair range, Hashtable table, int position)
        {
            int key = 0;
            ItemList widthList = this.ResolveObject(xrefStream.ᡤ(DradaVexPdf.PdfDocumentControl.DecryptString("", key))) as ItemList;
            int fieldCount = widthList.Count;
            int[] widths = new int[fieldCount];
            for (int i = 0; i < fieldCount; i++)
            {
                widths[i] = (int)(widthList.ᜊ(i) as CountEntry).ᜄ();
            }
            long[] fields = new long[fieldCount];
            byte[] data = xrefStream.ᡳ();
            for (int i = 0; i < range.Count; i++)
            {
                for (int field = 0; field < fieldCount; field++)
                {
                    int value = 0;
                    for (int b = 0; b < widths[field]; b++)
                    {
                        value <<= 8;
                        value += data[position++];
                    }
                    fields[field] = value;
                }
                long offset = 0L;
                PdfLazyObject source = null;
                if (fields[0] == 1L)
                {
                    offset = fields[1];
                }
                else if (fields[0] == 2L)
                {
                    source = new PdfLazyObject(fields[1], fields[2], new ObjectLoader(this.LoadObjectStream));
                }
                PdfObjectEntry entry = null;
                if (fields[0] != 0L)
                {
                    entry = new PdfObjectEntry((PdfEntryKind)fields[0], offset, source, this);
                }
                if (entry != null)
                {
                    long objectNumber = range.ObjectNumber + i;
                    if (!table.ContainsKey(objectNumber))
                    {
                        table[objectNumber] = entry;
                    }
                }
            }
            return position;
        }

        // Nested Types
        public delegate PdfWriterBase ObjectLoader(long objectNumber);

        public enum PdfEntryKind
        {
            Free = 0,
            InUse = 1,
            Compressed = 2
        }

        private struct PdfIntPair
        {
            // Fields
            public int ObjectNumber;
            public int Count;

            // Methods
            public PdfIntPair(int count)
            {
                this.ObjectNumber = 0;
                this.Count = count;
            }

            public PdfIntPair(int objectNumber, int count)
            {
                this.ObjectNumber = objectNumber;
                this.Count = count;
            }
        }

        public class PdfLazyObject
        {
            // Fields
            private long objectNumber;
            private long generation;
            private PdfWriterBase container;
            private ObjectLoader loader;

            // Methods
            public PdfLazyObject(long objectNumber, long generation, ObjectLoader loader)
            {
                this.objectNumber = objectNumber;
                this.generation = generation;
                this.loader = loader;
            }

            public PdfWriterBase GetObject()
            {
                if (this.container == null)
                {
                    this.container = this.loader(this.objectNumber);
                }
                return this.container;
            }

            public long GetGeneration()
            {
                return this.generation;
            }

            internal long GetObjectNumber()
            {
                return this.objectNumber;
            }
        }

        internal class PdfObjectEntry
        {
            // Fields
            public PdfObject Value;
            private PdfEntryKind kind;
            private PdfLazyObject source;
            private ObjectParser table;
            private long offset;
            private PdfFileReader owner;

            // Methods
            public PdfObjectEntry(PdfEntryKind kind, long offset, PdfLazyObject source, PdfFileReader owner)
            {
                this.kind = kind;
                this.offset = offset;
                this.source = source;
                this.owner = owner;
            }

            public ObjectParser GetTable()
            {
                if (this.table == null)
                {
                    this.table = this.owner.GetObjectStreamParser(this.source);
                }
                return this.table;
            }

            public long ResolveOffset()
            {
                int key = 9;
                if (this.offset != 0L)
                {
                    return this.offset;
                }
                if (this.GetSource() == null)
                {
                    return this.offset;
                }
                ObjectParser parser = this.GetTable();
                parser.ᜁ(0L);
                int count = (int)(this.GetSource().GetObject().ᡤ(DradaVexPdf.PdfDocumentControl.DecryptString("̹͞ȹȹй؅Ѹֺ۹ʼ̻ۺ۹˽", key)) as CountEntry).ᜄ();
                long index = this.GetSource().GetGeneration();
                if (index < 0L || index >= count)
                {
                    throw new Exception(DradaVexPdf.PdfDocumentControl.DecryptString("̹͞ȹȹй؅Ѹֺ۹ʼ̻ۻۿ۽й۾", key) + this.GetSource().GetObjectNumber());
                }
                int objectOffset = 0;
                parser.ᜏ();
                for (long i = 0L; i <= index; i++)
                {
                    PdfObject item = parser.ᜐ();
                    int objectNumber = (int)(item as CountEntry).ᜄ();
                    item = parser.ᜐ();
                    objectOffset = (int)(item as CountEntry).ᜄ();
                }
                this.offset = objectOffset;
                long first = (int)(this.GetSource().GetObject().ᡤ(DradaVexPdf.PdfDocumentControl.DecryptString("̹͞ȹȹй؅Ѹֺ۹ʼ̻ۻ۱˾", key)) as CountEntry).ᜄ();
                this.offset += first;
                return this.offset;
            }

            public PdfLazyObject GetSource()
            {
                return this.source;
            }
        }
    }
}
