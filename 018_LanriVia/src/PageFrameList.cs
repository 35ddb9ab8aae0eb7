/*
 * Collects PageFrame entries in the order added, with a visibility flag that starts false and is
 * only stored here; the block rectangle is likewise only stored.
 */
using System;
using System.Collections.Generic;
using System.Drawing;

namespace LanriVia
{
	/// <summary>
	/// Summary description for PageFrameList.
	/// </summary>
	internal class PageFrameList
	{
		#region Fields

		private List<PageFrame> m_destBoundsList = new List<PageFrame>();

		private RectangleF m_blockRectangle = RectangleF.Empty;

		private bool m_generateDestBoundsList = false;

		#endregion

		#region Constructors

		public PageFrameList( RectangleF blockRectangle )
		{
			m_blockRectangle = blockRectangle;
		}

		#endregion

		#region Private methods

		#endregion

		#region Public methods

		public void Add( PageFrame destBound )
		{
			m_destBoundsList.Add( destBound );
		}

		#endregion

		#region Public properties

		/// <summary>
		/// Returns a fresh array copy on each read, so callers may hold or change that array
		/// without affecting the list's order or contents.
		/// </summary>
		public PageFrame[] ToArray
		{
			get
			{
				PageFrame[] destBounds;

				destBounds = new PageFrame[m_destBoundsList.Count];
				m_destBoundsList.CopyTo( destBounds );

				return destBounds;
			}
		}

		public bool IsVisible
		{
			get
			{
				return m_generateDestBoundsList;
			}
			set
			{
				m_generateDestBoundsList = value;
			}
		}

		#endregion
	}
}
