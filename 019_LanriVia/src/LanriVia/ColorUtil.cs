using System.Drawing;
using System.Drawing.Drawing2D;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Security.Principal;
using System.Data.Common;
using System.Resources;

namespace LanriVia
{
    internal class ColorUtil
    {
        public static Color FromPackedArgb(int value)
        {
            Color result = Color.FromArgb(value & 0xFF, (value & 0xFF00) >> 8, (value & 0xFF0000) >> 16);
            return result;
        }
    }
}
