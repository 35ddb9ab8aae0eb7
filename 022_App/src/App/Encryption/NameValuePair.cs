namespace App.Encryption
{
  internal sealed class NameValuePair
  {
    private TextBuffer fieldName = new TextBuffer();
    private TextBuffer fieldValue = new TextBuffer();

    public NameValuePair()
    {
    }

    public string GetFieldName()
    {
      return fieldName.GetText();
    }

    public string GetFieldValue()
    {
      return fieldValue.GetText();
    }

    public void SetFieldName(string value)
    {
      fieldName.SetText(value);
    }

    public void SetFieldValue(string value)
    {
      fieldValue.SetText(value);
    }

    public object Clone()
    {
      return this.MemberwiseClone();
    }
  }
}
