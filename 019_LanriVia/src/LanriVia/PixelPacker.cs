/*
 * Turns a packed one-bit-per-pixel raster into a Group 4 bit stream. Encode unpacks each row into
 * a bool array and passes it to EncodeRow, with the previous row as the reference. EncodeRow picks
 * pass, vertical or horizontal mode for each changing element. Every code is a string of '0' and
 * '1' characters written through WriteBits. WriteBits collects the bits in the instance's buffer
 * and bitCount fields, so Encode resets those fields first and calls on one instance must not
 * overlap.
 */
using System;
using System.IO;

namespace LanriVia
{
    /// <summary>
    /// Encodes a bilevel image with CCITT Group 4 (T.6) two-dimensional coding, as the CCITTFaxDecode filter
    /// reads it with K -1 and BlackIs1: set bits are black. The output ends with one padding byte after the
    /// end-of-facsimile-block code.
    /// </summary>
    internal sealed class PixelPacker
    {
        /// <summary>
        /// Terminating codes for white runs, indexed by run length 0 to 63; WriteRun ends every run
        /// with one of these.
        /// </summary>
        private static readonly string[] WhiteCodes =
        {
            "00110101", "000111", "0111", "1000", "1011", "1100", "1110", "1111", "10011", "10100", "00111", "01000", "001000", "000011", "110100", "110101",
            "101010", "101011", "0100111", "0001100", "0001000", "0010111", "0000011", "0000100", "0101000", "0101011", "0010011", "0100100", "0011000", "00000010", "00000011", "00011010",
            "00011011", "00010010", "00010011", "00010100", "00010101", "00010110", "00010111", "00101000", "00101001", "00101010", "00101011", "00101100", "00101101", "00000100", "00000101", "00001010",
            "00001011", "01010010", "01010011", "01010100", "01010101", "00100100", "00100101", "01011000", "01011001", "01011010", "01011011", "01001010", "01001011", "00110010", "00110011", "00110100"
        };

        /// <summary>
        /// Makeup codes for white runs: index n stands for a run of 64 × (n + 1), so the lengths go
        /// from 64 to 1728.
        /// </summary>
        private static readonly string[] WhiteMakeupCodes =
        {
            "11011", "10010", "010111", "0110111", "00110110", "00110111", "01100100", "01100101", "01101000", "01100111", "011001100", "011001101", "011010010", "011010011",
            "011010100", "011010101", "011010110", "011010111", "011011000", "011011001", "011011010", "011011011", "010011000", "010011001", "010011010", "011000", "010011011"
        };

        /// <summary>
        /// Terminating codes for black runs, indexed by run length 0 to 63.
        /// </summary>
        private static readonly string[] BlackCodes =
        {
            "0000110111", "010", "11", "10", "011", "0011", "0010", "00011", "000101", "000100", "0000100", "0000101", "0000111", "00000100", "00000111", "000011000",
            "0000010111", "0000011000", "0000001000", "00001100111", "00001101000", "00001101100", "00000110111", "00000101000", "00000010111", "00000011000", "000011001010", "000011001011", "000011001100", "000011001101", "000001101000", "000001101001",
            "000001101010", "000001101011", "000011010010", "000011010011", "000011010100", "000011010101", "000011010110", "000011010111", "000001101100", "000001101101", "000011011010", "000011011011", "000001010100", "000001010101", "000001010110", "000001010111",
            "000001100100", "000001100101", "000001010010", "000001010011", "000000100100", "000000110111", "000000111000", "000000100111", "000000101000", "000001011000", "000001011001", "000000101011", "000000101100", "000001011010", "000001100110", "000001100111"
        };

        /// <summary>
        /// Makeup codes for black runs, indexed the same way as the white makeup table.
        /// </summary>
        private static readonly string[] BlackMakeupCodes =
        {
            "0000001111", "000011001000", "000011001001", "000001011011", "000000110011", "000000110100", "000000110101", "0000001101100", "0000001101101", "0000001001010", "0000001001011", "0000001001100", "0000001001101", "0000001110010",
            "0000001110011", "0000001110100", "0000001110101", "0000001110110", "0000001110111", "0000001010010", "0000001010011", "0000001010100", "0000001010101", "0000001011010", "0000001011011", "0000001100100", "0000001100101"
        };

        /// <summary>
        /// Makeup codes that both colours share, for runs from 1792 upward in steps of 64; index 12
        /// stands for 2560.
        /// </summary>
        private static readonly string[] ExtendedMakeupCodes =
        {
            "00000001000", "00000001100", "00000001101", "000000010010", "000000010011", "000000010100", "000000010101", "000000010110", "000000010111", "000000011100", "000000011101", "000000011110", "000000011111"
        };

        /// <summary>
        /// Vertical mode codes indexed by a1 − b1 + 3, so index 3 is the code for a1 directly under
        /// b1 and the two ends cover offsets −3 and +3.
        /// </summary>
        private static readonly string[] VerticalCodes = { "0000010", "000010", "010", "1", "011", "000011", "0000011" };

        /// <summary>
        /// Bit writer state: output receives finished bytes, buffer holds up to seven pending bits
        /// in its low end, and bitCount counts them.
        /// </summary>
        private MemoryStream output;
        private int buffer;
        private int bitCount;

        /// <summary>
        /// Encodes rows of packed bits, most significant bit first, each row padded to whole bytes.
        /// </summary>
        public byte[] Encode(byte[] packed, int width, int height)
        {
            this.output = new MemoryStream();
            this.buffer = 0;
            this.bitCount = 0;
            // Rows are byte-aligned: a width of 10 gives 2 bytes per row, so pixel 9 of row 1 is
            // bit 0x40 of byte 3.
            int rowBytes = (width + 7) / 8;
            // The reference row starts all white, as the imaginary line above the first row that
            // the coding compares against.
            bool[] reference = new bool[width];
            bool[] coding = new bool[width];
            for (int row = 0; row < height; row++)
            {
                for (int x = 0; x < width; x++)
                {
                    coding[x] = (packed[row * rowBytes + x / 8] & (0x80 >> (x % 8))) != 0;
                }
                this.EncodeRow(coding, reference, width);
                // Swapping the arrays makes the row just coded the next reference without copying;
                // the next pass overwrites every entry of the coding array.
                bool[] swap = reference;
                reference = coding;
                coding = swap;
            }
            // Two end-of-line codes in a row make up the block end.
            this.WriteBits("000000000001");
            this.WriteBits("000000000001");
            // A partial last byte is shifted so its bits sit at the top and its low bits are zero.
            if (this.bitCount > 0)
            {
                this.output.WriteByte((byte)(this.buffer << (8 - this.bitCount)));
            }
            this.output.WriteByte(0);
            return this.output.ToArray();
        }

        private void EncodeRow(bool[] coding, bool[] reference, int width)
        {
            // a0 starts at −1, before the first pixel, with white as the current colour;
            // Math.Max(a0, 0) in horizontal mode keeps the first white run from counting that
            // imaginary pixel.
            int a0 = -1;
            bool color = false;
            // Each mode moves a0 strictly to the right, and every change search returns at most
            // width, so the loop ends once a0 reaches width.
            while (a0 < width)
            {
                int a1 = NextChange(coding, a0 + 1, width);
                int b1 = NextChange(reference, a0 + 1, width);
                // b1 must be a change to the colour opposite the current one; if the first change
                // on the reference line is to the current colour, the change after it is taken
                // instead.
                if (b1 < width && Color(reference, b1) == color)
                {
                    b1 = NextChange(reference, b1 + 1, width);
                }
                int b2 = NextChange(reference, b1 + 1, width);
                // Pass mode: the reference run from b1 to b2 ends before a1, so a0 jumps to b2 and
                // the colour stays the same.
                if (b2 < a1)
                {
                    this.WriteBits("0001");
                    a0 = b2;
                }
                else if (Math.Abs(a1 - b1) <= 3)
                {
                    // Vertical mode: with a1 = 12 and b1 = 10 this writes VerticalCodes[5], then
                    // a0 moves to a1 and the colour flips.
                    this.WriteBits(VerticalCodes[a1 - b1 + 3]);
                    a0 = a1;
                    color = !color;
                }
                else
                {
                    // Horizontal mode: the runs a0 to a1 and a1 to a2 are written in their own
                    // colours, and a0 moves past both, so the current colour is unchanged.
                    int a2 = NextChange(coding, a1 + 1, width);
                    this.WriteBits("001");
                    this.WriteRun(a1 - Math.Max(a0, 0), color);
                    this.WriteRun(a2 - a1, !color);
                    a0 = a2;
                }
            }
        }

        private static bool Color(bool[] line, int x)
        {
            // Positions outside the line read as white, which supplies the white pixel before x =
            // 0.
            return x >= 0 && x < line.Length && line[x];
        }

        /// <summary>The first position from start on whose colour differs from the one before it, or the width</summary>
        private static int NextChange(bool[] line, int start, int width)
        {
            // Because x − 1 at x = 0 reads as white, a line that starts black has its first change
            // at 0.
            for (int x = Math.Max(start, 0); x < width; x++)
            {
                if (Color(line, x) != Color(line, x - 1))
                {
                    return x;
                }
            }
            return width;
        }

        private void WriteRun(int length, bool black)
        {
            // A run of 5000 writes the 2560 code, then 2440 picks extended index 10 (2432) and
            // leaves 8 for the terminating code. A run of 130 writes makeup index 1 (128) and
            // terminating code 2.
            while (length >= 2560)
            {
                this.WriteBits(ExtendedMakeupCodes[12]);
                length -= 2560;
            }
            if (length >= 1792)
            {
                this.WriteBits(ExtendedMakeupCodes[(length - 1792) / 64]);
                length %= 64;
            }
            else if (length >= 64)
            {
                this.WriteBits((black ? BlackMakeupCodes : WhiteMakeupCodes)[length / 64 - 1]);
                length %= 64;
            }
            this.WriteBits((black ? BlackCodes : WhiteCodes)[length]);
        }

        private void WriteBits(string bits)
        {
            foreach (char bit in bits)
            {
                // Bits enter at the low end and move up, so the first character of a code becomes
                // the most significant bit of its byte.
                this.buffer = (this.buffer << 1) | (bit == '1' ? 1 : 0);
                this.bitCount++;
                if (this.bitCount == 8)
                {
                    this.output.WriteByte((byte)this.buffer);
                    this.buffer = 0;
                    this.bitCount = 0;
                }
            }
        }
    }
}
