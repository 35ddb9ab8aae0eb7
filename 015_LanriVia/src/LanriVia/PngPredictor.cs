using System;

namespace LanriVia
	{
	internal partial class PngPredictor
		{
		public enum FilterType : int
			{
			None = 0,
			Sub = 1,
			Up = 2,
			Average = 3,
			Paeth = 4,
			}

		private delegate void RowFilter(byte[] input, long inputOffset, int inputStride, byte[] output,
			long outputOffset, int outputStride);

		private static RowFilter noneFilter;
		private static RowFilter subFilter;
		private static RowFilter upFilter;
		private static RowFilter paethFilter;
		private static RowFilter rowUnfilter;
		static PngPredictor()
			{
			noneFilter = FilterNone;
			subFilter = FilterSub;
			upFilter = FilterUp;
			paethFilter = FilterPaeth;
			rowUnfilter = UnfilterRow;
			}

		public static byte[] UnfilterScanlines(byte[] data, int columns)
			{
			if (data == null)
				throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.b("\uffe7\uffcc\uffda\uffd4\uffcc\uffcc\uffd6", 12));
			if (columns <= 0)
				throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.b("\uffeb\uffe4\uffc6\uffce\uffd3\uffdb\uffc2\uffdc\uffda\uffc7" +
					"\uffdd\uffc6\uffdc\uffc1\uffd2\uffe3\uffc4\uffd9\uffc0\uffc4\uffc6\uffdc\uffd6" +
					"\uffc5\uffd2\uffc6\uffd8\uffc1\uffd7\uffd8\uffdf\uffdd\uffcf\uffcf\uffd2", 12));
			return ApplyRowFilter(data, columns + 1, rowUnfilter, false);
			}

		private static byte[] ApplyRowFilter(byte[] input, int inputStride, RowFilter filter, bool addFilterByte)
			{
			long inputOffset = 0;
			long inputLength = (long)input.Length;
			long rowCount = inputLength / inputStride;
			int outputStride = inputStride - (addFilterByte ? -1 : 1);
			byte[] output = new byte[rowCount * outputStride];
			int outputOffset = 0;
			while (inputOffset + inputStride <= inputLength)
				{
				filter(input, inputOffset, inputStride, output, outputOffset, outputStride);
				outputOffset += outputStride;
				inputOffset += inputStride;
				}
			return output;
			}

		private static void FilterPaeth(byte[] input, long inputOffset, int inputStride, byte[] output,
			long outputOffset, int outputStride)
			{
			long upOffset = inputOffset - inputStride;
			output[outputOffset] = (byte)FilterType.Paeth;
			outputOffset++;
			int column = 0;
			while (column < inputStride)
				{
				byte left = column > 0 ? input[inputOffset - 1] : (byte)0;
				byte up = upOffset < 0 ? (byte)0 : input[upOffset];
				byte upLeft = column > 0 && upOffset >= 1 ? input[upOffset - 1] : (byte)0;
				output[outputOffset] = (byte)(input[inputOffset] - PaethPredictor(left, up, upLeft));
				outputOffset++;
				inputOffset++;
				upOffset++;
				column++;
				}
			}

		private static void UnfilterRow(byte[] input, long inputOffset, int inputStride, byte[] output,
			long outputOffset, int outputStride)
			{
			FilterType filterType = (FilterType)input[inputOffset];
			switch (filterType)
				{
				case FilterType.None:
					CopyRow(input, inputOffset + 1, inputStride, output, outputOffset, outputStride);
					break;
				case FilterType.Sub:
					UnfilterSub(input, inputOffset + 1, inputStride, output, outputOffset, outputStride);
					break;
				case FilterType.Up:
					UnfilterUp(input, inputOffset + 1, inputStride, output, outputOffset, outputStride);
					break;
				case FilterType.Average:
					UnfilterAverage(input, inputOffset + 1, inputStride, output, outputOffset, outputStride);
					break;
				case FilterType.Paeth:
					UnfilterPaeth(input, inputOffset + 1, inputStride, output, outputOffset, outputStride);
					break;
				default:
					throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.b("ꀡ", 6));
				}
			}

		private static void CopyRow(byte[] input, long inputOffset, int inputStride, byte[] output,
			long outputOffset, int outputStride)
			{
			for (int column = 1; column < inputStride; column++)
				output[outputOffset++] = input[inputOffset++];
			}

		private static void UnfilterPaeth(byte[] input, long inputOffset, int inputStride, byte[] output,
			long outputOffset, int outputStride)
			{
			long upOffset = outputOffset - outputStride;
			int column = 0;
			while (column < outputStride)
				{
				byte left = column > 0 ? output[outputOffset - 1] : (byte)0;
				byte up = upOffset < 0 ? (byte)0 : output[upOffset];
				byte upLeft = column > 0 && upOffset >= 1 ? output[upOffset - 1] : (byte)0;
				output[outputOffset] = (byte)(input[inputOffset] + PaethPredictor(left, up, upLeft));
				outputOffset++;
				inputOffset++;
				upOffset++;
				column++;
				}
			}

		private static byte PaethPredictor(byte left, byte up, byte upLeft)
			{
			int estimate = left + up - upLeft;
			int leftDistance = System.Math.Abs(estimate - left);
			int upDistance = System.Math.Abs(estimate - up);
			int upLeftDistance = System.Math.Abs(estimate - upLeft);
			return (leftDistance <= upDistance && leftDistance <= upLeftDistance) ? left : ((upDistance <= upLeftDistance) ? up : upLeft);
			}
		}
	}
