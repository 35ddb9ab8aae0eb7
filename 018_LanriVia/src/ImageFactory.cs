using System;
using System.Drawing;

namespace LanriVia
{
  ///<summary>
  /// Creates PDF image objects from images, image files and other PDF images.
  ///</summary>
  internal sealed class ImageFactory
  {
    /// <summary>
    /// Creates a PdfImage from an Image object
    /// </summary>
    /// <param name="image">Image object</param>
    /// <returns>A PdfImage object</returns>
    public static ElementBox FromImage(System.Drawing.Image image)
    {
      if (image == null)
        throw new Exception("PdfTexts.ImageIsNull");

      ImageData imageData = new ImageData(image);
      return new PdfImage(imageData);
    }

    /// <summary>
    /// Creates a PdfImage from the image contained in the file with supplied name
    /// </summary>
    /// <param name="strFileName">Image file name</param>
    /// <returns>A PdfImage object</returns>
    public static ElementBox FromFile(string strFileName)
    {
      if (strFileName == null || strFileName.Length == 0)
        throw new Exception("PdfTexts.InvalidImageFileName");

      System.Drawing.Image image = PdfNumberFormatter.LoadImage(strFileName);
      return FromImage(image);
    }

    /// <summary>
    /// Creates a copy of a PdfImage object
    /// </summary>
    /// <param name="image">A PdfImage object</param>
    /// <returns>The copy of the PdfImage object</returns>
    public static ElementBox CloneImage(ElementBox image)
    {
      if (image == null)
        throw new Exception("PdfTexts.ImageIsNull");

      PdfImage pdfImage = image as PdfImage;
      ImageData imageData = pdfImage.GetImageResource().Clone() as ImageData;
      ElementBox newImage = new PdfImage(imageData);
      newImage.ResolutionMode = image.ResolutionMode;
      return newImage;
    }
  }
}
