using System;
using System.Drawing;
using System.IO;

namespace LanriVia
{


  ///<summary>
  /// This class encapsulates a collection of PDF images.
  /// </summary>  
  [Serializable]
  internal class ImageCollection : ObjectCollectionBase, IImageCollection
  {
    #region ImageCollection Constructor

    /// <summary>
    /// Creates a new ImageCollection with no element
    /// </summary>
    public ImageCollection(
      DocumentContext ownerObject
    )
      : base(ownerObject )
    {
    }
    #endregion

    #region IImageCollection Members

    /// <summary>
    /// Gets the image at specified index in this container.
    /// </summary>
    public ElementBox GetImageAt(int index)
    {
      return (ElementBox)GetObjectAt(index);
    }

    /// <summary>
    /// Adds an image to this collection
    /// </summary>
    /// <param name="image">Image to be added</param>
    /// <exception cref="Exception">image is null</exception>
    /// <returns>The added PdfImage</returns>
    public ElementBox AddImage(System.Drawing.Image image)
    {
      if (image == null)
        throw new Exception("PdfTexts.ImageIsNull");

      PdfImage pdfImage = ConvertImageToPdfImage(image);
      
      AttachImage(pdfImage);
      return pdfImage;
    }

    /// <summary>
    /// Adds an image contained in the file with supplied name to this collection
    /// </summary>
    /// <param name="strFileName">Image file name</param>
    /// <exception cref="Exception">File name is empty</exception>
    /// <exception cref="Exception">File name is null</exception>
    /// <returns>The added PdfImage</returns>
    public ElementBox Add(string strFileName)
    {
      if (strFileName == null || strFileName == string.Empty)
        throw new Exception("PdfTexts.InvalidImageFileName");

      System.Drawing.Image image = PdfNumberFormatter.LoadImage(strFileName);

      
      return AddImage(image);
    }

    /// <summary>
    /// Adds an image contained in stream to this collection
    /// </summary>
    /// <param name="stream">Image stream</param>
    /// <exception cref="Exception">stream is null</exception>
    /// <exception cref="ArgumentException">Stream does not contain a valid image format - or - GDI+ does not support the pixel format of the file.</exception>
    /// <returns>The added PdfImage</returns>
    public ElementBox AddStream(Stream stream)
    {
      if (stream == null)
        throw new Exception("PdfTexts.InvalidStreamToAddToPdfImageCollection");

      System.Drawing.Image image = System.Drawing.Image.FromStream(stream);

      return AddImage(image);
    }
    #endregion

    #region Other methods

    /// <summary>
    /// Converts an Image object to a PdfImage object
    /// </summary>
    /// <param name="image">Image object</param>
    /// <returns>A PdfImage object</returns>
    private PdfImage ConvertImageToPdfImage(System.Drawing.Image image)
    {
      if (image == null)
        throw new Exception("PdfTexts.ImageIsNull");

      return ImageFactory.FromImage(image) as PdfImage;
    }
    #endregion

    #region Attach images

    /// <summary>
    /// Adds a PdfImage object to this collection
    /// </summary>
    /// <param name="image">A PdfImage object</param>
    /// <returns> The added PdfImage object</returns>
    public ElementBox AttachImage(ElementBox image)
    {
      if (image == null)
        throw new Exception("PdfTexts.ImageIsNull");

      PdfImage pdfImage = image as PdfImage;
      if (pdfImage == null)
        throw new Exception("PdfTexts.InvalidImage");

      int existingIndex = IndexOfImage(image);
      if (existingIndex != -1)
      {
        PdfImage existingImage = GetImageAt(existingIndex) as PdfImage;
        pdfImage.SetImageResource(existingImage.GetImageResource());
        InnerList.Add(pdfImage);
      }
      else
      {
        DocumentContext document = GetDocument();
        if (document == null)
          throw new Exception("PdfTexts.DocumentIsNull");

        pdfImage.SetImageResource(GetDocument().NewImageResource());
        InnerList.Add(pdfImage);
        GetOwner().RegisterImageResource(pdfImage.GetImageResource());
      }

      return pdfImage;
    }

    ///<summary>
    /// Adds an array of images to this collection.
    /// </summary>
    public void AttachAll(ElementBox[] value)
    {
      if (value == null)
        throw new Exception("PdfTexts.ImagesArrayIsNull");

      // Add each image in the array to this collection
      for (int i = 0; i < value.Length; i++)
      {
        AttachImage(value[i]);
      }
    }
    #endregion

    #region Helper methods for collection of PdfImage objects

    /// <summary>
    /// Checks if an image object exists in this collection
    /// </summary>
    /// <param name="value">An PdfImage</param>
    /// <returns>
    /// true when an image object exists in the collection
    /// false when an image object doesn't exist in the collection
    /// </returns>
    public bool ContainsImage(ElementBox value)
    {
      if (value == null)
        throw new Exception("PdfTexts.ValueIsNull");

      return ContainsObject(value as PdfObject);
    }

    ///<summary>
    /// Returns the index of a PdfImage object in
    /// the collection. If the image is not found
    /// in the collection, the value -1 is returned.
    ///</summary>
    /// <param name="value">An PdfImage</param>
    /// <returns>
    ///  Zero based index of the search value or -1 if not found
    /// </returns>
    public int IndexOfImage(ElementBox value)
    {
      if (value == null)
        throw new Exception("PdfTexts.ValueIsNull");

      return IndexOfObject(value as PdfObject);
    }

    ///<summary>
    ///	Inserts an image to this collection at the
    /// specified index.
    /// </summary>
    public void InsertImage(int index, ElementBox value)
    {
      base.InsertObject(index, value as PdfImage);
    }

    ///<summary>
    /// Removes the first occurrence of a specific image
    /// from this collection
    ///</summary>
    ///<exception cref="Exception">
    /// value is null
    /// </exception>
    public void RemoveImage(ElementBox value)
    {
      if (value == null)
        throw new Exception("PdfTexts.ValueIsNull");

      base.RemoveObject(value as PdfObject);
    }
    #endregion

    #region Enumerator

    System.Collections.IEnumerator IImageCollection.GetEnumerator()
    {
      return new ImageCollectionEnumerator(this);
    }
    #endregion
  }
}
