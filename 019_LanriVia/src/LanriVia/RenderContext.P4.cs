namespace LanriVia
{
	/// <summary>
	/// Options of a drawing that the metafile player reads from the context it draws with.
	/// </summary>
	internal abstract partial class RenderContext
	{
		private bool overlay;

		private float fitTolerance;

		private bool fillsWholePage;

		/// <summary>The page area is painted white before the drawing.</summary>
		public bool HasOverlay() => this.overlay;

		public void SetHasOverlay(bool value) => this.overlay = value;

		/// <summary>Filled rectangles are inset by this many device units on each side.</summary>
		public float FitTolerance() => this.fitTolerance;

		public void SetFitTolerance(float value) => this.fitTolerance = value;

		/// <summary>Fills that cover the whole page are painted too.</summary>
		public bool FillsWholePage() => this.fillsWholePage;

		public void SetFillsWholePage(bool value) => this.fillsWholePage = value;
	}
}
