namespace DradaVexPdf
{
    /// <summary>
    /// Keys of the library's messages; the texts are in the resource table (see RP)
    /// </summary>
    internal static class HtmlConstants
    {
        internal static string ErrorMessageResourceKeyPattern
        {
            get { return RP.GetString("ErrorMessageResourceKeyPattern"); }
        }
    }

    /// <summary>The codes of the library's errors</summary>
    internal enum ErrorCodes
    {
        ExceptionInLibrary
    }
}
