using System;
using System.Runtime.InteropServices;
using System.IO;

namespace DradaVexPdf
{
    /// <summary>
    /// Converts HTML to SVG format
    /// </summary>
    [ClassInterface(ClassInterfaceType.AutoDual)]
    public class HtmlToSvg : HtmlConverterBase
    {

        /// <summary>
        /// DPI for converted SVG images
        /// </summary>
        private int dpi;

        /// <summary>
        /// Set size attribute
        /// </summary>
        private bool setSize = true;

        /// <summary>
        /// Constructor
        /// </summary>
        public HtmlToSvg()
        {
            dpi = (int) PdfDpiTransform.FromInchesToPixels(1);
            RenderWebFonts = false;
        }

        ///<summary>
        /// DPI for converted SVG images
        ///</summary>
        public int DPI
        {
            set
            {
                dpi = value;
            }
        }

        ///<summary>
        /// Set size attribute
        ///</summary>
        public bool SetSize
        {
            get { return setSize; }
            set
            {
                setSize = value;
            }
        }

        #region Public functions 

        /// <summary>
        /// Converts a HTML resource given by its URL to a Svg image and returns the resulting Svg image
        /// as a block of memory
        /// </summary>
        /// <param name="url">Absolute or relative URL of the resource to convert. 
        /// If the URL is relative, the BaseUrl property must be set to the base 
        /// url of this resource</param>
        /// <returns>Svg image resulted from conversion</returns>
        public byte[] ConvertUrlToMemory(string url)
        {
            bool flag = LanriVia.LicenseChecker.Parse(base.SerialNumber).IsEvaluation();
            LanriVia.ConversionOptions options = new LanriVia.ConversionOptions(true, url, null, null, 
                null, this.DefaultCharset, LanriVia.ConversionMode.Svg, (uint)this.HtmlLoadedTimeout * 1000,
                (uint) this.WaitBeforeConvert * 1000, (uint) this.ManualTriggerWaitBeforeConvert * 1000, 
                this.TriggerMode, this.BrowserWidth, this.BrowserHeight, this.BrowserZoom, false,
                this.MaxBrowserHeight, this.MinBrowserHeight, this.StartBrowserHeight,
                this.MaxImageTileHeight, this.RunJavaScript, this.StopSlowScripts, this.SetSize, 
                this.dpi, flag, false, null, null, null, false, null, false, 
                null, null, null, base.Authentication, base.Impersonation, false, 
                base.HttpHeaders, base.RepeatHttpHeaders, base.HttpCookies, base.HttpPostFields,
                true, base.RunExtensions, false, false, false, true, true, 
                true, false, base.Proxy, base.ConvertedHtmlElementSelector,
                base.MediaType, this.RenderSvgFonts, this.RenderWebFonts, 
                true, this.LayoutWithHinting, true, true, this.ForceResourcesDownload,
                this.ProbeLayout, this.Transform3DEnabled, this.WebGLEnabled, 
                this.AcceleratedCanvasEnabled, this.LocalStorageEnabled, this.LocalFilesLoadEnabled,
                this.BrowserUserAgent, this.Http2Enabled);

            LanriVia.ProcessLauncher launcher = new LanriVia.ProcessLauncher(new LanriVia.ConversionContext(base.ConverterEngine, options));
            launcher.Run();

            if (launcher.HasError())
            {
                throw new System.Exception(launcher.ErrorText());
            }

            byte[] array = launcher.Output();
            if (array == null)
            {
                throw new System.Exception(RepeatingCanvasInPdfPageEventParams.ResolveString("", 14));
            }

            return array;
        }

        /// <summary>
        /// Converts the given HTML string to Svg image and returns the resulting Svg image
        /// as a block of memory
        /// </summary>
        /// <param name="html">HTML string to convert</param>
        /// <param name="baseUrl">The base url for this HTML string</param>
        /// <returns>Svg image resulted from conversion</returns>
        public byte[] ConvertHtmlToMemory(string html, string baseUrl)
        {
            bool flag = LanriVia.LicenseChecker.Parse(base.SerialNumber).IsEvaluation();
            LanriVia.ConversionOptions options = new LanriVia.ConversionOptions(false, null, 
                html, baseUrl, baseUrl, this.DefaultCharset, LanriVia.ConversionMode.Svg, (uint)this.HtmlLoadedTimeout * 1000,
                (uint) this.WaitBeforeConvert * 1000, (uint) this.ManualTriggerWaitBeforeConvert * 1000, 
                this.TriggerMode, this.BrowserWidth, this.BrowserHeight, 
                this.BrowserZoom, false, this.MaxBrowserHeight, this.MinBrowserHeight, 
                this.StartBrowserHeight, this.MaxImageTileHeight, this.RunJavaScript, 
                this.StopSlowScripts, this.SetSize, this.dpi, flag, 
                false, null, null, null, false, null, false, 
                null, null, null, base.Authentication, base.Impersonation, false, 
                base.HttpHeaders, base.RepeatHttpHeaders, base.HttpCookies, base.HttpPostFields,
                true, base.RunExtensions, false, false, false, true, true, 
                true, false, base.Proxy, base.ConvertedHtmlElementSelector,
                base.MediaType, this.RenderSvgFonts, this.RenderWebFonts, 
                true, this.LayoutWithHinting, true, true, this.ForceResourcesDownload,
                this.ProbeLayout, this.Transform3DEnabled, this.WebGLEnabled, 
                this.AcceleratedCanvasEnabled, this.LocalStorageEnabled, this.LocalFilesLoadEnabled,
                this.BrowserUserAgent, this.Http2Enabled);

            LanriVia.ProcessLauncher launcher = new LanriVia.ProcessLauncher(new LanriVia.ConversionContext(base.ConverterEngine, options));
            launcher.Run();

            if (launcher.HasError())
            {
                throw new System.Exception(launcher.ErrorText());
            }

            byte[] array = launcher.Output();
            if (array == null)
            {
                throw new System.Exception(RepeatingCanvasInPdfPageEventParams.ResolveString("", 18));
            }

            return array;
        }

        /// <summary>
        /// Converts a HTML resource given by its URL to a Svg image and sends the resulting Svg image
        /// to the given output stream.
        /// </summary>
        /// <param name="url">Absolute or relative url of the resource to convert. 
        /// If the URL is relative, the BaseUrl property must be set to the base 
        /// url of this resource</param>
        /// <param name="outputStream">Output stream to write the conversion output buffer 
        /// resulted from conversion</param>
        public void ConvertUrlToStream(string url, System.IO.Stream outputStream)
        {
            byte[] bytes = ConvertUrlToMemory(url);
            outputStream.Write(bytes, 0, bytes.Length);
        }

        /// <summary>
        /// Converts the given HTML string to a Svg image and sends the resulting Svg image
        /// to the given output stream.
        /// </summary>
        /// <param name="html">HTML string to convert</param>
        /// <param name="baseUrl">The base url for this HTML string</param>
        /// <param name="outputStream">Output stream to write the conversion output buffer 
        /// resulted from conversion</param>
        public void ConvertHtmlToStream(string html, string baseUrl, System.IO.Stream outputStream)
        {
            byte[] bytes = ConvertHtmlToMemory(html, baseUrl);
            outputStream.Write(bytes, 0, bytes.Length);
        }

        /// <summary>
        /// Converts a HTML resource given by its URL to a Svg image and saves the result in
        /// the specified output file.
        /// </summary>
        /// <param name="url">Absolute or relative url of the resource to convert. 
        /// If the URL is relative, the BaseUrl property must be set to the base 
        /// url of this resource</param>
        /// <param name="outputFile">Output file to write the conversion output buffer 
        /// resulted from conversion</param>
        public void ConvertUrlToFile(string url, string outputFile)
        {
            System.IO.FileStream fileStream = null;
            try
            {
                fileStream = new System.IO.FileStream(outputFile,
                    System.IO.FileMode.Create, System.IO.FileAccess.ReadWrite, System.IO.FileShare.Read);

                ConvertUrlToStream(url, fileStream);
            }
            finally
            {
                if (fileStream != null)
                {
                    fileStream.Close();
                }
            }
        }

        /// <summary>
        /// Converts the given HTML string to a Svg image and saves the result in
        /// the specified output file.
        /// </summary>
        /// <param name="html">HTML string to convert</param>
        /// <param name="baseUrl">The base url for this HTML string</param>
        /// <param name="outputFile">Output file to write the conversion output buffer 
        /// resulted from conversion</param>
        public void ConvertHtmlToFile(string html, string baseUrl, string outputFile)
        {
            System.IO.FileStream fileStream = null;
            try
            {
                fileStream = new System.IO.FileStream(outputFile,
                    System.IO.FileMode.Create, System.IO.FileAccess.ReadWrite, System.IO.FileShare.Read);

                ConvertHtmlToStream(html, baseUrl, fileStream);
            }
            finally
            {
                if (fileStream != null)
                {
                    fileStream.Close();
                }
            }
        }
        #endregion
    }

}
