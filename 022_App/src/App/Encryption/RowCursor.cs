namespace App.Encryption
{
  internal sealed class RowCursor
  {
    private int rowIndex;

    private TextBuffer cursorText = new TextBuffer();

    public RowCursor()
    {
      rowIndex = 0;
    }

    public string GetCursorText()
    {
      return cursorText.GetText();
    }

    public int GetRowIndex()
    {
      return rowIndex;
    }

    public void SetCursorText(string value)
    {
      cursorText.SetText(value);
    }

    public void SetRowIndex(int value)
    {
      rowIndex = value;
    }

    public object Clone()
    {
      return this.MemberwiseClone();
    }
  }
}
