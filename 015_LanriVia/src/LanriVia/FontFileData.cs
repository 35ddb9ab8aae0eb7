/*
 * Keeps an embedded font's bytes in a memory stream, together with its name and a descriptor of
 * its outline metrics. The constructor supplies all three, and the properties only read them.
 * Dispose releases the stream, after which Stream returns null while FontName and Program still
 * work. CreateCopy needs no instance: it builds a descriptor from a font source field by field, so
 * a caller can make the descriptor first and then pass it to the constructor.
 */
using System;
using System.IO;
using System.Drawing;
using System.Drawing.Imaging;



namespace LanriVia
{
    /// <summary>
    /// Font file data
    /// </summary>
    internal class FontFileData
    {
        /// <summary>
        /// Owned by this object once passed in, and set to null when resources are released.
        /// </summary>
        private MemoryStream stream;
        /// <summary>
        /// Font name
        /// </summary>
        public string FontName
        {
            get { return fontName; }
        }
        private string fontName;
        /// <summary>
        /// Font program descriptor
        /// </summary>
        public FontDataDescriptor Program
        {
            get { return program; }
        }
        private FontDataDescriptor program;

        /// <summary>
        /// Stores the arguments as given without checks, so a null name, stream or descriptor is
        /// kept and only shows up when read.
        /// </summary>
        public FontFileData(string A_0, MemoryStream A_1, FontDataDescriptor A_2)
        {
            fontName = A_0;
            stream = A_1;
            program = A_2;
        }

        /// <summary>
        /// Data
        /// </summary>
        public MemoryStream Stream
        {
            get { return stream; }
        }


        /// <summary>
        /// Only the true path does anything. The stream is disposed at most once because the field
        /// is nulled afterwards, so repeated calls do nothing. Any exception from the stream's
        /// Dispose is dropped, and the field is cleared anyway.
        /// </summary>
        protected virtual void ReleaseResources(bool A_0)
        {
            if (A_0)
            {
                if (stream != null)
                {
                    try
                    {
                        stream.Dispose();
                    }
                    catch
                    {
                    }
                    stream = null;
                }
            }
        }

        public void Dispose()
        {
            ReleaseResources(true);
            // Tells the garbage collector not to run a finalizer for this object, since cleanup
            // has already happened here.
            GC.SuppressFinalize(this);
        }



        public static FontDataDescriptor CreateCopy(FontSource A_0)
        {
            // Each call makes a new descriptor and a new metrics object, so setting fields on the
            // result does not change A_0. A null A_0 throws a NullReferenceException. FirstChar,
            // LastChar, DefaultChar and BreakChar are narrowed to byte, which in an unchecked
            // context keeps only the low eight bits; for example, 0x0141 becomes 0x41.
            return new FontDataDescriptor
            {
                TextMetrics = new FontMetrics
                {
                   Height = A_0.TextMetrics.Height,
                   Ascent = A_0.TextMetrics.Ascent,
                   Descent = A_0.TextMetrics.Descent,
                   InternalLeading = A_0.TextMetrics.InternalLeading,
                   ExternalLeading = A_0.TextMetrics.ExternalLeading,
                   AveCharWidth = A_0.TextMetrics.AveCharWidth,
                   MaxCharWidth = A_0.TextMetrics.MaxCharWidth,
                   Weight = A_0.TextMetrics.Weight,
                   Overhang = A_0.TextMetrics.Overhang,
                   DigitizedAspectX = A_0.TextMetrics.DigitizedAspectX,
                   DigitizedAspectY = A_0.TextMetrics.DigitizedAspectY,
                   FirstChar = (byte)A_0.TextMetrics.FirstChar,
                   LastChar = (byte)A_0.TextMetrics.LastChar,
                   DefaultChar = (byte)A_0.TextMetrics.DefaultChar,
                   BreakChar = (byte)A_0.TextMetrics.BreakChar,
                   Italic = A_0.TextMetrics.Italic,
                   Underlined = A_0.TextMetrics.Underlined,
                   StruckOut = A_0.TextMetrics.StruckOut,
                   PitchAndFamily = A_0.TextMetrics.PitchAndFamily,
                   CharSet = A_0.TextMetrics.CharSet
                },
                Size = A_0.Size,
                Filler = A_0.Filler,
                PanoseNumber = A_0.PanoseNumber,
                Selection = A_0.Selection,
                FsType = A_0.FsType,
                CharSlopeRise = A_0.CharSlopeRise,
                CharSlopeRun = A_0.CharSlopeRun,
                ItalicAngle = A_0.ItalicAngle,
                EmSquare = A_0.EmSquare,
                Ascent = A_0.Ascent,
                Descent = A_0.Descent,
                LineGap = A_0.LineGap,
                CapEmHeight = A_0.CapEmHeight,
                XHeight = A_0.XHeight,
                FontBox = A_0.FontBox,
                MacAscent = A_0.MacAscent,
                MacDescent = A_0.MacDescent,
                MacLineGap = A_0.MacLineGap,
                MinimumPpem = A_0.MinimumPpem,
                SubscriptSize = A_0.SubscriptSize,
                SubscriptOffset = A_0.SubscriptOffset,
                SuperscriptSize = A_0.SuperscriptSize,
                SuperscriptOffset = A_0.SuperscriptOffset,
                StrikeoutSize = A_0.StrikeoutSize,
                StrikeoutPosition = A_0.StrikeoutPosition,
                UnderscoreSize = A_0.UnderscoreSize,
                UnderscorePosition = A_0.UnderscorePosition,
                FamilyName = A_0.FamilyName,
                FaceName = A_0.FaceName,
                StyleName = A_0.StyleName,
                FullName = A_0.FullName,
            };
        }
    }
}
