using System;

namespace LanriVia
{
	internal partial class PngFilter
	{
		public static byte[] FilterScanlines(byte[] data, int rowLength)
		{
			short num = 19;
			if (data == null)
			{
				throw new System.Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("}\x001\x002\x00è\x000œ\x001 \x000\x000#\x00(", (int)num));
			}
			if (rowLength > 0)
			{
				return PngFilter.ProcessRows(data, rowLength + 1, PngFilter.unfilterRow, false);
			}
			throw new System.Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", (int)num));
		}
		private static byte[] ProcessRows(byte[] input, int inputRowLength, PngFilter.RowFilterDelegate rowFilter, bool addFilterByte)
		{
			long inputPos = 0L;
			long inputLength = input.Length;
			long rowCount = inputLength / inputRowLength;
			int outputRowLength;
			if (addFilterByte)
			{
				outputRowLength = inputRowLength + 1;
			}
			else
			{
				outputRowLength = inputRowLength - 1;
			}
			byte[] output = new byte[rowCount * outputRowLength];
			int outputPos = 0;
			while (inputPos + inputRowLength <= inputLength)
			{
				rowFilter(input, inputPos, inputRowLength, output, (long)outputPos, outputRowLength);
				outputPos += outputRowLength;
				inputPos += inputRowLength;
			}
			return output;
		}
		private static void PaethFilterRow(byte[] input, long inputPos, int rowLength, byte[] output, long outputPos, int outputRowLength)
		{
			long abovePos = inputPos - (long)rowLength;
			output[outputPos] = (byte)PngFilter.FilterType.Paeth;
			outputPos += 1L;
			for (int i = 0; i < rowLength; i++)
			{
				byte left;
				if (i > 0)
				{
					left = input[inputPos - 1L];
				}
				else
				{
					left = 0;
				}
				byte above;
				if (abovePos < 0L)
				{
					above = 0;
				}
				else
				{
					above = input[abovePos];
				}
				byte upperLeft;
				if (i == 0 || abovePos < 1L)
				{
					upperLeft = 0;
				}
				else
				{
					upperLeft = input[abovePos - 1L];
				}
				output[outputPos] = (byte)(input[inputPos] - PngFilter.PaethPredictor(left, above, upperLeft));
				outputPos += 1L;
				inputPos += 1L;
				abovePos += 1L;
			}
		}
		private static void UnfilterRow(byte[] input, long inputPos, int rowLength, byte[] output, long outputPos, int outputRowLength)
		{
			short num = 15;
			switch ((PngFilter.FilterType)input[inputPos])
			{
			case PngFilter.FilterType.None:
				PngFilter.UnfilterNone(input, inputPos + 1L, rowLength, output, outputPos, outputRowLength);
				return;
			case PngFilter.FilterType.Sub:
				PngFilter.UnfilterSub(input, inputPos + 1L, rowLength, output, outputPos, outputRowLength);
				return;
			case PngFilter.FilterType.Up:
				PngFilter.UnfilterUp(input, inputPos + 1L, rowLength, output, outputPos, outputRowLength);
				return;
			case PngFilter.FilterType.Average:
				PngFilter.UnfilterAverage(input, inputPos + 1L, rowLength, output, outputPos, outputRowLength);
				return;
			case PngFilter.FilterType.Paeth:
				PngFilter.UnfilterPaeth(input, inputPos + 1L, rowLength, output, outputPos, outputRowLength);
				return;
			default:
				throw new System.Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", (int)num));
			}
		}
		private static void UnfilterNone(byte[] input, long inputPos, int rowLength, byte[] output, long outputPos, int outputRowLength)
		{
			for (int i = 1; i < rowLength; i++)
			{
				output[outputPos] = input[inputPos];
				outputPos += 1L;
				inputPos += 1L;
			}
		}
		private static void UnfilterPaeth(byte[] input, long inputPos, int rowLength, byte[] output, long outputPos, int outputRowLength)
		{
			long abovePos = outputPos - (long)outputRowLength;
			for (int i = 0; i < outputRowLength; i++)
			{
				byte left;
				if (i > 0)
				{
					left = output[outputPos - 1L];
				}
				else
				{
					left = 0;
				}
				byte above;
				if (abovePos < 0L)
				{
					above = 0;
				}
				else
				{
					above = output[abovePos];
				}
				byte upperLeft;
				if (i == 0 || abovePos < 1L)
				{
					upperLeft = 0;
				}
				else
				{
					upperLeft = output[abovePos - 1L];
				}
				output[outputPos] = (byte)(input[inputPos] + PngFilter.PaethPredictor(left, above, upperLeft));
				outputPos += 1L;
				inputPos += 1L;
				abovePos += 1L;
			}
		}
		private static byte PaethPredictor(byte left, byte above, byte upperLeft)
		{
			int estimate = (int)left + (int)above - (int)upperLeft;
			int leftDistance = Math.Abs(estimate - (int)left);
			int aboveDistance = Math.Abs(estimate - (int)above);
			int upperLeftDistance = Math.Abs(estimate - (int)upperLeft);
			if (leftDistance <= aboveDistance && leftDistance <= upperLeftDistance)
			{
				return left;
			}
			if (aboveDistance <= upperLeftDistance)
			{
				return above;
			}
			return upperLeft;
		}
		static PngFilter()
		{
			PngFilter.filterA = new PngFilter.RowFilterDelegate(PngFilter.FilterRowA);
			PngFilter.filterB = new PngFilter.RowFilterDelegate(PngFilter.FilterRowB);
			PngFilter.filterC = new PngFilter.RowFilterDelegate(PngFilter.FilterRowC);
			PngFilter.paethFilter = new PngFilter.RowFilterDelegate(PngFilter.PaethFilterRow);
			PngFilter.unfilterRow = new PngFilter.RowFilterDelegate(PngFilter.UnfilterRow);
		}
		private static PngFilter.RowFilterDelegate filterA;
		private static PngFilter.RowFilterDelegate filterB;
		private static PngFilter.RowFilterDelegate filterC;
		private static PngFilter.RowFilterDelegate paethFilter;
		private static PngFilter.RowFilterDelegate unfilterRow;
		public enum FilterType
		{
			None,
			Sub,
			Up,
			Average,
			Paeth
		}
		private delegate void RowFilterDelegate(byte[] input, long inputPos, int rowLength, byte[] output, long outputPos, int outputRowLength);
	}
}
