using DradaVexPdf;
using System;
using System.Collections;

namespace LanriVia
{
	internal class HtmlConverter2 : HtmlConverterBase
	{
		private bool scriptsEnabled;

		private string[] allowedHosts;

		private string[] ignoredUrls;

		private DocumentOptions options;

		private RenderState2 loader;

		private bool forceReload;

		private bool isInitialized;

		private bool embedFonts;

		private bool useProxyCache;

		private string[] excludedSelectors;

		private string[] scriptUrls;

		private string[] styleUrls;

		private bool allowJavaScript = true;

		private bool useCookies = true;

		private bool paginateOutput = true;

		private bool debugLayout = true;

		private bool compressOutput = true;

		private bool autoScroll = true;

		private bool waitForNetwork = true;

		private bool enableHyperlinks = true;

		private bool validateCertificates = true;

		public HtmlConverter2()
		{
			options = new DocumentOptions();
			RenderSvgFonts = true;
		}

		public bool ScriptsEnabled
		{
			get { return scriptsEnabled; }
			set { scriptsEnabled = value; }
		}

		public bool IsInitialized
		{
			get { return isInitialized; }
		}

		internal DocumentOptions Options
		{
			get { return options; }
			set { options = value; }
		}

		internal RenderState2 Loader
		{
			get { return loader; }
			set { loader = value; }
		}

		internal bool AllowJavaScript
		{
			get { return allowJavaScript; }
			set { allowJavaScript = value; }
		}

		internal string[] AllowedHosts
		{
			get { return allowedHosts; }
			set { allowedHosts = value; }
		}

		internal string[] IgnoredUrls
		{
			get { return ignoredUrls; }
			set { ignoredUrls = value; }
		}

		internal bool ForceReload
		{
			get { return forceReload; }
			set { forceReload = value; }
		}

		internal bool UseCookies
		{
			get { return useCookies; }
			set { useCookies = value; }
		}

		internal bool DebugLayout
		{
			get { return debugLayout; }
			set { debugLayout = value; }
		}

		internal bool EmbedFonts
		{
			get { return embedFonts; }
			set { embedFonts = value; }
		}

		internal bool CompressOutput
		{
			get { return compressOutput; }
			set { compressOutput = value; }
		}

		internal bool AutoScroll
		{
			get { return autoScroll; }
			set { autoScroll = value; }
		}

		internal bool WaitForNetwork
		{
			get { return waitForNetwork; }
			set { waitForNetwork = value; }
		}

		internal bool PaginateOutput
		{
			get { return paginateOutput; }
			set { paginateOutput = value; }
		}

		internal bool UseProxyCache
		{
			get { return useProxyCache; }
			set { useProxyCache = value; }
		}

		internal bool EnableHyperlinks
		{
			get { return enableHyperlinks; }
			set { enableHyperlinks = value; }
		}

		internal bool ValidateCertificates
		{
			get { return validateCertificates; }
			set { validateCertificates = value; }
		}

		internal string[] ExcludedSelectors
		{
			get { return excludedSelectors; }
			set { excludedSelectors = value; }
		}

		internal string[] ScriptUrls
		{
			get { return scriptUrls; }
			set { scriptUrls = value; }
		}

		internal string[] StyleUrls
		{
			get { return styleUrls; }
			set { styleUrls = value; }
		}

		internal ConvertedPage[] ConvertUrl(string url, out ConversionInfo conversionInfo, out Hashtable entries)
		{
			conversionInfo = null;
			entries = null;
			ConversionRequest request = new ConversionRequest(true, url, null, null, null, DefaultCharset, DefaultSettings.ᜀ,
				(uint)(HtmlLoadedTimeout * 1000), (uint)(WaitBeforeConvert * 1000), (uint)(ManualTriggerWaitBeforeConvert * 1000),
				TriggerMode, BrowserWidth, BrowserHeight, ScriptsEnabled, MaxBrowserHeight, MinBrowserHeight, StartBrowserHeight,
				MaxImageTileHeight, RunJavaScript, StopSlowScripts, true, 0, false, true, Options, Loader, AllowedHosts,
				UseProxyCache, IgnoredUrls, !ValidateCertificates, ExcludedSelectors, ScriptUrls, StyleUrls, Authentication,
				Impersonation, PaginateOutput, HttpHeaders, RepeatHttpHeaders, HttpCookies, HttpPostFields, AllowJavaScript,
				RunExtensions, ForceReload, UseCookies, false, DebugLayout, AutoScroll, WaitForNetwork, IsInitialized, Proxy,
				ConvertedHtmlElementSelector, MediaType, RenderSvgFonts, RenderWebFonts, EnableHyperlinks, LayoutWithHinting,
				CompressOutput, EmbedFonts, ForceResourcesDownload, ProbeLayout, Transform3DEnabled, WebGLEnabled,
				AcceleratedCanvasEnabled, LocalStorageEnabled);
			ConversionContext context = new ConversionContext(depFilePath, request);
			ConverterProcess process = new ConverterProcess(context);
			process.Execute();
			if (process.Failed())
			{
				throw new Exception(process.ErrorMessage());
			}
			if (process.TempObjects().Count == 0)
			{
				throw new Exception(PdfDocumentControl.DecryptString("", 0));
			}
			ConvertedPage[] pages = new ConvertedPage[process.TempObjects().Count];
			process.TempObjects().CopyTo(pages);
			conversionInfo = process.LayoutHandle();
			entries = process.EntryTable();
			return pages;
		}

		internal ConvertedPage[] ConvertHtml(string html, string baseUrl, string localPath, out ConversionInfo conversionInfo, out Hashtable entries)
		{
			conversionInfo = null;
			entries = null;
			ConversionRequest request = new ConversionRequest(false, null, html, baseUrl, localPath, DefaultCharset, DefaultSettings.ᜀ,
				(uint)(HtmlLoadedTimeout * 1000), (uint)(WaitBeforeConvert * 1000), (uint)(ManualTriggerWaitBeforeConvert * 1000),
				TriggerMode, BrowserWidth, BrowserHeight, ScriptsEnabled, MaxBrowserHeight, MinBrowserHeight, StartBrowserHeight,
				MaxImageTileHeight, RunJavaScript, StopSlowScripts, true, 0, false, true, Options, Loader, AllowedHosts,
				UseProxyCache, IgnoredUrls, !ValidateCertificates, ExcludedSelectors, ScriptUrls, StyleUrls, Authentication,
				Impersonation, PaginateOutput, HttpHeaders, RepeatHttpHeaders, HttpCookies, HttpPostFields, AllowJavaScript,
				RunExtensions, ForceReload, UseCookies, false, DebugLayout, AutoScroll, WaitForNetwork, IsInitialized, Proxy,
				ConvertedHtmlElementSelector, MediaType, RenderSvgFonts, RenderWebFonts, EnableHyperlinks, LayoutWithHinting,
				CompressOutput, EmbedFonts, ForceResourcesDownload, ProbeLayout, Transform3DEnabled, WebGLEnabled,
				AcceleratedCanvasEnabled, LocalStorageEnabled);
			ConversionContext context = new ConversionContext(depFilePath, request);
			ConverterProcess process = new ConverterProcess(context);
			process.Execute();
			if (process.Failed())
			{
				throw new Exception(process.ErrorMessage());
			}
			if (process.TempObjects().Count == 0)
			{
				throw new Exception(PdfDocumentControl.DecryptString("", 14));
			}
			ConvertedPage[] pages = new ConvertedPage[process.TempObjects().Count];
			process.TempObjects().CopyTo(pages);
			conversionInfo = process.LayoutHandle();
			entries = process.EntryTable();
			return pages;
		}
	}
}
