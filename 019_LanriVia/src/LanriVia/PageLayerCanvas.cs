namespace LanriVia
{
	//**************************************************************

	/// <summary>
	/// Page canvas dictionary holding a layer of canvas elements
	/// </summary>
	internal class PageLayerCanvas : PageCanvasBase
	{
		private static readonly int DefaultPageCount = 2;

		private CanvasElementCollectionBase layer;

		//**************************************************************
		/// <summary>
		/// Get the layer of canvas elements
		/// </summary>
		/// <returns></returns>
		public CanvasElementCollectionBase GetLayer()
		{
			return this.layer;
		}

		//**************************************************************
		/// <summary>
		/// Set the layer of canvas elements
		/// </summary>
		public void SetLayer(CanvasElementCollectionBase value)
		{
			if (!object.ReferenceEquals(this.layer, value))
				this.layer = value;
		}

		//**************************************************************
		/// <summary>
		/// Create an empty layer canvas
		/// </summary>
		public PageLayerCanvas()
		{
		}

		//**************************************************************
		/// <summary>
		/// Get the page count written in the dictionary
		/// </summary>
		/// <returns></returns>
		protected override int GetPageCount()
		{
			return DefaultPageCount;
		}

		//**************************************************************
		/// <summary>
		/// Add the base page entries and the wrapper of the layer if it has not been added before
		/// </summary>
		protected override void AddPageEntries()
		{
			base.AddPageEntries();

			if (!ContainsName(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 15)))
			{
				PageWrapper wrapper = new PageWrapper(this.GetLayer());
				Add(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 15), wrapper);
			}
		}
	}
}
