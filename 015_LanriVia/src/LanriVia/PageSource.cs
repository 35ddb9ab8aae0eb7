/*
 * Bundles page content, its base URL and its options with a timeout, all read back through
 * accessor methods.
 */
namespace LanriVia
{
	internal class PageSource
	{
		private string content;

		private string baseUrl;

		private PageOptions options;

		/// <summary>
		/// 3,600,000 ms is one hour.
		/// </summary>
		private uint timeoutMs = 3600000u;

		public PageSource(string baseUrl, string content, PageOptions options)
		{
			this.baseUrl = baseUrl;
			this.content = content;
			// A null options argument is replaced by a default PageOptions, so Options() returns a
			// non-null object.
			this.options = options != null ? options : new PageOptions();
		}

		[System.Runtime.CompilerServices.SpecialName]
		public string Content()
		{
			return this.content;
		}

		[System.Runtime.CompilerServices.SpecialName]
		public string BaseUrl()
		{
			return this.baseUrl;
		}

		[System.Runtime.CompilerServices.SpecialName]
		public PageOptions Options()
		{
			return this.options;
		}

		[System.Runtime.CompilerServices.SpecialName]
		public uint TimeoutMs()
		{
			return this.timeoutMs;
		}
	}
}
