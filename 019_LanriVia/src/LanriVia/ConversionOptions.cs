namespace LanriVia
{
	/// <summary>What the ProcessLauncher2 runs: the path of the HTML renderer set by the caller (null to look beside this library) and the request</summary>
	internal class ConversionOptions
	{
		private string rendererPath;
		private ConversionRequest2 request;

		public ConversionOptions(string rendererPath, ConversionRequest2 request)
		{
			this.rendererPath = rendererPath;
			this.request = request;
		}

		public string RendererPath()
		{
			return this.rendererPath;
		}

		public ConversionRequest2 Request()
		{
			return this.request;
		}
	}
}
