namespace LanriVia
{
	/// <summary>What the ProcessLauncher starts: the helper file name, an optional full path set by the caller, and the account</summary>
	internal class ConversionRequest
	{
		private uint timeoutMs = 3600000u;

		public ConversionRequest(string ownerName, string sourceUri, DocumentInfo options)
		{
			this.OwnerName = ownerName;
			this.SourceUri = sourceUri;
			this.Options = options != null ? options : new DocumentInfo();
		}

		/// <summary>The file name of the helper, looked for beside this library</summary>
		public string OwnerName { get; private set; }

		/// <summary>The full path of the helper when the caller set one, else null</summary>
		public string SourceUri { get; private set; }

		public DocumentInfo Options { get; private set; }

		public uint TimeoutMs()
		{
			return this.timeoutMs;
		}
	}
}
