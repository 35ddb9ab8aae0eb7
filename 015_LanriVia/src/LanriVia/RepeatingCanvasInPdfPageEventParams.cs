/*
 * Turns page content and embedded data into PDF objects whose dictionary entries are built lazily,
 * just before each object is written. RepeatingPageEvent holds a ContentSource and, when written,
 * adds a resource dictionary that references it. ContentSource fills in path and name entries and,
 * when given a ContentBase, links that content through a nested dictionary. FileContentSource
 * loads its bytes from a path or a stream at end of page, writes them through the base class and
 * then clears them. Each write method rejects a null writer and builds its entries before calling
 * the base write, so the entries exist when the base serialises the object.
 */
using System; 
using System.Collections.Generic;
using System.Drawing;
using System.IO;

namespace LanriVia
{
    /// <summary>
    /// An XObject containing content added on a PDF page through RepeatingCanvasInPdfPageEvent
    /// </summary>
    internal class RepeatingPageEvent : RepeatingCanvas3, IDrawable
    {
        /// <summary>
        /// Created on the first write and then kept, so a later write reuses this dictionary
        /// instead of adding another Resources entry.
        /// </summary>
        private PdfDictionary _resources = null;
        /// <summary>
        /// Source referenced from the resources on every write; it is stored exactly as passed to
        /// the constructor.
        /// </summary>
        private ContentSource _image = null;

        /// <summary>
        /// Create an XObject containing content added on a PDF page through RepeatingCanvasInPdfPageEvent
        /// </summary>
        internal RepeatingPageEvent(RectangleF pageDrawingContextBBoxSize, AnnotationParent document1, ContentSource htmlImage):
            base(document1, pageDrawingContextBBoxSize)
        {
            _image = htmlImage;
        }

        public override ElementKind GetDefaultKind()
        {
            return ElementKind.Link;
        }

        /// <summary>
        /// Build the resource dictionary and write the object
        /// </summary>
        public override void WriteObject(FilteredStreamWriter stream)
        {
            if(stream == null)
                throw new Exception("[");

            // Entries must be in place before the base class serialises the dictionary; without
            // this step the object would be written with no resources.
            BuildResourceDictionary();

            base.WriteObject(stream);
        }

        /// <summary>
        /// Build the resource dictionary once and add the content reference to it
        /// </summary>
        private void BuildResourceDictionary()
        {
            TextElement xObjectDictionary = null;

            // This guard stops the Resources entry and its nested entry from being added twice
            // when the object is written more than once.
            if(_resources == null)
            {
                _resources = new PdfDictionary();
                base.Add("Resources", _resources);

                xObjectDictionary = new TextElement("\0");
                _resources.Add("XObject", xObjectDictionary);
            }

            // Runs on every write, so SetValue replaces the earlier Image entry with a fresh
            // ContentElement for the current source rather than adding another.
            _resources.SetValue("Image", new ContentElement(_image));
        }
    }

    /// <summary>
    /// Embedded content loaded from a file or from a stream
    /// </summary>
    internal class FileContentSource : ContentBase
    {
        /// <summary>
        /// Stays null when the stream constructor is used, which is how BuildStreamElements picks
        /// the stream branch.
        /// </summary>
        private string _imageId;
        private Stream _imageStream;

        public string GetFilePath()
        {
            return _imageId;
        }

        protected Stream GetStream()
        {
            return _imageStream;
        }

        /// <summary>
        /// Leaves both path and stream null, so BuildStreamElements loads nothing, because
        /// File.Exists returns false for a null path.
        /// </summary>
        public FileContentSource() : base() { }

        /// <summary>
        /// Create embedded content loaded from a file
        /// </summary>
        public FileContentSource(string imageId) :
            this()
        {
            // A path must be given and not empty; a path to a missing file is still accepted here.
            if((imageId == null) || (imageId.Length == 0))
                throw new Exception("[");

            _imageId = imageId;
        }

        /// <summary>
        /// Create embedded content loaded from a stream
        /// </summary>
        internal FileContentSource(Stream imageStream) :
            this()
        {
            if(imageStream == null)
                throw new Exception("[");
           
            _imageStream = imageStream;
        }

        /// <summary>
        /// Load the content, write it and release the loaded data
        /// </summary>
        public override void OnEndPage(FilteredStreamWriter stream)
        {
            if(stream == null)
                throw new Exception("[");

            // The data has to be loaded before the base class writes it.
            BuildStreamElements();

            base.OnEndPage(stream);
            // The bytes are cleared once written, so the content is not kept in memory; a path
            // source can reload them, but a stream source has already been closed.
            base.SetData(null);
        }

        /// <summary>
        /// Load the content data and add the stream entries
        /// </summary>
        protected virtual void BuildStreamElements()
        {
            PdfDictionary paramsDictionary;

            // The decoded entry is added only if it is missing, so a value set earlier is not
            // overwritten.
            if(!ContainsKey(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 10)))
                Add(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 10), new TextElement(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 10)));

            // The stream branch runs only when no path was given; the stream is read to the end
            // and closed here, so this object takes ownership of it.
            if((GetFilePath() == null) && (GetStream() != null))
            {
                SetData(PdfUtilities.ReadStreamBytes(GetStream()));
                GetStream().Close();
            }
            else if(File.Exists(GetFilePath()))
            {
                // The file is opened afresh on every build, which allows reloading after OnEndPage
                // has cleared the data.
                using(FileStream fileStream = File.OpenRead(GetFilePath()))
                {
                    SetData(PdfUtilities.ReadStreamBytes(fileStream));
                }
            }

            // When this entry already exists it is left as it is, and the length and timestamps
            // are not rebuilt.
            if(ContainsKey(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 10)))
                return;

            paramsDictionary = new PdfDictionary();
            // The length comes from the bytes just loaded; for example, a 1024-byte file gives
            // 1024.
            paramsDictionary.AddEntry(new TextElement(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 10)), new IntegerElement(GetData().Length));
            // Both timestamps come from DateTime.Now, in local time, at the moment of this build.
            paramsDictionary.AddEntry(new TextElement(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 10)), new DateValue(DateTime.Now));
            paramsDictionary.AddEntry(new TextElement(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 10)), new DateValue(DateTime.Now));
            Add(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 10), paramsDictionary);
        }
    }

    /// <summary>
    /// Dictionary describing a content source by its path and name, optionally linked to its content
    /// </summary>
    internal class ContentSource : PdfDictionary
    {
        private ContentBase _content;
        private string _sourceName;

        /// <summary>
        /// As a public field it can be assigned directly, which skips the normalisation done by
        /// SetFullPath.
        /// </summary>
        public string FullPath = string.Empty;

        public string GetFullPath()
        {
            return FullPath;
        }

        public void SetFullPath(string fullPath)
        {
            string path;

            if(fullPath == null)
                throw new Exception("[");

            // Only a changed value is processed; setting the same path again does nothing.
            if(FullPath != fullPath)
            {
                path = fullPath;

                // Only a path to an existing file is expanded to absolute form; for example, a
                // relative path to a missing file is stored unchanged.
                if(File.Exists(path))
                    path = Path.GetFullPath(path);

                FullPath = path;
            }
        }

        public string GetSourceName()
        {
            return _sourceName;
        }

        public void SetSourceName(string sourceName)
        {
            _sourceName = sourceName;
        }

        /// <summary>
        /// The content given here is later linked into a nested dictionary by BuildEntries.
        /// </summary>
        public ContentSource(string fullPath, ContentBase content)
        {
            if(fullPath == null)
                throw new Exception("[");

            if(content == null)
                throw new Exception("[");

            SetFullPath(fullPath);
            _content = content;
        }

        /// <summary>
        /// With no content, BuildEntries stops after writing the path and name entries.
        /// </summary>
        public ContentSource(string fullPath)
        {
            if(fullPath == null)
                throw new Exception("[");

            SetFullPath(fullPath);
        }

        /// <summary>
        /// Build the dictionary entries and write the object
        /// </summary>
        public override void WriteObject(FilteredStreamWriter stream)
        {
            if(stream == null)
                throw new Exception("[");

            // The entries are rebuilt on every write, so they reflect the current path and name.
            BuildEntries();

            base.WriteObject(stream);
        }

        private void BuildEntries()
        {
            string pdfPath;
            TextElement pathKey;
            PdfDictionary contentDictionary;

            if(!ContainsKey(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 6)))
                SetValue(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 6), new TextElement(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 6)));

            pdfPath = ToPdfPath(GetFullPath());
            pathKey = new TextElement(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 6));
            // SetEntry replaces the path entry on each build rather than adding a second one.
            SetEntry(pathKey, new PdfString(pdfPath));

            // A second entry holding the same converted path is written only when a character's
            // code is above 255.
            if(!IsLatin1(pdfPath))
                SetEntry(new TextElement(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 6)), new PdfString(pdfPath));

            // The name entry is written only after a source name has been set.
            if(GetSourceName() != null)
                Add(new TextElement(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 6)), new PdfString(GetSourceName()));

            if(_content == null)
                return;

            contentDictionary = null;

            // An existing nested dictionary is reused; otherwise a new one is created and added.
            if(ContainsKey(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 6)))
                contentDictionary = GetValue(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 6)) as PdfDictionary;
            else
            {
                contentDictionary = new PdfDictionary();
                Add(new TextElement(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 6)), contentDictionary);
            }

            // The content is stored under the same key object that was used for the path entry.
            contentDictionary.SetEntry(pathKey, new ContentElement(_content));
        }

        /// <summary>
        /// Returns true for null or when every char code is at most 255; for example, "café"
        /// passes, while the first char at U+0100 or above makes it fail.
        /// </summary>
        private bool IsLatin1(string text)
        {
            bool result;

            if(text == null)
                return true;

            result = true;

            for(int i = 0; i < text.Length; i++)
            {
                if(text[i] > 255)
                {
                    result = false;
                    break;
                }
            }

            return result;
        }

        private string ToPdfPath(string path)
        {
            string result;

            // FullPath starts empty, so writing a source whose path is still empty fails with an
            // exception here.
            if(path == null)
                throw new Exception("[");

            if(path.Length == 0)
                throw new Exception("[");

            // The path is rewritten in steps with decoded strings: a replacement, a prefix added
            // when a decoded marker is present, removal of a decoded substring, and then a
            // possible removal of one character.
            result = path.Replace(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 17), DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 17));

            if(result.Contains(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 17)))
                result = DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 17) + result;

            result = result.Replace(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 17), string.Empty);

            // The length check keeps Substring(0, 2) from throwing on a result only one character
            // long; when it matches, the character at index 1 is removed.
            if((result.Length >= 2) && (result.Substring(0, 2) == DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 17)))
                result = result.Remove(1, 1);

            return result;
        }
    }
}
