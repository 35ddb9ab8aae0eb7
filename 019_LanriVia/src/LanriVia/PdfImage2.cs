using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Runtime.InteropServices;
using DradaVexPdf;

namespace LanriVia
{
    /// <summary>
    /// Represents a graphic item displayed in a PDF document: Bitmap or Metafile
    /// </summary>
    internal class PdfImage2 : ContentBuffer, INode
    {
        public byte[] EncodedBytes;

        public Image SourceImage;

        private MemoryStream memoryBuffer;

        private TextValue colorSpaceName;

        public int BitsPerComponent;

        public bool HasFrames;

        public ColorSpaceKind ColorSpaceValue;

        public bool IsCompressed;

        public bool HasAlpha;

        public bool IsDirty;

        public int CurrentFrame;

        public ItemPair ColorTableValue;

        public System.Drawing.Imaging.FrameDimension PageDimension;

        public RepeatingCanvas Owner;

        public ElementWalker Options;

        public int PixelWidth;

        public int PixelHeight;

        public int FrameCount;

        public string TypeName;

        public bool IsMetafile;

        public System.Drawing.Imaging.PixelFormat PixelFormat;

        public System.Drawing.Imaging.Metafile MetafileImage;

        public bool IsPrepared;

        public float HorizontalDpi;

        public float VerticalDpi;

        public Image GetSourceImage()
        {
            return SourceImage;
        }

        public int GetPixelWidth()
        {
            if (SourceImage != null)
                return SourceImage.Width;

            return PixelWidth;
        }

        public int GetPixelHeight()
        {
            if (SourceImage != null)
                return SourceImage.Height;

            return PixelHeight;
        }

        public string GetTypeName()
        {
            return TypeName;
        }

        public bool GetIsMetafile()
        {
            return IsMetafile;
        }

        public Metafile GetMetafile()
        {
            return MetafileImage;
        }

        public System.Drawing.Imaging.PixelFormat GetPixelFormat()
        {
            return PixelFormat;
        }

        public MemoryStream GetMemoryBuffer()
        {
            return memoryBuffer;
        }

        public bool GetIsPrepared()
        {
            return IsPrepared;
        }

        public float GetHorizontalDpi()
        {
            return HorizontalDpi;
        }

        public float GetVerticalDpi()
        {
            return VerticalDpi;
        }

        public int GetCurrentFrame()
        {
            return CurrentFrame;
        }

        public void SetCurrentFrame(int value)
        {
            if (CurrentFrame == value)
                return;

            if (value < -1)
                throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("อุ", 5));

            if (value > GetFrameCount())
                throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("อฮ", 5));

            CurrentFrame = value;
        }

        public int GetFrameCount()
        {
            return FrameCount;
        }

        protected internal byte[] GetEncodedBytes()
        {
            if (EncodedBytes == null)
                EncodedBytes = ContentHasher.ComputeContentHash(this);

            return EncodedBytes;
        }

        protected internal TextValue GetColorSpaceName()
        {
            return colorSpaceName;
        }

        protected internal string GetColorSpaceNameValue()
        {
            if (TextValue.SameValue(colorSpaceName, null))
                return null;

            return colorSpaceName.Text;
        }

        protected internal void SetColorSpaceName(string value)
        {
            if (TextValue.SameValue(colorSpaceName, null) || colorSpaceName.Text != value)
                colorSpaceName = new TextValue(value);
        }

        protected internal bool GetHasFrames()
        {
            return HasFrames;
        }

        protected internal void SetHasFrames(bool value)
        {
            if (HasFrames == value)
                return;

            HasFrames = value;
        }

        protected internal ColorSpaceKind GetColorSpace()
        {
            return ColorSpaceValue;
        }

        protected internal void SetColorSpace(ColorSpaceKind value)
        {
            if (ColorSpaceValue != value)
                ColorSpaceValue = value;
        }

        protected internal bool GetIsCompressed()
        {
            return IsCompressed;
        }

        protected internal void SetIsCompressed(bool value)
        {
            if (value != IsCompressed)
            {
                IsCompressed = value;
            }
        }

        protected internal bool GetHasAlpha()
        {
            return HasAlpha;
        }

        protected internal void SetHasAlpha(bool value)
        {
            if (value != HasAlpha)
            {
                HasAlpha = value;
            }
        }

        protected internal bool GetIsDirty()
        {
            return IsDirty;
        }

        protected internal void SetIsDirty(bool value)
        {
            if (value != IsDirty)
            {
                IsDirty = value;
            }
        }

        protected internal RepeatingCanvas GetOwner()
        {
            return Owner;
        }

        protected internal bool HasOwner()
        {
            return Owner != null;
        }

        private PdfImage2()
        {
        }

        /// <summary>
        /// Constructor used to create a graphic item from a Bitmap or Metafile object
        /// </summary>
        public PdfImage2(Image image)
            : this()
        {
            if (image == null)
                throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("อล", 15));

            SourceImage = image;
            InitializeImage(image);

            PixelWidth = image.Width;
            PixelHeight = image.Height;

            FrameCount = image.GetFrameCount(PageDimension);

            TypeName = image.GetType().Name;

            IsMetafile = image is Metafile;
            MetafileImage = image as Metafile;

            PixelFormat = image.PixelFormat;

            HorizontalDpi = image.HorizontalResolution;
            VerticalDpi = image.VerticalResolution;
        }

        /// <summary>
        /// Constructor used to create a graphic item from binary data
        /// </summary>
        public PdfImage2(MemoryStream data)
            : this()
        {
            if (data == null)
                throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("อไ", 7));

            memoryBuffer = data;
        }

        public void ApplyOptions(ElementWalker options)
        {
            if (IsPrepared)
                return;

            if (SourceImage == null)
                throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("อั", 1));

            if (Options != null && Options == options)
                throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("อะ", 1));

            Options = options;
            GetEncodedBytes();
            WriteImage(SourceImage, options);

            if (FrameCount == 1)
            {
                SourceImage.Dispose();
                SourceImage = null;
            }

            IsPrepared = true;
        }

        public void SetPixelFormat(System.Drawing.Imaging.PixelFormat pixelFormat)
        {
            switch (pixelFormat)
            {
                case PixelFormat.Format1bppIndexed:
                case PixelFormat.Format16bppGrayScale:
                    BitsPerComponent = 1;
                    break;
                case PixelFormat.Format48bppRgb:
                case PixelFormat.Format64bppArgb:
                case PixelFormat.Format64bppPArgb:
                    BitsPerComponent = 16;
                    break;
                default:
                    BitsPerComponent = 8;
                    break;
            }
        }

        public void SetBitsPerComponent(int value)
        {
            BitsPerComponent = value;
        }

        public override void Serialize(PdfStreamWriter writer)
        {
            if (writer == null)
                throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("อถ", 19));

            if (HasOwner())
                return;

            if (SourceImage != null)
                SourceImage.SelectActiveFrame(PageDimension, GetCurrentFrame());

            WriteImageDictionary(writer.Owner);

            if (SourceImage != null)
                WriteImageData(buffer, writer.Owner);
            else if (memoryBuffer != null)
                CopyImageData(buffer, writer.Owner);

            base.Serialize(writer);
        }

        internal override bool HasPendingItems()
        {
            return false;
        }

        internal override void SetSplittable(bool value)
        {
            base.SetSplittable(value);
        }

        public override void Dispose()
        {
            bool disposed = IsDisposed();

            base.Dispose();

            if (disposed)
                return;

            if (SourceImage != null)
            {
                SourceImage.Dispose();
                SourceImage = null;
            }

            if (memoryBuffer != null)
            {
                memoryBuffer.Dispose();
                memoryBuffer = null;
            }

            EncodedBytes = null;
            Owner = null;
            PageDimension = null;
            ColorTableValue = null;
        }

        public override object Clone()
        {
            if (SourceImage != null)
                return new PdfImage2((Image)SourceImage.Clone());

            if (memoryBuffer == null)
                return null;

            return new PdfImage2(new MemoryStream(memoryBuffer.ToArray()))
            {
                EncodedBytes = EncodedBytes,
                BitsPerComponent = BitsPerComponent,
                HasFrames = HasFrames,
                ColorSpaceValue = ColorSpaceValue,
                IsCompressed = IsCompressed,
                HasAlpha = HasAlpha,
                IsDirty = IsDirty,
                CurrentFrame = CurrentFrame,
                ColorTableValue = ColorTableValue,
                PageDimension = PageDimension,
                Owner = Owner,
                Options = Options,
                PixelWidth = PixelWidth,
                PixelHeight = PixelHeight,
                FrameCount = FrameCount,
                TypeName = TypeName,
                IsMetafile = IsMetafile,
                PixelFormat = PixelFormat,
                MetafileImage = MetafileImage,
                IsPrepared = IsPrepared,
                HorizontalDpi = HorizontalDpi,
                VerticalDpi = VerticalDpi
            };
        }

        private void WriteImageDictionary(ElementWalker options)
        {
            if (!ContainsName(RepeatingCanvasInPdfPageEventParams.DecodeString("", 3)))
                Add(RepeatingCanvasInPdfPageEventParams.DecodeString("", 3), new LongItem((int)Length()));

            if (!ContainsName(RepeatingCanvasInPdfPageEventParams.DecodeString("", 3)))
                Add(RepeatingCanvasInPdfPageEventParams.DecodeString("", 3), new LongItem((long)GetPixelWidth()));

            if (!ContainsName(RepeatingCanvasInPdfPageEventParams.DecodeString("", 3)))
                Add(RepeatingCanvasInPdfPageEventParams.DecodeString("", 3), new LongItem((long)GetPixelHeight()));

            if (!ContainsName(RepeatingCanvasInPdfPageEventParams.DecodeString("", 3)))
                Add(RepeatingCanvasInPdfPageEventParams.DecodeString("", 3), new LongItem((long)BitsPerComponent));

            if (!ContainsName(RepeatingCanvasInPdfPageEventParams.DecodeString("", 3)))
            {
                if (TextValue.SameValue(GetColorSpaceName(), null))
                    SetColorSpaceName(options.GenerateId());

                Add(RepeatingCanvasInPdfPageEventParams.DecodeString("", 3), GetColorSpaceName());
            }

            if (SourceImage == null)
                return;

            if (!ContainsName(RepeatingCanvasInPdfPageEventParams.DecodeString("", 3)))
            {
                FilterKind filter = FilterKind.DCTDecode;
                Add(RepeatingCanvasInPdfPageEventParams.DecodeString("", 3), new TextValue(filter.ToString()));
            }
        }

        private void InitializeImage(Image image)
        {
            BitsPerComponent = 8;

            if (!ContainsName(RepeatingCanvasInPdfPageEventParams.DecodeString("", 3)))
                Add(RepeatingCanvasInPdfPageEventParams.DecodeString("", 3), new TextValue(RepeatingCanvasInPdfPageEventParams.DecodeString("", 3)));

            if (!ContainsName(RepeatingCanvasInPdfPageEventParams.DecodeString("", 3)))
                Add(RepeatingCanvasInPdfPageEventParams.DecodeString("", 3), new TextValue(RepeatingCanvasInPdfPageEventParams.DecodeString("", 3)));

            Guid[] dimensions = image.FrameDimensionsList;

            PageDimension = new FrameDimension(dimensions[0]);
            HasFrames = true;
        }

        private ImageCodecInfo FindEncoder(String mimeType)
        {
            ImageCodecInfo encoder = null;

            try
            {
                ImageCodecInfo[] encoders = ImageCodecInfo.GetImageEncoders();

                for (int index = 0; index < encoders.Length; index++)
                {
                    if (encoders[index].MimeType == mimeType)
                    {
                        encoder = encoders[index];
                        break;
                    }
                }
            }
            catch
            {
            }

            return encoder;
        }

        private void CopyImageData(Stream stream, ElementWalker options)
        {
            if (stream == null)
                throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("เ", 7));

            if (memoryBuffer == null)
                throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("์฿", 7));

            memoryBuffer.Position = 0;
            memoryBuffer.WriteTo(stream);
        }

        private MemoryStream BuildImageStream(Image image, ElementWalker options, bool useOptionColors)
        {
            if (memoryBuffer != null)
                memoryBuffer.Dispose();

            memoryBuffer = null;

            TextValue spaceName = new TextValue(RepeatingCanvasInPdfPageEventParams.DecodeString("", 2));
            TextValue filterName = new TextValue(RepeatingCanvasInPdfPageEventParams.DecodeString("", 2));

            float[] decode = new float[6] { 0f, 1f, 0f, 1f, 0f, 1f };

            Bitmap bitmap = image as Bitmap;
            bool supported = IsSupportedPixelFormat(bitmap);

            Bitmap converted = null;
            MemoryStream conversionStream = null;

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
                    supported = IsSupportedPixelFormat(bitmap);
                }
            }

            MemoryStream result = new MemoryStream();

            try
            {
                SelectFrame(bitmap);

                bool saveDefaultJpeg = true;

                if (options.HasChanges)
                {
                    ImageCodecInfo encoder = FindEncoder(RepeatingCanvasInPdfPageEventParams.DecodeString("", 2));
                    if (encoder != null)
                    {
                        EncoderParameters parameters = new EncoderParameters(1);
                        parameters.Param[0] = new EncoderParameter(System.Drawing.Imaging.Encoder.Quality, (long)(100 - options.PageCount));
                        bitmap.Save(result, encoder, parameters);
                        saveDefaultJpeg = false;
                    }
                }

                if (saveDefaultJpeg)
                    bitmap.Save(result, ImageFormat.Jpeg);

                result.Position = 0;
                SetColorSpace(DetectJpegColorSpace(result));

                bool colorChanged = false;
                ColorMode colorMode = ColorMode.Rgb;
                ColorSpaceKind colorSpace = GetColorSpace();

                if (useOptionColors)
                {
                    colorMode = options.RepeatMode();
                    colorSpace = options.ColorSpace();
                }

                if (supported)
                {
                    if (colorMode == ColorMode.Cmyk)
                    {
                        if (GetColorSpace() == ColorSpaceKind.Rgb)
                        {
                            SetColorSpace(ColorSpaceKind.Cmyk);
                            colorChanged = true;
                        }
                    }
                    else if (colorSpace != GetColorSpace())
                    {
                        SetColorSpace(colorSpace);
                        colorChanged = true;
                    }
                }

                if (GetIsCompressed())
                {
                    SetColorSpace(ColorSpaceKind.Gray);
                    colorChanged = true;
                }

                if (GetColorSpace() == ColorSpaceKind.Cmyk)
                {
                    spaceName.Text = RepeatingCanvasInPdfPageEventParams.DecodeString("", 2);
                    decode = new float[] { 0f, 1f, 0f, 1f, 0f, 1f, 0f, 1f };
                }
                else if (GetColorSpace() == ColorSpaceKind.Gray)
                {
                    spaceName.Text = RepeatingCanvasInPdfPageEventParams.DecodeString("", 2);
                    decode = new float[] { 0f, 1f };
                }

                if (GetHasAlpha())
                {
                    spaceName.Text = string.Empty;
                    colorChanged = true;
                }

                if (supported)
                {
                    bool keepJpeg = options.HasChanges || bitmap.RawFormat.Equals(ImageFormat.Jpeg);

                    if (!keepJpeg
                        || bitmap.PixelFormat == PixelFormat.Format1bppIndexed
                        || bitmap.PixelFormat == PixelFormat.Format8bppIndexed
                        || bitmap.PixelFormat == PixelFormat.Format64bppArgb
                        || bitmap.PixelFormat == PixelFormat.Format64bppPArgb
                        || colorChanged)
                    {
                        result.Close();
                        result = null;
                    }
                }

                if (result != null)
                {
                    filterName.Text = RepeatingCanvasInPdfPageEventParams.DecodeString("", 2);
                }
                else
                {
                    filterName.Text = RepeatingCanvasInPdfPageEventParams.DecodeString("", 2);
                    result = EncodeRawPixels(bitmap, options);

                    if ((int)options.Zoom == 0)
                        filterName.Text = string.Empty;

                    if (result == null)
                    {
                        result = new MemoryStream();
                        filterName.Text = RepeatingCanvasInPdfPageEventParams.DecodeString("", 2);
                        bitmap.Save(result, ImageFormat.Jpeg);
                    }
                }

                if (filterName.Text.Length > 0)
                    SetElementByName(RepeatingCanvasInPdfPageEventParams.DecodeString("", 2), filterName);
                else
                    RemoveByName(RepeatingCanvasInPdfPageEventParams.DecodeString("", 2));

                if (spaceName.Text.Length > 0)
                    SetElementByName(RepeatingCanvasInPdfPageEventParams.DecodeString("", 2), spaceName);

                SetElementByName(RepeatingCanvasInPdfPageEventParams.DecodeString("", 2), new LongItem(result.Length));

                if (!GetIsCompressed() && !GetHasAlpha())
                    SetElementByName(RepeatingCanvasInPdfPageEventParams.DecodeString("", 2), new ElementList(decode));

                if (bitmap.PixelFormat == PixelFormat.Format1bppIndexed)
                    WriteMonochromeParameters(bitmap, GetHasAlpha());

                if (GetHasAlpha())
                {
                    SetBitsPerComponent(1);
                    SetElementByName(RepeatingCanvasInPdfPageEventParams.DecodeString("", 2), new BooleanItem(true));
                    RemoveByName(RepeatingCanvasInPdfPageEventParams.DecodeString("", 2));
                }
                else
                {
                    SetPixelFormat(bitmap.PixelFormat);
                }

                SetElementByName(RepeatingCanvasInPdfPageEventParams.DecodeString("", 2), new LongItem((long)BitsPerComponent));

                return result;
            }
            finally
            {
                if (converted != null)
                {
                    converted.Dispose();
                }

                if (conversionStream != null)
                {
                    conversionStream.Close();
                }
            }
        }

        private void WriteImage(Image image, ElementWalker options)
        {
            memoryBuffer = BuildImageStream(image, options, true);
        }

        private void WriteImageData(Stream stream, ElementWalker options)
        {
            if (SourceImage == null)
                throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("เ", 14));

            MemoryStream data = BuildImageStream(SourceImage, options, false);
            data.WriteTo(stream);
            data.Close();
        }

        private void WriteMonochromeParameters(Bitmap bitmap, bool hasAlpha)
        {
            Color firstColor = bitmap.Palette.Entries[0];
            Color secondColor = bitmap.Palette.Entries[1];

            PdfColor2 color = new PdfColor2(firstColor);
            float firstBrightness = color.Brightness;
            color = new PdfColor2(secondColor);
            float secondBrightness = color.Brightness;

            string colorSpaceKey = RepeatingCanvasInPdfPageEventParams.DecodeString("", 3);
            ColorSpaces colorSpace = ColorSpaces.DeviceGray;
            SetElementByName(colorSpaceKey, new TextValue(colorSpace.ToString()));
            SetElementByName(RepeatingCanvasInPdfPageEventParams.DecodeString("", 3), new TextValue(RepeatingCanvasInPdfPageEventParams.DecodeString("", 3)));

            float[] decode = new float[] { firstBrightness, secondBrightness };

            if (GetHasAlpha() && GetIsDirty())
                decode = new float[] { secondBrightness, firstBrightness };

            SetElementByName(RepeatingCanvasInPdfPageEventParams.DecodeString("", 3), new ElementList(decode));

            PdfDictionary parameters = new PdfDictionary();
            parameters.Add(RepeatingCanvasInPdfPageEventParams.DecodeString("", 3), new LongItem(-1L));
            parameters.Add(RepeatingCanvasInPdfPageEventParams.DecodeString("", 3), new LongItem((long)GetPixelWidth()));
            parameters.Add(RepeatingCanvasInPdfPageEventParams.DecodeString("", 3), new LongItem((long)GetPixelHeight()));
            parameters.Add(RepeatingCanvasInPdfPageEventParams.DecodeString("", 3), new BooleanItem(true));
            Add(RepeatingCanvasInPdfPageEventParams.DecodeString("", 3), parameters);
        }

        private void SelectFrame(Image image)
        {
            if (image == null)
                throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("", 9));

            Guid[] dimensions = image.FrameDimensionsList;

            if (dimensions == null || GetCurrentFrame() == 0)
                return;

            FrameDimension dimension = null;
            bool selected = false;

            for (int index = 0; index < dimensions.Length; index++)
            {
                dimension = new FrameDimension(dimensions[index]);
                int count = image.GetFrameCount(dimension);

                if (GetCurrentFrame() < count)
                {
                    image.SelectActiveFrame(dimension, GetCurrentFrame());
                    selected = true;
                    break;
                }
            }

            if (!selected)
            {
                dimension = new FrameDimension(dimensions[0]);
                image.SelectActiveFrame(dimension, 0);
            }
        }

        private MemoryStream EncodeRawPixels(Bitmap bitmap, ElementWalker options)
        {
            if (bitmap == null)
                throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("", 6));

            MemoryStream stream = null;

            try
            {
                switch (bitmap.PixelFormat)
                {
                    case PixelFormat.Format1bppIndexed:
                        stream = Encode1bpp(bitmap);
                        break;
                    case PixelFormat.Format4bppIndexed:
                        stream = Encode4bpp(bitmap);
                        break;
                    case PixelFormat.Format8bppIndexed:
                        stream = Encode8bpp(bitmap);
                        break;
                    case PixelFormat.Format16bppRgb555:
                    case PixelFormat.Format16bppRgb565:
                    case PixelFormat.Format16bppArgb1555:
                        stream = Encode16bpp(bitmap);
                        break;
                    case PixelFormat.Format24bppRgb:
                        stream = Encode24bpp(bitmap);
                        break;
                    case PixelFormat.Format32bppRgb:
                    case PixelFormat.Format32bppArgb:
                    case PixelFormat.Format32bppPArgb:
                        stream = Encode32bpp(bitmap);
                        break;
                    case PixelFormat.Format48bppRgb:
                    case PixelFormat.Format64bppArgb:
                    case PixelFormat.Format64bppPArgb:
                        stream = Encode64bpp(bitmap);
                        break;
                }
            }
            catch
            {
            }

            if (stream != null && (int)options.Zoom != 0 && bitmap.PixelFormat != PixelFormat.Format1bppIndexed)
            {
                FlateStreamFilter filter = new FlateStreamFilter();
                filter.Compression = options.Zoom;
                stream = filter.CompressStream(stream) as MemoryStream;
            }

            if (stream != null)
                stream.Seek(0L, SeekOrigin.Begin);

            return stream;
        }

        private bool IsSupportedPixelFormat(Image image)
        {
            if (image == null)
                throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("", 5));

            switch (image.PixelFormat)
            {
                case PixelFormat.Format1bppIndexed:
                case PixelFormat.Format4bppIndexed:
                case PixelFormat.Format8bppIndexed:
                case PixelFormat.Format16bppRgb555:
                case PixelFormat.Format16bppRgb565:
                case PixelFormat.Format16bppArgb1555:
                case PixelFormat.Format24bppRgb:
                case PixelFormat.Format32bppRgb:
                case PixelFormat.Format32bppArgb:
                case PixelFormat.Format32bppPArgb:
                case PixelFormat.Format48bppRgb:
                case PixelFormat.Format64bppArgb:
                case PixelFormat.Format64bppPArgb:
                    return true;
            }

            return false;
        }

        private MemoryStream Encode32bpp(Bitmap bitmap)
        {
            if (bitmap == null)
                throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("", 2));

            MemoryStream stream = new MemoryStream();

            if (bitmap.PixelFormat != PixelFormat.Format32bppArgb
                && bitmap.PixelFormat != PixelFormat.Format32bppRgb
                && bitmap.PixelFormat != PixelFormat.Format32bppPArgb)
                return stream;

            Type pixelType = typeof(Rgb24Pixel);
            Rectangle bounds = new Rectangle(0, 0, bitmap.Width, bitmap.Height);
            BitmapData data = bitmap.LockBits(bounds, ImageLockMode.ReadWrite, bitmap.PixelFormat);
            int stride = data.Stride;
            long scan0 = data.Scan0.ToInt64();
            int pixelSize = Marshal.SizeOf(pixelType);
            int width = bitmap.Width;
            int height = bitmap.Height;

            for (int row = 0; row < height; row++)
            {
                IntPtr pointer = new IntPtr(scan0 + row * stride);
                long address = pointer.ToInt64();

                for (int column = 0; column < width; column++)
                {
                    Rgb24Pixel pixel = (Rgb24Pixel)Marshal.PtrToStructure(pointer, pixelType);
                    WritePixel(stream, pixel);
                    address += pixelSize;
                    pointer = new IntPtr(address);
                }
            }

            bitmap.UnlockBits(data);

            return stream;
        }

        private MemoryStream Encode16bpp(Bitmap bitmap)
        {
            if (bitmap == null)
                throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("", 5));

            MemoryStream stream = new MemoryStream();

            if (bitmap.PixelFormat != PixelFormat.Format16bppRgb555)
                return stream;

            Rectangle bounds = new Rectangle(0, 0, bitmap.Width, bitmap.Height);
            BitmapData data = bitmap.LockBits(bounds, ImageLockMode.ReadWrite, bitmap.PixelFormat);
            int stride = data.Stride;
            long scan0 = data.Scan0.ToInt64();

            for (int row = 0; row < bitmap.Height; row++)
            {
                IntPtr pointer = new IntPtr(scan0 + row * stride);

                for (int column = 0; column < bitmap.Width; column++)
                {
                    Bgr24Pixel pixel = ReadRgb555Pixel(ref pointer);
                    WritePixel(stream, pixel);
                    long address = pointer.ToInt64();
                    address++;
                    pointer = new IntPtr(address);
                }
            }

            bitmap.UnlockBits(data);

            return stream;
        }

        private MemoryStream Encode24bpp(Bitmap bitmap)
        {
            if (bitmap == null)
                throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("", 8));

            MemoryStream stream = new MemoryStream();

            if (bitmap.PixelFormat != PixelFormat.Format24bppRgb)
                return stream;

            Type pixelType = typeof(Bgr24Pixel);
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
                    Bgr24Pixel pixel = (Bgr24Pixel)Marshal.PtrToStructure(pointer, pixelType);
                    WritePixel(stream, pixel);
                    address += pixelSize;
                    pointer = new IntPtr(address);
                }
            }

            bitmap.UnlockBits(data);

            return stream;
        }

        private MemoryStream Encode64bpp(Bitmap bitmap)
        {
            if (bitmap == null)
                throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("", 19));

            MemoryStream stream = new MemoryStream();

            if (bitmap.PixelFormat != PixelFormat.Format48bppRgb
                && bitmap.PixelFormat != PixelFormat.Format64bppArgb
                && bitmap.PixelFormat != PixelFormat.Format64bppPArgb)
                return stream;

            Type pixelType = typeof(Bgr32Pixel);
            Rectangle bounds = new Rectangle(0, 0, bitmap.Width, bitmap.Height);
            BitmapData data = bitmap.LockBits(bounds, ImageLockMode.ReadWrite, bitmap.PixelFormat);
            int stride = data.Stride;
            long scan0 = data.Scan0.ToInt64();

            int pixelSize;
            if (bitmap.PixelFormat != PixelFormat.Format48bppRgb)
                pixelSize = Marshal.SizeOf(pixelType) + 2;
            else
                pixelSize = Marshal.SizeOf(pixelType);

            for (int row = 0; row < bitmap.Height; row++)
            {
                IntPtr pointer = new IntPtr(scan0 + row * stride);
                long address = pointer.ToInt64();

                for (int column = 0; column < bitmap.Width; column++)
                {
                    Bgr32Pixel pixel = (Bgr32Pixel)Marshal.PtrToStructure(pointer, pixelType);

                    switch (GetColorSpace())
                    {
                        case ColorSpaceKind.Rgb:
                            stream.Write(BitConverter.GetBytes(pixel.Red), 0, 2);
                            stream.Write(BitConverter.GetBytes(pixel.Green), 0, 2);
                            stream.Write(BitConverter.GetBytes(pixel.Blue), 0, 2);
                            break;
                        case ColorSpaceKind.Cmyk:
                            short cyan = 0;
                            short magenta = 0;
                            short yellow = 0;
                            short black = 0;
                            ConvertRgbToCmyk(pixel.Red, pixel.Green, pixel.Blue, ref cyan, ref magenta, ref yellow, ref black);
                            stream.Write(BitConverter.GetBytes(cyan), 0, 2);
                            stream.Write(BitConverter.GetBytes(magenta), 0, 2);
                            stream.Write(BitConverter.GetBytes(yellow), 0, 2);
                            stream.Write(BitConverter.GetBytes(black), 0, 2);
                            break;
                        case ColorSpaceKind.Gray:
                            byte[] gray = BitConverter.GetBytes((short)((pixel.Red + pixel.Green + pixel.Blue) / 3));
                            stream.Write(gray, 0, 2);
                            break;
                    }

                    address += pixelSize;
                    pointer = new IntPtr(address);
                }
            }

            bitmap.UnlockBits(data);

            return stream;
        }

        private MemoryStream Encode8bpp(Bitmap bitmap)
        {
            if (bitmap == null)
                throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("", 12));

            MemoryStream stream = new MemoryStream();

            if (bitmap.PixelFormat != PixelFormat.Format8bppIndexed)
                return stream;

            Rectangle bounds = new Rectangle(0, 0, bitmap.Width, bitmap.Height);
            BitmapData data = bitmap.LockBits(bounds, ImageLockMode.ReadWrite, bitmap.PixelFormat);
            int stride = data.Stride;
            long scan0 = data.Scan0.ToInt64();
            ColorPalette palette = bitmap.Palette;

            for (int row = 0; row < bounds.Height; row++)
            {
                long address = new IntPtr(scan0 + row * stride).ToInt64();

                for (int column = 0; column < bounds.Width; column++)
                {
                    byte index = Marshal.ReadByte(new IntPtr(address));
                    Color color;

                    if (index >= palette.Entries.Length)
                    {
                        if (ColorTableValue == null)
                        {
                            color = Color.White;
                        }
                        else
                        {
                            PdfColor2 tableColor = ColorTableValue.Second;
                            color = Color.FromArgb(tableColor.Red, tableColor.Green, tableColor.Blue);
                        }
                    }
                    else
                    {
                        color = palette.Entries[index];

                        if (color.A == 0 && ColorTableValue == null)
                        {
                            PdfColor2 transparentColor = new PdfColor2(color);
                            ColorTableValue = new ItemPair(transparentColor, transparentColor);
                        }
                    }

                    WriteColor(stream, color);
                    address++;
                }
            }

            bitmap.UnlockBits(data);

            return stream;
        }

        private MemoryStream Encode4bpp(Bitmap bitmap)
        {
            if (bitmap == null)
                throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("", 16));

            MemoryStream stream = new MemoryStream();

            if (bitmap.PixelFormat != PixelFormat.Format4bppIndexed)
                return stream;

            Rectangle bounds = new Rectangle(0, 0, bitmap.Width, bitmap.Height);
            BitmapData data = bitmap.LockBits(bounds, ImageLockMode.ReadWrite, bitmap.PixelFormat);
            int stride = data.Stride;
            long scan0 = data.Scan0.ToInt64();
            ColorPalette palette = bitmap.Palette;

            for (int row = 0; row < bounds.Height; row++)
            {
                long address = new IntPtr(scan0 + row * stride).ToInt64();

                for (int column = 0; column < bounds.Width; column += 2)
                {
                    byte packed = Marshal.ReadByte(new IntPtr(address));
                    int count = column + 1 == bounds.Width ? 1 : 2;

                    for (int nibble = 0; nibble < count; nibble++)
                    {
                        int index = nibble == 0 ? packed >> 4 & 15 : packed & 15;
                        Color color;

                        if (index >= palette.Entries.Length)
                        {
                            if (ColorTableValue == null)
                            {
                                color = Color.White;
                            }
                            else
                            {
                                PdfColor2 tableColor = ColorTableValue.Second;
                                color = Color.FromArgb(tableColor.Red, tableColor.Green, tableColor.Blue);
                            }
                        }
                        else
                        {
                            color = palette.Entries[index];

                            if (color.A == 0 && ColorTableValue == null)
                            {
                                PdfColor2 transparentColor = new PdfColor2(color);
                                ColorTableValue = new ItemPair(transparentColor, transparentColor);
                            }
                        }

                        WriteColor(stream, color);
                    }

                    address++;
                }
            }

            bitmap.UnlockBits(data);

            return stream;
        }

        private MemoryStream Encode1bpp(Bitmap bitmap)
        {
            if (bitmap == null)
                throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("", 2));

            MemoryStream stream = new MemoryStream();

            if (bitmap.PixelFormat != PixelFormat.Format1bppIndexed)
                return stream;

            Rectangle bounds = new Rectangle(0, 0, bitmap.Width, bitmap.Height);
            BitmapData data = bitmap.LockBits(bounds, ImageLockMode.ReadWrite, bitmap.PixelFormat);
            long address = data.Scan0.ToInt64();

            if (data.Stride < 0)
                address += data.Stride * (bitmap.Height - 1);

            IntPtr start = new IntPtr(address);
            int fullBytes = bitmap.Width / 8;
            int partialByte = (bitmap.Width & 7) != 0 ? 1 : 0;
            int packedRowBytes = fullBytes + partialByte;
            int stride = Math.Abs(data.Stride);

            byte[] source = new byte[bitmap.Height * stride];
            Marshal.Copy(start, source, 0, source.Length);

            if (data.Stride < 0)
            {
                byte[] flipped = new byte[source.Length];

                for (int row = bitmap.Height - 1; row >= 0; row--)
                {
                    for (int column = 0; column < stride; column++)
                        flipped[(bitmap.Height - row - 1) * stride + column] = source[row * stride + column];
                }

                source = flipped;
            }

            BitArray bits = new BitArray(source);
            byte[] packed = new byte[bitmap.Height * packedRowBytes];
            int bitsPerRow = packedRowBytes * 8;
            int target = 0;
            int mask = 128;
            int value = 0;

            for (int row = 0; row < bitmap.Height; row++)
            {
                int rowStart = row * stride * 8;

                for (int bit = 0; bit < bitsPerRow; bit += 8)
                {
                    int byteStart = rowStart + bit;

                    for (int shift = 7; shift >= 0; shift--)
                    {
                        if (bits[byteStart + shift])
                            value |= mask;

                        mask >>= 1;
                    }

                    packed[target] = (byte)value;
                    target++;
                    mask = 128;
                    value = 0;
                }
            }

            PixelPacker packer = new PixelPacker();
            byte[] encoded = packer.Encode(packed, bitmap.Width, bitmap.Height);
            stream.Write(encoded, 0, encoded.Length - 1);
            bitmap.UnlockBits(data);

            return stream;
        }

        private Bgr24Pixel ReadRgb555Pixel(ref IntPtr pointer)
        {
            byte low = Marshal.ReadByte(pointer);
            long address = pointer.ToInt64();
            address++;
            pointer = new IntPtr(address);
            byte high = Marshal.ReadByte(pointer);

            BitArray source = new BitArray(new byte[] { low, high });
            BitArray target = new BitArray(24);
            int targetIndex = 0;
            int last = source.Length - 1;

            for (int index = 0; index < last; index++)
            {
                if (index == 0 || index == 5 || index == 10)
                    targetIndex += 3;

                target[targetIndex] = source[index];
                targetIndex++;
            }

            byte[] bytes = new byte[3];
            target.CopyTo(bytes, 0);

            Bgr24Pixel pixel = new Bgr24Pixel();
            pixel.Blue = bytes[0];
            pixel.Green = bytes[1];
            pixel.Red = bytes[2];
            return pixel;
        }

        private void WritePixel(MemoryStream stream, Bgr24Pixel pixel)
        {
            PdfColor2 color;

            switch (GetColorSpace())
            {
                case ColorSpaceKind.Cmyk:
                    color = new PdfColor2(pixel.Red, pixel.Green, pixel.Blue);
                    stream.WriteByte((byte)(color.Cyan * 255f));
                    stream.WriteByte((byte)(color.Magenta * 255f));
                    stream.WriteByte((byte)(color.Yellow * 255f));
                    stream.WriteByte((byte)(color.Black * 255f));
                    return;
                case ColorSpaceKind.Rgb:
                    stream.WriteByte(pixel.Red);
                    stream.WriteByte(pixel.Green);
                    stream.WriteByte(pixel.Blue);
                    return;
                case ColorSpaceKind.Gray:
                    color = new PdfColor2(pixel.Red, pixel.Green, pixel.Blue);
                    stream.WriteByte((byte)(color.Brightness * 255f));
                    return;
            }
        }

        private void WritePixel(MemoryStream stream, Rgb24Pixel pixel)
        {
            PdfColor2 color;

            switch (GetColorSpace())
            {
                case ColorSpaceKind.Cmyk:
                    color = new PdfColor2(pixel.Red, pixel.Green, pixel.Blue);
                    stream.WriteByte((byte)(color.Cyan * 255f));
                    stream.WriteByte((byte)(color.Magenta * 255f));
                    stream.WriteByte((byte)(color.Yellow * 255f));
                    stream.WriteByte((byte)(color.Black * 255f));
                    return;
                case ColorSpaceKind.Rgb:
                    stream.WriteByte(pixel.Red);
                    stream.WriteByte(pixel.Green);
                    stream.WriteByte(pixel.Blue);
                    return;
                case ColorSpaceKind.Gray:
                    color = new PdfColor2(pixel.Red, pixel.Green, pixel.Blue);
                    stream.WriteByte((byte)(color.Brightness * 255f));
                    return;
            }
        }

        private void WriteColor(MemoryStream stream, Color color)
        {
            if (stream == null)
                throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("", 7));

            switch (GetColorSpace())
            {
                case ColorSpaceKind.Rgb:
                    stream.WriteByte(color.R);
                    stream.WriteByte(color.G);
                    stream.WriteByte(color.B);
                    return;
                case ColorSpaceKind.Cmyk:
                    PdfColor2 cmykColor = new PdfColor2(color.R, color.G, color.B);
                    stream.WriteByte((byte)(cmykColor.Cyan * 255f));
                    stream.WriteByte((byte)(cmykColor.Magenta * 255f));
                    stream.WriteByte((byte)(cmykColor.Yellow * 255f));
                    stream.WriteByte((byte)(cmykColor.Black * 255f));
                    return;
                case ColorSpaceKind.Gray:
                    stream.WriteByte((byte)((color.R + color.G + color.B) / 3f));
                    return;
            }
        }

        protected internal void SetOwner(RepeatingCanvas owner)
        {
            if (owner == null)
                throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("ต", 11));

            Owner = owner;
        }

        protected void ConvertRgbToCmyk(short red, short green, short blue, ref short c, ref short m, ref short y, ref short k)
        {
            c = (short)(255 - red);
            m = (short)(255 - green);
            y = (short)(255 - blue);

            k = System.Math.Min(c, m);
            k = System.Math.Min(k, y);

            c = (short)(((float)(c - k) / ((float)(255 - k)) * 255f));
            m = (short)(((float)(m - k) / ((float)(255 - k)) * 255f));
            y = (short)(((float)(y - k) / ((float)(255 - k)) * 255f));
        }

        internal bool EqualsImage(PdfImage2 other)
        {
            if (other == null)
                return false;

            if (!GetHasFrames())
                return false;

            if (GetHasFrames() != other.GetHasFrames())
                return false;

            if (GetCurrentFrame() != other.GetCurrentFrame())
                return false;

            if (GetTypeName() != other.GetTypeName())
                return false;

            if (GetEncodedBytes().Length != other.GetEncodedBytes().Length)
                return false;

            int length = GetEncodedBytes().Length;
            for (int index = 0; index < length; index++)
            {
                if (GetEncodedBytes()[index] != other.GetEncodedBytes()[index])
                    return false;
            }

            return true;
        }

        private ColorSpaceKind DetectJpegColorSpace(MemoryStream stream)
        {
            int offset = 0;
            int markerSize = 2;
            byte[] data = stream.GetBuffer();

            if (BitConverter.ToUInt16(data, offset) != 0xD8FF)
                return GetColorSpace();

            offset += markerSize;

            if (BitConverter.ToUInt16(data, offset) != 0xE0FF)
                return GetColorSpace();

            while (true)
            {
                offset += markerSize;
                int segmentLength = BitConverter.ToUInt16(data, offset);
                segmentLength = segmentLength >> 8 | segmentLength << 8 & 65535;
                offset += segmentLength;
                ushort marker = BitConverter.ToUInt16(data, offset);

                if (marker == 0xDAFF)
                {
                    offset += markerSize + 2;

                    switch (data[offset])
                    {
                        case 1:
                            return ColorSpaceKind.Gray;
                        case 3:
                            return ColorSpaceKind.Rgb;
                        case 4:
                            return ColorSpaceKind.Cmyk;
                    }
                }
                else if (marker == 0xD9FF)
                {
                    return GetColorSpace();
                }
            }
        }
    }
}
