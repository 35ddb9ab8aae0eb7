using System;
using System.IO;
using System.Runtime.InteropServices;

using LanriVia;

namespace DradaVexPdf
{
	/// <summary>
	/// Converts HTML strings and URLs to SVG documents
	/// </summary>
	[ClassInterface(ClassInterfaceType.AutoDual)]
	public class HtmlToSvg: HtmlConverterBase
	{
		#region Private Fields

		int m_pixelsPerInch;
		bool m_setSize = true;

		#endregion

		#region Constructors

		/// <summary>
		/// Constructor
		/// </summary>
		public HtmlToSvg()
		{
			m_pixelsPerInch = (int)PdfDpiTransform.FromInchesToPixels(1);
			// disable webfonts load
            RenderWebFonts = false;
        }

		#endregion

		#region Public Properties

		/// <summary>
		/// Sets the SVG pixels per inch ratio
		/// </summary>
		public int DPI
		{
			set
			{
				m_pixelsPerInch = value;
			}
		}

		/// <summary>
		/// True to set the width and height attributes of the svg root element
		/// </summary>
		public bool SetSize
		{
			get
			{
				return m_setSize;
			}
			set
			{
				m_setSize = value;
			}
		}

		#endregion

		#region Public methods

		/// <summary>
		/// Converts the HTML from an URL to a memory buffer
		/// </summary>
		/// <param name="url">The URL to convert to Svg</param>
		public byte[] ConvertUrlToMemory(string url)
		{
            bool licInfo = ElementFactory.Create(SerialNumber).IsValid();
            ConversionMode colorSpace = ConversionMode.Rgb;
            ConversionOptions svgConverter = new ConversionOptions(true, url, null, null, null, DefaultCharset,
                colorSpace, (uint)(HtmlLoadedTimeout * 1000), (uint)(WaitBeforeConvert * 1000), (uint)(ManualTriggerWaitBeforeConvert * 1000),
                TriggerMode, BrowserWidth, BrowserHeight, BrowserZoom, false, MaxBrowserHeight, MinBrowserHeight, StartBrowserHeight, MaxImageTileHeight,
                RunJavaScript, StopSlowScripts, SetSize, m_pixelsPerInch, licInfo, false, null, null, null, false, null, false, null,
                null, null, Authentication, Impersonation, false, HttpHeaders, RepeatHttpHeaders, HttpCookies, HttpPostFields, true, RunExtensions,
                false, false, false, true, true, true, false, Proxy, ConvertedHtmlElementSelector, MediaType, RenderSvgFonts, RenderWebFonts, true,
                LayoutWithHinting, true, true, ForceResourcesDownload, ProbeLayout, Transform3DEnabled, WebGLEnabled, AcceleratedCanvasEnabled,
                LocalStorageEnabled, LocalFilesLoadEnabled, BrowserUserAgent, Http2Enabled);            

			RendererProcess processorThread = new RendererProcess(new ConversionHost(depFilePath, svgConverter));
            processorThread.Run();  

			if (processorThread.IsFailed())
				throw new Exception(processorThread.ErrorText());

			byte[] returnValue = processorThread.ResultBytes();
			if (returnValue == null)
				throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("", 14));
			else
				return returnValue; 
        }

		/// <summary>
		/// Converts the HTML string to a memory buffer
		/// </summary>
		/// <param name="html">The HTML string to convert to html</param>
		/// <param name="baseUrl">The url to use as base to resolve relative url links inside the html string</param>
		public byte[] ConvertHtmlToMemory(string html, string baseUrl)
		{
            bool licInfo = ElementFactory.Create(SerialNumber).IsValid();
            ConversionMode colorSpace = ConversionMode.Rgb;
            ConversionOptions svgConverter = new ConversionOptions(false, null, html, baseUrl, baseUrl, DefaultCharset,
                colorSpace, (uint)(HtmlLoadedTimeout * 1000), (uint)(WaitBeforeConvert * 1000), (uint)(ManualTriggerWaitBeforeConvert * 1000),
                TriggerMode, BrowserWidth, BrowserHeight, BrowserZoom, false, MaxBrowserHeight, MinBrowserHeight, StartBrowserHeight, MaxImageTileHeight,
                RunJavaScript, StopSlowScripts, SetSize, m_pixelsPerInch, licInfo, false, null, null, null, false, null, false, null,
                null, null, Authentication, Impersonation, false, HttpHeaders, RepeatHttpHeaders, HttpCookies, HttpPostFields, true, RunExtensions,
                false, false, false, true, true, true, false, Proxy, ConvertedHtmlElementSelector, MediaType, RenderSvgFonts, RenderWebFonts, true,
                LayoutWithHinting, true, true, ForceResourcesDownload, ProbeLayout, Transform3DEnabled, WebGLEnabled, AcceleratedCanvasEnabled,
                LocalStorageEnabled, LocalFilesLoadEnabled, BrowserUserAgent, Http2Enabled);

			RendererProcess processorThread = new RendererProcess(new ConversionHost(depFilePath, svgConverter));
            processorThread.Run();

			if (processorThread.IsFailed())
				throw new Exception(processorThread.ErrorText());

			byte[] returnValue = processorThread.ResultBytes();
			if (returnValue == null)
				throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("", 9));
			else
				return returnValue;
        }

		/// <summary>
		/// Converts the HTML from an URL to a stream
		/// </summary>
		/// <param name="url">The URL to convert to SVG</param>
		/// <param name="outputStream">The output stream to save the converted SVG</param>
		public void ConvertUrlToStream(string url, Stream outputStream)
		{
            byte[] svgBytes = ConvertUrlToMemory(url);
            outputStream.Write(svgBytes, 0, svgBytes.Length);
        }
		/// <summary>
		/// Converts the HTML string to a stream
		/// </summary>
		/// <param name="html">The HTML string to convert to SVG</param>
		/// <param name="baseUrl">The url to use as base to resolve relative url links inside the html string</param>
		/// <param name="outputStream">The output stream to save the converted SVG data</param>
		public void ConvertHtmlToStream(string html, string baseUrl, Stream outputStream)
		{
            byte[] svgBytes = ConvertHtmlToMemory(html, baseUrl);
            outputStream.Write(svgBytes, 0, svgBytes.Length);
        }

		/// <summary>
		/// Converts the HTML from an URL to an output file
		/// </summary>
		/// <param name="url">The URL to convert to SVG</param>
		/// <param name="outputFile">The output file path</param>
		public void ConvertUrlToFile(string url, string outputFile)
		{
			FileStream outStream = null;
			try
			{
				outStream = new FileStream(outputFile, FileMode.Create, FileAccess.ReadWrite, FileShare.Read);

				ConvertUrlToStream(url, outStream);
			}
			finally
			{
				if (outStream != null)
					outStream.Close();
			}
		}

		/// <summary>
		/// Converts the HTML string to an output file
		/// </summary>
		/// <param name="html">The HTML string to convert to Svg</param>
		/// <param name="baseUrl">The url to use as base to resolve relative url links inside the html string</param>
		/// <param name="outputFile">The output file path</param>
		public void ConvertHtmlToFile(string html, string baseUrl, string outputFile)
		{
			FileStream outStream = null;
			try
			{
				outStream = new FileStream(outputFile, FileMode.Create, FileAccess.ReadWrite, FileShare.Read);

				ConvertHtmlToStream(html, baseUrl, outStream);
			}
			finally
			{
				if (outStream != null)
					outStream.Close();
			}
		}

		#endregion
	}
}
