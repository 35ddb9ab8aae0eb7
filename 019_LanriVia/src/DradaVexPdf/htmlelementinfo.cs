using System;
using System.Collections;
using System.Collections.Specialized;

namespace DradaVexPdf
{
/// <summary>
/// Represents an attribute of an HTML element in the HTML tree structure constructed during the HTML layout process
/// </summary> 
public class HtmlElementAttribute
{      
  #region Fields

  //attribute name
  private string name;

  //attribute value
  private string value;
		  
  #endregion

  #region Constructor

  /// <summary>
  /// Creates a new HTML element attribute
  /// </summary>
	public HtmlElementAttribute()
		{
         name = string.Empty;
         value = string.Empty;
		}

  /// <summary>
  /// Creates a new HTML element attribute
  /// </summary>
  /// <param name="attributeName">attribute name</param>
  /// <param name="attributeValue">attribute value</param>
	public HtmlElementAttribute(string attributeName, string attributeValue)
	{
		name = attributeName;
		value = attributeValue;
	}

	#endregion

  #region Properties
	
  /// <summary>
  /// Attribute name
  /// </summary>		
  public string Name
  {
      get { return name; }
      set { name = value; }
  }
	
  /// <summary>
  /// Attribute value
  /// </summary>		
  public string Value
  {
    get { return this.value; }
    set { this.value = value; }
  }

  #endregion
}

/// <summary>
/// Represents the collections of attributes of an HTML element in the HTML tree structure constructed during the HTML layout process
/// </summary> 
public class HtmlElementAttributesCollection : IEnumerable
{     
  #region Fields

  //holder for attributes
  private NameValueCollection attributes = new NameValueCollection();

  #endregion

  #region Properties

  /// <summary>
  /// Gets the number of attributes in the collection
  /// </summary>
  public int Count
  {
    get { return attributes.Count; }
  }

  #endregion

  #region Public methods

  /// <summary>
  /// Clears the collection
  /// </summary>
  public void Clear()
  {
    attributes.Clear();
  }

  /// <summary>
  /// Gets the enumerator needed by the IEnumerable interface implementation 
  /// </summary>
  /// <returns>The enumerator</returns>
  public IEnumerator GetEnumerator()
  {
    return new AttributeEnumerator(this);
  }

  //private class needed for the IEnumerable interface implementation
  //The enumerator
  private class AttributeEnumerator : IEnumerator
  {
    //the attributes collection
    private HtmlElementAttributesCollection collection;

    //the current position
    private int position = -1;
    public AttributeEnumerator(HtmlElementAttributesCollection collection)
    {
      this.collection = collection;
    }

    public bool MoveNext()
    {
      position++;
      // Count is read on every step, so attributes added or cleared during enumeration change
      // where iteration stops.
      return (position < collection.Count);
    }

    public void Reset()
    {
      position = -1;;
    }

    public object Current
    {
      get
      {
        // Returns null when position is outside the range, for example before MoveNext or after it
        // has returned false.
        return collection[position];
      }
    }
  }

  /// <summary>
  /// Adds the specified attribute to the collection. If an attribute with such name exists, the value will be appended (comma separated) to old value
  /// </summary>
  /// <param name="attributeName">attribute name</param>
  /// <param name="attributeValue">attribute value</param>
  public void AddAttribute(string attributeName, string attributeValue)
  {
    // Null names and values are dropped silently rather than stored. Empty strings are still
    // added.
    if (attributeName == null)
      return;

    if (attributeValue == null)
      return;

    // NameValueCollection merges a repeated name into one entry and joins the values with commas.
    // With "a"="1" and then "a"="2", Count stays 1 and the value becomes "1,2". Name matching uses
    // the collection's default comparer, which ignores case.
    attributes.Add(attributeName, attributeValue);
  }

  /// <summary>
  /// Gets an attribute by index
  /// </summary>
  /// <param name="index">attribute index</param>
  public HtmlElementAttribute this[int index]
  {
    get
    {
      // Out-of-range indexes return null instead of throwing. Enumerator's Current depends on this
      // before the first MoveNext and after the end.
      if (index < 0)
        return null;

      if (index >= attributes.Count)
        return null;

      // Keys keep the order in which each name was first added, so index order matches insertion
      // order of distinct names.
      string attributeName = attributes.Keys[index];
      string attributeValue = attributes[attributeName];

      // A new attribute object is built on every access. Setting its Name or Value does not change
      // the collection.
      return new HtmlElementAttribute(attributeName, attributeValue);
    }
  }
  #endregion
}

/// <summary>
/// Represents an element (tag) in the HTML tree structure constructed during the HTML layout process
/// </summary> 
public class HtmlElementInfo
{      
  #region Fields

  //element page and region
  private PdfPageRegion[] pdfRegions;

  //element ID
  private string id;

  //element CollectID
  private string collectId;

  //element "innerText"
  private string text;

  //element "innerHTML"
  private string html;

  //element HTML code including opening and closing tags
  private string innerHtml;

  //element tag name
  private string tagName;

  //element css class
  private string cssClass;

  //the element attributes
  private HtmlElementAttributesCollection attributes;
		  
  #endregion

  #region Properties

  //the internal constructor
  internal HtmlElementInfo(string elementId, string elementCollectId, PdfPageRegion[] elementPdfRegions, string elementTagName, string elementText, string elementHtml, string elementInnerHtml, string elementCssClass, NameValueCollection elementAttributes)
  {
    id = elementId;
    collectId = elementCollectId;
    pdfRegions = elementPdfRegions;
    text = elementText;
    html = elementHtml;
    innerHtml = elementInnerHtml;
    tagName = elementTagName;
    cssClass = elementCssClass;

    // The attributes are copied into a new collection, so later changes to elementAttributes do
    // not reach this element. elementAttributes must not be null.
    attributes = new HtmlElementAttributesCollection();

    for(int i = 0; i < elementAttributes.Count; i++)
    {
      string attributeName = elementAttributes.Keys[i];
      // The value is read by index, so if one key carries several comma-joined values it is copied
      // over as that single joined string.
      string attributeValue = elementAttributes[i];

      // Null names or values in the source are skipped by AddAttribute, so Attributes.Count can be
      // lower than elementAttributes.Count.
      attributes.AddAttribute(attributeName, attributeValue);
    }
  }

  /// <summary>
  /// Gets the rectangles where the element content was rendered
  /// </summary>		
  public PdfPageRegion[] PdfRegions
  {
      // The array itself is returned, not a copy, so changes to its items are seen by every holder
      // of this element.
      get { return pdfRegions; }
  }
	
  /// <summary>
  /// Gets the id
  /// </summary>		
  public string ID
  {
    get { return id; }
  }

  /// <summary>
  /// Gets the collectId
  /// </summary>		
  public string CollectID
  {
    get { return collectId; }
  }

  /// <summary>
  /// Gets the "innerText" of the element
  /// </summary>		
  public string Text
  {
    get { return text; }
  }

  /// <summary>
  /// Gets the "innerHTML" of the element
  /// </summary>		
  public string Html
  {
    get { return html; }
  }

  /// <summary>
  /// Gets the tag name
  /// </summary>		
  public string      Tag
  {
      get { return tagName; }
  }
	
  /// <summary>
  /// Gets the css class
  /// </summary>		
  public string      CssClass
  {
      get { return cssClass; }
  }

  /// <summary>
  /// Gets the html code of the element including opening and closing tags
  /// </summary>		
  public string      InnerHtml
  {
      get { return innerHtml; }
  }

  /// <summary>
  /// Gets the element attributes that were specified in original html code
  /// </summary>		
  public HtmlElementAttributesCollection Attributes
  {
    get { return attributes; }
  }

  #endregion
}
}
