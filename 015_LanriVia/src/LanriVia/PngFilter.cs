/*
 * Applies and reverses PNG scanline filtering on byte buffers. Unfilter treats its input as rows
 * of one filter-type byte followed by rowLength data bytes. ApplyRowFilter walks those rows and
 * hands each one to a row delegate that writes into a freshly sized output array. On the decode
 * side, DecodeRow reads each row's type byte and dispatches to a per-type routine, and the None
 * and Paeth decoders rebuild bytes using the already decoded row above. EncodeRowPaeth does the
 * reverse: it writes a type byte, then residuals predicted from the raw source.
 */
using System;
using System.Runtime.ConstrainedExecution;
using Microsoft.Win32.SafeHandles;
using DradaVexPdf;
using LanriVia;
using System.Resources;



namespace LanriVia
{
    internal partial class PngFilter
    {
        /// <summary>
        /// Values 0 to 4 match the type byte at the start of each filtered row, and DecodeRow casts
        /// that byte straight to this enum.
        /// </summary>
        public enum FilterType
        {
            None,
            Sub,
            Up,
            Average,
            Paeth
        }

        /// <summary>
        /// bpp is the width of an input row and stride the width of an output row, so dstIdx -
        /// stride reaches the same column one output row up.
        /// </summary>
        private delegate void RowFilterDelegate(byte[] src, long srcIdx, int bpp, byte[] dst, long dstIdx, int stride);

        private static RowFilterDelegate noneEncoder;
        private static RowFilterDelegate subEncoder;
        private static RowFilterDelegate upEncoder;
        private static RowFilterDelegate paethEncoder;
        private static RowFilterDelegate decoder;

        /// <summary>
        /// rowLength is the decoded row width without the type byte; for example rowLength 3 with 8
        /// input bytes gives two 4-byte rows and a 6-byte result.
        /// </summary>
        public static byte[] Unfilter(byte[] data, int rowLength)
        {
            if (data == null)
            {
                throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("", 12));
            }
            if (rowLength <= 0)
            {
                throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("", 12));
            }

            return ApplyRowFilter(data, rowLength + 1, decoder, false);
        }

        private static byte[] ApplyRowFilter(byte[] source, int rowLength, RowFilterDelegate rowFilter, bool addFilterByte)
        {
            long srcIdx = 0;
            long srcLength = source.Length;
            // Integer division drops any trailing bytes shorter than a full row, and the loop
            // condition below skips them the same way, so they are neither allocated nor read.
            long rowCount = srcLength / rowLength;
            int bpp, stride, index;
            bpp = rowLength;
            // Encoding adds one type byte per row and decoding removes it, so the output row width
            // differs from the input width by one either way.
            if (addFilterByte)
            {
                stride = bpp + 1;
            }
            else
            {
                stride = bpp - 1;
            }
            byte[] dst = new byte[rowCount * stride];
            index = 0;
            while (srcIdx + bpp <= srcLength)
            {
                rowFilter(source, srcIdx, bpp, dst, index, stride);
                index += stride;
                srcIdx += bpp;
            }

            return dst;
        }
        private static void EncodeRowPaeth(byte[] src, long srcIdx, int bpp, byte[] dst, long dstIdx, int stride)
        {
            // prevIdx is the same column in the previous raw row; it is negative for the first
            // row, which makes up read as zero there.
            long prevIdx = srcIdx - bpp;
            dst[dstIdx] = (byte)FilterType.Paeth;
            dstIdx++;
            byte up;
            byte upLeft, left;
            int col = 0;
            while (col < bpp)
            {
                if (prevIdx < 0)
                {
                    up = 0;
                }
                else
                {
                    up = src[prevIdx];
                }

                // Checking prevIdx < 1 as well as the column keeps prevIdx - 1 inside the array.
                if (col < 1 || prevIdx < 1)
                {
                    upLeft = 0;
                }
                else
                {
                    upLeft = src[prevIdx - 1];
                }

                if (col < 1)
                {
                    left = 0;
                }
                else
                {
                    // left is the byte immediately before this one in the same row, so prediction
                    // steps back one byte rather than one pixel.
                    left = src[srcIdx - 1];
                }

                // In the default unchecked context the byte cast keeps the low eight bits, so the
                // residual wraps modulo 256.
                dst[dstIdx] = (byte)(src[srcIdx] - PaethPredictor(left, up, upLeft));
                dstIdx++;
                srcIdx++;
                prevIdx++;
                col++;
            }
        }

        private static void DecodeRow(byte[] src, long srcIdx, int bpp, byte[] dst, long dstIdx, int stride)
        {
            // A type byte outside 0 to 4 falls to the default case and throws.
            FilterType type = (FilterType)src[srcIdx];
            switch (type)
            {
                case FilterType.None:
                    DecodeRowNone(src, srcIdx + 1, bpp, dst, dstIdx, stride);
                    break;
                case FilterType.Sub:
                    DecodeRowSub(src, srcIdx + 1, bpp, dst, dstIdx, stride);
                    break;
                case FilterType.Up:
                    DecodeRowUp(src, srcIdx + 1, bpp, dst, dstIdx, stride);
                    break;
                case FilterType.Average:
                    DecodeRowAverage(src, srcIdx + 1, bpp, dst, dstIdx, stride);
                    break;
                case FilterType.Paeth:
                    DecodeRowPaeth(src, srcIdx + 1, bpp, dst, dstIdx, stride);
                    break;
                default:
                    throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("", 2));
            }
        }

        private static void DecodeRowNone(byte[] src, long srcIdx, int bpp, byte[] dst, long dstIdx, int stride)
        {
            // Copies stride bytes (bpp - 1) unchanged, starting just after the type byte.
            for (int col = 1; col < bpp; ++col)
                dst[dstIdx + col - 1] = src[srcIdx + col - 1];
        }

        private static void DecodeRowPaeth(byte[] src, long srcIdx, int bpp, byte[] dst, long dstIdx, int stride)
        {
            // Predictors come from dst, so rows above must already be decoded; rows are therefore
            // handled strictly top to bottom.
            long prevIdx = dstIdx - stride;
            int col = 0;
            byte up, upLeft, left;
            while (col < stride)
            {
                if (prevIdx < 0)
                {
                    up = 0;
                }
                else
                {
                    up = dst[prevIdx];
                }

                if (col < 1 || prevIdx < 1)
                {
                    upLeft = 0;
                }
                else
                {
                    upLeft = dst[prevIdx - 1];
                }

                if (col < 1)
                {
                    left = 0;
                }
                else
                {
                    left = dst[dstIdx - 1];
                }

                // Adding the same prediction the encoder subtracted restores the original byte
                // modulo 256.
                dst[dstIdx] = (byte)(src[srcIdx] + PaethPredictor(left, up, upLeft));
                dstIdx++;
                srcIdx++;
                prevIdx++;
                col++;
            }
        }

        /// <summary>
        /// For left 10, up 20, upLeft 5, estimate is 25, pa 15, pb 5, pc 20, so up is returned.
        /// </summary>
        private static byte PaethPredictor(byte left, byte up, byte upLeft)
        {
            int estimate = left + up - upLeft;
            int pa = Math.Abs(estimate - left);
            int pb = Math.Abs(estimate - up);
            int pc = Math.Abs(estimate - upLeft);

            // Ties prefer left, then up, then upLeft; for 10, 20, 15 the estimate is 15, so pc is
            // 0 and upLeft wins.
            if (pa <= pb && pa <= pc)
                return left;
            else if (pb <= pc)
                return up;
            else
                return upLeft;
        }

        /// <summary>
        /// The static constructor runs before any static member is used, so Unfilter always finds
        /// the decoder delegate set.
        /// </summary>
        static PngFilter()
        {
            noneEncoder = new RowFilterDelegate(EncodeRowNone);
            subEncoder = new RowFilterDelegate(EncodeRowSub);
            upEncoder = new RowFilterDelegate(EncodeRowUp);
            paethEncoder = new RowFilterDelegate(EncodeRowPaeth);
            decoder = new RowFilterDelegate(DecodeRow);
        }
    }
}
