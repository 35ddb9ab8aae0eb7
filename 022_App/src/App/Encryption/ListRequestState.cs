namespace App.Encryption
{
  internal sealed class ListRequestState
  {
    private int rowOffset;

    private TextBuffer listName = new TextBuffer();
    private TextBuffer viewName = new TextBuffer();
    private TextBuffer queryText = new TextBuffer();
    private TextBuffer viewFields = new TextBuffer();
    private TextBuffer folder = new TextBuffer();
    private TextBuffer queryOptions = new TextBuffer();

    public ListRequestState()
    {
      this.rowOffset = 0;
    }

    public string GetListName()
    {
      return listName.GetText();
    }

    public string GetViewName()
    {
      return viewName.GetText();
    }

    public string GetQueryText()
    {
      return queryText.GetText();
    }

    public string GetViewFields()
    {
      return viewFields.GetText();
    }

    public string GetFolder()
    {
      return this.folder.GetText();
    }

    public string GetQueryOptions()
    {
      return queryOptions.GetText();
    }

    public int GetRowOffset()
    {
      return this.rowOffset;
    }

    public void SetListName(string value)
    {
      listName.SetText(value);
    }

    public void SetViewName(string value)
    {
      viewName.SetText(value);
    }

    public void SetQueryText(string value)
    {
      queryText.SetText(value);
    }

    public void SetViewFields(string value)
    {
      viewFields.SetText(value);
    }

    public void SetFolder(string value)
    {
      this.folder.SetText(value);
    }

    public void SetQueryOptions(string value)
    {
      queryOptions.SetText(value);
    }

    public void SetRowOffset(int value)
    {
      this.rowOffset = value;
    }

    public object CloneState()
    {
      return this.MemberwiseClone();
    }
  }
}
