using System;
using System.Drawing.Drawing2D;

using DradaVexPdf;

namespace LanriVia
{
  /// <summary>
  /// Represents a PDF dictionary that holds a name entry.
  /// </summary>  
  internal class NamedItemList : PdfDictionary
  {
    #region Construction

    /// <summary>
    /// Class constructor.
    /// </summary>
    public NamedItemList() : base()
    {

    } // constructor

    /// <summary>
    /// Class constructor.
    /// </summary>
    /// <param name="name">The name stored in the dictionary</param>
    public NamedItemList(String name)
    {
      if (name == null)
        throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("耣櫝✟佡쵣䴥ᴧ蠩", 3));

      ApplyName(name);
    } // constructor
    #endregion

    #region Public methods

    /// <summary>
    /// Stores the name in the dictionary when it differs from the current one.
    /// </summary>
    /// <param name="name">The new name</param>
    public void ApplyName(string name)
    {
      PdfString current = GetItem(RepeatingCanvasInPdfPageEventParams.DecodeString("", 15)) as PdfString;
      string currentName = current != null ? current.Text : null;

      if (currentName != name)
        SetNameEntry(name);
    } // ApplyName
    #endregion

    #region Private methods

    /// <summary>
    /// Adds the name entry to the dictionary.
    /// </summary>
    /// <param name="name">The name to store</param>
    private void SetNameEntry(string name)
    {
      if (name == null)
        throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("", 12));

      PdfString value = new PdfString(name);
      Add(RepeatingCanvasInPdfPageEventParams.DecodeString("", 12), value);
    } // SetNameEntry
    #endregion

  } // class

} // namespace
