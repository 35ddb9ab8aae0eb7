/*
 * Builds three serializable PDF objects that describe a file. RepeatingCanvasElement reports Link
 * as its placement and, just before writing, attaches a nested dictionary that refers to a
 * ResourceNode. ResourceNode stores a rewritten form of its path and, when the path holds
 * characters above 255, a second entry with the same text. It also stores an optional key string
 * and, when it was given a ContentBuffer, a nested dictionary that refers to that buffer.
 * FileSource is a ContentBuffer that reads its bytes from a file path or a stream at serialization
 * time, adds a parameter dictionary with the byte size and two timestamps, and clears its bytes
 * after writing. Each class fills its own entries and then calls base serialization.
 */
using System;
using System.Drawing;
using System.IO;

namespace LanriVia
{
    #region RepeatingCanvasElement

    internal class RepeatingCanvasElement : RepeatingCanvasElement2, IBaseProperties
    {
        #region RepeatingCanvasElement

        /// <summary>
        /// Created on the first serialization and reused afterwards, so later calls only reset its
        /// resource reference.
        /// </summary>
        private PdfDictionary pdfimage = null;

        /// <summary>
        /// The resource this element points to. It is wrapped anew on each serialization.
        /// </summary>
        ResourceNode resourceNode;

        #endregion RepeatingCanvasElement

        #region RepeatingCanvasElement

        /// <summary>
        /// Get the type of the element.
        /// </summary>
        public override AnnotationKind Placement()
        {
            // Every instance reports Link as its placement kind.
            return AnnotationKind.Link;
        }

        #endregion RepeatingCanvasElement

        #region RepeatingCanvasElement

        /// <summary>
        /// Construct a RepeatingCanvasElement object
        /// </summary>
        /// <param name="canvasDrawingRect">The area of the element relative to the PDF page where this object will be added</param>
        /// <param name="drawing">The canvas context</param>
        /// <param name="resourceNode">The file resource the element points to</param>
        internal RepeatingCanvasElement(RectangleF canvasDrawingRect, CanvasContext drawing, ResourceNode resourceNode)
            : base(drawing, canvasDrawingRect)
        {
            this.resourceNode = resourceNode;
        }

        #endregion RepeatingCanvasElement

        #region RepeatingCanvasElement

        /// <summary>
        /// Writes the element to the PDF stream
        /// </summary>
        /// <param name="writer">The PDF stream writer</param>
        public override void Serialize(PdfStreamWriter writer)
        {
            int code = 0;
            if (writer == null)
                throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", code));

            // The entries must be in place before the base class writes the dictionary.
            AddPdfPageItems();

            base.Serialize(writer);
        }

        private void AddPdfPageItems()
        {
            PageWrapper wrapper;
            TextValue name;
            int code = 6;

            // The first call adds the nested dictionary to this element and gives it a name entry.
            // Later calls skip this block.
            if (pdfimage == null)
            {
                pdfimage = new PdfDictionary();
                Add(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", code), pdfimage);

                name = new TextValue(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", code));
                pdfimage.Add(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", code), name);
            }

            // This runs on every call, outside the creation block, so each serialization sets the
            // reference to the resource node again.
            wrapper = new PageWrapper(resourceNode);
            pdfimage.SetElementByName(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", code), wrapper);
        }

        #endregion RepeatingCanvasElement
    }

    #endregion RepeatingCanvasElement

    #region ResourceNode

    internal class ResourceNode : PdfDictionary
    {
        #region ResourceNode

        /// <summary>
        /// Set only by the two-argument constructor. When it is null, AddPdfItems stops before
        /// writing the nested content dictionary.
        /// </summary>
        ContentBuffer contentBuffer;

        /// <summary>
        /// Optional text. It gets its own entry only when not null.
        /// </summary>
        string key;

        /// <summary>
        /// Starts empty and is normally filled by ResolvePath. As a public field it can also be
        /// assigned directly, which skips the existence check.
        /// </summary>
        public string ResolvedPathValue = string.Empty;

        #endregion ResourceNode

        #region ResourceNode

        /// <summary>
        /// Get the resolved path of the file.
        /// </summary>
        public string ResolvedPath
        {
            get { return ResolvedPathValue; }
        }

        /// <summary>
        /// Set the path of the file, made absolute when the file exists.
        /// </summary>
        /// <param name="path">The file path</param>
        public void ResolvePath(string path)
        {
            string fullPath;
            int code = 9;

            // Null is rejected here. An empty path passes this check but makes FixText throw at
            // serialization.
            if (path == null)
                throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", code));

            // Passing the current path again changes nothing.
            if (ResolvedPathValue == path)
                return;

            fullPath = path;
            // Only paths of existing files become absolute. For example, "a.pdf" becomes a full
            // path when that file exists in the current directory and stays "a.pdf" otherwise.
            if (File.Exists(fullPath))
                fullPath = Path.GetFullPath(fullPath);

            ResolvedPathValue = fullPath;
        }

        /// <summary>
        /// Get the key.
        /// </summary>
        public string GetKey()
        {
            return key;
        }

        /// <summary>
        /// Set the key.
        /// </summary>
        public void SetKey(string value)
        {
            key = value;
        }

        #endregion ResourceNode

        #region ResourceNode

        /// <summary>
        /// Construct a ResourceNode object.
        /// </summary>
        /// <param name="path">The file path</param>
        /// <param name="content">The embedded content</param>
        public ResourceNode(string path, ContentBuffer content)
        {
            int code = 17;
            if (path == null)
                throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", code));

            if (content == null)
                throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", code));

            // The path is resolved before the content is stored. Both arguments were already
            // checked for null.
            ResolvePath(path);
            this.contentBuffer = content;
        }

        /// <summary>
        /// Constructs a ResourceNode object
        /// </summary>
        /// <param name="path">The file path</param>
        public ResourceNode(string path)
        {
            int code = 16;
            if (path == null)
                throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", code));

            // This constructor leaves the content buffer null, so no nested content dictionary is
            // written.
            ResolvePath(path);
        }

        #endregion ResourceNode

        #region ResourceNode

        /// <summary>
        /// Writes the resource to the PDF stream
        /// </summary>
        /// <param name="writer">The PDF stream writer</param>
        public override void Serialize(PdfStreamWriter writer)
        {
            int code = 0;
            if (writer == null)
                throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", code));

            AddPdfItems();

            base.Serialize(writer);
        }

        private void AddPdfItems()
        {
            string fileName;
            TextValue nameKey;
            PdfDictionary embedded;
            int code = 3;

            // The type entry is added only when absent, so a value set earlier by a caller is
            // kept.
            if (!ContainsName(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", code)))
            {
                TextValue type = new TextValue(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", code));
                SetElementByName(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", code), type);
            }

            // FixText throws when the resolved path is empty.
            fileName = FixText(ResolvedPath);
            nameKey = new TextValue(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", code));
            SetElement(nameKey, new PdfString(fileName));

            // The same text is added under a second key only when some character is above 255. For
            // example, "C:\doc.pdf" gets one entry, while a path containing Ω (code 937) gets
            // both.
            if (!IsSingleByteText(fileName))
            {
                TextValue unicodeKey = new TextValue(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", code));
                SetElement(unicodeKey, new PdfString(fileName));
            }

            if (GetKey() != null)
            {
                TextValue descriptionKey = new TextValue(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", code));
                Add(descriptionKey, new PdfString(GetKey()));
            }

            if (contentBuffer == null)
                return;

            // An existing nested dictionary is reused. Otherwise a new one is created and added.
            if (ContainsName(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", code)))
            {
                embedded = this[DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", code)] as PdfDictionary;
            }
            else
            {
                embedded = new PdfDictionary();
                TextValue embeddedKey = new TextValue(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", code));
                Add(embeddedKey, embedded);
            }

            // The content is stored under the same key object used for the file name entry.
            embedded.SetElement(nameKey, new PageWrapper(contentBuffer));
        }

        #endregion ResourceNode

        #region ResourceNode

        /// <summary>
        /// Null counts as single-byte. The scan stops at the first character whose code is above
        /// 255.
        /// </summary>
        private bool IsSingleByteText(string text)
        {
            bool singleByte;
            int i = 0;
            int length;

            if (text == null)
                return true;

            singleByte = true;
            for (i = 0, length = text.Length; i < length; i++)
            {
                if (text[i] > 255)
                {
                    singleByte = false;
                    break;
                }
            }

            return singleByte;
        }

        /// <summary>
        /// Rejects null and empty text, then rewrites the text in four steps. It replaces one
        /// substring with another, prefixes a string when the result contains a given substring,
        /// removes every occurrence of a third substring, and finally checks the first two
        /// characters.
        /// </summary>
        private string FixText(string label)
        {
            string str;
            int code = 10;

            if (label == null)
                throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", code));

            if (label.Length == 0)
                throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", code));

            str = label.Replace(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", code), DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", code));

            if (str.Contains(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", code)))
            {
                str = DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", code) + str;
            }

            str = str.Replace(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", code), string.Empty);

            // When the first two characters equal the given pair, the second one is deleted and
            // the first kept.
            if (str.Substring(0, 2) == DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", code))
            {
                str = str.Remove(1, 1);
            }

            return str;
        }

        #endregion ResourceNode
    }

    #endregion ResourceNode

    #region FileSource

    internal class FileSource : ContentBuffer
    {
        #region FileSource

        /// <summary>
        /// The path constructor sets only filePath, the stream constructor sets only inputStream,
        /// and the default constructor sets neither.
        /// </summary>
        string filePath;
        Stream inputStream;

        /// <summary>
        /// Returns the file path
        /// </summary>
        public string Path
        {
            get
            {
                return filePath;
            }
        }

        /// <summary>
        /// Get the input stream
        /// </summary>
        protected Stream SourceStream
        {
            get
            {
                return inputStream;
            }
        }

        /// <summary>
        /// Construct a FileSource object
        /// </summary>
        public FileSource()
        {
        }

        /// <summary>
        /// Construct a FileSource object
        /// </summary>
        /// <param name="filePath">The file path</param>
        public FileSource(string filePath)
            : this()
        {
            int code = 6;
            if (filePath == null)
                throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", code));
            // Empty paths are rejected as well as null ones.
            if (filePath.Length == 0)
                throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", code));

            this.filePath = filePath;
        }

        /// <summary>
        /// Construct a FileSource object
        /// </summary>
        /// <param name="inputStream">The source of the file content</param>
        internal FileSource(Stream inputStream)
            : this()
        {
            int code = 12;
            if (inputStream == null)
                throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", code));

            this.inputStream = inputStream;
        }

        #endregion FileSource

        #region FileSource

        /// <summary>
        /// Writes the file content to the PDF stream
        /// </summary>
        /// <param name="writer">The PDF stream writer</param>
        public override void Serialize(PdfStreamWriter writer)
        {
            int code = 18;

            if (writer == null)
                throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", code));

            // LoadSource fills the bytes, the base class writes them, and the bytes are cleared
            // afterwards. A later Serialize runs LoadSource again.
            LoadSource();
            base.Serialize(writer);
            base.SetBytes((byte[])null);
        }

        /// <summary>
        /// Loads the file content and adds its parameters
        /// </summary>
        protected virtual void LoadSource()
        {
            FileStream fs = null;

            PdfDictionary paramsDictionary;

            TextValue typeR, sizeR, creationR, modificationR;
            int code = 8;

            // The type entry is added only when missing.
            if (!ContainsName(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", code)))
            {
                typeR = new TextValue(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", code));
                Add(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", code), typeR);
            }

            // The stream is used only when no path was given. It is read to the end and then
            // closed.
            if (Path == null && SourceStream != null)
            {
                SetBytes(PdfHelper.ReadStreamBytes(SourceStream));
                SourceStream.Close();
            }
            else if (File.Exists(Path))
            {
                // The file is read fully and disposed in the finally block, even if reading
                // throws.
                fs = File.OpenRead(Path);
                try
                {
                    SetBytes(PdfHelper.ReadStreamBytes(fs));
                }
                finally
                {
                    if (fs != null)
                        fs.Dispose();
                }
            }

            // The parameter dictionary is added once. Its size comes from the bytes just loaded,
            // so a 2,048-byte file gives 2048, and both timestamps take the current local time.
            if (!ContainsName(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", code)))
            {
                paramsDictionary = new PdfDictionary();
                sizeR = new TextValue(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", code));
                paramsDictionary.Add(sizeR, new LongItem((long)ToBytes().Length));
                creationR = new TextValue(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", code));
                paramsDictionary.Add(creationR, new DateEntry(DateTime.Now));
                modificationR = new TextValue(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", code));
                paramsDictionary.Add(modificationR, new DateEntry(DateTime.Now));
                Add(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", code), paramsDictionary);
            }
        }

        #endregion FileSource
    }

    #endregion FileSource
}
