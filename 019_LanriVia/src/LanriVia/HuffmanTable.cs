namespace LanriVia
{
	/// <summary>Canonical Huffman code of a deflate block, built from the code length of each symbol</summary>
	internal class HuffmanTable
	{
		private const int MaxBits = 15;

		private int[] counts = new int[MaxBits + 1];

		private int[] symbols;

		public HuffmanTable(byte[] lengths)
		{
			symbols = new int[lengths.Length];
			for (int i = 0; i < lengths.Length; i++)
			{
				counts[lengths[i]]++;
			}
			counts[0] = 0;
			int[] offsets = new int[MaxBits + 2];
			for (int length = 1; length <= MaxBits; length++)
			{
				offsets[length + 1] = offsets[length] + counts[length];
			}
			for (int i = 0; i < lengths.Length; i++)
			{
				if (lengths[i] != 0)
				{
					symbols[offsets[lengths[i]]++] = i;
				}
			}
		}

		/// <summary>The literal/length code of a block with fixed codes</summary>
		public static HuffmanTable FixedLiterals()
		{
			byte[] lengths = new byte[288];
			for (int i = 0; i < 288; i++)
			{
				lengths[i] = (byte)(i < 144 ? 8 : i < 256 ? 9 : i < 280 ? 7 : 8);
			}
			return new HuffmanTable(lengths);
		}

		/// <summary>The distance code of a block with fixed codes</summary>
		public static HuffmanTable FixedDistances()
		{
			byte[] lengths = new byte[30];
			for (int i = 0; i < 30; i++)
			{
				lengths[i] = 5;
			}
			return new HuffmanTable(lengths);
		}

		/// <summary>Reads the next symbol from the decoder's bits, or -1 at the end of the input</summary>
		public int Decode(InflateDecoder decoder)
		{
			int code = 0;
			int first = 0;
			int index = 0;
			for (int length = 1; length <= MaxBits; length++)
			{
				int bit = decoder.ReadBits(1);
				if (bit < 0)
				{
					return -1;
				}
				code |= bit;
				int count = counts[length];
				if (code - first < count)
				{
					return symbols[index + code - first];
				}
				index += count;
				first = (first + count) << 1;
				code <<= 1;
			}
			return -1;
		}
	}

	/// <summary>Order in which a dynamic deflate block lists the lengths of the code length code</summary>
	internal static class CodeLengthOrder
	{
		public static readonly int[] Order = new int[] { 16, 17, 18, 0, 8, 7, 9, 6, 10, 5, 11, 4, 12, 3, 13, 2, 14, 1, 15 };
	}

	/// <summary>The Adler-32 checksum of zlib data</summary>
	internal static class Adler32
	{
		public static void Update(ref long checksum, byte[] buffer, int offset, int count)
		{
			long low = checksum & 0xFFFF;
			long high = (checksum >> 16) & 0xFFFF;
			for (int i = offset; i < offset + count; i++)
			{
				low = (low + buffer[i]) % 65521;
				high = (high + low) % 65521;
			}
			checksum = (high << 16) | low;
		}
	}
}
