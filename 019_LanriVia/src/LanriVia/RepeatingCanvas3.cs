/*
 * Builds a PDF dictionary holding three content groups (start, end and step) and writes them under
 * their own entries only when the dictionary is serialized. Each missing group is created on
 * demand as a RepeatingCanvas sized to the stored bounds. An ElementIndex can take the place of
 * the start group with a keyed set of canvases, each made on its first lookup. ContentWriter
 * serializes elements back to back into a memory buffer and records each object id against the
 * byte position where that object starts. On its own serialization it emits a text table of id and
 * position pairs, followed by the buffered object bytes. Both classes need a non-null
 * ElementWalker, which supplies the repeat mode, the outline scope and the owner of the object
 * writer.
 */
using System;
using System.Reflection;
using System.Drawing;
using System.IO;
using System.Data.Common;


namespace LanriVia
{
    internal class RepeatingCanvas3 : PdfDictionary, IBoundsAccessor
    {
        /// <summary>
        /// Start group. Serialize writes it under the start entry, unless an ElementIndex exists,
        /// in which case the index is written instead.
        /// </summary>
        private ElementGroup start;

        private ElementGroup end;

        /// <summary>
        /// Step group. SetStart points it at the same object as start when no step was set yet, so
        /// both entries then refer to one canvas.
        /// </summary>
        private ElementGroup step;

        /// <summary>
        /// Only the Size of these bounds is used, to size each canvas CreateCanvas makes. Changing
        /// the bounds later does not resize canvases that already exist.
        /// </summary>
        private RectangleF bounds;

        /// <summary>
        /// Keyed canvases. Once this exists, AddStartEntry writes it in place of the start group.
        /// </summary>
        private ElementIndex elements;

        private ElementIndex endElements;

        private ElementIndex stepElements;

        /// <summary>
        /// Required by the constructor. Its repeat mode decides whether end and step are written,
        /// and it is handed to every canvas created here.
        /// </summary>
        private ElementWalker walker;
        [System.Runtime.CompilerServices.SpecialName]
        public ElementGroup GetStart()
        {
            // Creates the start canvas on first read, so GetStart never returns null.
            if (this.start != null)
            {
                return this.start;
            }
            this.start = this.CreateCanvas();
            return this.start;
        }

        [System.Runtime.CompilerServices.SpecialName]
        public void SetStart(ElementGroup value)
        {
            // Acts only when the value changes. A new start also becomes the step group while step
            // is still null, so a later GetStep returns that same group instead of a fresh canvas.
            if (this.start != value)
            {
                this.start = value;
                if (this.step == null)
                {
                    this.step = this.start;
                }
            }
        }

        [System.Runtime.CompilerServices.SpecialName]
        public ElementGroup GetEnd()
        {
            // Lazy creation. AddEndAndStepEntries reads the field directly, so an end group that
            // was never read or set produces no entry.
            if (this.end == null)
            {
                this.end = this.CreateCanvas();
            }
            return this.end;
        }

        [System.Runtime.CompilerServices.SpecialName]
        public void SetEnd(ElementGroup value)
        {
            this.end = value;
        }

        [System.Runtime.CompilerServices.SpecialName]
        public ElementGroup GetStep()
        {
            // Same lazy creation as GetEnd. Step is also filled by SetStart when it was null at
            // that point.
            if (this.step == null)
            {
                this.step = this.CreateCanvas();
            }
            return this.step;
        }

        [System.Runtime.CompilerServices.SpecialName]
        public void SetStep(ElementGroup value)
        {
            this.step = value;
        }

        [System.Runtime.CompilerServices.SpecialName]
        public RectangleF Bounds()
        {
            return this.bounds;
        }

        [System.Runtime.CompilerServices.SpecialName]
        public void Bounds(RectangleF value)
        {
            this.bounds = value;
        }

        [System.Runtime.CompilerServices.SpecialName]
        public ElementIndex Elements()
        {
            // Just calling Elements() creates the index, and from then on serialization writes the
            // index instead of the start group.
            if (this.elements == null)
            {
                this.elements = new ElementIndex(this);
            }
            return this.elements;
        }

        /// used internally
        /// 
        public RepeatingCanvas3(ElementWalker walker, RectangleF bounds)
        {
            // A walker is mandatory because CreateCanvas and AddEndAndStepEntries both use it.
            if (walker == null)
            {
                throw new Exception(Strings.item_1004);
            }
            this.walker = walker;
            this.Bounds(bounds);
        }

        /// <summary>
        /// Save object to stream
        /// </summary>
        /// <param name="output"></param>
        public override void Serialize(PdfStreamWriter output)
        {
            if (output == null)
            {
                throw new Exception(Strings.item_1005);
            }
            // The entries are added before base.Serialize so that the base dictionary writes them:
            // start first, then end and step.
            this.AddStartEntry();
            this.AddEndAndStepEntries();
            base.Serialize(output);
        }

        /// store start entry
        /// 
        private void AddStartEntry()
        {
            // With neither a start group nor an index, a blank canvas is created so the start
            // entry is never missing.
            if (this.start == null && this.elements == null)
            {
                this.start = this.CreateCanvas();
            }
            IPdfElement item;
            if (this.elements != null)
            {
                item = this.elements;
            }
            else
            {
                item = (IPdfElement)this.start;
            }
            var wrapper = new PageWrapper(item);
            this.Add(Strings.itemt_1008, wrapper);
        }

        /// store end and step entries
        /// 
        private void AddEndAndStepEntries()
        {
            // When the repeat mode is Hidden, only the start entry is written.
            if (this.walker.RepeatMode() == ColorMode.Hidden) return;

            IPdfElement item;
            if (this.endElements != null)
            {
                item = this.endElements;
            }
            else
            {
                item = (IPdfElement)this.end;
            }
            // A null end group adds no end entry.
            if (item != null)
            {
                var wrapper = new PageWrapper(item);
                this.Add(Strings.itemt_1009, wrapper);
            }

            if (this.stepElements != null)
            {
                item = this.stepElements;
            }
            else
            {
                item = (IPdfElement)this.step;
            }
            // A null step group adds no step entry. A step that was set equal to start is written
            // as a second wrapper around the same object.
            if (item != null)
            {
                var wrapper2 = new PageWrapper(item);
                this.Add(Strings.itemt_1010, wrapper2);
            }
        }
   
        /// create an empty canvas of the bounds size
        /// 
        private ElementGroup CreateCanvas()
        {
            // Every canvas receives the walker and the current bounds size, for example 200 by 50
            // when the bounds are (10, 10, 200, 50).
            return new RepeatingCanvas(this.walker, this.Bounds().Size);
        }

        /// <summary>
        /// Dictionary of canvases keyed by TextValue, owned by one RepeatingCanvas3 whose
        /// CreateCanvas it uses.
        /// </summary>
        [DefaultMember("Item")]
        public class ElementIndex : PdfDictionary
        {
            private RepeatingCanvas3 owner;
            [System.Runtime.CompilerServices.SpecialName]
            public ElementGroup GetItem(TextValue key)
            {
                // When the key has no PageWrapper value, a new canvas is wrapped and added under
                // the key, so a second call with the same key returns the canvas made by the
                // first.
                var item = this[key] as PageWrapper;
                if (item == null)
                {
                    item = new PageWrapper(this.owner.CreateCanvas() as RepeatingCanvas);
                    this.Add(key, item);
                }

                return item.Inner as ElementGroup;
            }

            public ElementIndex(RepeatingCanvas3 owner)
            {
                this.owner = owner;
            }
        }
    }

    internal class ContentWriter : ContentBuffer
    {
        /// <summary>
        /// Maps the byte position where each object starts in the buffer to that object's id.
        /// WriteOffsets enumerates it to build the table.
        /// </summary>
        private SortedArrayMap offsets;

        /// <summary>
        /// Holds the serialized objects back to back. It starts with a capacity of 1000 bytes and
        /// grows as needed.
        /// </summary>
        private MemoryStream buffer;

        /// <summary>
        /// Exists only inside Serialize, where it is created and disposed by a using block.
        /// </summary>
        private StreamWriter writer;

        private PdfStreamWriter objectWriter;

        private ElementWalker walker;

        /// <summary>
        /// Get count of cache items
        /// </summary>
        internal int ObjectCount()
        {
            return this.offsets.Count;
        }
    
        /// used internally
        /// 
        /// <param name="walker"></param>
        internal ContentWriter(ElementWalker walker)
        {
            if (walker == null)
            {
                throw new Exception(Strings.item_1004);
            }
            this.walker = walker;
            // The object writer writes into the buffer, so WriteObject output accumulates there
            // until Serialize copies it out.
            this.buffer = new MemoryStream(1000);
            this.objectWriter = new PdfStreamWriter(this.buffer);
            this.objectWriter.Owner = this.walker;
            this.offsets = new SortedArrayMap(16);
        }

        /// Store content in cache
        /// 
        /// <param name="element"></param>
        /// <param name="reference"></param>
        public void WriteObject(IPdfElement element, PdfReference reference)
        {
            // The position is read before serializing, so it marks the object's first byte. For
            // example, if the first object starts at 0 and writes 57 bytes, the next one is
            // recorded at 57.
            var position = this.objectWriter.Position;
            this.offsets[position] = reference.ObjectId;
            var scope = this.walker.Outlines;
            // The walker's outline scope is suspended while the element writes itself and resumed
            // afterwards.
            scope.Suspend();
            element.Serialize(this.objectWriter);
            scope.Resume();
        }

        /// Get the index of the given value
        /// 
        /// <param name="value"></param>
        public int GetOffset(long value)
        {
            // Searches the map's values, which are object ids, and returns the index of the match
            // rather than a byte position.
            return this.offsets.IndexOfValue(value);
        }

        /// Save cache content to stream
        /// 
        /// <param name="output"></param>
        public override void Serialize(PdfStreamWriter output)
        {
            // The capacity is the buffered object bytes plus 100 bytes of room for the offset
            // table.
            using (var data = new MemoryStream((int)this.buffer.Length + 100))
            {
                using (this.writer = new StreamWriter(data))
                {
                    // The table is written first and flushed, so BaseStream.Position equals the
                    // table's byte length. That length is stored before the object bytes follow
                    // it.
                    this.WriteOffsets();
                    this.writer.Flush();
                    this.SetElementByName(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 2), new LongItem(this.writer.BaseStream.Position));
                    // AppendObjects writes straight to BaseStream and bypasses the text writer.
                    // The flush just above keeps the table bytes ahead of the object bytes.
                    this.AppendObjects();
                    this.writer.Flush();
                    // The flushed stream, table then objects, becomes the content bytes of this
                    // buffer.
                    this.SetBytes(data.ToArray());
                }
            }
            // The object count is taken after the bytes are built. It equals ObjectCount().
            this.SetElementByName(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 2), new LongItem(this.offsets.Count));
            this.SetElementByName(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 2), new TextValue(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 2)));
            base.Serialize(output);
        }

        /// Copy the buffered object data to the writer
        /// 
        private void AppendObjects()
        {
            // The object writer is flushed so that the buffer holds every byte written through it.
            this.objectWriter.Flush();
            var bytes = this.buffer.ToArray();
            this.writer.BaseStream.Write(bytes, 0, bytes.Length);
        }

        /// Write the object number and offset pairs
        /// 
        private void WriteOffsets()
        {
            // Each object contributes its id, a separator, its start position and a separator. For
            // example, ids 12 at 0 and 13 at 57 give 12, 0, 13, 57 with a separator after each
            // value.
            foreach (long key in this.offsets.Keys)
            {
                this.writer.Write(this.offsets[key]);
                this.writer.Write(Strings.item_1091);
                this.writer.Write(key);
                this.writer.Write(Strings.item_1091);
            }
        }
    }
}
