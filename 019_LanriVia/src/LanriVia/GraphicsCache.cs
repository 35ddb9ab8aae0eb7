using System;
using System.Collections;
using System.Drawing;

namespace LanriVia
{
  internal class GraphicsCache
  {
    private static Hashtable predefinedObjects;
    private Hashtable objectTable;
    private ArrayList releasedIds;

    static GraphicsCache()
    {
      GraphicsCache.predefinedObjects = new Hashtable();
            try
            {
                GraphicsCache.predefinedObjects.Add(0, Brushes.White.Clone() as Brush);
            }
            catch (Exception)
            {
                GraphicsCache.predefinedObjects.Add(0, new SolidBrush(Color.White));
            }
            try
            {
                GraphicsCache.predefinedObjects.Add(1, Brushes.LightGray.Clone() as Brush);
            }
            catch (Exception)
            {
                GraphicsCache.predefinedObjects.Add(1, new SolidBrush(Color.LightGray));
            }
            try
            {
                GraphicsCache.predefinedObjects.Add(2, Brushes.Gray.Clone() as Brush);
            }
            catch (Exception)
            {
                GraphicsCache.predefinedObjects.Add(2, new SolidBrush(Color.Gray));
            }
            try
            {
                GraphicsCache.predefinedObjects.Add(3, Brushes.DarkGray.Clone() as Brush);
            }
            catch (Exception)
            {
                GraphicsCache.predefinedObjects.Add(3, new SolidBrush(Color.DarkGray));
            }
            try
            {
                GraphicsCache.predefinedObjects.Add(4, Brushes.Black.Clone() as Brush);
            }
            catch (Exception)
            {
                GraphicsCache.predefinedObjects.Add(4, new SolidBrush(Color.Black));
            }
            try
            {
                GraphicsCache.predefinedObjects.Add(5, Brushes.Transparent.Clone() as Brush);
            }
            catch (Exception)
            {
                GraphicsCache.predefinedObjects.Add(5, new SolidBrush(Color.Transparent));
            }
            try
            {
                GraphicsCache.predefinedObjects.Add(6, Pens.White.Clone() as Pen);
            }
            catch (Exception)
            {
                GraphicsCache.predefinedObjects.Add(6, new Pen(Color.White));
            }
            try
            {
                GraphicsCache.predefinedObjects.Add(7, Pens.Black.Clone() as Pen);
            }
            catch (Exception)
            {
                GraphicsCache.predefinedObjects.Add(7, new Pen(Color.Black));
            }
            try
            {
                GraphicsCache.predefinedObjects.Add(8, Pens.Transparent.Clone() as Pen);
            }
            catch (Exception)
            {
                GraphicsCache.predefinedObjects.Add(8, new Pen(Color.Transparent));
            }
            Font font = new Font("", 10f, GraphicsUnit.Point);
            GraphicsCache.predefinedObjects.Add(10, font.Clone() as Font);
            GraphicsCache.predefinedObjects.Add(11, font.Clone() as Font);
            GraphicsCache.predefinedObjects.Add(12, font.Clone() as Font);
            GraphicsCache.predefinedObjects.Add(13, font.Clone() as Font);
            GraphicsCache.predefinedObjects.Add(14, font.Clone() as Font);
            GraphicsCache.predefinedObjects.Add(15, font.Clone() as Font);
            GraphicsCache.predefinedObjects.Add(16, font.Clone() as Font);
            GraphicsCache.predefinedObjects.Add(17, font.Clone() as Font);
            try
            {
                GraphicsCache.predefinedObjects.Add(18, Brushes.White.Clone() as Brush);
            }
            catch (Exception)
            {
                GraphicsCache.predefinedObjects.Add(18, new SolidBrush(Color.White));
            }
            try
            {
                GraphicsCache.predefinedObjects.Add(19, Pens.Black.Clone() as Pen);
            }
            catch (Exception)
            {
                GraphicsCache.predefinedObjects.Add(19, new Pen(Color.Black));
            }
        }

        public void SetItem(object value, int id)
        {
            if (value == null)
                throw new Exception("");
            this.ObjectTable[id] = value;
        }

        public object Fetch(int id)
        {
            if (this.IsNegative(id))
                return this.GetPredefined(id);
            if (this.ReleasedIds.Contains(id))
                this.ReleasedIds.Remove(id);
            return this.ObjectTable[id];
        }

        public object ReleaseItem(int id)
        {
            object obj = this.ObjectTable[id];
            this.ObjectTable[id] = null;
            if (!this.ReleasedIds.Contains(id))
                this.ReleasedIds.Add(id);
            return obj;
        }

        public void Clear()
        {
            if (this.objectTable != null)
                this.objectTable.Clear();
            if (this.releasedIds == null)
                return;
            this.releasedIds.Clear();
        }

        /// <summary>Checks whether the passed pen or brush value is known by the resource manager.</summary>
        /// <param name="value">Object value of a pen or brush resource.</param>
        /// <returns>true if the pen or brush is known by the resource manager; false otherwise.</returns>
        public bool ContainsValue(object value)
        {
            if (value == null)
                throw new Exception("");
            return GraphicsCache.predefinedObjects.ContainsValue(value);
        }

        /// <summary>Returns only predefined pens and brushes.</summary>
        /// <param name="key">The predefined id.</param>
        /// <returns>The pre-defined pen or brush.</returns>
        public object GetCached(StockObject key)
        {
            return GraphicsCache.predefinedObjects[(int) key];
        }

        private bool IsNegative(int id)
        {
            return id < 0;
        }

        private object GetPredefined(int id)
        {
            return GraphicsCache.predefinedObjects[id & int.MaxValue];
        }

        protected internal Hashtable ObjectTable
        {
            get
            {
                if (this.objectTable == null)
                    this.objectTable = new Hashtable();
                return this.objectTable;
            }
        }

        private ArrayList ReleasedIds
        {
            get
            {
                if (this.releasedIds == null)
                    this.releasedIds = new ArrayList();
                return this.releasedIds;
            }
        }
    }
}
