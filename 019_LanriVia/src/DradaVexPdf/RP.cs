using System.Resources;

namespace DradaVexPdf
{
    /// <summary>
    /// The resource table of the library's messages (Resources.resx), looked up by key; a key the table
    /// lacks gives back the key itself.
    /// </summary>
    internal static class RP
    {
        private static readonly ResourceManager resourceManager = new ResourceManager("DradaVexPdf.Resources", typeof(RP).Assembly);

        internal static string GetString(string key)
        {
            string text = null;
            try
            {
                text = resourceManager.GetString(key);
            }
            catch (MissingManifestResourceException)
            {
            }
            return text != null ? text : key;
        }
    }
}
