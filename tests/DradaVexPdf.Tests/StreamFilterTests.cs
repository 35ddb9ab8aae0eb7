/*
 * Checks the library's internal Flate filter, created and called through reflection by member
 * name, by compressing bytes and then decompressing them from a string that holds one char for
 * each byte.
 */
using System;
using System.Reflection;
using Xunit;
using static DradaVexPdf.Tests.Helpers;

namespace DradaVexPdf.Tests
{
    /// <summary>The library's stream filters, reached through their internal classes.</summary>
    public class StreamFilterTests
    {
        [Fact]
        public void FlateDataHeldOneByteACharInAStringDecompressesToTheOriginalBytes()
        {
            object filter = Activator.CreateInstance(Library.GetType("LanriVia.FlateStreamFilter", true), true);
            byte[] original = new byte[256];
            for (int i = 0; i < original.Length; i++)
                original[i] = (byte)(i * 7);
            byte[] packed = (byte[])Call(filter, "Compress", original);
            string text = new string(Array.ConvertAll(packed, b => (char)b));

            // Bytes above 127 mean the string holds chars outside ASCII, and this test needs that
            // case covered.
            Assert.Contains(packed, b => b > 127);
            Assert.Equal(original, (byte[])Call(filter, "DecompressString", text));
        }
    }
}
