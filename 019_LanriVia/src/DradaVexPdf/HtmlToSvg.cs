namespace DradaVexPdf {
	public class HtmlToSvg : HtmlConverterBase {
		private int dpi;
		private bool setSize = true;
		public HtmlToSvg() {
			dpi = (int)PdfDpiTransform.FromInchesToPixels(1f);
			RenderWebFonts = false;
		}
		public int DPI {
			set {
				dpi = value;
			}
		}
		public bool SetSize {
			get {
				return setSize;
			}
			set {
				setSize = value;
			}
		}
		public byte[] ConvertUrlToMemory(string url) {
			bool licenseFlag = LanriVia.CanvasEventFactory.Create(SerialNumber).HasExpired();
			LanriVia.ConversionRequest2 request = new LanriVia.ConversionRequest2(true, url, null, null, null, DefaultCharset, LanriVia.ConversionMode2.Svg, (uint)(HtmlLoadedTimeout * 1000), (uint)(WaitBeforeConvert * 1000), (uint)(ManualTriggerWaitBeforeConvert * 1000), TriggerMode, BrowserWidth, BrowserHeight, BrowserZoom, false, MaxBrowserHeight, MinBrowserHeight, StartBrowserHeight, MaxImageTileHeight, RunJavaScript, StopSlowScripts, SetSize, dpi, licenseFlag, false, null, null, null, false, null, false, null, null, null, Authentication, Impersonation, false, HttpHeaders, RepeatHttpHeaders, HttpCookies, HttpPostFields, true, RunExtensions, false, false, false, true, true, true, false, Proxy, ConvertedHtmlElementSelector, MediaType, RenderSvgFonts, RenderWebFonts, true, LayoutWithHinting, true, true, ForceResourcesDownload, ProbeLayout, Transform3DEnabled, WebGLEnabled, AcceleratedCanvasEnabled, LocalStorageEnabled, LocalFilesLoadEnabled, BrowserUserAgent, Http2Enabled);
			LanriVia.ProcessLauncher2 launcher = new LanriVia.ProcessLauncher2(new LanriVia.ConversionOptions(depFilePath, request));
			launcher.Start();
			if (launcher.HasError()) {
				throw new System.Exception(launcher.ErrorMessage());
			}
			byte[] svgData = launcher.Payload();
			if (svgData == null) {
				throw new System.Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("", 7));
			}
			return svgData;
		}
		public byte[] ConvertHtmlToMemory(string html, string baseUrl) {
			bool licenseFlag = LanriVia.CanvasEventFactory.Create(SerialNumber).HasExpired();
			LanriVia.ConversionRequest2 request = new LanriVia.ConversionRequest2(false, null, html, baseUrl, baseUrl, DefaultCharset, LanriVia.ConversionMode2.Svg, (uint)(HtmlLoadedTimeout * 1000), (uint)(WaitBeforeConvert * 1000), (uint)(ManualTriggerWaitBeforeConvert * 1000), TriggerMode, BrowserWidth, BrowserHeight, BrowserZoom, false, MaxBrowserHeight, MinBrowserHeight, StartBrowserHeight, MaxImageTileHeight, RunJavaScript, StopSlowScripts, SetSize, dpi, licenseFlag, false, null, null, null, false, null, false, null, null, null, Authentication, Impersonation, false, HttpHeaders, RepeatHttpHeaders, HttpCookies, HttpPostFields, true, RunExtensions, false, false, false, true, true, true, false, Proxy, ConvertedHtmlElementSelector, MediaType, RenderSvgFonts, RenderWebFonts, true, LayoutWithHinting, true, true, ForceResourcesDownload, ProbeLayout, Transform3DEnabled, WebGLEnabled, AcceleratedCanvasEnabled, LocalStorageEnabled, LocalFilesLoadEnabled, BrowserUserAgent, Http2Enabled);
			LanriVia.ProcessLauncher2 launcher = new LanriVia.ProcessLauncher2(new LanriVia.ConversionOptions(depFilePath, request));
			launcher.Start();
			if (launcher.HasError()) {
				throw new System.Exception(launcher.ErrorMessage());
			}
			byte[] svgData = launcher.Payload();
			if (svgData == null) {
				throw new System.Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("", 1));
			}
			return svgData;
		}
		public void ConvertUrlToStream(string url, System.IO.Stream outputStream) {
			byte[] svgData = ConvertUrlToMemory(url);
			outputStream.Write(svgData, 0, svgData.Length);
		}
		public void ConvertHtmlToStream(string html, string baseUrl, System.IO.Stream outputStream) {
			byte[] svgData = ConvertHtmlToMemory(html, baseUrl);
			outputStream.Write(svgData, 0, svgData.Length);
		}
		public void ConvertUrlToFile(string url, string outputFile) {
			System.IO.FileStream fileStream = null;
			try {
				fileStream = new System.IO.FileStream(outputFile, System.IO.FileMode.Create, System.IO.FileAccess.ReadWrite, System.IO.FileShare.Read);
				ConvertUrlToStream(url, fileStream);
			} finally {
				if (fileStream != null) {
					fileStream.Close();
				}
			}
		}

		public void ConvertHtmlToFile(string html, string baseUrl, string outputFile) {
			System.IO.FileStream fileStream = null;
			try {
				fileStream = new System.IO.FileStream(outputFile, System.IO.FileMode.Create, System.IO.FileAccess.ReadWrite, System.IO.FileShare.Read);
				ConvertHtmlToStream(html, baseUrl, fileStream);
			} finally {
				if (fileStream != null) {
					fileStream.Close();
				}
			}
		}
	}
}
