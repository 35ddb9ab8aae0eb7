/*
 * Collects TableColumn objects in the order they are added and returns them as a typed array, next
 * to an IsFrozen flag that callers set and read.
 */
using System;
using System.Collections;

namespace LanriVia
{
	internal class ColumnCollection
	{
		public ColumnCollection(System.Drawing.RectangleF bounds)
		{
			this.bounds = bounds;
		}

		public void AddColumn(TableColumn column)
		{
			this.columns.Add(column);
		}

		public TableColumn[] ToColumnArray
		{
			get
			{
				// Each read copies into a new array, so edits to the result leave the stored list
				// unchanged.
				TableColumn[] array = new TableColumn[this.columns.Count];
				this.columns.CopyTo(array);
				return array;
			}
		}

		public bool IsFrozen
		{
			get
			{
				return this.isFrozen;
			}
			set
			{
				this.isFrozen = value;
			}
		}

		private bool isFrozen;

		private ArrayList columns = new ArrayList();

		private System.Drawing.RectangleF bounds = System.Drawing.RectangleF.Empty;
	}
}
