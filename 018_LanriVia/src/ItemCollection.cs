/*
 * Keeps layout segments in insertion order and returns those on one page that overlap a vertical
 * position.
 */
using System;
using System.Collections.Generic;

namespace LanriVia
{
	/// <summary>
	/// Summary description for ItemCollection.
	/// </summary>
	internal class ItemCollection
	{
		#region Fields

		private List<LayoutSegment> m_placedElements = new List<LayoutSegment>();

		#endregion

		#region Constructors

		public ItemCollection( )
		{
		}

		#endregion

		#region Private methods

		#endregion

		#region Public methods

		public void Add( LayoutSegment placedElement )
		{
			m_placedElements.Add( placedElement );
		}

		#endregion

		#region Public properties

		public LayoutSegment[] ToArray
		{
			get
			{
				LayoutSegment[] placedElements;

				placedElements = new LayoutSegment[m_placedElements.Count];
				m_placedElements.CopyTo( placedElements );

				return placedElements;
			}
		}

		/// <summary>
		/// Scans in insertion order and returns only the first unbroken run of segments whose ᜄ()
		/// equals page and that overlap docYpos with offset. For example, pages [1,2,2,3,2] queried
		/// for page 2, all overlapping, return the two at positions 1 and 2, and the last one is
		/// never reached. No match gives an empty array.
		/// </summary>
		public LayoutSegment[] Filter(
			double docYpos, int page, double offset )
		{
			List<LayoutSegment> intersectedElements = new List<LayoutSegment>();

			bool hasAtLeastOne = false;

			foreach( LayoutSegment placedElement in m_placedElements )
			{
				if( page == placedElement.ᜄ() && placedElement.Overlaps( docYpos, offset ) )
				{
					intersectedElements.Add( placedElement );
					hasAtLeastOne = true;
				}
				else
				{
					if( hasAtLeastOne )
						break;
				}
			}

			LayoutSegment[] elems = new LayoutSegment[intersectedElements.Count];
			intersectedElements.CopyTo( elems );

			return elems;
		}

		#endregion
	}
}
