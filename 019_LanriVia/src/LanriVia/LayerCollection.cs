using System;
using System.Collections;

namespace LanriVia
{
    /// <summary>
    /// Represents a group of table column collections.
    /// </summary>
    class LayerCollection
    {
        private System.Collections.ArrayList _boxPositionOrderList = new System.Collections.ArrayList();

        private TableColumn[] _layers = null;

        /// <summary>
        /// Gets the number of column collections in the list.
        /// </summary>
        public int Count
        {
            get { return _boxPositionOrderList.Count; }
        }

        /// <summary>
        /// Adds a column collection to the list and freezes it.
        /// </summary>
        /// <param name="columnCollection">A column collection</param>
        public void Attach(ColumnCollection columnCollection)
        {
            _boxPositionOrderList.Add(columnCollection);

            // Freezing marks the collection as owned by this group; its columns are read only when
            // the cache is rebuilt.
            columnCollection.IsFrozen = true;
            // Invalidates the cached flattened array so the next Layers read includes this
            // collection's columns.
            _layers = null;
        }

        /// <summary>
        /// Gets the columns of all the collections in the list as an array.
        /// </summary>
        public TableColumn[] Layers
        {
            get
            {
                // The cached array is shared between callers and stays the same until the next
                // Attach, so it must be treated as read-only.
                if (_layers != null)
                    return _layers;

                ArrayList list = new ArrayList();
                foreach (ColumnCollection columnCollection in _boxPositionOrderList)
                {
                    TableColumn[] columns = columnCollection.ToColumnArray;
                    for (int i = 0; i < columns.Length; i++)
                        list.Add(columns[i]);
                }

                TableColumn[] boxPositionOrders = new TableColumn[list.Count];
                list.CopyTo(boxPositionOrders);

                _layers = boxPositionOrders;
                return boxPositionOrders;
            }
        }

        /// <summary>
        /// Gets the first contiguous run of columns with the given index that intersect the given bounds.
        /// </summary>
        /// <param name="index">Column index</param>
        /// <param name="left">Bounds left</param>
        /// <param name="top">Bounds top</param>
        /// <param name="width">Bounds width</param>
        /// <param name="height">Bounds height</param>
        /// <returns>The matching columns</returns>
        public TableColumn[] Filter(int index, double left, double top, double width, double height)
        {
            ArrayList list = new ArrayList();
            bool found = false;

            foreach (TableColumn column in this.Layers)
            {
                // Scanning stops at the first non-match after a hit, so matching columns must be
                // adjacent in Layers order, which is attach order followed by each collection's
                // order.
                if (index == column.Index && column.IntersectsBounds(left, top, width, height))
                {
                    list.Add(column);
                    found = true;
                }
                else if (found)
                {
                    break;
                }
            }

            // When no column matches, a zero-length array is returned rather than null.
            TableColumn[] columns = new TableColumn[list.Count];
            list.CopyTo(columns);
            return columns;
        }
    }
}
