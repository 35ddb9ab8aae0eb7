using System;

namespace App.Encryption
{
  internal sealed class ListItemRow : ICloneable
  {
    private int currentIndex;

    private StringColumn idColumn = new StringColumn();
    private StringColumn titleColumn = new StringColumn();
    private StringColumn createdColumn = new StringColumn();

    public ListItemRow()
    {
      currentIndex = 0;
    }

    public int GetRowCount()
    {
      return this.idColumn.Count();
    }

    public int GetCurrentIndex()
    {
      return currentIndex;
    }

    public string GetCurrentId()
    {
      return this.idColumn.Get(currentIndex);
    }

    public string GetCurrentTitle()
    {
      return this.titleColumn.Get(currentIndex);
    }

    public string GetCurrentCreated()
    {
      return this.createdColumn.Get(currentIndex);
    }

    public void EnsureCapacity(int size)
    {
      this.idColumn.Resize(size);
      this.titleColumn.Resize(size);
      this.createdColumn.Resize(size);
    }

    public void SetCurrentIndex(int index)
    {
      currentIndex = index;
    }

    public void SetCurrentId(string value)
    {
      this.idColumn.Set(currentIndex, value);
    }

    public void SetCurrentTitle(string value)
    {
      this.titleColumn.Set(currentIndex, value);
    }

    public void SetCurrentCreated(string value)
    {
      this.createdColumn.Set(currentIndex, value);
    }

    public void AppendRow()
    {
      this.EnsureCapacity((this.GetRowCount() + 1));
      currentIndex = (this.GetRowCount() - 1);
    }

    public object Clone()
    {
      return MemberwiseClone();
    }
  }
}
