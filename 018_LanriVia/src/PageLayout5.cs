/*
 * Keeps a page's layout settings in private fields, each read and written through a Get/Set pair.
 * No setter validates its value or changes any other field, so null, negative or zero values are
 * stored as given. Only the constructor and the index initializer give non-default starting
 * values. Every other field starts at zero, false or null until a caller sets it.
 */
namespace LanriVia
{
	internal class PageLayout5
	{
		public PageLayout5()
		{
			// The constructor runs after the field initializers, so the bounds and scale set here
			// replace their defaults, and each new instance gets its own BoundsCalculator.
			this.bounds = new BoundsCalculator(-50, -200, 1000, 900);
			// SetScale only assigns the field, so this gives the same result as writing scale
			// directly: scale starts at 80 instead of 0.
			this.SetScale(80f);
		}

		public int GetPageNumber()
		{
			return this.pageNumber;
		}

		public void SetPageNumber(int value)
		{
			this.pageNumber = value;
		}

		public void SetIndex(int value)
		{
			this.index = value;
		}

		public bool GetBordered()
		{
			return this.bordered;
		}

		public void SetBordered(bool value)
		{
			this.bordered = value;
		}

		public bool GetVisible()
		{
			return this.visible;
		}

		public void SetVisible(bool value)
		{
			this.visible = value;
		}

		public BoundsCalculator GetBounds()
		{
			return this.bounds;
		}

		public void SetBounds(BoundsCalculator value)
		{
			this.bounds = value;
		}

		public bool GetEnabled()
		{
			return this.enabled;
		}

		public void SetEnabled(bool value)
		{
			this.enabled = value;
		}

		public float GetSpacing()
		{
			return this.spacing;
		}

		public void SetSpacing(float value)
		{
			this.spacing = value;
		}

		public string GetTitle()
		{
			return this.title;
		}

		public void SetTitle(string value)
		{
			this.title = value;
		}

		public string GetFooter()
		{
			return this.footer;
		}

		public void SetFooter(string value)
		{
			this.footer = value;
		}

		public float GetMarginLeft()
		{
			return this.marginLeft;
		}

		public void SetMarginLeft(float value)
		{
			this.marginLeft = value;
		}

		public float GetMarginTop()
		{
			return this.marginTop;
		}

		public void SetMarginTop(float value)
		{
			this.marginTop = value;
		}

		public float GetLineWidth()
		{
			return this.lineWidth;
		}

		public void SetLineWidth(float value)
		{
			this.lineWidth = value;
		}

		public float GetOffset()
		{
			return this.offset;
		}

		public void SetOffset(float value)
		{
			this.offset = value;
		}

		public float GetMarginRight()
		{
			return this.marginRight;
		}

		public void SetMarginRight(float value)
		{
			this.marginRight = value;
		}

		public float GetMarginBottom()
		{
			return this.marginBottom;
		}

		public void SetMarginBottom(float value)
		{
			this.marginBottom = value;
		}

		public float GetScale()
		{
			return this.scale;
		}

		public void SetScale(float value)
		{
			this.scale = value;
		}

		/// <summary>
		/// Returns the stored array itself, not a copy, so a caller's changes to its elements show
		/// up in every later GetWidths call. SetWidths likewise keeps the caller's array rather
		/// than copying it.
		/// </summary>
		public int[] GetWidths()
		{
			return this.widths;
		}

		public void SetWidths(int[] value)
		{
			this.widths = value;
		}

		public int GetColumns()
		{
			return this.columns;
		}

		public void SetColumns(int value)
		{
			this.columns = value;
		}

		public bool GetSelected()
		{
			return this.selected;
		}

		public void SetSelected(bool value)
		{
			this.selected = value;
		}

		public bool GetHidden()
		{
			return this.hidden;
		}

		public void SetHidden(bool value)
		{
			this.hidden = value;
		}

		private int pageNumber;

		private bool visible;

		private int[] widths;

		private int columns;

		private float scale;

		private BoundsCalculator bounds;

		private bool enabled;

		private float spacing;

		private string title;

		private string footer;

		private float marginLeft;

		private float marginTop;

		private float marginRight;

		private float marginBottom;

		private float lineWidth;

		private float offset;

		/// <summary>
		/// Starts at -1 rather than the default 0, so an index that SetIndex never set holds -1.
		/// </summary>
		private int index = -1;

		private bool bordered;

		private bool selected;

		private bool hidden;
	}
}
