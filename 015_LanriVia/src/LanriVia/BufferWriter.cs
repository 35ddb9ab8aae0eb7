/*
 * Writes big-endian integers, encoded strings, raw bytes and stream data one after another into a
 * byte array supplied by the caller. Each write puts bytes at the current cursor and then moves
 * the cursor past them. The array never grows, so a write past its end throws.
 */
using System;
using System.IO;
using System.Text;
using DradaVexPdf;

namespace LanriVia
{
	internal sealed class BufferWriter
	{
		/// <summary>
		/// Starts at zero and only moves forward.
		/// </summary>
		private int position;

		private byte[] buffer;

		/// <summary>
		/// Shared by all instances and set once in the static constructor.
		/// </summary>
		private static Encoding encoding;

		public byte[] GetBuffer()
		{
			return this.buffer;
		}

		private int GetPosition()
		{
			return this.position;
		}

		private void SetPosition(int value)
		{
			if (this.position != value)
			{
				this.position = value;
			}
		}

		static BufferWriter()
		{
			BufferWriter.encoding = Encoding.GetEncoding(RepeatingCanvasInPdfPageEventParams.DecodeString("慟慟敡楫捭慥慷猀敂楲敢", 11));
		}

		/// <summary>
		/// Keeps the caller's array itself, not a copy, so writes land directly in it.
		/// </summary>
		public BufferWriter(byte[] A_0)
		{
			if (A_0 == null)
			{
				throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("吷潆⁔潤戠敩⁧湩瑥牥湡穟牡牡㩹⁌物桴牥摯牥牄", 1));
			}
			this.buffer = A_0;
		}

		/// <summary>
		/// Most significant byte first: 0x01020304 writes 01 02 03 04.
		/// </summary>
		public void WriteInt32(int A_0)
		{
			byte[] target = this.GetBuffer();
			int index = this.GetPosition();
			this.SetPosition(index + 1);
			target[index] = (byte)(A_0 >> 24);
			target = this.GetBuffer();
			index = this.GetPosition();
			this.SetPosition(index + 1);
			target[index] = (byte)(A_0 >> 16);
			target = this.GetBuffer();
			index = this.GetPosition();
			this.SetPosition(index + 1);
			target[index] = (byte)(A_0 >> 8);
			target = this.GetBuffer();
			index = this.GetPosition();
			this.SetPosition(index + 1);
			target[index] = (byte)A_0;
		}

		/// <summary>
		/// Only the low 16 bits are kept: 0x12345 writes 23 45.
		/// </summary>
		public void WriteInt16(int A_0)
		{
			byte[] target = this.GetBuffer();
			int index = this.GetPosition();
			this.SetPosition(index + 1);
			target[index] = (byte)(A_0 >> 8);
			target = this.GetBuffer();
			index = this.GetPosition();
			this.SetPosition(index + 1);
			target[index] = (byte)A_0;
		}

		public void WriteString(string A_0)
		{
			if (A_0 == null)
			{
				throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("吷潆⁔潤戠敩⁧楴⁥湩瑥牥湡摟湩", 19));
			}
			// The cursor advances by the encoded byte count, which can differ from the character
			// count; no length or terminator is written.
			byte[] bytes = BufferWriter.encoding.GetBytes(A_0);
			Array.Copy(bytes, 0, this.GetBuffer(), this.GetPosition(), bytes.Length);
			this.SetPosition(this.GetPosition() + bytes.Length);
		}

		public void WriteBytes(byte[] A_0)
		{
			if (A_0 == null)
			{
				throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("吷潆⁔潤戠敩⁧楴⁥湩瑥牥湡摟湩", 0));
			}
			Array.Copy(A_0, 0, this.GetBuffer(), this.GetPosition(), A_0.Length);
			this.SetPosition(this.GetPosition() + A_0.Length);
		}

		public void ReadFrom(BinaryReader A_0, int A_1)
		{
			int total = 0;
			// Read may return fewer bytes than requested, so the loop continues until A_1 bytes
			// arrive; a result of zero means the stream ended early.
			while (total < A_1)
			{
				int read = A_0.Read(this.GetBuffer(), this.GetPosition() + total, A_1 - total);
				if (read <= 0)
				{
					throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("圪れ圾厰㩢⁇摂愠慧牧普摡慩食汑", 4));
				}
				total += read;
			}
			// Rounds the advance up to a multiple of four, so A_1 = 5 moves the cursor 8; the
			// padding bytes keep their old contents.
			this.SetPosition(this.GetPosition() + (A_1 + 3 & -4));
		}
	}
}
