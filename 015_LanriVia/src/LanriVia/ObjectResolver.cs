/*
 * Reads the cross-reference data of a seekable, readable stream and turns indirect references into
 * parsed objects. The constructor finds a start offset near the end of the stream, reads the first
 * cross-reference section into the shared entries table, and then follows each section's link
 * offset to the next one. Both section readers here add an entry only when its object number is
 * absent, so the section read first keeps its entries. Resolve looks an object number up in that
 * table, reads the object from the main stream or from inside an object stream, and caches the
 * result on the entry. Compressed entries work out their in-stream offset lazily, and object
 * streams and their readers are cached per stream.
 */
using DradaVexPdf;
using System;
using System.Collections;
using System.IO;

namespace LanriVia
{
    [System.Reflection.DefaultMember("Item")]
    internal class ObjectResolver
    {
        private System.IO.Stream stream;
        private PdfSeekableReader seekableReader;
        private PdfObjectReader objectReader;
        /// <summary>
        /// Cross-reference table filled by the constructor and the section readers, keyed by boxed
        /// long object numbers; GetEntry looks values up as XRefEntry and returns null for unknown
        /// numbers.
        /// </summary>
        private System.Collections.Hashtable entries;
        private PdfDictionary trailer;
        /// <summary>
        /// Cached result of GetRootReference; it stays null until the first call reads it from the
        /// trailer.
        /// </summary>
        private ScalarElement rootReference;
        /// <summary>
        /// Offset read from near the end of the stream, where the first cross-reference section
        /// begins; set once in the constructor.
        /// </summary>
        private long startXRefOffset;
        private EncryptionHandler encryptionHandler;

        public ObjectResolver(System.IO.Stream stream)
        {
            // A null stream is rejected first; a stream that cannot seek or cannot read falls
            // through to the throw at the end of the constructor.
            if (stream == null)
                throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("ミヲソ﵅鄯竱鞳ᭋἭᡯၱႳ梵鱷誹芻䑽", 15));

            if (stream.CanSeek)
            {
                if (stream.CanRead)
                {
                    this.stream = stream;

                    // The table and both readers must exist before any section is parsed, because
                    // ReadCrossReferences receives the table and this resolver.
                    entries = new Hashtable();

                    var reader = GetSeekableReader();

                    var parser = GetObjectReader();

                    // Seeking to the end first lets the keyword searches that follow work from the
                    // tail of the stream; only the second search's offset is used.
                    long num = reader.Seek(0L, System.IO.SeekOrigin.End);
                    reader.FindKeywordOffset(RepeatingCanvasInPdfPageEventParams.DecodeString("안ﵪ蝬꺮㭰哲ᩴ໶Ⴘᅺᐼᚾⱀ⭂㌄嘆誈", 15));

                    num = reader.FindKeywordOffset(RepeatingCanvasInPdfPageEventParams.DecodeString("뮮", 15));

                    parser.SeekToOffset(num);

                    // The parser is positioned at the found keyword and reads the number that
                    // follows it as the offset of the first section.
                    startXRefOffset = parser.ReadStartXRefOffset();

                    parser.SeekToOffset(startXRefOffset);
                    trailer = parser.ReadCrossReferences(entries, this) as PdfDictionary;
                    // Walks the chain of sections: while the current section passes the jt test,
                    // the integer stored under the decoded key becomes the next offset, and that
                    // section is read into the same table.
                    PdfDictionary section = trailer;
                    while (section.jt(RepeatingCanvasInPdfPageEventParams.DecodeString("呶", 15)))
                    {
                        num = (section.jr(RepeatingCanvasInPdfPageEventParams.DecodeString("惶", 15)) as IntegerElement).ᜄ();
                        parser.SeekToOffset(num);
                        section = parser.ReadCrossReferences(entries, this) as PdfDictionary;
                    }
                    // Returning here skips the throw below, which is reached only for streams that
                    // cannot seek or cannot read.
                    return;
                }
            }
            throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("名ﵬ螮ꭰ喲ᩴ໶Ⴘᅺᐼᚾⱀ⭂㌄", 15));
        }

        [System.Runtime.CompilerServices.SpecialName]
        internal void SetEncryptionHandler(EncryptionHandler value)
        {
            // A null handler is refused, so once set, the handler can never be cleared through
            // this method.
            if (value == null)
            {
                throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("돾ﴸ葺", 2));
            }
            encryptionHandler = value;
        }

        [System.Runtime.CompilerServices.SpecialName]
        public ScalarElement GetRootReference()
        {
            object obj;

            // The trailer value is fetched and type-checked only once; later calls return the
            // cached reference.
            if (!(rootReference == null))
                return rootReference;

            obj = GetTrailer().jr(RepeatingCanvasInPdfPageEventParams.DecodeString("鞎븐", 16));

            // Anything but a ScalarElement, including a missing value, makes this throw rather
            // than return null.
            if (!(obj is ScalarElement))
                throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("뽎﶐蘒괔啖", 16));

            rootReference = (obj as ScalarElement);
            return rootReference;
        }

        [System.Runtime.CompilerServices.SpecialName]
        internal long GetStartXRefOffset()
        {
            return this.startXRefOffset;
        }

        [System.Runtime.CompilerServices.SpecialName]
        internal PdfDictionary GetTrailer()
        {
            return this.trailer;
        }

        [System.Runtime.CompilerServices.SpecialName]
        internal EncryptionHandler GetEncryptionHandler()
        {
            return this.encryptionHandler;
        }

        /// <summary>
        /// Caches keyed by object stream (a reader over its bytes) and by object number (the parsed
        /// object stream), so each object stream is read and prepared only once.
        /// </summary>
        Hashtable streamReaders = new System.Collections.Hashtable();
        Hashtable objectStreams = new System.Collections.Hashtable();

        /// <summary>
        /// Non-reference values come back unchanged. References are looked up by the number ᜅ
        /// returns; unknown numbers give an empty ContainerElement instead of an exception. The
        /// result, even a null one, is stored on the entry so later calls skip parsing.
        /// </summary>
        public IPdfObject Resolve(IPdfObject value)
        {
            if (value == null)
                throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("", 3));

            if (!(value is ScalarElement))
                return value;

            ScalarElement reference = value as ScalarElement;
            XRefEntry entry = this.GetEntry(reference.ᜅ());

            // Special case for a missing object 1: if object 2 has a direct, uncompressed entry,
            // object 1 is read at object 2's offset with the recovery flag set, and a new entry
            // holding the result is put into the table.
            if (entry == null && reference.ᜅ() == 1L)
            {
                XRefEntry nextEntry = this.GetEntry(2L);
                if (nextEntry == null || nextEntry.GetLocation() != null)
                    return new ContainerElement();

                PdfObjectReader nextReader = nextEntry.GetReader();
                long nextOffset = nextEntry.GetOffset();
                IPdfObject recovered;
                try
                {
                    bool recoveryFailed = false;
                    IPdfObject read = nextReader.SeekAndReadObject(nextOffset, 1L, true, ref recoveryFailed, false);
                    XRefEntry recoveredEntry = new XRefEntry(EntryKind.InUse, nextOffset, null, this);
                    recoveredEntry.Resolved = read;
                    entries[1] = recoveredEntry;
                    recovered = read;
                }
                catch
                {
                    // Any failure while recovering object 1 gives an empty container rather than
                    // an exception.
                    return new ContainerElement();
                }
                return recovered;
            }

            if (entry == null)
                return new ContainerElement();

            PdfObjectReader reader = entry.GetReader();
            long offset = entry.GetOffset();
            IPdfObject result;
            if (entry.Resolved != null)
            {
                result = entry.Resolved;
            }
            else if (entry.GetLocation() != null)
            {
                // A compressed object is read from its object stream's reader at the offset
                // GetOffset computed inside that stream.
                result = this.ReadObjectAt(reader, offset);
                if (this.GetEncryptionHandler() != null)
                {
                    IByteSink sink = result as IByteSink;
                    if (sink != null)
                        sink.Flush();
                }
            }
            else
            {
                // Direct object: when the read returns null and sets the failure flag, the code
                // retries. If the next object number has no direct entry, it retries at the same
                // offset with the last flag set. Otherwise it reads at the next object's offset
                // with the recovery flag set, and if that also fails, it falls back to the
                // same-offset retry.
                bool failed = false;
                result = reader.SeekAndReadObject(offset, reference.ᜅ(), false, ref failed, false);
                if (result == null && failed)
                {
                    XRefEntry followingEntry = this.GetEntry(reference.ᜅ() + 1L);
                    if (followingEntry == null || followingEntry.GetLocation() != null)
                    {
                        failed = false;
                        result = reader.SeekAndReadObject(offset, reference.ᜅ(), false, ref failed, true);
                    }
                    else
                    {
                        long followingOffset = followingEntry.GetOffset();
                        failed = false;
                        result = reader.SeekAndReadObject(followingOffset, reference.ᜅ(), true, ref failed, false);
                        if (result == null && failed)
                        {
                            failed = false;
                            result = reader.SeekAndReadObject(offset, reference.ᜅ(), false, ref failed, true);
                        }
                    }
                }
            }
            entry.Resolved = result;
            return result;
        }

        private IPdfObject ReadObjectAt(PdfObjectReader reader, long offset)
        {
            // Shared readers are moved to the offset before each read, since other entries may
            // have left them somewhere else.
            reader.JumpTo(offset);
            return reader.ReadNextObject();
        }

        internal void ReadXRefStream(ContentBase xrefStream, Hashtable table)
        {
            // Reads every subsection in order. The byte position each one returns is passed to the
            // next, so subsections consume consecutive rows of the same stream data.
            if (xrefStream == null)
                throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("", 19));

            xrefStream.ᢑ();
            ArrayList subsections = this.GetSubsections(xrefStream);
            int position = 0;
            foreach (Subsection subsection in subsections)
            {
                position = this.ReadSubsection(xrefStream, subsection, table, position);
            }
        }

        internal void ReadXRefTable(PdfObjectReader reader, Hashtable table)
        {
            // The section header gives the first object number and the row count. Each row
            // supplies an offset, a second number that is read and dropped, and a type code. Only
            // rows with code 'n' become in-use entries, numbered firstObject + index; for example,
            // a header of 10 3 numbers its rows 10, 11 and 12.
            long firstObject = (reader.ReadNextObject() as IntegerElement).ᜄ();
            long count = (reader.ReadNextObject() as IntegerElement).ᜄ();
            for (int index = 0; index < count; index++)
            {
                long offset = (reader.ReadNextObject() as IntegerElement).ᜄ();
                (reader.ReadNextObject() as IntegerElement).ᜄ();
                if (reader.ReadTypeCode() != 'n')
                    continue;

                XRefEntry entry = new XRefEntry(EntryKind.InUse, offset, null, this);
                long objectNumber = firstObject + index;
                // Keeps an entry already present from an earlier-read section instead of
                // overwriting it.
                if (!table.ContainsKey(objectNumber))
                    table[objectNumber] = entry;
            }
        }

        private PdfObjectReader GetStreamReader(CompressedObjectLocation location)
        {
            // A null location means the object lives directly in the main stream, so the shared
            // main reader is used.
            if (location == null)
            {
                return objectReader;
            }
            var objectStream = location.GetStream();

            var reader = streamReaders[objectStream] as PdfObjectReader;
            if (reader == null)
            {
                // Each object stream gets its own reader over a non-writable MemoryStream built
                // from the byte array ᢋ returns, cached so later objects in the same stream reuse
                // it.
                var seekable = new PdfSeekableReader(new System.IO.MemoryStream(objectStream.ᢋ(), false));
                reader = new PdfObjectReader(this, seekable);
                streamReaders[objectStream] = reader;
            }
            return reader;
        }

        private ContentBase GetObjectStream(long objectNumber)
        {
            ContentBase objectStream = objectStreams[objectNumber] as ContentBase;
            // On first use, the object stream is read through its own cross-reference entry with
            // object number -1. Write receives the encryption handler and the stream's number,
            // then ᢑ is called, before the stream is cached under its object number.
            if (objectStream == null)
            {
                XRefEntry entry = this.GetEntry(objectNumber);
                PdfObjectReader reader = entry.GetReader();
                bool flag = false;
                objectStream = reader.SeekAndReadObject(entry.GetOffset(), -1L, false, ref flag, false) as ContentBase;
                objectStream.Write(this.GetEncryptionHandler(), objectNumber);
                objectStream.ᢑ();
                objectStreams[objectNumber] = objectStream;
            }
            return objectStream;
        }

        private ArrayList GetSubsections(ContentBase xrefStream)
        {
            ArrayList arrayList = new System.Collections.ArrayList();

            // The value under the first decoded key must be non-zero. Without the second key, one
            // subsection covers objects 0 to size - 1.
            int size = (int)((xrefStream.jr(RepeatingCanvasInPdfPageEventParams.DecodeString("楙䨏㹑挓ౕ넗蔙滛츝䋟㓡㗣䛥血㇩簫쏭", 18)) as IntegerElement).ᜄ());
            if (size == 0)
            {
                throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("楙䨏挓䲕栗搙琛夝㜟㼡殣㫥", 18));
            }

            IPdfObject indexObject = xrefStream.jr(RepeatingCanvasInPdfPageEventParams.DecodeString("币", 18));
            if (indexObject == null)
            {
                arrayList.Add(new Subsection(size));
                return arrayList;
            }

            ElementList indexList = this.Resolve(indexObject) as ElementList;
            if (indexList == null)
            {
                throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("楙䨏㹑挓ౕ넗蔙滛츝䋟㓡㗣䛥血㇩簫쏭", 18));
            }
            // The list must hold pairs. For example, [0 5 10 2] becomes subsections (0, 5) and
            // (10, 2), and an odd count throws.
            if ((indexList.Count & 1) != 0)
            {
                throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("楙䨏㹑挓ౕ넗蔙滛츝䋟㓡㗣䛥血㇩簫쏭突", 18));
            }

            for (int index = 0; index < indexList.Count; index++)
            {
                int firstObject = (int)(indexList.ElementAt(index) as IntegerElement).ᜄ();
                index++;
                int count = (int)(indexList.ElementAt(index) as IntegerElement).ᜄ();
                arrayList.Add(new Subsection(firstObject, count));
            }
            return arrayList;
        }

        /// <summary>
        /// Decodes subsection.Count rows starting at byte position `position` and returns the
        /// position just past the last row. Each row holds one big-endian field per width, and the
        /// widths come from the list resolved from the stream's dictionary.
        /// </summary>
        private int ReadSubsection(ContentBase xrefStream, Subsection subsection, Hashtable table, int position)
        {
            int num = position;
            ElementList widthList = this.Resolve(xrefStream.jr(RepeatingCanvasInPdfPageEventParams.DecodeString("䛦", 8))) as ElementList;

            int length = widthList.Count;

            int[] widths = new int[length];

            for (int i = 0; i < length; i++)
            {
                widths[i] = (int)(widthList.ElementAt(i) as IntegerElement).ᜄ();
            }

            // A row's size is the sum of the widths; negative widths are rejected before any data
            // is read.
            long rowSize = 0L;
            for (int i = 0; i < length; i++)
            {
                if (widths[i] < 0)
                {
                    throw new Exception("Invalid cross-reference stream field width");
                }
                rowSize += widths[i];
            }

            // At least three slots, so fields[1] and fields[2] are safe to read when fewer widths
            // are given; slots with no width are never written and stay zero.
            long[] fields = new long[Math.Max(length, 3)];

            byte[] data = xrefStream.ᢋ();

            for (int index = 0; index < subsection.Count; index++)
            {
                // Checks before each row that a whole row still fits in the data, so no single
                // byte read inside the row can run past the end.
                if (num < 0 || num + rowSize > data.Length)
                {
                    throw new Exception("Cross-reference stream data is too short");
                }
                for (int j = 0; j < length; j++)
                {
                    // Builds each field big-endian; for example, widths [1, 2, 1] and bytes 01 00
                    // 0F 00 give type 1, offset 15 and a third field of 0.
                    int value = 0;
                    for (int k = 0; k < widths[j]; k++)
                    {
                        value <<= 8;
                        value += data[num++];
                    }
                    fields[j] = value;
                }

                long offset = 0L;
                CompressedObjectLocation location = null;
                // Type 1 keeps the byte offset. Type 2 records the object stream number and the
                // index inside it, with GetObjectStream as a lazy loader. Type 0 creates no entry,
                // and any other type creates an entry with offset 0 and no location.
                if (fields[0] == 1L)
                {
                    offset = fields[1];
                }
                else if (fields[0] == 2L)
                {
                    location = new CompressedObjectLocation(fields[1], fields[2], new StreamLoader(this.GetObjectStream));
                }

                XRefEntry entry = null;
                if (fields[0] != 0L)
                {
                    entry = new XRefEntry((EntryKind)(int)fields[0], offset, location, this);
                }

                if (entry != null)
                {
                    // Object numbers run on from the subsection's first number; an entry already
                    // in the table is kept.
                    long key = subsection.FirstObject + index;
                    if (!table.ContainsKey(key))
                    {
                        table[key] = entry;
                    }
                }
            }
            return num;
        }

        [System.Runtime.CompilerServices.SpecialName]
        public PdfSeekableReader GetSeekableReader()
        {
            // Created lazily over the input stream and shared by the main object reader.
            if (this.seekableReader == null)
                this.seekableReader = new PdfSeekableReader(this.stream);

            return this.seekableReader;
        }

        [System.Runtime.CompilerServices.SpecialName]
        public PdfObjectReader GetObjectReader()
        {
            if (this.objectReader == null)
                this.objectReader = new PdfObjectReader(this, this.GetSeekableReader());

            return this.objectReader;
        }

        [System.Runtime.CompilerServices.SpecialName]
        internal ObjectResolver.XRefEntry GetEntry(long objectNumber)
        {
            ObjectResolver.XRefEntry result;

            object obj = this.entries[objectNumber];
            if (obj == null)
                return null;

            result = (obj as ObjectResolver.XRefEntry);
            return result;
        }

        /// <summary>
        /// Points at an object stored inside an object stream. The stream is loaded through the
        /// delegate only when first requested, then kept.
        /// </summary>
        public class CompressedObjectLocation
        {
            private long streamNumber;
            private long index;
            private ContentBase stream;
            private ObjectResolver.StreamLoader streamLoader;

            [System.Runtime.CompilerServices.SpecialName]
            public long GetIndex()
            {
                return this.index;
            }

            [System.Runtime.CompilerServices.SpecialName]
            public ContentBase GetStream()
            {
                if (stream == null)
                    stream = streamLoader.Invoke(this.streamNumber);

                return stream;
            }

            [System.Runtime.CompilerServices.SpecialName]
            internal long GetStreamNumber()
            {
                return this.streamNumber;
            }

            public CompressedObjectLocation(long streamNumber, long index, ObjectResolver.StreamLoader streamLoader)
            {
                this.streamNumber = streamNumber;
                this.index = index;
                this.streamLoader = streamLoader;
            }
        }

        /// <summary>
        /// One cross-reference row. It holds either a direct offset or a compressed location, picks
        /// its reader lazily, and carries the parsed object in Resolved once Resolve has run.
        /// </summary>
        internal class XRefEntry
        {
            private ObjectResolver.EntryKind kind;
            private ObjectResolver.CompressedObjectLocation location;
            private PdfObjectReader reader;
            private long offset;
            private ObjectResolver resolver;
            public IPdfObject Resolved;

            [System.Runtime.CompilerServices.SpecialName]
            public PdfObjectReader GetReader()
            {
                if (this.reader == null)
                {
                    // A null location gives the resolver's main reader; otherwise the reader over
                    // the object stream's bytes is used.
                    this.reader = resolver.GetStreamReader(this.location);
                }
                return this.reader;
            }

            [System.Runtime.CompilerServices.SpecialName]
            public long GetOffset()
            {
                // Offset 0 marks an offset not yet computed, which only compressed entries work
                // out here. The reader is moved to the start of the object stream, and the index
                // must lie within the integer read from the stream's dictionary.
                if (offset == 0)
                {
                    if (this.GetLocation() != null)
                    {
                        PdfObjectReader streamReader = this.GetReader();
                        streamReader.JumpTo(0L);
                        int count = (int)(this.GetLocation().GetStream().jr(RepeatingCanvasInPdfPageEventParams.DecodeString("惶", 10)) as IntegerElement).ᜄ();
                        streamReader.ClearPendingObjects();
                        long index = this.GetLocation().GetIndex();
                        if (index >= 0 && index < count)
                        {
                            int entryOffset = 0;
                            // Reads index + 1 number pairs and keeps the second number of the last
                            // pair; for index 2 the third pair supplies it. A value from the
                            // stream's dictionary is then added to give the reader position.
                            for (long i = 0; i <= index; i++)
                            {
                                (streamReader.ReadNextObject() as IntegerElement).ᜄ();
                                entryOffset = (int)(streamReader.ReadNextObject() as IntegerElement).ᜄ();
                            }
                            this.offset = entryOffset;
                            long first = (int)(this.GetLocation().GetStream().jr(RepeatingCanvasInPdfPageEventParams.DecodeString("惶", 10)) as IntegerElement).ᜄ();
                            this.offset += first;
                        }
                        else
                        {
                            // An index out of range throws, naming the object stream number in the
                            // message.
                            throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("鞎븚阢谤䇪ↆᚼι⮀Ầݢ䵄蛆雈", 10) + this.GetLocation().GetStreamNumber());
                        }
                    }
                }
                return this.offset;
            }

            [System.Runtime.CompilerServices.SpecialName]
            public ObjectResolver.CompressedObjectLocation GetLocation()
            {
                return this.location;
            }

            public XRefEntry(ObjectResolver.EntryKind kind, long offset, ObjectResolver.CompressedObjectLocation location, ObjectResolver resolver)
            {
                this.kind = kind;
                this.offset = offset;
                this.location = location;
                this.resolver = resolver;
            }
        }

        /// <summary>
        /// A run of consecutive object numbers; the one-argument form starts at object 0.
        /// </summary>
        private struct Subsection
        {
            public int FirstObject;
            public int Count;

            public Subsection(int firstObject, int count)
            {
                this.FirstObject = firstObject;
                this.Count = count;
            }

            public Subsection(int count)
            {
                this.FirstObject = 0;
                this.Count = count;
            }
        }

        /// <summary>
        /// Numbered to match the type field decoded in ReadSubsection, which is cast straight to
        /// this enum.
        /// </summary>
        public enum EntryKind : int
        {
            Free = 0,
            InUse = 1,
            Compressed = 2,
        }

        /// <summary>
        /// Lets a compressed location load its object stream by number without holding the
        /// resolver; ReadSubsection passes GetObjectStream.
        /// </summary>
        public delegate ContentBase StreamLoader(long objectNumber);
    }
}
