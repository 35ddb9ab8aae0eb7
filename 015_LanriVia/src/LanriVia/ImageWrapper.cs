/*
 * Turns a System.Drawing image, or a stream of bytes that are already encoded, into an image
 * object for PDF output: dictionary entries plus a data stream. The Image constructor reads the
 * image's size, frame count, pixel format and resolution into fields, so queries still work after
 * AttachPage disposes a single-frame source. Encode is the core path. It saves the bitmap as JPEG
 * and reads the JPEG header to find the colour space. It then applies the context's or the default
 * colour settings, and either keeps the JPEG bytes or replaces them with raw pixel bytes from one
 * of the per-format Encode* methods, optionally compressed. Render writes the dictionary and then
 * either re-encodes the live Source or copies the stored encoded stream into DataStream before
 * handing off to the base class.
 */
using System;
using System.Collections;
using System.IO;
using System.Drawing;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;

#pragma warning disable 0108

namespace LanriVia
{

    /// <summary>
    /// Holds either a live Source image or an encodedStream, and sometimes both after AttachPage on
    /// a multi-frame image. Most public fields mirror image metadata so that PixelWidth, FrameCount
    /// and similar calls keep answering once Source has been disposed.
    /// </summary>
    internal class ImageWrapper : ContentBase, FrameSequence
    {
        /// <summary>
        /// Despite its name, this caches the array returned by ContentHasher.ComputeHash2, not
        /// image bytes. ContentHash fills it on first use, IsEqualTo compares it, Clone copies it
        /// in the stream branch, and Dispose clears it.
        /// </summary>
        public byte[] EncodedData;
        public Image Source;
        /// <summary>
        /// Encoded image bytes. The stream constructor sets it, and EncodeImage replaces it.
        /// Dispose disposes it, so this object owns the stream it was given.
        /// </summary>
        private MemoryStream encodedStream;
        /// <summary>
        /// Name element. WriteDictionary creates it from context.NextImageName the first time it
        /// finds no label, and after that SetLabel keeps the same instance for the same value.
        /// </summary>
        private TextElement label;
        /// <summary>
        /// Starts at 8 in InitializeDictionary. Encode overwrites it with either 1 (flipped case)
        /// or the value from ComputeBitsPerComponent, and then writes it as a dictionary entry.
        /// </summary>
        public int bitsPerComponent;
        public bool isCompressed;
        public CanvasOptions colorSpace;
        public bool isIndexed;
        public bool isFlipped;
        public bool isMultiFrame;
        /// <summary>
        /// Frame index that Render passes to SelectActiveFrame and that SelectFrame uses to pick a
        /// dimension. The ActiveFrame setter accepts -1 up to FrameCount.
        /// </summary>
        public int activeFrame;
        /// <summary>
        /// Set by the indexed encoders when a palette entry with alpha 0 is first met. Its
        /// UpperColor then replaces the colour of any pixel index that lies beyond the palette.
        /// </summary>
        public Palette2 palette;
        /// <summary>
        /// The first dimension in the image's FrameDimensionsList, chosen in InitializeDictionary.
        /// The constructor's GetFrameCount call and Render's frame selection depend on it.
        /// </summary>
        public FrameDimension frameDimension;
        /// <summary>
        /// Once SetDimensions stores a value here, HasPalette returns true and Render returns
        /// without writing anything.
        /// </summary>
        public PageCanvasElement frameDimensions;
        public PdfContext currentPage;
        /// <summary>
        /// Copied from the image in the constructor so PixelWidth and PixelHeight still answer
        /// after Source is gone. A wrapper built from a stream leaves width and height at 0 unless
        /// Clone copies them in.
        /// </summary>
        public int width;
        public int height;
        public int frameCount;
        public string imageTypeName;
        public bool isMetafile;
        public System.Drawing.Imaging.PixelFormat pixelFormat;
        public Metafile metafile;
        /// <summary>
        /// Set at the end of AttachPage. While it is true, later AttachPage calls return at once,
        /// so the image is encoded against the first context only.
        /// </summary>
        public bool hasPendingChanges;
        public float horizontalResolution;
        public float verticalResolution;

        public Image SourceImage()
        {
            return this.Source;
        }

        /// <summary>
        /// Prefers the live Source size and falls back to the value cached at construction once
        /// Source has been disposed or was never set.
        /// </summary>
        public int PixelWidth()
        {
            if (this.Source != null)
            {
                return this.Source.Width;
            }
            return this.width;
        }

        public int PixelHeight()
        {
            if (this.Source != null)
            {
                return this.Source.Height;
            }
            return this.height;
        }

        public string ImageTypeName()
        {
            return this.imageTypeName;
        }

        public bool IsMetafile()
        {
            return this.isMetafile;
        }

        public Metafile MetafileData()
        {
            return this.metafile;
        }

        public System.Drawing.Imaging.PixelFormat SourcePixelFormat()
        {
            return this.pixelFormat;
        }

        /// <summary>
        /// Returns null for an Image-built wrapper until AttachPage has run EncodeImage.
        /// </summary>
        public MemoryStream Stream()
        {
            return this.encodedStream;
        }

        public bool HasPendingChanges()
        {
            return this.hasPendingChanges;
        }

        public float HorizontalDpi()
        {
            return this.horizontalResolution;
        }

        public float VerticalDpi()
        {
            return this.verticalResolution;
        }

        public int ActiveFrame()
        {
            return this.activeFrame;
        }

        /// <summary>
        /// Returns early when the value is unchanged, so that case skips the range checks.
        /// Otherwise it accepts -1 through FrameCount inclusive: with three frames, the values -1,
        /// 0, 1, 2 and 3 pass and 4 throws.
        /// </summary>
        public void ActiveFrame(int value)
        {
            if (this.activeFrame == value)
            {
                return;
            }
            if (value < -1)
            {
                throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 14));
            }
            if (value > this.FrameCount())
            {
                throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 14));
            }
            this.activeFrame = value;
        }

        public int FrameCount()
        {
            return this.frameCount;
        }

        /// <summary>
        /// Computes the value lazily on first call and caches it in EncodedData. Later changes to
        /// the image are not reflected. AttachPage calls this before the source can be disposed,
        /// and IsEqualTo relies on it for both sides.
        /// </summary>
        protected internal byte[] ContentHash()
        {
            if (this.EncodedData == null)
            {
                this.EncodedData = ContentHasher.ComputeHash2((FrameSequence)this);
            }
            return this.EncodedData;
        }

        protected internal TextElement LabelText()
        {
            return this.label;
        }

        /// <summary>
        /// Returns null when no label element exists yet, and the element's text otherwise.
        /// </summary>
        protected internal string Label()
        {
            if (TextElement.ValueEquals(this.label, (TextElement)null))
            {
                return null;
            }
            return this.label.GetValue();
        }

        /// <summary>
        /// Keeps the current element when it already holds the same text, so an element already
        /// added to the dictionary is not replaced. A new TextElement is made only when there is
        /// none or the text differs.
        /// </summary>
        protected internal void SetLabel(string value)
        {
            if (!TextElement.ValueEquals(this.label, (TextElement)null) && !(this.label.GetValue() != value))
            {
                return;
            }
            this.label = new TextElement(value);
        }

        protected internal bool IsCompressed()
        {
            return this.isCompressed;
        }

        protected internal void SetCompressed(bool value)
        {
            this.isCompressed = value;
        }

        protected internal CanvasOptions ColorSpace()
        {
            return this.colorSpace;
        }

        protected internal void SetColorSpace(CanvasOptions value)
        {
            this.colorSpace = value;
        }

        protected internal bool IsIndexed()
        {
            return this.isIndexed;
        }

        protected internal void SetIndexed(bool value)
        {
            this.isIndexed = value;
        }

        protected internal bool IsFlipped()
        {
            return this.isFlipped;
        }

        protected internal void SetFlipped(bool value)
        {
            this.isFlipped = value;
        }

        protected internal bool IsMultiFrame()
        {
            return this.isMultiFrame;
        }

        protected internal void SetMultiFrame(bool value)
        {
            this.isMultiFrame = value;
        }

        protected internal PageCanvasElement Dimensions()
        {
            return this.frameDimensions;
        }

        /// <summary>
        /// Reports whether SetDimensions has stored a frameDimensions value; it does not look at
        /// the palette field.
        /// </summary>
        protected internal bool HasPalette()
        {
            return this.frameDimensions != null;
        }

        /// <summary>
        /// Both public constructors chain here, so any base-class construction runs before the
        /// dictionary is filled.
        /// </summary>
        private ImageWrapper()
        {
        }

        /// <summary>
        /// Throws on a null image. InitializeDictionary must run before the metadata lines because
        /// it sets frameDimension, which GetFrameCount below needs.
        /// </summary>
        public ImageWrapper(Image image) : this()
        {
            if (image == null)
            {
                throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 12));
            }
            this.Source = image;
            this.InitializeDictionary(image);
            this.width = image.Width;
            this.height = image.Height;
            this.frameCount = image.GetFrameCount(this.frameDimension);
            this.imageTypeName = image.GetType().Name;
            // A non-metafile image leaves isMetafile false and metafile null, through the "as"
            // cast.
            this.isMetafile = image is Metafile;
            this.metafile = image as Metafile;
            this.pixelFormat = image.PixelFormat;
            this.horizontalResolution = image.HorizontalResolution;
            this.verticalResolution = image.VerticalResolution;
        }

        /// <summary>
        /// Throws on a null stream. No metadata is read, so width, height and frameCount stay 0 and
        /// Render takes the CopyEncodedStream path.
        /// </summary>
        public ImageWrapper(MemoryStream stream) : this()
        {
            if (stream == null)
            {
                throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 13));
            }
            this.encodedStream = stream;
        }

        /// <summary>
        /// Runs once per wrapper: later calls return because hasPendingChanges is set. The content
        /// hash is computed while Source is still alive; once it is cached, the disposal below
        /// cannot affect it. EncodeImage stores the result of encoding with the context's colour
        /// settings. A single-frame source is then disposed to free memory. A multi-frame source is
        /// kept because Render selects a frame on it and encodes again.
        /// </summary>
        public void AttachPage(PdfContext context)
        {
            if (this.hasPendingChanges)
            {
                return;
            }
            if (this.Source == null)
            {
                throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 2));
            }
            this.currentPage = context;
            this.ContentHash();
            this.EncodeImage(this.Source, context);
            if (this.frameCount == 1)
            {
                this.Source.Dispose();
                this.Source = null;
            }
            this.hasPendingChanges = true;
        }

        /// <summary>
        /// Maps pixel format to bits per component. Format1bppIndexed and Format16bppGrayScale give
        /// 1; Format48bppRgb and both 64bpp formats give 16; anything else, such as Format24bppRgb
        /// or Format8bppIndexed, gives 8.
        /// </summary>
        public void ComputeBitsPerComponent(System.Drawing.Imaging.PixelFormat format)
        {
            int bits;
            switch (format)
            {
                case System.Drawing.Imaging.PixelFormat.Format1bppIndexed:
                case System.Drawing.Imaging.PixelFormat.Format16bppGrayScale:
                    bits = 1;
                    break;
                case System.Drawing.Imaging.PixelFormat.Format48bppRgb:
                case System.Drawing.Imaging.PixelFormat.Format64bppArgb:
                case System.Drawing.Imaging.PixelFormat.Format64bppPArgb:
                    bits = 16;
                    break;
                default:
                    bits = 8;
                    break;
            }
            this.bitsPerComponent = bits;
        }

        public void SetBitsPerComponent(int value)
        {
            this.bitsPerComponent = value;
        }

        /// <summary>
        /// A null writer throws. When HasPalette is true, the method returns before base.Render, so
        /// nothing is written. Otherwise it selects the active frame on a live Source, fills the
        /// dictionary, and fills DataStream. A live Source is re-encoded with the default colour
        /// settings; without one, the stored encoded bytes are copied. base.Render runs last, after
        /// the dictionary and data are both in place.
        /// </summary>
        public override void Render(FilteredStreamWriter writer)
        {
            if (writer == null)
            {
                throw new Exception("vc");
            }
            if (this.HasPalette())
            {
                return;
            }
            if (this.Source != null)
            {
                this.Source.SelectActiveFrame(this.frameDimension, this.ActiveFrame());
            }
            this.WriteDictionary(writer.Context());
            if (this.Source != null)
            {
                // A Source kept after AttachPage (multi-frame case) is encoded again here; Encode
                // also disposes and clears the stored encodedStream.
                this.EncodeTo((System.IO.Stream)this.DataStream, writer.Context());
            }
            else if (this.encodedStream != null)
            {
                // Taken by stream-built wrappers and by single-frame wrappers whose Source
                // AttachPage already disposed.
                this.CopyEncodedStream((System.IO.Stream)this.DataStream, writer.Context());
            }
            base.Render(writer);
        }

        /// <summary>
        /// Always reports content, even for a stream-built wrapper whose stream is empty.
        /// </summary>
        internal override bool IsEmpty()
        {
            return false;
        }

        internal override void SetFinished(bool value)
        {
            base.SetFinished(value);
        }

        /// <summary>
        /// Captures the disposed state before base.Dispose, so a second call only reaches the base
        /// class. The first call disposes Source and encodedStream and drops references to the
        /// hash, dimensions, frame dimension and palette.
        /// </summary>
        public override void Dispose()
        {
            bool disposed = this.IsDisposed();
            base.Dispose();
            if (disposed)
            {
                return;
            }
            if (this.Source != null)
            {
                this.Source.Dispose();
                this.Source = null;
            }
            if (this.encodedStream != null)
            {
                this.encodedStream.Dispose();
                this.encodedStream = null;
            }
            this.EncodedData = null;
            this.frameDimensions = null;
            this.frameDimension = null;
            this.palette = null;
        }

        /// <summary>
        /// With a live Source, the copy is built from a cloned image. Only what the Image
        /// constructor derives is restored; label, active frame, flags and the cached hash start
        /// fresh. With only a stream, the bytes are copied and every field is carried over, and the
        /// palette, dimensions and metafile references are shared. With neither, for example after
        /// Dispose, the result is null.
        /// </summary>
        public override object Clone()
        {
            if (this.Source != null)
            {
                return new ImageWrapper((Image)this.Source.Clone());
            }
            if (this.encodedStream != null)
            {
                // ToArray makes an independent byte copy, so disposing either wrapper leaves the
                // other's stream usable.
                return new ImageWrapper(new MemoryStream(this.encodedStream.ToArray()))
                {
                    EncodedData = this.EncodedData,
                    bitsPerComponent = this.bitsPerComponent,
                    isCompressed = this.isCompressed,
                    colorSpace = this.colorSpace,
                    isIndexed = this.isIndexed,
                    isFlipped = this.isFlipped,
                    isMultiFrame = this.isMultiFrame,
                    activeFrame = this.activeFrame,
                    palette = this.palette,
                    frameDimension = this.frameDimension,
                    frameDimensions = this.frameDimensions,
                    currentPage = this.currentPage,
                    width = this.width,
                    height = this.height,
                    frameCount = this.frameCount,
                    imageTypeName = this.imageTypeName,
                    isMetafile = this.isMetafile,
                    pixelFormat = this.pixelFormat,
                    metafile = this.metafile,
                    hasPendingChanges = this.hasPendingChanges,
                    horizontalResolution = this.horizontalResolution,
                    verticalResolution = this.verticalResolution
                };
            }
            return null;
        }

        #region Private Methods

        /// <summary>
        /// Each block adds its entry only when HasKey reports the key missing, so values already
        /// present survive repeated renders. The values are, in order: the object type, pixel
        /// width, pixel height, bitsPerComponent, the label, and, only while a Source is live, the
        /// DCTDecode filter name.
        /// </summary>
        private void WriteDictionary(PdfContext context)
        {
            if (!this.HasKey(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 1)))
            {
                this.Add(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 1), (IPdfObject)new IntegerElement((long)(int)this.ObjectType()));
            }
            if (!this.HasKey(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 1)))
            {
                IntegerElement widthValue = new IntegerElement((long)this.PixelWidth());
                this.Add(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 1), (IPdfObject)widthValue);
            }
            if (!this.HasKey(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 1)))
            {
                IntegerElement heightValue = new IntegerElement((long)this.PixelHeight());
                this.Add(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 1), (IPdfObject)heightValue);
            }
            if (!this.HasKey(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 1)))
            {
                IntegerElement bitsValue = new IntegerElement((long)this.bitsPerComponent);
                this.Add(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 1), (IPdfObject)bitsValue);
            }
            if (!this.HasKey(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 1)))
            {
                if (TextElement.ValueEquals(this.LabelText(), (TextElement)null))
                {
                    // The first write without a label takes a fresh name from the context;
                    // SetLabel then keeps that element for later renders.
                    this.SetLabel(context.NextImageName());
                }
                this.Add(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 1), (IPdfObject)this.LabelText());
            }
            if (this.Source != null && !this.HasKey(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 1)))
            {
                // Added only for a live Source. Encode may later replace this value through
                // SetEntry or remove it.
                FilterKind filter = FilterKind.DCTDecode;
                TextElement filterValue = new TextElement(filter.ToString());
                this.Add(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 1), (IPdfObject)filterValue);
            }
        }

        /// <summary>
        /// Sets the defaults the constructor relies on: 8 bits per component, and two name entries
        /// added only if absent. It also sets frameDimension from the first dimension GUID and
        /// marks the image as compressed. IsEqualTo returns false for any wrapper whose
        /// isCompressed is false.
        /// </summary>
        private void InitializeDictionary(Image image)
        {
            this.bitsPerComponent = 8;
            if (!this.HasKey(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 5)))
            {
                TextElement first = new TextElement(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 5));
                this.Add(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 5), (IPdfObject)first);
            }
            if (!this.HasKey(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 5)))
            {
                TextElement second = new TextElement(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 5));
                this.Add(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 5), (IPdfObject)second);
            }
            // Indexes element 0 directly, so the constructor depends on the image reporting at
            // least one frame dimension.
            Guid[] dimensionIds = image.FrameDimensionsList;
            this.frameDimension = new FrameDimension(dimensionIds[0]);
            this.isCompressed = true;
        }

        /// <summary>
        /// Searches the installed GDI+ encoders for an exact MIME type match. Any exception during
        /// enumeration is swallowed and gives null; Encode treats null as a signal to fall back to
        /// the plain ImageFormat.Jpeg save.
        /// </summary>
        private ImageCodecInfo GetEncoder(string mimeType)
        {
            try
            {
                ImageCodecInfo[] encoders = ImageCodecInfo.GetImageEncoders();
                for (int i = 0; i < encoders.Length; i++)
                {
                    if (encoders[i].MimeType == mimeType)
                    {
                        return encoders[i];
                    }
                }
            }
            catch
            {
            }
            return null;
        }

        /// <summary>
        /// Throws when either stream is missing. MemoryStream.WriteTo writes the whole buffer
        /// whatever the Position; rewinding to 0 leaves the stream ready for any later reader.
        /// </summary>
        private void CopyEncodedStream(System.IO.Stream output, PdfContext context)
        {
            if (output == null)
            {
                throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 9));
            }
            if (this.encodedStream == null)
            {
                throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 9));
            }
            this.encodedStream.Position = 0L;
            this.encodedStream.WriteTo(output);
        }

        /// <summary>
        /// Builds the encoded data and rewrites the matching dictionary entries. The steps are:
        /// convert unsupported formats through BMP, save as JPEG, read the JPEG's component count,
        /// apply the colour rules, then keep the JPEG or produce raw pixels. useContextColorSpace
        /// is true from AttachPage, which uses the context's conversion mode and colour space, and
        /// false from Render, which uses the defaults. The returned stream is owned by the caller.
        /// </summary>
        private MemoryStream Encode(Image image, PdfContext context, bool useContextColorSpace)
        {
            // Every call, including the one from EncodeTo during Render, disposes and clears the
            // stored stream. Only EncodeImage stores the new result back.
            if (this.encodedStream != null)
            {
                this.encodedStream.Dispose();
            }
            this.encodedStream = null;
            // Both start as non-empty text. filterName is overwritten on every path below;
            // colorSpaceName changes only in the CMYK, gray and flipped cases.
            TextElement colorSpaceName = new TextElement("CS");
            TextElement filterName = new TextElement("CS");
            // One 0,1 pair per colour component: three pairs by default, four for CMYK and one for
            // gray below.
            float[] decode = new float[] { 0f, 1f, 0f, 1f, 0f, 1f };
            // A Metafile or other non-Bitmap gives null here, and IsSupportedFormat then throws.
            Bitmap bitmap = image as Bitmap;
            bool supported = this.IsSupportedFormat(bitmap);
            Bitmap converted = null;
            MemoryStream conversionStream = null;
            // An unsupported pixel format is round-tripped through an in-memory BMP, which GDI+
            // reloads in a format that may be supported. Save and load failures are swallowed,
            // leaving the original bitmap and supported set to false. conversionStream stays open
            // until the finally block because a bitmap loaded with Image.FromStream needs its
            // stream for as long as it lives.
            if (!supported)
            {
                conversionStream = new MemoryStream();
                try
                {
                    bitmap.Save(conversionStream, ImageFormat.Bmp);
                    converted = (Bitmap)Image.FromStream(conversionStream);
                }
                catch
                {
                }
                if (converted != null)
                {
                    bitmap = converted;
                    supported = this.IsSupportedFormat(bitmap);
                }
            }
            MemoryStream result = new MemoryStream();
            try
            {
                // Selects the active frame before saving so the JPEG holds that frame rather than
                // whichever frame was current.
                this.SelectFrame(bitmap);
                bool saveAsJpeg = true;
                // With JPEG compression on, the quality is 100 minus the context's level: a level
                // of 25 saves at quality 75. If no matching encoder is found, saveAsJpeg stays
                // true and the default JPEG save below runs.
                if (context.JpegCompressionEnabled())
                {
                    ImageCodecInfo encoder = this.GetEncoder(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 19));
                    if (encoder != null)
                    {
                        EncoderParameters parameters = new EncoderParameters(1);
                        parameters.Param[0] = new EncoderParameter(System.Drawing.Imaging.Encoder.Quality, (long)(100 - context.JpegCompressionLevel()));
                        bitmap.Save(result, encoder, parameters);
                        saveAsJpeg = false;
                    }
                }
                if (saveAsJpeg)
                {
                    bitmap.Save(result, ImageFormat.Jpeg);
                }

                // Rewinds the JPEG just written and reads its component count, which becomes the
                // starting colour space for the rules below.
                result.Position = 0L;
                this.SetColorSpace(this.DetectJpegColorSpace(result));
                bool colorChanged = false;
                BoxMode conversionMode = this.DefaultConversionMode();
                CanvasOptions targetColorSpace = this.DefaultColorSpace();
                if (useContextColorSpace)
                {
                    conversionMode = context.ColorConversionMode();
                    targetColorSpace = context.ImagesColorSpace();
                }
                // Only supported formats are recoloured. In RgbToCmyk mode, only an RGB result
                // becomes CMYK. In any other mode, the target colour space replaces a different
                // one. colorChanged records that the JPEG's colours no longer match the chosen
                // space.
                if (supported)
                {
                    if (conversionMode == BoxMode.RgbToCmyk)
                    {
                        if (this.ColorSpace() == CanvasOptions.Rgb)
                        {
                            this.SetColorSpace(CanvasOptions.Cmyk);
                            colorChanged = true;
                        }
                    }
                    else if (targetColorSpace != this.ColorSpace())
                    {
                        this.SetColorSpace(targetColorSpace);
                        colorChanged = true;
                    }
                }
                // Indexed images are forced to gray whatever was chosen above.
                if (this.IsIndexed())
                {
                    this.SetColorSpace(CanvasOptions.Gray);
                    colorChanged = true;
                }
                // Sets the colour space name and the decode array to match the final space. RGB
                // keeps the initial name and the six-value array.
                if (this.ColorSpace() == CanvasOptions.Cmyk)
                {
                    colorSpaceName.SetValue(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 19));
                    decode = new float[] { 0f, 1f, 0f, 1f, 0f, 1f, 0f, 1f };
                }
                else if (this.ColorSpace() == CanvasOptions.Gray)
                {
                    colorSpaceName.SetValue("");
                    decode = new float[] { 0f, 1f };
                }
                // The flipped case clears the colour space name, which keeps the entry from being
                // written below.
                if (this.IsFlipped())
                {
                    colorSpaceName.SetValue(string.Empty);
                    colorChanged = true;
                }

                // Decides whether the JPEG is discarded. With JPEG compression off and a non-JPEG
                // source, for example a 24bpp PNG, it always is. Otherwise it is discarded for
                // 1bpp and 8bpp indexed sources, for 64bpp sources, and whenever the colour
                // changed. An unsupported format never reaches this test, so it keeps the JPEG.
                if (supported)
                {
                    bool reencode;
                    if (!context.JpegCompressionEnabled() && !bitmap.RawFormat.Equals(ImageFormat.Jpeg))
                    {
                        reencode = true;
                    }
                    else
                    {
                        reencode = bitmap.PixelFormat == System.Drawing.Imaging.PixelFormat.Format1bppIndexed
                            || bitmap.PixelFormat == System.Drawing.Imaging.PixelFormat.Format8bppIndexed
                            || bitmap.PixelFormat == System.Drawing.Imaging.PixelFormat.Format64bppArgb
                            || bitmap.PixelFormat == System.Drawing.Imaging.PixelFormat.Format64bppPArgb
                            || colorChanged;
                    }
                    if (reencode)
                    {
                        // A null result is the signal for the raw-pixel branch below.
                        result.Close();
                        result = null;
                    }
                }

                if (result != null)
                {
                    filterName.SetValue(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 19));
                }
                else
                {
                    filterName.SetValue(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 19));
                    // Raw pixel bytes replace the JPEG. A compression level of 0 empties the
                    // filter name so the entry is removed. A null from EncodeRaw, for an unhandled
                    // format or a swallowed error, falls back to a fresh JPEG save with the filter
                    // name set again.
                    result = this.EncodeRaw(bitmap, context);
                    if ((int)context.CompressionLevel() == 0)
                    {
                        filterName.SetValue(string.Empty);
                    }
                    if (result == null)
                    {
                        result = new MemoryStream();
                        filterName.SetValue(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 19));
                        bitmap.Save(result, ImageFormat.Jpeg);
                    }
                }

                // An empty filter name removes the entry instead of writing an empty one.
                if (filterName.GetValue().Length > 0)
                {
                    this.SetEntry(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 19), (IPdfObject)filterName);
                }
                else
                {
                    this.RemoveEntry(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 19));
                }
                if (colorSpaceName.GetValue().Length > 0)
                {
                    this.SetEntry(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 19), (IPdfObject)colorSpaceName);
                }
                // Written from the final stream, so it is the byte length of whichever encoding
                // was kept.
                IntegerElement length = new IntegerElement(result.Length);
                this.SetEntry(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 19), (IPdfObject)length);
                // The decode array is skipped for indexed and flipped images; for 1bpp bitmaps,
                // WriteBilevelParameters sets its own.
                if (!this.IsIndexed() && !this.IsFlipped())
                {
                    ElementList decodeArray = new ElementList(decode);
                    this.SetEntry(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 19), (IPdfObject)decodeArray);
                }
                // Bilevel bitmaps get their colour space, decode range and parameter dictionary
                // from their two-entry palette.
                if (bitmap.PixelFormat == System.Drawing.Imaging.PixelFormat.Format1bppIndexed)
                {
                    this.WriteBilevelParameters(bitmap, this.IsFlipped());
                }
                // The flipped case forces 1 bit per component, sets one entry to
                // RepeatingCanvas(true) and removes another. All other cases derive the depth from
                // the pixel format of the bitmap actually encoded, which may be the BMP
                // conversion.
                if (this.IsFlipped())
                {
                    this.SetBitsPerComponent(1);
                    this.SetEntry(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 19), (IPdfObject)new RepeatingCanvas(true));
                    this.RemoveEntry(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 19));
                }
                else
                {
                    this.ComputeBitsPerComponent(bitmap.PixelFormat);
                }
                // Written last so the entry matches the depth chosen just above.
                IntegerElement bits = new IntegerElement((long)this.bitsPerComponent);
                this.SetEntry(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 19), (IPdfObject)bits);
            }
            finally
            {
                // Only the temporary conversion objects are released, on success or on an
                // exception. The caller's image is never disposed here.
                if (converted != null)
                {
                    converted.Dispose();
                }
                if (conversionStream != null)
                {
                    conversionStream.Close();
                }
            }
            return result;
        }

        /// <summary>
        /// Stores the result as encodedStream, using the context's colour settings; AttachPage is
        /// the caller.
        /// </summary>
        private void EncodeImage(Image image, PdfContext context)
        {
            this.encodedStream = this.Encode(image, context, true);
        }

        /// <summary>
        /// Requires a live Source. Encodes with the default colour settings, copies the whole
        /// buffer to the output and closes the temporary stream; the stored encodedStream is left
        /// cleared by Encode.
        /// </summary>
        private void EncodeTo(System.IO.Stream output, PdfContext context)
        {
            if (this.Source == null)
            {
                throw new Exception("");
            }
            MemoryStream encoded = this.Encode(this.Source, context, false);
            encoded.WriteTo(output);
            encoded.Close();
        }

        /// <summary>
        /// Reads palette entries 0 and 1, which a 1bpp bitmap maps to bit values 0 and 1, and
        /// converts each to a luminance. The decode array is ordered first then second, so a
        /// palette of black then white gives an ascending range and white then black a descending
        /// one. It is reversed only when the image is both flipped and multi-frame.
        /// </summary>
        private void WriteBilevelParameters(Bitmap bitmap, bool flipped)
        {
            Color firstColor = bitmap.Palette.Entries[0];
            Color secondColor = bitmap.Palette.Entries[1];
            PdfColor2 color = new PdfColor2(firstColor);
            float firstLuminance = color.Luminance();
            color = new PdfColor2(secondColor);
            float secondLuminance = color.Luminance();
            string key = DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 0);
            ElementValue deviceGray = ElementValue.DeviceGray;
            this.SetEntry(key, (IPdfObject)new TextElement(deviceGray.ToString()));
            this.SetEntry(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 0), (IPdfObject)new TextElement(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 0)));
            float[] decode = new float[] { firstLuminance, secondLuminance };
            if (this.IsFlipped() && this.IsMultiFrame())
            {
                decode = new float[] { secondLuminance, firstLuminance };
            }
            this.SetEntry(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 0), (IPdfObject)new ElementList(decode));
            // Parameter dictionary of -1, the pixel width, the pixel height and
            // RepeatingCanvas(true). It is added with Add, not SetEntry, so an existing key is not
            // overwritten by this call.
            PdfDictionary parameters = new PdfDictionary();
            parameters.Add(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 0), (IPdfObject)new IntegerElement(-1L));
            parameters.Add(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 0), (IPdfObject)new IntegerElement((long)this.PixelWidth()));
            parameters.Add(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 0), (IPdfObject)new IntegerElement((long)this.PixelHeight()));
            parameters.Add(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 0), (IPdfObject)new RepeatingCanvas(true));
            this.Add(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 0), (IPdfObject)parameters);
        }

        /// <summary>
        /// Does nothing for frame 0 or when no dimension list exists. Otherwise it takes the first
        /// dimension whose frame count exceeds the active frame. For example, with frame 2 and
        /// dimensions holding 1 and 5 frames, it selects frame 2 of the second. When no dimension
        /// is large enough, it falls back to frame 0 of the first.
        /// </summary>
        private void SelectFrame(Image image)
        {
            if (image == null)
            {
                throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 10));
            }
            Guid[] dimensionIds = image.FrameDimensionsList;
            if (dimensionIds == null || this.ActiveFrame() == 0)
            {
                return;
            }
            FrameDimension dimension = null;
            bool selected = false;
            for (int i = 0; i < dimensionIds.Length; i++)
            {
                dimension = new FrameDimension(dimensionIds[i]);
                int count = image.GetFrameCount(dimension);
                if (this.ActiveFrame() < count)
                {
                    image.SelectActiveFrame(dimension, this.ActiveFrame());
                    selected = true;
                    break;
                }
            }
            if (!selected)
            {
                dimension = new FrameDimension(dimensionIds[0]);
                image.SelectActiveFrame(dimension, 0);
            }
        }

        /// <summary>
        /// Dispatches on pixel format to a per-format writer. Formats outside the switch, and any
        /// exception, give null, which Encode answers with a JPEG fallback. The result is
        /// compressed unless the level is 0 or the bitmap is 1bpp, and then rewound so it can be
        /// read from the start.
        /// </summary>
        private MemoryStream EncodeRaw(Bitmap bitmap, PdfContext context)
        {
            if (bitmap == null)
            {
                throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 11));
            }
            MemoryStream result = null;
            try
            {
                switch (bitmap.PixelFormat)
                {
                    case System.Drawing.Imaging.PixelFormat.Format1bppIndexed:
                        result = this.Encode1bpp(bitmap);
                        break;
                    case System.Drawing.Imaging.PixelFormat.Format4bppIndexed:
                        result = this.Encode4bppIndexed(bitmap);
                        break;
                    case System.Drawing.Imaging.PixelFormat.Format8bppIndexed:
                        result = this.Encode8bppIndexed(bitmap);
                        break;
                    case System.Drawing.Imaging.PixelFormat.Format16bppRgb555:
                    case System.Drawing.Imaging.PixelFormat.Format16bppRgb565:
                    case System.Drawing.Imaging.PixelFormat.Format16bppArgb1555:
                        result = this.Encode16bpp(bitmap);
                        break;
                    case System.Drawing.Imaging.PixelFormat.Format24bppRgb:
                        result = this.Encode24bpp(bitmap);
                        break;
                    case System.Drawing.Imaging.PixelFormat.Format32bppRgb:
                    case System.Drawing.Imaging.PixelFormat.Format32bppArgb:
                    case System.Drawing.Imaging.PixelFormat.Format32bppPArgb:
                        result = this.Encode32bpp(bitmap);
                        break;
                    case System.Drawing.Imaging.PixelFormat.Format48bppRgb:
                    case System.Drawing.Imaging.PixelFormat.Format64bppArgb:
                    case System.Drawing.Imaging.PixelFormat.Format64bppPArgb:
                        result = this.EncodeWide(bitmap);
                        break;
                }
            }
            catch
            {
            }
            if (result != null && (int)context.CompressionLevel() != 0 && bitmap.PixelFormat != System.Drawing.Imaging.PixelFormat.Format1bppIndexed)
            {
                global::StreamReader compressor = new global::StreamReader();
                compressor.SetLevel(context.CompressionLevel());
                // The "as" cast yields null if Compress returns anything other than a
                // MemoryStream, which again makes Encode fall back to JPEG.
                result = compressor.Compress(result) as MemoryStream;
            }
            if (result != null)
            {
                result.Seek(0L, SeekOrigin.Begin);
            }
            return result;
        }

        /// <summary>
        /// Accepts exactly the thirteen formats that EncodeRaw has cases for; anything else, such
        /// as Format16bppGrayScale, is reported unsupported and goes through the BMP conversion in
        /// Encode.
        /// </summary>
        private bool IsSupportedFormat(Image image)
        {
            if (image == null)
            {
                throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 0));
            }
            switch (image.PixelFormat)
            {
                case System.Drawing.Imaging.PixelFormat.Format1bppIndexed:
                case System.Drawing.Imaging.PixelFormat.Format4bppIndexed:
                case System.Drawing.Imaging.PixelFormat.Format8bppIndexed:
                case System.Drawing.Imaging.PixelFormat.Format16bppRgb555:
                case System.Drawing.Imaging.PixelFormat.Format16bppRgb565:
                case System.Drawing.Imaging.PixelFormat.Format16bppArgb1555:
                case System.Drawing.Imaging.PixelFormat.Format24bppRgb:
                case System.Drawing.Imaging.PixelFormat.Format32bppRgb:
                case System.Drawing.Imaging.PixelFormat.Format32bppArgb:
                case System.Drawing.Imaging.PixelFormat.Format32bppPArgb:
                case System.Drawing.Imaging.PixelFormat.Format48bppRgb:
                case System.Drawing.Imaging.PixelFormat.Format64bppArgb:
                case System.Drawing.Imaging.PixelFormat.Format64bppPArgb:
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// Returns an empty stream for formats other than the three 32bpp ones. Each row starts at
        /// scan0 plus row times stride because GDI+ may pad rows; within a row, the pointer
        /// advances by the marshalled size of PixelStruct. WritePixel turns each pixel into bytes
        /// for the current colour space.
        /// </summary>
        private MemoryStream Encode32bpp(Bitmap bitmap)
        {
            if (bitmap == null)
            {
                throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 3));
            }
            MemoryStream result = new MemoryStream();
            if (bitmap.PixelFormat != System.Drawing.Imaging.PixelFormat.Format32bppArgb
                && bitmap.PixelFormat != System.Drawing.Imaging.PixelFormat.Format32bppRgb
                && bitmap.PixelFormat != System.Drawing.Imaging.PixelFormat.Format32bppPArgb)
            {
                return result;
            }
            Type pixelType = typeof(PixelStruct);
            Rectangle bounds = new Rectangle(0, 0, bitmap.Width, bitmap.Height);
            BitmapData data = bitmap.LockBits(bounds, ImageLockMode.ReadWrite, bitmap.PixelFormat);
            int stride = data.Stride;
            long scan0 = data.Scan0.ToInt64();
            int pixelSize = Marshal.SizeOf(pixelType);
            int columns = bitmap.Width;
            int rows = bitmap.Height;
            for (int row = 0; row < rows; row++)
            {
                IntPtr pointer = new IntPtr(scan0 + row * stride);
                long address = pointer.ToInt64();
                for (int column = 0; column < columns; column++)
                {
                    PixelStruct pixel = (PixelStruct)Marshal.PtrToStructure(pointer, pixelType);
                    this.WritePixel(result, pixel);
                    address += pixelSize;
                    pointer = new IntPtr(address);
                }
            }
            bitmap.UnlockBits(data);
            return result;
        }

        /// <summary>
        /// Only Format16bppRgb555 proceeds. Format16bppRgb565 and Format16bppArgb1555, which
        /// EncodeRaw also routes here, get an empty stream. Each pixel spans two bytes: ReadRgb555
        /// advances the pointer by one and the loop by one more.
        /// </summary>
        private MemoryStream Encode16bpp(Bitmap bitmap)
        {
            if (bitmap == null)
            {
                throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 2));
            }
            MemoryStream result = new MemoryStream();
            if (bitmap.PixelFormat != System.Drawing.Imaging.PixelFormat.Format16bppRgb555)
            {
                return result;
            }
            Rectangle bounds = new Rectangle(0, 0, bitmap.Width, bitmap.Height);
            BitmapData data = bitmap.LockBits(bounds, ImageLockMode.ReadWrite, bitmap.PixelFormat);
            int stride = data.Stride;
            long scan0 = data.Scan0.ToInt64();
            for (int row = 0; row < bitmap.Height; row++)
            {
                IntPtr pointer = new IntPtr(scan0 + row * stride);
                for (int column = 0; column < bitmap.Width; column++)
                {
                    RgbPixel pixel = this.ReadRgb555(ref pointer);
                    this.WritePixel(result, pixel);
                    long address = pointer.ToInt64();
                    address++;
                    pointer = new IntPtr(address);
                }
            }
            bitmap.UnlockBits(data);
            return result;
        }

        /// <summary>
        /// Reads each pixel as an RgbPixel struct, advancing by its marshalled size, with row
        /// starts taken from the stride.
        /// </summary>
        private MemoryStream Encode24bpp(Bitmap bitmap)
        {
            if (bitmap == null)
            {
                throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 7));
            }
            MemoryStream result = new MemoryStream();
            if (bitmap.PixelFormat != System.Drawing.Imaging.PixelFormat.Format24bppRgb)
            {
                return result;
            }
            Type pixelType = typeof(RgbPixel);
            Rectangle bounds = new Rectangle(0, 0, bitmap.Width, bitmap.Height);
            BitmapData data = bitmap.LockBits(bounds, ImageLockMode.ReadWrite, bitmap.PixelFormat);
            int stride = data.Stride;
            long scan0 = data.Scan0.ToInt64();
            int pixelSize = Marshal.SizeOf(pixelType);
            for (int row = 0; row < bitmap.Height; row++)
            {
                IntPtr pointer = new IntPtr(scan0 + row * stride);
                long address = pointer.ToInt64();
                for (int column = 0; column < bitmap.Width; column++)
                {
                    RgbPixel pixel = (RgbPixel)Marshal.PtrToStructure(pointer, pixelType);
                    this.WritePixel(result, pixel);
                    address += pixelSize;
                    pointer = new IntPtr(address);
                }
            }
            bitmap.UnlockBits(data);
            return result;
        }

        /// <summary>
        /// Handles the 48bpp and 64bpp formats, whose components are 16-bit. The pixel step is the
        /// GrayPixel size, plus 2 bytes for the alpha word of the 64bpp formats. Output uses two
        /// bytes per component in BitConverter's machine byte order. Colour spaces other than RGB,
        /// CMYK and gray write nothing.
        /// </summary>
        private MemoryStream EncodeWide(Bitmap bitmap)
        {
            if (bitmap == null)
            {
                throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 10));
            }
            MemoryStream result = new MemoryStream();
            if (bitmap.PixelFormat != System.Drawing.Imaging.PixelFormat.Format48bppRgb
                && bitmap.PixelFormat != System.Drawing.Imaging.PixelFormat.Format64bppArgb
                && bitmap.PixelFormat != System.Drawing.Imaging.PixelFormat.Format64bppPArgb)
            {
                return result;
            }
            Type pixelType = typeof(GrayPixel);
            Rectangle bounds = new Rectangle(0, 0, bitmap.Width, bitmap.Height);
            BitmapData data = bitmap.LockBits(bounds, ImageLockMode.ReadWrite, bitmap.PixelFormat);
            int stride = data.Stride;
            long scan0 = data.Scan0.ToInt64();
            int pixelSize;
            if (bitmap.PixelFormat != System.Drawing.Imaging.PixelFormat.Format48bppRgb)
            {
                pixelSize = Marshal.SizeOf(pixelType) + 2;
            }
            else
            {
                pixelSize = Marshal.SizeOf(pixelType);
            }
            for (int row = 0; row < bitmap.Height; row++)
            {
                IntPtr pointer = new IntPtr(scan0 + row * stride);
                long address = pointer.ToInt64();
                for (int column = 0; column < bitmap.Width; column++)
                {
                    GrayPixel pixel = (GrayPixel)Marshal.PtrToStructure(pointer, pixelType);
                    switch (this.ColorSpace())
                    {
                        case CanvasOptions.Rgb:
                            result.Write(BitConverter.GetBytes(pixel.Red), 0, 2);
                            result.Write(BitConverter.GetBytes(pixel.Green), 0, 2);
                            result.Write(BitConverter.GetBytes(pixel.Blue), 0, 2);
                            break;
                        case CanvasOptions.Cmyk:
                            short cyan = 0;
                            short magenta = 0;
                            short yellow = 0;
                            short black = 0;
                            this.ConvertToCmyk(pixel.Red, pixel.Green, pixel.Blue, ref cyan, ref magenta, ref yellow, ref black);
                            result.Write(BitConverter.GetBytes(cyan), 0, 2);
                            result.Write(BitConverter.GetBytes(magenta), 0, 2);
                            result.Write(BitConverter.GetBytes(yellow), 0, 2);
                            result.Write(BitConverter.GetBytes(black), 0, 2);
                            break;
                        case CanvasOptions.Gray:
                            // The short operands are promoted to int before summing, so the
                            // average does not overflow: 30000, 20000 and 10000 give 20000.
                            byte[] gray = BitConverter.GetBytes((short)((pixel.Red + pixel.Green + pixel.Blue) / 3));
                            result.Write(gray, 0, 2);
                            break;
                    }
                    address += pixelSize;
                    pointer = new IntPtr(address);
                }
            }
            bitmap.UnlockBits(data);
            return result;
        }

        /// <summary>
        /// One index byte per pixel. An index past the end of the palette becomes white, or the
        /// transparent palette's UpperColor once one exists. The first palette entry with alpha 0
        /// that is met creates that palette, with the same colour at both ends. WriteColor converts
        /// each colour to the current space.
        /// </summary>
        private MemoryStream Encode8bppIndexed(Bitmap bitmap)
        {
            if (bitmap == null)
            {
                throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 16));
            }
            MemoryStream result = new MemoryStream();
            if (bitmap.PixelFormat != System.Drawing.Imaging.PixelFormat.Format8bppIndexed)
            {
                return result;
            }
            Rectangle bounds = new Rectangle(0, 0, bitmap.Width, bitmap.Height);
            BitmapData data = bitmap.LockBits(bounds, ImageLockMode.ReadWrite, bitmap.PixelFormat);
            int stride = data.Stride;
            long scan0 = data.Scan0.ToInt64();
            ColorPalette colors = bitmap.Palette;
            for (int row = 0; row < bounds.Height; row++)
            {
                long address = scan0 + row * stride;
                for (int column = 0; column < bounds.Width; column++)
                {
                    byte index = Marshal.ReadByte(new IntPtr(address));
                    Color color;
                    if (index >= colors.Entries.Length)
                    {
                        if (this.palette == null)
                        {
                            color = Color.White;
                        }
                        else
                        {
                            color = Color.FromArgb((int)this.palette.UpperColor().Red(), (int)this.palette.UpperColor().Green(), (int)this.palette.UpperColor().Blue());
                        }
                    }
                    else
                    {
                        color = colors.Entries[index];
                        if (color.A == 0 && this.palette == null)
                        {
                            PdfColor2 transparent = new PdfColor2(color);
                            this.palette = new Palette2(transparent, transparent);
                        }
                    }
                    this.WriteColor(result, color);
                    address++;
                }
            }
            bitmap.UnlockBits(data);
            return result;
        }

        /// <summary>
        /// Each byte packs two indexes, high nibble first: 0x3A yields 3, then 10. On an odd width,
        /// the last byte contributes only its high nibble. A width of 5 reads bytes for columns 0,
        /// 2 and 4 and outputs 2, 2 and 1 pixels.
        /// </summary>
        private MemoryStream Encode4bppIndexed(Bitmap bitmap)
        {
            if (bitmap == null)
            {
                throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 2));
            }
            MemoryStream result = new MemoryStream();
            if (bitmap.PixelFormat != System.Drawing.Imaging.PixelFormat.Format4bppIndexed)
            {
                return result;
            }
            Rectangle bounds = new Rectangle(0, 0, bitmap.Width, bitmap.Height);
            BitmapData data = bitmap.LockBits(bounds, ImageLockMode.ReadWrite, bitmap.PixelFormat);
            int stride = data.Stride;
            long scan0 = data.Scan0.ToInt64();
            ColorPalette colors = bitmap.Palette;
            for (int row = 0; row < bounds.Height; row++)
            {
                long address = scan0 + row * stride;
                for (int column = 0; column < bounds.Width; column += 2)
                {
                    byte packedIndexes = Marshal.ReadByte(new IntPtr(address));
                    int count = column + 1 == bounds.Width ? 1 : 2;
                    for (int k = 0; k < count; k++)
                    {
                        int index = k == 0 ? (packedIndexes >> 4) & 15 : packedIndexes & 15;
                        Color color;
                        if (index >= colors.Entries.Length)
                        {
                            if (this.palette == null)
                            {
                                color = Color.White;
                            }
                            else
                            {
                                color = Color.FromArgb((int)this.palette.UpperColor().Red(), (int)this.palette.UpperColor().Green(), (int)this.palette.UpperColor().Blue());
                            }
                        }
                        else
                        {
                            color = colors.Entries[index];
                            if (color.A == 0 && this.palette == null)
                            {
                                PdfColor2 transparent = new PdfColor2(color);
                                this.palette = new Palette2(transparent, transparent);
                            }
                        }
                        this.WriteColor(result, color);
                    }
                    address++;
                }
            }
            bitmap.UnlockBits(data);
            return result;
        }

        /// <summary>
        /// A negative stride means the rows are stored bottom-up. scan0 is moved to the lowest
        /// address, the whole block is copied, and the rows are reversed so row 0 is the top.
        /// packedStride rounds the width up to whole bytes: a width of 10 gives 2.
        /// </summary>
        private MemoryStream Encode1bpp(Bitmap bitmap)
        {
            if (bitmap == null)
            {
                throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 4));
            }
            MemoryStream result = new MemoryStream();
            if (bitmap.PixelFormat != System.Drawing.Imaging.PixelFormat.Format1bppIndexed)
            {
                return result;
            }
            Rectangle bounds = new Rectangle(0, 0, bitmap.Width, bitmap.Height);
            BitmapData data = bitmap.LockBits(bounds, ImageLockMode.ReadWrite, bitmap.PixelFormat);
            long scan0 = data.Scan0.ToInt64();
            if (data.Stride < 0)
            {
                scan0 += data.Stride * (bitmap.Height - 1);
            }
            IntPtr source = new IntPtr(scan0);
            int packedStride = bitmap.Width / 8 + ((bitmap.Width & 7) != 0 ? 1 : 0);
            int stride = Math.Abs(data.Stride);
            byte[] bytes = new byte[bitmap.Height * stride];
            Marshal.Copy(source, bytes, 0, bytes.Length);
            if (data.Stride < 0)
            {
                byte[] flipped = new byte[bytes.Length];
                for (int row = bitmap.Height - 1; row >= 0; row--)
                {
                    for (int i = 0; i < stride; i++)
                    {
                        flipped[(bitmap.Height - row - 1) * stride + i] = bytes[row * stride + i];
                    }
                }
                bytes = flipped;
            }

            // BitArray numbers bits from the least significant bit of each byte. Reading k from 7
            // down to 0 into mask 128 downward rebuilds each byte unchanged, so the loop keeps the
            // first packedStride bytes of each row and drops the stride padding. With stride 4 and
            // width 10, each row keeps 2 of its 4 bytes.
            BitArray bits = new BitArray(bytes);
            bytes = new byte[bitmap.Height * packedStride];
            int rowBits = packedStride * 8;
            int outputIndex = 0;
            int mask = 128;
            int value = 0;
            for (int row = 0; row < bitmap.Height; row++)
            {
                int rowStart = row * stride * 8;
                for (int bit = 0; bit < rowBits; bit += 8)
                {
                    int byteStart = rowStart + bit;
                    for (int k = 7; k >= 0; k--)
                    {
                        if (bits[byteStart + k])
                        {
                            value |= mask;
                        }
                        mask >>= 1;
                    }
                    bytes[outputIndex] = (byte)value;
                    outputIndex++;
                    mask = 128;
                    value = 0;
                }
            }

            // The tightly packed rows are handed to PixelPacker together with the image size
            // before being written to the result.
            PixelPacker packer = new PixelPacker();
            byte[] packed = packer.Pack(bytes, bitmap.Width, bitmap.Height);
            result.Write(packed, 0, packed.Length - 1);
            bitmap.UnlockBits(data);
            return result;
        }

        /// <summary>
        /// Reads the low then the high byte of a 555 pixel and leaves the pointer on the high byte
        /// for the caller to step past. Source bits 0-14 are copied into a 24-bit array, with three
        /// zero bits inserted before bits 0, 5 and 10, so each 5-bit field fills the top of its own
        /// byte. A field value of 31 becomes 248 and 1 becomes 8. Bit 15 is never copied.
        /// </summary>
        private RgbPixel ReadRgb555(ref IntPtr pointer)
        {
            RgbPixel pixel = default(RgbPixel);
            byte low = Marshal.ReadByte(pointer);
            long address = pointer.ToInt64();
            address++;
            pointer = new IntPtr(address);
            byte high = Marshal.ReadByte(pointer);
            BitArray source = new BitArray(new byte[] { low, high });
            BitArray target = new BitArray(24);
            int targetIndex = 0;
            int last = source.Length - 1;
            for (int sourceIndex = 0; sourceIndex < last; sourceIndex++)
            {
                if (sourceIndex == 0 || sourceIndex == 5 || sourceIndex == 10)
                {
                    targetIndex += 3;
                }
                target[targetIndex] = source[sourceIndex];
                targetIndex++;
            }
            byte[] channels = new byte[3];
            target.CopyTo(channels, 0);
            pixel.Blue = channels[0];
            pixel.Green = channels[1];
            pixel.Red = channels[2];
            return pixel;
        }

        /// <summary>
        /// The byte count per pixel depends on the colour space: four CMYK bytes from the PdfColor2
        /// components times 255, three RGB bytes as read, or one luminance byte times 255. Any
        /// other colour space writes nothing.
        /// </summary>
        private void WritePixel(MemoryStream stream, RgbPixel pixel)
        {
            PdfColor2 color;
            switch (this.ColorSpace())
            {
                case CanvasOptions.Cmyk:
                    color = new PdfColor2(pixel.Red, pixel.Green, pixel.Blue);
                    stream.WriteByte((byte)(color.Cyan() * 255f));
                    stream.WriteByte((byte)(color.Magenta() * 255f));
                    stream.WriteByte((byte)(color.Yellow() * 255f));
                    stream.WriteByte((byte)(color.Black() * 255f));
                    return;
                case CanvasOptions.Rgb:
                    stream.WriteByte(pixel.Red);
                    stream.WriteByte(pixel.Green);
                    stream.WriteByte(pixel.Blue);
                    return;
                case CanvasOptions.Gray:
                    color = new PdfColor2(pixel.Red, pixel.Green, pixel.Blue);
                    stream.WriteByte((byte)(color.Luminance() * 255f));
                    return;
            }
        }

        /// <summary>
        /// Same conversion as the RgbPixel overload; only the Red, Green and Blue fields of
        /// PixelStruct are read.
        /// </summary>
        private void WritePixel(MemoryStream stream, PixelStruct pixel)
        {
            PdfColor2 color;
            switch (this.ColorSpace())
            {
                case CanvasOptions.Cmyk:
                    color = new PdfColor2(pixel.Red, pixel.Green, pixel.Blue);
                    stream.WriteByte((byte)(color.Cyan() * 255f));
                    stream.WriteByte((byte)(color.Magenta() * 255f));
                    stream.WriteByte((byte)(color.Yellow() * 255f));
                    stream.WriteByte((byte)(color.Black() * 255f));
                    return;
                case CanvasOptions.Rgb:
                    stream.WriteByte(pixel.Red);
                    stream.WriteByte(pixel.Green);
                    stream.WriteByte(pixel.Blue);
                    return;
                case CanvasOptions.Gray:
                    color = new PdfColor2(pixel.Red, pixel.Green, pixel.Blue);
                    stream.WriteByte((byte)(color.Luminance() * 255f));
                    return;
            }
        }

        /// <summary>
        /// Throws on a null stream. Unlike WritePixel, gray here is the plain average of the three
        /// channels: pure red (255, 0, 0) gives 85. Alpha is ignored in every space.
        /// </summary>
        private void WriteColor(MemoryStream stream, Color color)
        {
            if (stream == null)
            {
                throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 1));
            }
            PdfColor2 converted;
            switch (this.ColorSpace())
            {
                case CanvasOptions.Rgb:
                    stream.WriteByte(color.R);
                    stream.WriteByte(color.G);
                    stream.WriteByte(color.B);
                    return;
                case CanvasOptions.Cmyk:
                    converted = new PdfColor2(color.R, color.G, color.B);
                    stream.WriteByte((byte)(converted.Cyan() * 255f));
                    stream.WriteByte((byte)(converted.Magenta() * 255f));
                    stream.WriteByte((byte)(converted.Yellow() * 255f));
                    stream.WriteByte((byte)(converted.Black() * 255f));
                    return;
                case CanvasOptions.Gray:
                    stream.WriteByte((byte)((color.R + color.G + color.B) / 3f));
                    return;
            }
        }

        #endregion Private Methods

        /// <summary>
        /// Rejects null. Once set, HasPalette turns true and Render writes nothing; only Dispose
        /// clears it.
        /// </summary>
        protected internal void SetDimensions(PageCanvasElement dimensions)
        {
            if (dimensions == null)
            {
                throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 19));
            }
            this.frameDimensions = dimensions;
        }

        /// <summary>
        /// Expects channel values on a 0-255 scale. It inverts each channel, takes the smallest
        /// inverted value as black, and rescales the other three against 255 minus black. For
        /// example, (128, 64, 0) gives inverted values 127, 191 and 255 with black 127, and results
        /// cyan 0, magenta 127 and yellow 255.
        /// </summary>
        protected void ConvertToCmyk(short red, short green, short blue, ref short cyan, ref short magenta, ref short yellow, ref short black)
        {
            cyan = (short)(255 - red);
            magenta = (short)(255 - green);
            yellow = (short)(255 - blue);
            black = Math.Min(cyan, magenta);
            black = Math.Min(black, yellow);
            cyan = (short)((float)(cyan - black) / (float)(255 - black) * 255f);
            magenta = (short)((float)(magenta - black) / (float)(255 - black) * 255f);
            yellow = (short)((float)(yellow - black) / (float)(255 - black) * 255f);
        }

        /// <summary>
        /// Returns false for null, for an uncompressed receiver, and when the compressed flag,
        /// active frame, image type name or hash length differ. It then compares the two
        /// ContentHash arrays byte by byte, computing either one on first use. Pixel size and
        /// format are compared only through the hash.
        /// </summary>
        internal bool IsEqualTo(ImageWrapper other)
        {
            if (other == null)
            {
                return false;
            }
            if (!this.IsCompressed())
            {
                return false;
            }
            if (this.IsCompressed() != other.IsCompressed())
            {
                return false;
            }
            if (this.ActiveFrame() != other.ActiveFrame())
            {
                return false;
            }
            if (this.ImageTypeName() != other.ImageTypeName())
            {
                return false;
            }
            if (this.ContentHash().Length != other.ContentHash().Length)
            {
                return false;
            }
            bool equal = true;
            int length = this.ContentHash().Length;
            for (int i = 0; i < length; i++)
            {
                if (this.ContentHash()[i] != other.ContentHash()[i])
                {
                    equal = false;
                    break;
                }
            }
            return equal;
        }

        /// <summary>
        /// Walks JPEG markers in the stream's raw buffer. Two bytes read as a little-endian ushort
        /// appear reversed, so FF D8 (start of image) reads as 0xD8FF. Only files that begin with
        /// SOI followed by APP0 are examined; any other layout returns the current colour space
        /// unchanged.
        /// </summary>
        private CanvasOptions DetectJpegColorSpace(MemoryStream stream)
        {
            int position = 0;
            int markerSize = 2;
            byte[] buffer = stream.GetBuffer();
            if (BitConverter.ToUInt16(buffer, position) != 0xD8FF)
            {
                return this.ColorSpace();
            }
            position += markerSize;
            if (BitConverter.ToUInt16(buffer, position) != 0xE0FF)
            {
                return this.ColorSpace();
            }
            // Each pass skips a 2-byte marker, reads the big-endian segment length, and jumps to
            // the next marker. The length includes its own two bytes, so bytes 00 10 are read as
            // 0x1000, swapped to 16, and move exactly past the segment.
            while (true)
            {
                position += markerSize;
                int length = BitConverter.ToUInt16(buffer, position);
                length = (length >> 8) | ((length << 8) & 65535);
                position += length;
                ushort marker = BitConverter.ToUInt16(buffer, position);
                if (marker == 0xDAFF)
                {
                    // At start-of-scan, skipping the marker and its length lands on the component
                    // count: 1 means gray, 3 RGB and 4 CMYK. End-of-image returns the current
                    // colour space.
                    position += markerSize + 2;
                    byte components = buffer[position];
                    switch (components)
                    {
                        case 1:
                            return CanvasOptions.Gray;
                        case 3:
                            return CanvasOptions.Rgb;
                        case 4:
                            return CanvasOptions.Cmyk;
                    }
                }
                else if (marker == 0xD9FF)
                {
                    return this.ColorSpace();
                }
            }
        }
    }
}
