namespace App.Encryption
{
  /// <summary>
  /// One column of a row set, one string a row.
  /// </summary>
  internal sealed class StringColumn
  {
    private string[] values = new string[0];

    public int Count()
    {
      return values.Length;
    }

    public string Get(int index)
    {
      return values[index];
    }

    public void Set(int index, string value)
    {
      values[index] = value;
    }

    public void Resize(int size)
    {
      System.Array.Resize(ref values, size);
    }
  }
}
