/*
 * Holds the per-row PNG filter and unfilter steps for the Sub, Up and Average types. The filters
 * write a type byte and then one difference for each input byte. The unfilters read differences
 * from inputPos and rebuild bytes into output without reading any type byte. The byte casts make
 * all arithmetic wrap modulo 256: 5 − 10 stores 251, and unfiltering adds 10 back to give 5.
 */
namespace LanriVia
{
	internal partial class PngFilter
	{
		/// <summary>Sub filter: each byte less the byte before it</summary>
		private static void FilterRowA(byte[] input, long inputPos, int rowLength, byte[] output, long outputPos, int outputRowLength)
		{
			output[outputPos++] = (byte)PngFilter.FilterType.Sub;
			for (int i = 0; i < rowLength; i++)
			{
				// Left is the byte just before this one in the same row, so the distance is one
				// byte whatever the pixel size; the first byte is differenced against zero.
				byte left = i > 0 ? input[inputPos - 1L] : (byte)0;
				output[outputPos++] = (byte)(input[inputPos++] - left);
			}
		}

		/// <summary>Up filter: each byte less the byte above it</summary>
		private static void FilterRowB(byte[] input, long inputPos, int rowLength, byte[] output, long outputPos, int outputRowLength)
		{
			// The row above lies rowLength bytes back in input; a negative position reads as zero,
			// so a first row at index 0 is kept as it is.
			long abovePos = inputPos - (long)rowLength;
			output[outputPos++] = (byte)PngFilter.FilterType.Up;
			for (int i = 0; i < rowLength; i++)
			{
				byte above = abovePos < 0L ? (byte)0 : input[abovePos];
				output[outputPos++] = (byte)(input[inputPos++] - above);
				abovePos += 1L;
			}
		}

		/// <summary>Average filter: each byte less the mean of the bytes before and above it</summary>
		private static void FilterRowC(byte[] input, long inputPos, int rowLength, byte[] output, long outputPos, int outputRowLength)
		{
			long abovePos = inputPos - (long)rowLength;
			output[outputPos++] = (byte)PngFilter.FilterType.Average;
			for (int i = 0; i < rowLength; i++)
			{
				int left = i > 0 ? input[inputPos - 1L] : 0;
				int above = abovePos < 0L ? 0 : input[abovePos];
				// The mean is floored: left 200 and above 101 give 150, so an input byte of 160
				// writes 10.
				output[outputPos++] = (byte)(input[inputPos++] - (left + above) / 2);
				abovePos += 1L;
			}
		}

		private static void UnfilterSub(byte[] input, long inputPos, int rowLength, byte[] output, long outputPos, int outputRowLength)
		{
			for (int i = 0; i < outputRowLength; i++)
			{
				// This reads the byte already rebuilt in output, so the bytes must be restored
				// from left to right.
				byte left = i > 0 ? output[outputPos - 1L] : (byte)0;
				output[outputPos++] = (byte)(input[inputPos++] + left);
			}
		}

		private static void UnfilterUp(byte[] input, long inputPos, int rowLength, byte[] output, long outputPos, int outputRowLength)
		{
			// The row above comes from the rebuilt output, outputRowLength bytes back, not from
			// the filtered input.
			long abovePos = outputPos - (long)outputRowLength;
			for (int i = 0; i < outputRowLength; i++)
			{
				byte above = abovePos < 0L ? (byte)0 : output[abovePos];
				output[outputPos++] = (byte)(input[inputPos++] + above);
				abovePos += 1L;
			}
		}

		private static void UnfilterAverage(byte[] input, long inputPos, int rowLength, byte[] output, long outputPos, int outputRowLength)
		{
			long abovePos = outputPos - (long)outputRowLength;
			for (int i = 0; i < outputRowLength; i++)
			{
				int left = i > 0 ? output[outputPos - 1L] : 0;
				int above = abovePos < 0L ? 0 : output[abovePos];
				output[outputPos++] = (byte)(input[inputPos++] + (left + above) / 2);
				abovePos += 1L;
			}
		}
	}
}
