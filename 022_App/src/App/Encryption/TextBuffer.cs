namespace App.Encryption
{
  /// <summary>
  /// Text held by the value classes; o and r are the short names some of them use.
  /// </summary>
  internal sealed class TextBuffer
  {
    private string text = "";

    public string GetText()
    {
      return text;
    }

    public void SetText(string value)
    {
      text = value;
    }

    public string o()
    {
      return GetText();
    }

    public void r(string value)
    {
      SetText(value);
    }
  }
}
