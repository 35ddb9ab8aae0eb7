using System.Drawing;

namespace LanriVia
{
	/// <summary>
	/// How the layout of a converted HTML document checks its page breaks, and the element it is placing.
	/// </summary>
	internal class ValidationState
	{
		public bool ValidateWords;

		public bool ValidateLineBreaks;

		public bool ValidateTrueTypePostscriptMapping;

		public ReaderSequence[] ReaderSequences;

		public bool HighResolutionGraphics;

		public bool DisplayMaskedImages;

		public bool HierarchicalOutlines;

		/// <summary>The rendered images repeat on each page.</summary>
		public bool RepeatCanvas;

		/// <summary>The rendered images stay together on one page.</summary>
		public bool KeepTogether;

		public Size ElementSize;

		public int ElementIndex;

		/// <summary>The metafile being drawn is a layer of the page.</summary>
		public bool IsLayer;
	}
}
