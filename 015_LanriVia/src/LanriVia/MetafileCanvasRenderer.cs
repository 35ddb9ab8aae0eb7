/*
 * Converts a GDI metafile into canvas output by replaying its records through a canvas chosen from
 * the metafile type. The constructor calls SetMetafile, which keeps EMF and EMF+ metafiles as they
 * are and converts other metafiles to enhanced form through native GDI calls, then CreateCanvas
 * picks the canvas. Page parameters are assigned afterwards and forwarded to that canvas.
 * TryRender enumerates the metafile into the canvas's record callback, and WriterOutput then
 * exposes what the canvas produced.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using DradaVexPdf;

namespace LanriVia
{
    internal class MetafileCanvasRenderer : IDisposable
    {
        /// <summary>
        /// Either the caller's metafile or one this class converted itself; the converted flag
        /// tells which.
        /// </summary>
        private Metafile metafile;

        private CanvasBase canvas;

        private CanvasRendererBase pageParams;

        private bool disposed;

        /// <summary>
        /// Set only when ConvertToEnhancedMetafile built a new metafile, so Dispose releases only
        /// metafiles this instance created and leaves the caller's metafile to the caller.
        /// </summary>
        private bool converted;

        private RenderContext renderContext;

        /// <summary>
        /// The getter prefers the parameters the canvas already holds and falls back to the locally
        /// stored value. The setter rejects null, stores the value while no canvas exists, and
        /// otherwise hands it to the canvas.
        /// </summary>
        public CanvasRendererBase PageParams
        {
            get
            {
                if (this.Canvas.PageParams != null)
                {
                    return this.Canvas.PageParams;
                }
                return this.pageParams;
            }
            set
            {
                if (value == null)
                {
                    throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("¦¨ẩⅬůἱẬ⅏\u0e33ạῂṖὬὧὖṯ\u2028\u2061⅝⍛ἁῧὙ\u2071\u0e33ἶᾡẺἯὑെ", 9));
                }
                if (this.Canvas == null)
                {
                    this.pageParams = value;
                    return;
                }
                this.Canvas.SetPageParams(value);
            }
        }

        public Metafile SourceMetafile
        {
            get
            {
                return this.metafile;
            }
        }

        public object WriterOutput
        {
            get
            {
                return this.Canvas.Output;
            }
        }

        private CanvasBase Canvas
        {
            get
            {
                return this.canvas;
            }
        }

        public MetafileCanvasRenderer()
        {
        }

        public MetafileCanvasRenderer(CanvasRendererBase pageParams, Metafile metafile) : this(pageParams, metafile, null)
        {
        }

        /// <summary>
        /// SetMetafile runs before PageParams is assigned, so the canvas exists by then and the
        /// setter forwards the parameters straight to it.
        /// </summary>
        public MetafileCanvasRenderer(CanvasRendererBase pageParams, Metafile metafile, RenderContext renderContext) : this()
        {
            if (metafile == null)
            {
                throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("¦¨ẩⅬůἱẬ⅏\u0e33ạῂṖὬὧὖṯ\u2028\u2061⅝⍛ἁῧὙ\u2071\u0e33ἶᾡẺἯὑെ", 12));
            }
            this.renderContext = renderContext;
            this.SetMetafile(metafile);
            this.PageParams = pageParams;
        }

        /// <summary>
        /// Repeated calls return early. The canvas is always released, but the metafile is released
        /// only when it was produced by conversion.
        /// </summary>
        public void Dispose()
        {
            if (this.disposed)
            {
                return;
            }
            if (this.canvas != null)
            {
                this.canvas.Dispose();
                this.canvas = null;
            }
            if (this.converted && this.metafile != null)
            {
                this.metafile.Dispose();
                this.metafile = null;
            }
            this.disposed = true;
        }

        /// <summary>
        /// Returns false instead of throwing when enumeration fails, after passing the exception to
        /// the page parameters' error reporting.
        /// </summary>
        public bool TryRender()
        {
            bool flag = true;
            // The destination starts at the origin and only its location is passed to the
            // enumeration, so the width and height here do not affect the call.
            RectangleF destRect = new RectangleF(0f, 0f, (float)this.SourceMetafile.Width, (float)this.SourceMetafile.Height);
            try
            {
                // The 1x1 bitmap only supplies a Graphics to drive EnumerateMetafile, and every
                // record is handed to the canvas callback instead of being drawn on the bitmap.
                using (Bitmap bitmap = new Bitmap(1, 1))
                {
                    using (Graphics graphics = Graphics.FromImage(bitmap))
                    {
                        graphics.EnumerateMetafile(this.SourceMetafile, destRect.Location, this.Canvas.MetafileRecordCallback);
                    }
                }
            }
            catch (Exception e)
            {
                flag = false;
                this.PageParams.ReportError(e);
            }
            return flag;
        }

        private void SetMetafile(Metafile value)
        {
            if (value == null)
            {
                throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("¦¨ẩⅬůἱẬ⅏\u0e33ạῂṖὬὧὖṯ\u2028\u2061⅝⍛ἁῧὙ\u2071\u0e33ἶᾡẺἯὑെ", 18));
            }
            // Assigning the same instance again skips conversion and does not build a second
            // canvas.
            if (this.metafile == value)
            {
                return;
            }
            MetafileHeader metafileHeader = value.GetMetafileHeader();
            if (metafileHeader.IsEmfOrEmfPlus())
            {
                this.metafile = value;
            }
            else
            {
                // A null result from the conversion means GDI could not produce an enhanced
                // metafile, and this is raised as an exception.
                this.metafile = this.ConvertToEnhancedMetafile(value);
                if (this.metafile == null)
                {
                    throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("¦¨ẩⅬůἱẬ⅏\u0e33ạῂṖὬὧὖṯ\u2028\u2061⅝⍛ἁῧὙ\u2071\u0e33ἶᾡẺἯὑെ", 18));
                }
                // The header is read again so that the canvas is chosen from the converted
                // metafile's type and not from the source's type.
                metafileHeader = this.metafile.GetMetafileHeader();
            }
            this.CreateCanvas(metafileHeader);
        }

        private void CreateCanvas(MetafileHeader header)
        {
            if (header == null)
            {
                throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("¦¨ẩⅬůἱẬ⅏\u0e33ạῂṖὬὧὖṯ\u2028\u2061⅝⍛ἁῧὙ\u2071\u0e33ἶᾡẺἯὑെ", 2));
            }
            // WMF and plain EMF share one renderer type that receives the type, while both EMF+
            // variants use a different renderer with no render context.
            switch (header.Type)
            {
                case MetafileType.Wmf:
                    this.canvas = new ElementRenderer(MetafileType.Wmf, this.renderContext);
                    break;
                case MetafileType.Emf:
                    this.canvas = new ElementRenderer(MetafileType.Emf, this.renderContext);
                    break;
                case MetafileType.EmfPlusOnly:
                case MetafileType.EmfPlusDual:
                    this.canvas = new MetafileRenderer();
                    break;
            }
            // Page parameters that were stored before this canvas existed are copied onto it here.
            if (this.PageParams != null)
            {
                this.Canvas.SetPageParams(this.PageParams);
            }
        }

        private Metafile ConvertToEnhancedMetafile(Metafile source)
        {
            if (source == null)
            {
                throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("¦¨ẩⅬůἱẬ⅏\u0e33ạῂṖὬὧὖṯ\u2028\u2061⅝⍛ἁῧὙ\u2071\u0e33ἶᾡẺἯὑെ", 5));
            }
            MetafileHeader sourceHeader = source.GetMetafileHeader();
            Metafile result = null;
            if (sourceHeader.IsEmfOrEmfPlus())
            {
                this.metafile = source;
                return result;
            }
            // Working on a clone leaves the caller's metafile untouched; the clone and its handle
            // are freed at the end whether or not conversion succeeded.
            source = source.Clone() as Metafile;
            SizeF physicalSize = source.PhysicalDimension;
            IntPtr metafileHandle = source.GetHenhmetafile();
            // The first call with a zero size and a null buffer only asks for the byte count, and
            // the second call fills a buffer of that size.
            int bitsSize = GdiNative.GetMetaFileBitsEx(metafileHandle, 0, null);
            if (bitsSize > 0)
            {
                byte[] bits = new byte[bitsSize];
                if (GdiNative.GetMetaFileBitsEx(metafileHandle, bitsSize, bits) > 0)
                {
                    IntPtr enhancedHandle = IntPtr.Zero;
                    using (Bitmap bitmap = new Bitmap(1, 1))
                    {
                        // The resolution of a fresh bitmap serves as the reference DPI that the
                        // converted metafile should match.
                        float horizontalResolution = bitmap.HorizontalResolution;
                        float verticalResolution = bitmap.VerticalResolution;
                        using (Graphics graphics = Graphics.FromImage(bitmap))
                        {
                            WmfBitsHeader bitsHeader = default(WmfBitsHeader);
                            bitsHeader.XExtent = (int)physicalSize.Width;
                            bitsHeader.YExtent = (int)physicalSize.Height;
                            bitsHeader.MappingMode = 8;
                            IntPtr hdc = graphics.GetHdc();
                            // The source's physical width and height, truncated to integers,
                            // become the picture extents given to GDI with the raw bits and the
                            // bitmap's device context.
                            enhancedHandle = GdiNative.SetWinMetaFileBits(bitsSize, bits, hdc, ref bitsHeader);
                            if (enhancedHandle != IntPtr.Zero)
                            {
                                // Passing true makes the new Metafile own the enhanced handle and
                                // delete it when it is disposed.
                                result = new Metafile(enhancedHandle, true);
                                this.converted = true;
                                if (result.HorizontalResolution != horizontalResolution || result.VerticalResolution != verticalResolution)
                                {
                                    // For example, a reference of 96 DPI against a result of 72
                                    // DPI gives a scale of 96/72, so a 1000-unit width becomes an
                                    // extent of 1333, and the bits are converted again with the
                                    // scaled extents.
                                    float scaleX = horizontalResolution / result.HorizontalResolution;
                                    float scaleY = verticalResolution / result.VerticalResolution;
                                    result.Dispose();
                                    bitsHeader.XExtent = (int)(physicalSize.Width * scaleX);
                                    bitsHeader.YExtent = (int)(physicalSize.Height * scaleY);
                                    bitsHeader.MappingMode = 8;
                                    enhancedHandle = GdiNative.SetWinMetaFileBits(bitsSize, bits, hdc, ref bitsHeader);
                                    result = new Metafile(enhancedHandle, true);
                                }
                            }
                            // The device context is released before the Graphics is disposed, and
                            // this happens only when the bits were read successfully.
                            graphics.ReleaseHdc(hdc);
                        }
                    }
                }
            }
            GdiNative.DeleteEnhMetaFile(metafileHandle);
            source.Dispose();
            return result;
        }
    }
}
