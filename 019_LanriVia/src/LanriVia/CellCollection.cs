/*
 * Collects TableCell objects in the order they are added and returns them as a typed array, next
 * to an IsSealed flag that callers set and read.
 */
using System;
using System.Collections;

namespace LanriVia
{
	internal class CellCollection
	{
		public CellCollection(System.Drawing.RectangleF bounds)
		{
			this.bounds = bounds;
		}

		public void AddCell(TableCell cell)
		{
			this.cells.Add(cell);
		}

		public TableCell[] ToCellArray
		{
			get
			{
				// Each read copies into a new array, and with no cells that array is empty.
				TableCell[] array = new TableCell[this.cells.Count];
				this.cells.CopyTo(array);
				return array;
			}
		}

		public bool IsSealed
		{
			get
			{
				return this.isSealed;
			}
			set
			{
				this.isSealed = value;
			}
		}

		private bool isSealed;

		private ArrayList cells = new ArrayList();

		private System.Drawing.RectangleF bounds = System.Drawing.RectangleF.Empty;
	}
}
