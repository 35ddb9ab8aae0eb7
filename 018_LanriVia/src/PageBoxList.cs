/*
 * Collects PageBox entries in the order added and carries a dirty flag that callers set and read;
 * the block rectangle given to the constructor is only stored.
 */
using System;
using System.Collections.Generic;
using System.Drawing;

namespace LanriVia
{
	/// <summary>
	/// Summary description for PageBoxList.
	/// </summary>
	internal class PageBoxList
	{
		#region Fields

		private List<PageBox> m_destBoundsList = new List<PageBox>();

		private RectangleF m_blockRectangle = RectangleF.Empty;

		private bool m_generateDestBoundsList = false;

		#endregion

		#region Constructors

		public PageBoxList( RectangleF blockRectangle )
		{
			m_blockRectangle = blockRectangle;
		}

		#endregion

		#region Private methods

		#endregion

		#region Public methods

		public void Add( PageBox destBound )
		{
			m_destBoundsList.Add( destBound );
		}

		#endregion

		#region Public properties

		/// <summary>
		/// Each read allocates a new array copied from the list, so later additions do not change
		/// an array already returned.
		/// </summary>
		public PageBox[] ToArray
		{
			get
			{
				PageBox[] destBounds;

				destBounds = new PageBox[m_destBoundsList.Count];
				m_destBoundsList.CopyTo( destBounds );

				return destBounds;
			}
		}

		public bool IsDirty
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
