/*
 * Frames raw deflate data as zlib: the first Write sends the header and opens the deflater, each
 * Write also feeds the running Adler-32, and the finishing Write closes the deflater and appends
 * the checksum high byte first.
 */
using System.IO;
using System.IO.Compression;

namespace LanriVia
{
	/// <summary>Writes zlib data (header, deflate data, Adler-32 checksum) with the framework's deflate encoder</summary>
	internal class DeflaterWriter
	{
		private Stream output;

		private CompressionLevel level;

		private bool noHeader;

		private DeflateStream deflater;

		private long checksum = 1L;

		public DeflaterWriter(Stream output, CompressionLevel level, bool noHeader)
		{
			this.output = output;
			this.level = level;
			this.noHeader = noHeader;
		}

		/// <summary>Compresses the bytes; with finish the zlib data is completed</summary>
		public void Write(byte[] buffer, int offset, int count, bool finish)
		{
			if (deflater == null)
			{
				if (!noHeader)
				{
					output.WriteByte(0x78);
					// Both header pairs are multiples of 31, as zlib checks: 0x7801 = 30721 = 31 ×
					// 991 and 0x789C = 30876 = 31 × 996.
					output.WriteByte((byte)(level == CompressionLevel.NoCompression ? 0x01 : 0x9C));
				}
				// leaveOpen true keeps output usable after Close, so the checksum can still be
				// written.
				deflater = new DeflateStream(output, level, true);
			}
			deflater.Write(buffer, offset, count);
			Adler32.Update(ref checksum, buffer, offset, count);
			if (finish)
			{
				deflater.Close();
				if (!noHeader)
				{
					output.WriteByte((byte)(checksum >> 24));
					output.WriteByte((byte)(checksum >> 16));
					output.WriteByte((byte)(checksum >> 8));
					output.WriteByte((byte)checksum);
				}
			}
		}
	}
}
