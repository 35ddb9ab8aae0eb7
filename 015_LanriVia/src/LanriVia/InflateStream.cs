/*
 * Decompresses DEFLATE data, optionally wrapped in a zlib header and trailer, from a stream into a
 * 65535-byte circular window that Read then copies out. Bits come from the input least significant
 * first, through a 32-bit buffer that FillBitBuffer refills and that PeekBits, TakeBits and
 * SkipBits consume. The constructor parses the zlib header unless raw is set, then reads the first
 * block header. ProcessBlock reads each later header, setting up either a stored block copied
 * straight from input or the Huffman tables that DecodeHuffmanData uses. Read alternates between
 * draining the window and refilling it, feeds new bytes to the checksum, and checks the zlib
 * trailer once input ends.
 */
using System;
using System.IO;

namespace LanriVia
{
	internal class InflateStream
	{
		private static readonly int[] repeatBase;
		private static readonly int[] repeatExtraBits;
		private static readonly int[] lengthBase;
		private static readonly int[] lengthExtraBits;
		private static readonly int[] distanceBase;
		private static readonly int[] distanceExtraBits;
		private System.IO.Stream input;
		/// <summary>
		/// Running checksum for the zlib trailer; it starts at 1 and is passed by reference to
		/// Adler32.ᜀ.
		/// </summary>
		private long adler = 1L;
		/// <summary>
		/// Holds up to 32 pending input bits, with the next bit to consume in bit 0; bitCount says
		/// how many are valid.
		/// </summary>
		private uint bitBuffer;
		private int bitCount;
		private bool raw;
		private int windowSize;
		private byte[] byteBuffer = new byte[4];
		/// <summary>
		/// readPosition and writePosition are absolute byte counts, not indexes; the window slot is
		/// the count modulo 65535, and the unread bytes are the ones between the two counts.
		/// </summary>
		private long readPosition;
		private long writePosition;
		private byte[] window = new byte[65535];
		private bool storedBlock;
		/// <summary>
		/// Bytes still to copy from the current stored block; it is set to -1 while a Huffman block
		/// is active.
		/// </summary>
		private int storedRemaining;
		private HuffmanTable literalTable;
		private HuffmanTable distanceTable;
		private bool moreBlocks = true;
		/// <summary>
		/// Becomes false once ProcessBlock finds no further block or runs out of input; Read then
		/// stops refilling the window.
		/// </summary>
		private bool hasMoreData = true;
		private bool checksumVerified;
		public InflateStream(System.IO.Stream stream) : this(stream, false)
		{
		}
		public InflateStream(System.IO.Stream stream, bool raw)
		{
			if (stream == null)
			{
				throw new System.Exception("Stream null");
			}
			// Stream.Length is queried here, so the stream must support it.
			if (stream.Length == 0L)
			{
				throw new System.Exception("Bytes length 0");
			}
			this.input = stream;
			this.raw = raw;
			if (!this.raw)
			{
				this.ReadZlibHeader();
			}
			this.ProcessBlock();
		}
		[System.Runtime.CompilerServices.SpecialName]
		protected internal int BufferedBitCount()
		{
			return this.bitCount;
		}
		protected void UpdateChecksum(byte[] buffer, int offset, int count)
		{
			Adler32.ᜀ(ref this.adler, buffer, offset, count);
		}
		protected internal void AlignToByte()
		{
			// Drops the 0–7 bits left over from a partly used byte; with bitCount 13, five bits
			// are shifted out and bitCount becomes 8.
			this.bitBuffer >>= this.bitCount & 7;
			this.bitCount &= -8;
		}
		protected internal int ReadBytes(byte[] buffer, int offset, int count)
		{
			if (buffer == null)
			{
				throw new System.Exception("Buffer null");
			}
			if (offset < 0 || offset > buffer.Length - 1)
			{
				throw new System.Exception("Offset out of range");
			}
			if (count < 0 || count > buffer.Length - offset)
			{
				throw new System.Exception("Too much data requested");
			}
			// Callers must align first, so whole bytes still held in bitBuffer come out before any
			// bytes read directly from input.
			if ((this.bitCount & 7) != 0)
			{
				throw new System.Exception("Bit buffer not aligned to a byte");
			}
			if (count == 0)
			{
				return 0;
			}
			int num = 0;
			while (this.bitCount > 0 && count > 0)
			{
				buffer[offset++] = (byte) this.bitBuffer;
				this.bitCount -= 8;
				this.bitBuffer = this.bitBuffer >> 8;
				count--;
				num++;
			}
			if (count > 0)
			{
				// The stream may return fewer bytes than asked for, so the total can fall short of
				// count.
				num += this.input.Read(buffer, offset, count);
			}
			return num;
		}
		protected void FillBitBuffer()
		{
			// Requests enough whole bytes to fill 32 bits, minus one when a partial byte is
			// pending, so the total never exceeds 32 bits. For example, with bitCount 5 it reads 3
			// bytes, making 29 bits; with 16 it reads 2.
			int num = 4 - (this.bitCount >> 3);
			int num3 = 0;
			if ((this.bitCount & 7) != 0)
			{
				num3 = 1;
			}
			int num2 = num - num3;
			if (num2 != 0)
			{
				num2 = input.Read(this.byteBuffer, 0, num2);
				int num4 = 0;
				while (num4 < num2)
				{
					this.bitBuffer = (uint) (this.bitBuffer | (this.byteBuffer[num4] << this.bitCount));
					this.bitCount += 8;
					num4++;
				}
			}
		}
		protected internal int PeekBits(int count)
		{
			if (count < 0)
			{
				throw new System.Exception("nbits for value should be positive");
			}
			if (count > 32)
			{
				throw new System.Exception("nbits for value should not exceed 32");
			}
			if (this.bitCount < count)
			{
				this.FillBitBuffer();
			}
			if (this.bitCount >= count)
			{
				// The mask keeps the low count bits, so count 3 gives mask 7.
				uint num = (uint) ~(uint.MaxValue << (count & 0x1f));
				return (int) (this.bitBuffer & num);
			}
			// -1 means the input ran out before count bits were available; all callers test for
			// it.
			return -1;
		}
		protected internal void SkipBits(int count)
		{
			if (count <= 0)
			{
				if (count < 0)
				{
					throw new System.Exception("Can not skip bits - negative value.");
				}
			}
			else if (count < this.bitCount)
			{
				this.bitCount -= count;
				this.bitBuffer = this.bitBuffer >> (count & 0x1f);
			}
			else
			{
				count -= this.bitCount;
				this.bitCount = 0;
				this.bitBuffer = 0;
				if (count > 0)
				{
					// Whole bytes beyond the buffered bits are skipped by moving the stream
					// position, which requires a seekable stream. Any remaining 1–7 bits are then
					// dropped from a fresh fill.
					input.Position += count >> 3;
					count &= 7;
					if (count > 0)
					{
						this.FillBitBuffer();
						this.bitCount -= count;
						this.bitBuffer = this.bitBuffer >> (count & 0x1f);
					}
				}
			}
		}
		protected internal int TakeBits(int count)
		{
			int num;
			if ((num = this.PeekBits(count)) == -1)
			{
				return -1;
			}
			this.bitCount -= count;
			this.bitBuffer = this.bitBuffer >> count;
			return num;
		}
		protected internal int ReadUInt16BigEndian()
		{
			// The first byte taken becomes the high byte; if the second byte is missing, ORing in
			// -1 makes the whole result -1.
			return (this.TakeBits(8) << 8) | this.TakeBits(8);
		}
		protected internal int ReadUInt16LittleEndian()
		{
			return (this.TakeBits(8) | (this.TakeBits(8) << 8));
		}
		protected internal long ReadUInt32BigEndian()
		{
			return (long) (((((uint) (this.TakeBits(8) << 0x18)) | ((uint) (this.TakeBits(8) << 0x10))) | ((uint) (this.TakeBits(8) << 8))) | ((uint) this.TakeBits(8)));
		}
		protected void ReadZlibHeader()
		{
			// For the common header 0x789C: 0x789C is 30876, which is 31 × 996; the method nibble
			// is 8; the top nibble 7 gives a window of 2^(7+8), or 32768; and bit 5 (no preset
			// dictionary) is clear.
			int num = this.ReadUInt16BigEndian();
			if (num == -1)
			{
				throw new System.Exception("Invalid format in flate data");
			}
			if (num % 31 != 0)
			{
				throw new System.FormatException("Invalid header check in flate data");
			}
			if ((num & 3840) != 0x800)
			{
				throw new System.FormatException("Wrong compression method");
			}
			this.windowSize = (int) Math.Pow(2.0, (double) (((num & 61440) >> 12) + 8));
			if (this.windowSize > 65535)
			{
				throw new System.FormatException("Wrong window size");
			}
			if ((num & 32) >> 5 == 1)
			{
				throw new System.NotImplementedException("Filter DICT not implemented");
			}
		}
		protected void ReadDynamicTables(out HuffmanTable literals, out HuffmanTable distances)
		{
			byte last = 0;
			// The counts are stored minus their minimums: 257 literal/length codes, 1 distance
			// code and 4 code-length codes.
			int literalCount = this.TakeBits(5);
			int distanceCount = this.TakeBits(5);
			int codeLengthCount = this.TakeBits(4);
			if (literalCount < 0 || distanceCount < 0 || codeLengthCount < 0)
			{
				throw new System.FormatException("Invalid format in flate data");
			}
			literalCount += 257;
			distanceCount++;
			codeLengthCount += 4;
			int total = literalCount + distanceCount;
			byte[] lengths = new byte[total];
			byte[] codeLengths = new byte[19];
			int index = 0;
			while (index < codeLengthCount)
			{
				int value = this.TakeBits(3);
				if (value < 0)
				{
					throw new System.FormatException("Invalid format in flate data");
				}
				// The code lengths arrive in the slot order given by DeflateConstants.ᜁ; slots not
				// sent stay 0.
				codeLengths[DeflateConstants.ᜁ[index++]] = (byte) value;
			}
			HuffmanTable codeTable = new HuffmanTable(codeLengths);
			index = 0;
			while (true)
			{
				int code = codeTable.ᜀ(this);
				// Codes 0–15 are literal lengths and also become the value a following code 16
				// repeats.
				if ((code & -16) == 0)
				{
					lengths[index++] = last = (byte) code;
					if (index == total)
					{
						break;
					}
					continue;
				}
				if (code < 0)
				{
					throw new System.FormatException("Invalid format in flate data");
				}
				if (code < 17)
				{
					if (index == 0)
					{
						throw new System.FormatException("Repeat lengths with no first length");
					}
				}
				else
				{
					// Codes 17 and 18 repeat zero, so last is reset; code 16 keeps the previous
					// length and so needs one to exist.
					last = 0;
				}
				int repeatIndex = code - 16;
				int repeat = this.TakeBits(repeatExtraBits[repeatIndex]);
				if (repeat < 0)
				{
					throw new System.FormatException("Invalid format in flate data");
				}
				// For example, code 18 with extra value 5 gives 11 + 5, which writes 16 zero
				// lengths. Code 16 covers 3–6 repeats and code 17 covers 3–10.
				repeat += repeatBase[repeatIndex];
				if (index + repeat > total)
				{
					throw new System.FormatException("Too many repeated lengths");
				}
				while (repeat-- > 0)
				{
					lengths[index++] = last;
				}
				if (index == total)
				{
					break;
				}
			}
			// Literal and distance lengths form one run in the stream, so repeats may cross from
			// one table into the other; they are split only here.
			byte[] bytes = new byte[literalCount];
			System.Array.Copy(lengths, 0, bytes, 0, literalCount);
			literals = new HuffmanTable(bytes);
			bytes = new byte[distanceCount];
			System.Array.Copy(lengths, literalCount, bytes, 0, distanceCount);
			distances = new HuffmanTable(bytes);
		}
		protected bool ProcessBlock()
		{
			if (!this.moreBlocks)
			{
				return false;
			}
			// The first header bit marks the final block and the next two bits give its type; a -1
			// from either read means input ended, reported as false.
			int num = this.TakeBits(1);
			if (num == -1)
			{
				return false;
			}
			int n = this.TakeBits(2);
			if (n == -1)
			{
				return false;
			}
			moreBlocks = num == 0;
			switch (n)
			{
				case 0:
				{
					this.storedBlock = true;
					this.AlignToByte();
					int length = this.ReadUInt16LittleEndian();
					int complement = this.ReadUInt16LittleEndian();
					// For example, LEN 5 must come with NLEN 0xFFFA.
					if (length != (complement ^ 0xffff))
					{
						throw new System.FormatException("Stored block length doesn't match one's complement");
					}
					if (length > 65535)
					{
						throw new System.FormatException("Stored block length too large");
					}
					this.storedRemaining = length;
					this.literalTable = null;
					this.distanceTable = null;
					return true;
				}
				case 1:
				{
					this.storedBlock = false;
					this.storedRemaining = -1;
					// Fixed-code blocks read no table data; both tables come from HuffmanTable's
					// static members.
					literalTable = HuffmanTable.ᜁ();
					distanceTable = HuffmanTable.ᜀ();
					return true;
				}
				case 2:
				{
					this.storedBlock = false;
					this.storedRemaining = -1;
					this.ReadDynamicTables(out literalTable, out distanceTable);
					return true;
				}
				default:
				{
					throw new System.FormatException("Unknown block type");
				}
			}
		}
		private bool DecodeHuffmanData()
		{
			// Decoding continues only while 258 bytes, the longest possible match, are free, so
			// one copy can never overwrite bytes Read has not yet taken.
			int free = 65535 - (int) (this.writePosition - this.readPosition);
			bool produced = false;
			while (free >= 258)
			{
				int symbol = this.literalTable.ᜀ(this);
				// Symbols 0–255 are literal bytes, 256 ends the block and 257–285 are match
				// lengths.
				if ((symbol & -256) == 0)
				{
					this.window[this.writePosition++ % 65535L] = (byte) symbol;
					produced = true;
					free--;
					continue;
				}
				if (symbol < 257)
				{
					if (symbol < 256)
					{
						throw new System.FormatException("Something went wrong, wrong code decoding");
					}
					bool result = produced;
					this.hasMoreData = this.ProcessBlock();
					// True if bytes were produced or another block follows, so Read keeps looping
					// across block boundaries.
					return result | this.hasMoreData;
				}
				if (symbol > 285)
				{
					throw new System.FormatException("Something went wrong, wrong code decoding");
				}
				// For example, symbol 266 gives index 9, base 13 and 1 extra bit, so a length of
				// 13 or 14.
				int length = lengthBase[symbol - 257];
				int extraBits = lengthExtraBits[symbol - 257];
				if (extraBits > 0)
				{
					int extra = this.TakeBits(extraBits);
					if (extra < 0)
					{
						throw new System.FormatException("Invalid format in flate data");
					}
					length += extra;
				}
				symbol = this.distanceTable.ᜀ(this);
				if (symbol < 0 || symbol >= distanceBase.Length)
				{
					throw new System.FormatException("Something went wrong, wrong code decoding");
				}
				int distance = distanceBase[symbol];
				extraBits = distanceExtraBits[symbol];
				if (extraBits > 0)
				{
					int extra = this.TakeBits(extraBits);
					if (extra < 0)
					{
						throw new System.FormatException("Invalid format in flate data");
					}
					distance += extra;
				}
				// writePosition counts every byte output so far, so this rejects references to
				// data before the start.
				if (distance > this.writePosition)
				{
					throw new System.FormatException("Distance too far back in flate data");
				}
				// Copying one byte at a time lets a copy overlap its own output; distance 1 with
				// length 4 repeats the last byte four times.
				for (int i = 0; i < length; i++)
				{
					this.window[this.writePosition % 65535L] = this.window[(this.writePosition - distance) % 65535L];
					this.writePosition++;
					free--;
				}
				produced = true;
			}
			return produced;
		}
		public int Read(byte[] buffer, int offset, int count)
		{
			if (buffer == null)
			{
				throw new System.Exception("Buffer null");
			}
			if (offset < 0 || offset > buffer.Length - 1)
			{
				throw new System.Exception("Offset out of range");
			}
			if (count < 0 || count > buffer.Length - offset)
			{
				throw new System.Exception("Too much data requested");
			}
			int num = count;
			while (count > 0)
			{
				if (this.readPosition < this.writePosition)
				{
					int start = (int) (this.readPosition % 65535L);
					// Each copy stops at the physical end of the window; a wrapped run is copied
					// over two passes of the loop.
					int length = Math.Min(65535 - start, (int) (this.writePosition - this.readPosition));
					length = Math.Min(length, count);
					Array.Copy(this.window, start, buffer, offset, length);
					this.readPosition += length;
					offset += length;
					count -= length;
					continue;
				}
				if (!this.hasMoreData)
				{
					break;
				}
				long previousEnd = this.writePosition;
				if (this.storedBlock)
				{
					if (this.storedRemaining != 0)
					{
						int windowOffset = (int) (this.writePosition % 65535L);
						// The direct read stops at the end of the window so that it never wraps.
						// The window is empty here, so there is room for it.
						int toRead = Math.Min(this.storedRemaining, 65535 - windowOffset);
						int read = this.ReadBytes(this.window, windowOffset, toRead);
						if (read != toRead)
						{
							throw new System.FormatException("Stored block data truncated");
						}
						this.storedRemaining -= read;
						this.writePosition += read;
					}
					else
					{
						this.hasMoreData = this.ProcessBlock();
						if (!this.hasMoreData)
						{
							break;
						}
					}
				}
				else if (!this.DecodeHuffmanData())
				{
					break;
				}
				// Only the newly written bytes go to the checksum, in two pieces if they wrap. For
				// example, with begin 65530 and end 10, it covers 5 bytes at the top and then 10
				// at the start.
				if (previousEnd < this.writePosition)
				{
					int begin = (int) (previousEnd % 65535L);
					int end = (int) (this.writePosition % 65535L);
					if (begin < end)
					{
						this.UpdateChecksum(this.window, begin, end - begin);
					}
					else
					{
						this.UpdateChecksum(this.window, begin, 65535 - begin);
						if (end > 0)
						{
							this.UpdateChecksum(this.window, 0, end);
						}
					}
				}
			}
			// Once input is exhausted, the 4-byte big-endian trailer after the last block is
			// compared with the running checksum, only once and only for zlib data.
			if (!this.hasMoreData && !this.checksumVerified && !this.raw)
			{
				this.AlignToByte();
				if (this.ReadUInt32BigEndian() != this.adler)
				{
					throw new System.Exception("Long not matching: file truncted or changed");
				}
				this.checksumVerified = true;
			}
			// Returns how many bytes were copied, which is less than requested once the data ends.
			return (num - count);
		}
		static InflateStream()
		{
			// The repeat tables are indexed by code minus 16. The length tables have 29 entries
			// for symbols 257–285, and the distance tables have 30 entries for distance symbols
			// 0–29; each value is the base plus the number of extra bits that follow it.
			repeatBase = new int[] { 3, 3, 11 };
			repeatExtraBits = new int[] { 2, 3, 7 };
			lengthBase = new int[] { 
				3, 4, 5, 6, 7, 8, 9, 10, 11, 13, 15, 0x11, 0x13, 0x17, 0x1b, 0x1f, 
				0x23, 0x2b, 0x33, 0x3b, 0x43, 0x53, 0x63, 0x73, 0x83, 0xa3, 0xc3, 0xe3, 0x102
			 };
			lengthExtraBits = new int[] { 
				0, 0, 0, 0, 0, 0, 0, 0, 1, 1, 1, 1, 2, 2, 2, 2, 3, 3, 3, 3, 4, 4, 4, 4, 
				5, 5, 5, 5, 0
			 };
			distanceBase = new int[] { 
				1, 2, 3, 4, 5, 7, 9, 13, 0x11, 0x19, 0x21, 0x31, 0x41, 0x61, 0x81, 0xc1, 
				0x101, 0x181, 0x201, 0x301, 0x401, 0x601, 0x801, 0xc01, 0x1001, 0x1801, 0x2001, 0x3001, 0x4001, 0x6001
			 };
			distanceExtraBits = new int[] { 
				0, 0, 0, 0, 1, 1, 2, 2, 3, 3, 4, 4, 5, 5, 6, 6, 
				7, 7, 8, 8, 9, 9, 10, 10, 11, 11, 12, 12, 13, 13
			 };
		}
	}
}
