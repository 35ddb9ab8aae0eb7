/*
 * Wraps a rectangle and tests whether a query rectangle lies wholly inside it, edges included.
 */
using System.Drawing;

namespace LanriVia
{
	/// <summary>
	/// Summary description for Region2.
	/// </summary>
	internal class Region2
	{
		#region Fields

		private RectangleF m_rectangle = RectangleF.Empty;

		#endregion

		#region Constructors

		public Region2( RectangleF rectangle )
		{
			m_rectangle = rectangle;
		}

		#endregion

		#region Private methods

		#endregion

		#region Public methods

		/// <summary>
		/// After the same zero-size padding as PageBox.Intersects, requires all four edges to be
		/// inside; region (0,0,100,100) with query (0,100,10,0) gets height 1, so its bottom is 101
		/// and the test fails.
		/// </summary>
		public bool Encloses(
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

			if( ( m_rectangle.Left <= rect.Left ) && ( m_rectangle.Top <= rect.Top ) &&
				( m_rectangle.Bottom >= rect.Bottom ) && ( m_rectangle.Right >= rect.Right ) )
				return true;

			return false;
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
		#endregion
	}
}
