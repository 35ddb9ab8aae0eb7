namespace App.Encryption
{
  internal sealed class FileMetadata
  {
    private long contentLength;
    private bool isFolder;

    private TextBuffer fileName = new TextBuffer();
    private TextBuffer filePath = new TextBuffer();
    private TextBuffer contentType = new TextBuffer();
    private TextBuffer etag = new TextBuffer();
    private TextBuffer lastModified = new TextBuffer();

    public FileMetadata()
    {
      contentLength = 0;
      isFolder = false;
    }

    public string GetFileName()
    {
      return fileName.GetText();
    }

    public string GetFilePath()
    {
      return filePath.GetText();
    }

    public string GetContentType()
    {
      return contentType.GetText();
    }

    public string GetLastModified()
    {
      return lastModified.GetText();
    }

    public string GetEtag()
    {
      return etag.GetText();
    }

    public long GetContentLength()
    {
      return contentLength;
    }

    public bool GetIsFolder()
    {
      return isFolder;
    }

    public void SetFileName(string value)
    {
      fileName.SetText(value);
    }

    public void SetFilePath(string value)
    {
      filePath.SetText(value);
    }

    public void SetContentType(string value)
    {
      contentType.SetText(value);
    }

    public void SetEtag(string value)
    {
      etag.SetText(value);
    }

    public void SetLastModified(string value)
    {
      lastModified.SetText(value);
    }

    public void SetContentLength(long value)
    {
      contentLength = value;
    }

    public void SetIsFolder(bool value)
    {
      isFolder = value;
    }

    public object Clone()
    {
      return this.MemberwiseClone();
    }
  }
}
