using System;
using System.Collections;
using System.IO;
using System.Text;
using DradaVexPdf;

namespace LanriVia
{
    internal class PdfWriter : IDisposable
    {
        public class XrefEntry
        {
            private long objectId;

            public int generation;

            private long position;

            private ContentWriter contentWriter;

            public PdfReader.EntryKind kind;

            private PdfWriter writer;

            internal long GetOffset()
            {
                if (objectId == 0L && contentWriter != null)
                {
                    objectId = writer.GetOrCreateReference(contentWriter).ObjectId;
                }
                return objectId;
            }

            internal long GetObjectNumber()
            {
                if (contentWriter == null)
                {
                    return position;
                }
                return contentWriter.GetOffset(position);
            }

            public XrefEntry(long entryPosition, PdfReference reference)
            {
                if (reference == null)
                {
                    throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("", 2));
                }
                position = entryPosition;
                generation = reference.PageIndex;
                objectId = reference.ObjectId;
                kind = PdfReader.EntryKind.InUse;
            }

            public XrefEntry(long entryPosition, PdfReference reference, bool free)
                : this(entryPosition, reference)
            {
                if (reference == null)
                {
                    throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("", 14));
                }
                kind = (free ? PdfReader.EntryKind.Free : PdfReader.EntryKind.InUse);
            }

            public XrefEntry(PdfWriter owner, ContentWriter source, PdfReference reference)
            {
                writer = owner;
                contentWriter = source;
                position = reference.ObjectId;
                kind = PdfReader.EntryKind.Compressed;
            }
        }

        private PdfReader reader;

        private PdfDictionary catalog;

        private Stream stream;

        private int objectCount;

        private bool disposed;

        private IPdfElement trailer;

        private Hashtable entries = new Hashtable();

        private Hashtable objects = new Hashtable();

        private Hashtable pages = new Hashtable();

        private Hashtable references = new Hashtable();

        private ElementWalker currentPage;

        private bool reset;

        private bool finished;

        private bool pageBuffered;

        private Stack referenceStack = new Stack();

        private long maxGeneration;

        public PdfDictionary GetCatalog()
        {
            if (catalog == null)
            {
                catalog = ResolveObjectAt(reader.CurrentReference(), 0) as PdfDictionary;
            }
            return catalog;
        }

        internal int AllocateObjectNumber()
        {
            if (GetObjectCount() == 0)
            {
                int first = GetObjectCount();
                SetObjectCount(first + 1);
            }
            int num = GetObjectCount();
            SetObjectCount(num + 1);
            return num;
        }

        internal PdfReader GetFile()
        {
            return reader;
        }

        internal int GetObjectCount()
        {
            if (objectCount == 0)
            {
                IPdfElement size = null;
                if (reader != null)
                {
                    size = reader.Trailer()[RepeatingCanvasInPdfPageEventParams.DecodeString("", 19)];
                }
                LongItem item = (size == null) ? new LongItem() : ResolveObject(size) as LongItem;
                objectCount = (int)item.GetValue();
            }
            return objectCount;
        }

        internal void SetObjectCount(int count)
        {
            if (count == 0)
            {
                throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("", 10));
            }
            objectCount = count;
        }

        internal ElementWalker GetCurrentPage()
        {
            return currentPage;
        }

        internal void SetCurrentPage(ElementWalker page)
        {
            if (page == null)
            {
                throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("", 3));
            }
            currentPage = page;
        }

        internal bool IsPageBuffered()
        {
            if (finished)
            {
                return pageBuffered;
            }
            if (reader == null)
            {
                return pageBuffered;
            }
            return reader.Trailer() is ContentBuffer;
        }

        internal void SetPageBuffered(bool buffered)
        {
            pageBuffered = buffered;
        }

        internal PdfDictionary GetPagesRoot()
        {
            if (trailer == null)
            {
                trailer = ((reader == null) ? new ContentBuffer() : reader.Trailer());
            }
            return trailer as PdfDictionary;
        }

        internal void WriteObject(PdfSecurityHandler handler)
        {
            reader.SetDocument(handler);
        }

        public PdfWriter(Stream input)
        {
            if (input == null)
            {
                throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("", 14));
            }
            stream = input;
            reader = new PdfReader(input);
        }

        public PdfWriter()
        {
        }

        public IPdfElement ResolveObject(IPdfElement element)
        {
            return ResolveObjectAt(element, -1);
        }

        public IPdfElement ResolveObjectAt(IPdfElement element, int pageIndex)
        {
            return ResolveObjectCore(element, true, pageIndex);
        }

        public IPdfElement ResolveObjectWithMode(IPdfElement element, bool load)
        {
            return ResolveObjectCore(element, load, -1);
        }

        public IPdfElement ResolveObjectCore(IPdfElement element, bool load, int pageIndex)
        {
            IPdfElement result = element;
            if (element is PageWrapper)
            {
                result = ((PageWrapper)element).Inner;
            }
            else if (element is PdfReference)
            {
                PdfReference reference = element as PdfReference;
                referenceStack.Push(reference);
                IPdfElement resolved = GetCachedObject(reference);
                if (resolved == null)
                {
                    resolved = reader.ResolveObject(element);
                    resolved = WrapPage(resolved, pageIndex);
                    CacheObject(reference, resolved);
                    RepeatingCanvasElement3 page = resolved as RepeatingCanvasElement3;
                    if (page != null)
                    {
                        CachePage(reference, page);
                    }
                }
                if (resolved != null)
                {
                    references[resolved] = reference;
                }
                result = resolved;
            }
            IPdfWritable writable = result as IPdfWritable;
            if (GetCurrentPage() != null && GetCurrentPage().IsVisible())
            {
                DecryptArray(result as PdfArray);
            }
            if (writable != null && !writable.IsLoaded() & load)
            {
                writable.LoadFrom(this, pageIndex);
            }
            if (element is PdfReference)
            {
                referenceStack.Pop();
            }
            return result;
        }

        public static IPdfElement UnwrapObject(IPdfElement element)
        {
            PageWrapper wrapper = element as PageWrapper;
            if (wrapper != null)
            {
                element = wrapper.Inner;
            }
            return element;
        }

        private void DecryptArray(PdfArray array)
        {
            if (GetCurrentPage().IsVisible() && array != null && !array.IsFinalized() && referenceStack.Count > 0)
            {
                PdfSecurityHandler handler = GetCurrentPage().Outlines.Font();
                long objectId = (referenceStack.Peek() as PdfReference).ObjectId;
                array.ReadFrom(handler, objectId);
            }
        }

        public void RegisterObject(long position, PdfReference reference)
        {
            if (reference == null)
            {
                throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("", 8));
            }
            entries[reference.ObjectId] = new XrefEntry(position, reference);
            maxGeneration = Math.Max(maxGeneration, reference.PageIndex);
        }

        public void RegisterPageSource(ContentWriter source, PdfReference reference)
        {
            entries[reference.ObjectId] = new XrefEntry(this, source, reference);
            maxGeneration = Math.Max(maxGeneration, source.Count2);
        }

        public void RegisterObjectWithMode(long position, PdfReference reference, bool free)
        {
            if (reference == null)
            {
                throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("", 0));
            }
            entries[reference.ObjectId] = new XrefEntry(position, reference, free);
            maxGeneration = Math.Max(maxGeneration, reference.PageIndex);
        }

        public void WriteFile(PdfStreamWriter output)
        {
            if (output == null)
            {
                throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("", 16));
            }
            long num = output.BaseStream.Position;
            RegisterObjectWithMode(0L, new PdfReference(0L, -1), true);
            long previousXref = (reader == null) ? 0L : reader.XrefOffset();
            if (reset)
            {
                previousXref = 0L;
            }
            if (IsPageBuffered())
            {
                ContentBuffer xrefStream = BuildXrefStream(previousXref, num);
                xrefStream.Lock();
                GetCurrentPage().Renderer().WriteElement(xrefStream, output);
            }
            else
            {
                output.WriteString(RepeatingCanvasInPdfPageEventParams.DecodeString("", 16));
                output.WriteString(RepeatingCanvasInPdfPageEventParams.DecodeString("", 16));
                WriteXrefTable(output);
                WriteTrailer(output, GetObjectCount(), previousXref);
            }
            WriteStartXref(output, num);
        }

        internal void MapReference(IPdfElement source, IPdfElement target)
        {
            if (source == null)
            {
                throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("", 12));
            }
            if (target == null)
            {
                throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("", 12));
            }
            PdfReference reference = references[source] as PdfReference;
            if (reference != null)
            {
                references[target] = reference;
                CacheObject(reference, target);
            }
        }

        internal void AddPageObject(IPdfElement element)
        {
            if (element == null)
            {
                throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("", 15));
            }
            GetCurrentPage().RegisterElement(element);
        }

        internal PdfReference GetOrCreateReference(IPdfElement element)
        {
            bool created;
            return GetReference(element, out created);
        }

        internal PdfReference GetReference(IPdfElement element, out bool created)
        {
            bool isNew = false;
            if (element is PageWrapper)
            {
                element = ((PageWrapper)element).Inner;
            }
            if (element is IPdfLayer)
            {
                element = ((IPdfLayer)element).GetContainer();
            }
            PdfReference reference = references[element] as PdfReference;
            if (reference == null)
            {
                reference = new PdfReference(AllocateObjectNumber(), 0);
                references[element] = reference;
                isNew = true;
            }
            created = isNew || reset;
            return reference;
        }

        internal void ResetWriter()
        {
            reader.Trailer().RemoveByName(RepeatingCanvasInPdfPageEventParams.DecodeString("", 16));
            reader.Trailer().RemoveByName(RepeatingCanvasInPdfPageEventParams.DecodeString("", 16));
            references.Clear();
            objectCount = 0;
            reset = true;
        }

        internal void MarkFinished()
        {
            finished = true;
        }

        private IPdfElement WrapPage(IPdfElement element, int pageIndex)
        {
            if (element is RepeatingCanvasElement3)
            {
                return element;
            }
            PdfDictionary dictionary = element as PdfDictionary;
            if (dictionary == null || !dictionary.ContainsName(RepeatingCanvasInPdfPageEventParams.DecodeString("", 7)))
            {
                return element;
            }
            IPdfElement typeElement = dictionary[RepeatingCanvasInPdfPageEventParams.DecodeString("", 7)];
            TextValue type = ResolveObjectCore(typeElement, false, pageIndex) as TextValue;
            if (type != null && type.Text == RepeatingCanvasInPdfPageEventParams.DecodeString("", 7) && !dictionary.ContainsName(RepeatingCanvasInPdfPageEventParams.DecodeString("", 7)))
            {
                element = new RepeatingCanvasElement3(GetCurrentPage(), this, dictionary, pageIndex);
            }
            return element;
        }

        private ContentBuffer BuildXrefStream(long previousXref, long position)
        {
            ContentBuffer buffer = (reader != null) ? new ContentBuffer() : GetPagesRoot() as ContentBuffer;
            ElementList index = new ElementList();
            PdfReference reference = GetOrCreateReference(buffer);
            RegisterObject(position, reference);
            long start = 0L;
            long count = 0L;
            int[] widths = new int[3]
            {
                1,
                8,
                1
            };
            widths[1] = Math.Max(GetByteWidth((ulong)position), GetByteWidth((ulong)GetObjectCount()));
            widths[2] = GetByteWidth((ulong)maxGeneration);
            MemoryStream memoryStream = new MemoryStream(100);
            try
            {
                using (BinaryWriter binaryWriter = new BinaryWriter(memoryStream))
                {
                    while ((count = NextSection(ref start)) > 0L)
                    {
                        index.AddElement(new LongItem(start));
                        index.AddElement(new LongItem(count));
                        WriteXrefStreamEntries(binaryWriter, start, count, widths);
                        start += count;
                    }
                    binaryWriter.Flush();
                    buffer.SetBytes(memoryStream.ToArray());
                }
            }
            finally
            {
                memoryStream.Dispose();
            }
            ((PdfDictionary)buffer).SetElementByName(RepeatingCanvasInPdfPageEventParams.DecodeString("", 16), index);
            ((PdfDictionary)buffer).SetElementByName(RepeatingCanvasInPdfPageEventParams.DecodeString("", 16), new LongItem((long)GetObjectCount()));
            if (previousXref != 0L)
            {
                ((PdfDictionary)buffer).SetElementByName(RepeatingCanvasInPdfPageEventParams.DecodeString("", 16), new LongItem(previousXref));
            }
            ((PdfDictionary)buffer).SetElementByName(RepeatingCanvasInPdfPageEventParams.DecodeString("", 16), new TextValue(RepeatingCanvasInPdfPageEventParams.DecodeString("", 16)));
            ((PdfDictionary)buffer).SetElementByName(RepeatingCanvasInPdfPageEventParams.DecodeString("", 16), new ElementList(widths));
            if (reader != null)
            {
                foreach (DictionaryEntryWrapper item in reader.Trailer())
                {
                    TextValue key = item.GetKey();
                    if (!((PdfDictionary)buffer).Contains2(key) && key.Text != RepeatingCanvasInPdfPageEventParams.DecodeString("", 16))
                    {
                        ((PdfDictionary)buffer).Add(key, item.GetValue());
                    }
                }
            }
            ResetIdStrings((PdfDictionary)buffer);
            return buffer;
        }

        private int GetByteWidth(ulong value)
        {
            if (value >= 4294967295UL)
            {
                return 8;
            }
            if (value >= 65535UL)
            {
                if (value >= 16777215UL)
                {
                    return 4;
                }
                return 3;
            }
            if (value >= 255UL)
            {
                return 2;
            }
            return 1;
        }

        private void WriteXrefStreamEntries(BinaryWriter output, long start, long count, int[] widths)
        {
            long num = start;
            while (num < start + count)
            {
                XrefEntry entry = entries[num] as XrefEntry;
                output.Write((byte)entry.kind);
                switch (entry.kind)
                {
                    case PdfReader.EntryKind.Free:
                        WriteBigEndian(output, entry.GetOffset(), widths[1]);
                        WriteBigEndian(output, entry.generation, widths[2]);
                        break;
                    case PdfReader.EntryKind.InUse:
                        WriteBigEndian(output, entry.GetObjectNumber(), widths[1]);
                        WriteBigEndian(output, entry.generation, widths[2]);
                        break;
                    case PdfReader.EntryKind.Compressed:
                        WriteBigEndian(output, entry.GetOffset(), widths[1]);
                        WriteBigEndian(output, entry.GetObjectNumber(), widths[2]);
                        break;
                    default:
                        throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("", 9));
                }
                num++;
            }
        }

        private void WriteBigEndian(BinaryWriter output, long value, int width)
        {
            for (int num = width - 1; num >= 0; num--)
            {
                byte b = (byte)((value >> (num << 3)) & 0xFF);
                output.Write(b);
            }
        }

        private IPdfElement GetCachedObject(PdfReference reference)
        {
            return objects[reference] as IPdfElement;
        }

        private void CacheObject(PdfReference reference, IPdfElement element)
        {
            objects[reference] = element;
        }

        private void CachePage(PdfReference reference, RepeatingCanvasElement3 page)
        {
            pages[reference] = page;
        }

        private void WriteXrefTable(PdfStreamWriter output)
        {
            if (output == null)
            {
                throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("", 8));
            }
            long start = 0L;
            long count = 0L;
            do
            {
                count = NextSection(ref start);
                WriteXrefSection(output, start, count);
                start += count;
            }
            while (count != 0L);
        }

        private long NextSection(ref long start)
        {
            long count = 0L;
            int total = GetObjectCount();
            if (start >= total)
            {
                return count;
            }
            long index = start;
            while (index < total && entries[index] == null)
            {
                index++;
            }
            start = index;
            while (index < total && entries[index] != null)
            {
                count++;
                index++;
            }
            return count;
        }

        private void WriteXrefSection(PdfStreamWriter output, long start, long count)
        {
            if (output == null)
            {
                throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("", 14));
            }
            if (count <= 0L)
            {
                return;
            }
            if (start < GetObjectCount())
            {
                output.WriteString(string.Format(RepeatingCanvasInPdfPageEventParams.DecodeString("", 14), start, count, RepeatingCanvasInPdfPageEventParams.DecodeString("", 14)));
                for (long index = start; index < start + count; index++)
                {
                    XrefEntry entry = entries[index] as XrefEntry;
                    string line = FormatXrefLine(entry.GetObjectNumber(), entry.generation, entry.kind == PdfReader.EntryKind.Free);
                    output.WriteString(line);
                }
            }
        }

        internal static string FormatXrefLine(long position, long generation, bool free)
        {
            StringBuilder builder = new StringBuilder();
            builder.Append(position.ToString(RepeatingCanvasInPdfPageEventParams.DecodeString("", 14)));
            ushort generationValue = (ushort)generation;
            builder.Append(generationValue.ToString(RepeatingCanvasInPdfPageEventParams.DecodeString("", 14)));
            builder.Append(free ? RepeatingCanvasInPdfPageEventParams.DecodeString("", 14) : RepeatingCanvasInPdfPageEventParams.DecodeString("", 14));
            builder.Append(RepeatingCanvasInPdfPageEventParams.DecodeString("", 14));
            return builder.ToString();
        }

        private void WriteTrailer(PdfStreamWriter output, long count, long previousXref)
        {
            if (output == null)
            {
                throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("", 1));
            }
            output.WriteString(RepeatingCanvasInPdfPageEventParams.DecodeString("", 1));
            PdfDictionary dictionary = GetPagesRoot();
            if (previousXref != 0L)
            {
                dictionary.SetElementByName(RepeatingCanvasInPdfPageEventParams.DecodeString("", 1), new LongItem(previousXref));
            }
            ResetIdStrings(dictionary);
            dictionary.SetElementByName(RepeatingCanvasInPdfPageEventParams.DecodeString("", 1), new LongItem((long)objectCount));
            dictionary = new PdfDictionary(dictionary);
            dictionary.Serialize(output);
        }

        private void ResetIdStrings(PdfDictionary dictionary)
        {
            ElementList list = ResolveObject(dictionary[RepeatingCanvasInPdfPageEventParams.DecodeString("", 0)]) as ElementList;
            if (list == null)
            {
                return;
            }
            foreach (PdfString item in list)
            {
                item.SetEncoding(PdfString.TextEncoding.Ansi);
                item.DecodeText();
                item.SetDirty(false);
            }
        }

        private void WriteStartXref(PdfStreamWriter output, long position)
        {
            if (output == null)
            {
                throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("", 10));
            }
            output.WriteString(RepeatingCanvasInPdfPageEventParams.DecodeString("", 10));
            output.WriteString(position.ToString() + RepeatingCanvasInPdfPageEventParams.DecodeString("", 10));
            output.WriteString(RepeatingCanvasInPdfPageEventParams.DecodeString("", 10));
        }

        public void Dispose()
        {
            if (!disposed)
            {
                stream = null;
                if (entries != null)
                {
                    entries.Clear();
                    entries = null;
                }
                if (objects != null)
                {
                    objects.Clear();
                    objects = null;
                }
                if (references != null)
                {
                    references.Clear();
                    references = null;
                }
                reader = null;
                catalog = null;
                trailer = null;
                currentPage = null;
                disposed = true;
            }
        }
    }
}
