/*
 * Holds one rectangle on a page together with its ElementContext owner and tests query rectangles
 * against it; the other constructor values are only stored and returned by properties.
 */
using System;
using System.Drawing;

namespace LanriVia
{
	/// <summary>
	/// Summary description for PageBox.
	/// </summary>
	internal class PageBox
	{
		#region Fields

		private RectangleF m_rectangle = RectangleF.Empty;

		private ElementContext m_contentUnitGroup;
		private int m_page;
		private double m_documentYOffset;
		private double m_bottomOffset;
		private double m_pageMinBottomMargin;

		#endregion

		#region Constructors

		public PageBox( RectangleF rectangle, ElementContext contentUnitGroup, double documentYOffset,
			int page, double bottomOffset, double pageMinBottomMargin )
		{
			m_rectangle = rectangle;
			m_contentUnitGroup = contentUnitGroup;
			m_page = page;
			m_documentYOffset = documentYOffset;
			m_bottomOffset = bottomOffset;
			m_pageMinBottomMargin = pageMinBottomMargin;
		}

		#endregion

		#region Private methods

		#endregion

		#region Public methods

		/// <summary>
		/// Casts to float, then gives a zero-height query a height of 1, or else a zero-width one a
		/// width of 1, so (10,20,50,0) is tested as (10,20,50,1); a 0x0 point only gets the height
		/// fix.
		/// </summary>
		public bool Intersects( 
			double x,
			double y,
			double width,
			double height )
		{
			RectangleF rect = new RectangleF( (float)x, (float)y, (float)width, (float)height );

			if( rect.Height == 0 )
				rect.Height = 1;
			else if( rect.Width == 0 )
				rect.Width = 1;

			return rect.IntersectsWith( m_rectangle );
		}

		#endregion

		#region Public properties

		public RectangleF Bounds
		{
			get
			{
				return m_rectangle;
			}
		}

		public ElementContext Owner
		{
			get
			{
				return m_contentUnitGroup;
			}
			set
			{
				m_contentUnitGroup = value;
			}
		}

		public TextLayoutEngine CurrentPage
		{
			// Yields null when acd() on the current Owner returns something other than a
			// TextLayoutEngine.
			get	{ return m_contentUnitGroup.acd() as TextLayoutEngine; }
		}

		/// <summary>
		/// Returns the documentYOffset constructor argument; OffsetX and OffsetY likewise return
		/// bottomOffset and pageMinBottomMargin.
		/// </summary>
		public double Scale
		{
			get
			{
				return m_documentYOffset;
			}
		}

		public int Index
		{
			get
			{
				return m_page;
			}
		}

		public double OffsetX
		{
			get
			{
				return m_bottomOffset;
			}
		}

		public double OffsetY
		{
			get
			{
				return m_pageMinBottomMargin;
			}
		}

		#endregion
	}
}
