using System.Runtime.InteropServices;

namespace DradaVexPdf
{
	/// <summary>
	/// An action that executes a JavaScript script
	/// </summary>
    [ClassInterface(ClassInterfaceType.AutoDual)]
    public class PdfJavaScriptAction : PdfActionBase
	{
        internal LanriVia.ScriptHandle script = null;


        /// <summary>
        /// Create a PdfJavaScriptAction. Call SetScript() to set the actual script code
        /// </summary>
        public PdfJavaScriptAction()
		{
		}


		/// <summary>
		/// Set the JavaScript code
		/// </summary>
		/// <param name="script">The JavaScript code</param>
		public void SetScript(string script)
		{
			if (script == null)
                throw new DradaVexPdfException("Null script parameter");

            // create JavaScript action
			try
			{
				this.script = LanriVia.PdfCanvas.CreateAction(script);
                this.Implementation = this.script;
            }
			catch
			{
				throw new DradaVexPdfException("Error encountered while trying to create JavaScript action");
			}
		}


		/// <summary>
		/// Create a PdfJavaScriptAction configured to execute the specified JavaScript script
		/// </summary>
		/// <param name="script">The JavaScript code</param>
		public PdfJavaScriptAction(string script)
		{
			SetScript(script);
		}
	}
}
