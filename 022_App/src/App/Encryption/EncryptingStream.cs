/*
 * Buffers written bytes in a fixed array and encrypts it through the wrapped transform, sending
 * ciphertext to the wrapped stream. A full buffer is encrypted with TransformBlock only when more
 * data arrives, so the last chunk always goes through TransformFinalBlock. Close must be called,
 * or buffered data is never written.
 */
using System;
using System.Security.Cryptography;

namespace App.Encryption
{
	internal sealed class EncryptingStream : DataStream
	{
		private DataStream wrapped = null;
		private ICryptoTransform crypto = null;
		private byte[] buffer = null;
		private int bufferPos = 0;
		/// <summary>
		/// 0x2710 is 10000 blocks, so a 16-byte input block gives a 160000-byte buffer, always a
		/// whole number of blocks.
		/// </summary>
		private int groupSize = 0x2710;
		public EncryptingStream(DataStream wrapped, ICryptoTransform crypto) : base()
		{
			this.wrapped = wrapped;
			this.crypto = crypto;
			buffer = new byte[crypto.InputBlockSize * groupSize];
		}

		public override void Flush()
		{
			wrapped.Flush();
		}

		public override void WriteByte(int b)
		{
			// Flushing before storing, not after, keeps a just-filled buffer around until Close
			// can finalize it.
			if (bufferPos >= buffer.Length)
			{
				FlushBuffer(false);
			}
			buffer[bufferPos++] = unchecked((byte)b);
		}

		public override void Write(byte[] buffer)
		{
			Write(buffer, 0, buffer.Length);
		}

		public override void Write(byte[] buffer, int index, int count)
		{
			for (int offset = 0;offset < count; )
			{
				if (bufferPos >= this.buffer.Length)
				{
					FlushBuffer(false);
				}
				int bytesToCopy = System.Math.Min(count - offset, this.buffer.Length - bufferPos);
				System.Array.Copy(buffer, index + offset, this.buffer, bufferPos, bytesToCopy);
				offset += bytesToCopy;
				bufferPos += bytesToCopy;
			}
		}

		public void FlushBuffer(bool lastBlock)
		{
			if (bufferPos == 0)
			{
				return ;
			}
			try
			{
				// A full buffer that is not last is block-aligned and needs no padding; everything
				// else is finalized.
				if (bufferPos == buffer.Length && lastBlock == false)
				{
					byte[] groupedBuffer = new byte[crypto.OutputBlockSize * groupSize];
					int groupedBufferSize = crypto.TransformBlock(buffer, 0, bufferPos, groupedBuffer, 0);
					wrapped.Write(groupedBuffer, 0, groupedBufferSize);
				}
				else
				{
					wrapped.Write(crypto.TransformFinalBlock(buffer, 0, bufferPos));
				}
			}
			catch (System.Exception ex)
			{
				// bufferPos is not reset here, so the buffered bytes stay in place.
				throw new CryptoException(2801, "Error Encrypting data: " + ex.Message);
			}
			bufferPos = 0;
		}

		public override void Close()
		{
			try
			{
				// The final block must be written before flushing, and the wrapped stream closes
				// even if encryption fails.
				FlushBuffer(true);
				Flush();
			}
			finally
			{
				wrapped.Close();
			}
		}
	}
}
