namespace LanriVia
{
  ///<summary>
  /// This class is used for an enumerator over the
  /// specified ImageCollection
  ///</summary>
  internal class ImageCollectionEnumerator : EnumeratorBase
  {
    #region Constructors

    public ImageCollectionEnumerator(ImageCollection mappedCollection)
      : base(mappedCollection)
    {
    }
    #endregion
  }
}
