namespace DradaVexPdf
{
/// <summary>
/// represents an html document info metadata
/// </summary> 
public class HtmlDocumentHeader
{      
  #region Fields

  //document title
  private string title;

  //document keywords string, comma separated word list usually
  private string keywords;

  //document description 
  private string description;

  //document subject 
  private string subject;

  //document author
  private string author;
		  
  #endregion

  #region Properties
		
  /// <summary>
  /// Title
  /// </summary>		
  public string Title
  {
      // No check or trimming is done on any of these values, so each stays null until it is set
      // and keeps exactly what was assigned. Keywords is stored as one string and is never split
      // here, so any separator convention is left to the caller.
      get { return title; }
      set { title = value; }
  }
		
  /// <summary>
  /// Keywords
  /// </summary>		
  public string Keywords
  {
    get { return keywords; }
    set { keywords = value; }
  }
		
  /// <summary>
  /// Description
  /// </summary>		
  public string Description
  {
      get { return description; }
      set { description = value; }
  }

  /// <summary>
  /// Subject
  /// </summary>		
  public string Subject
  {
      get { return subject; }
      set { subject = value; }
  }

  /// <summary>
  /// Author
  /// </summary>		
  public string Author
  {
      get { return author; }
      set { author = value; }
  }
  
  #endregion
}
}
