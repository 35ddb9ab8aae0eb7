/*
 * Holds one rectangle on a page with its ElementContext owner and tests query rectangles against
 * it, in the same way as PageBox but with left and right-margin values in place of bottom ones.
 */
using System;
using System.Drawing;

namespace LanriVia
{
	/// <summary>
	/// Summary description for PageFrame.
	/// </summary>
	internal class PageFrame
	{
		#region Fields

		private RectangleF m_rectangle = RectangleF.Empty;

		private ElementContext m_contentUnitGroup;
		private int m_page;
		private double m_documentYOffset;
		private double m_leftOffset;
		private double m_pageRightMargin;

		#endregion

		#region Constructors

		public PageFrame( RectangleF rectangle, ElementContext contentUnitGroup, double documentYOffset,
			int page, double leftOffset, double pageRightMargin )
		{
			m_rectangle = rectangle;
			m_contentUnitGroup = contentUnitGroup;
			m_page = page;
			m_documentYOffset = documentYOffset;
			m_leftOffset = leftOffset;
			m_pageRightMargin = pageRightMargin;
		}

		#endregion

		#region Private methods

		#endregion

		#region Public methods

        /// <summary>
        /// Casts to float, then pads a zero height to 1, or otherwise a zero width to 1, so a
        /// vertical line (5,0,0,40) is tested as (5,0,1,40); when both are zero only the height is
        /// padded.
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

		/// <summary>
		/// Resolves through whichever Owner is set at the time of the call and yields null when
		/// acd() returns another type.
		/// </summary>
		public TextLayoutEngine CurrentPage
		{
			get	{ return m_contentUnitGroup.acd() as TextLayoutEngine; }
		}

		/// <summary>
		/// Returns documentYOffset; OffsetX and OffsetY return leftOffset and pageRightMargin.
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
				return m_leftOffset;
			}
		}

		public double OffsetY
		{
			get
			{
				return m_pageRightMargin;
			}
		}

		#endregion
	}
}
