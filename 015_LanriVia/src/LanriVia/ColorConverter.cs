/*
 * Turns a packed integer into an opaque drawing color.
 */
using System.Xml.Schema;
using Microsoft.Win32;
using System.Security.Cryptography;

#pragma warning disable 3021
namespace LanriVia
{
    internal class ColorConverter
    {
        public static System.Drawing.Color FromArgbValue(int colorRef)
        {
            // The low byte is red, the next green, then blue, so 255 gives pure red and higher
            // bits are dropped.
            return System.Drawing.Color.FromArgb(colorRef & 255, (colorRef & 65280) >> 8, (colorRef & 16711680) >> 16);
        }
    }
}
#pragma warning restore 3021
