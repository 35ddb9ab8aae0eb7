using System;
using System.Text;
using System.IO;
using DradaVexPdf;

namespace LanriVia
{
	/// <summary>
	/// Util stream for encoding data.
	/// </summary>
	internal sealed class PdfByteWriter 
	{
		/// <summary>
		/// Current write position
		/// </summary>
		private int position;
		/// <summary>
		/// The encoded buffer
		/// </summary>
		private byte[] buffer;
		/// <summary>
		/// Encoding used for strings
		/// </summary>
		private static Encoding encoding;
		/// <summary>
		/// Class initializer
		/// </summary>
		static PdfByteWriter()
		{
			Encoding.RegisterProvider(CodePagesEncodingProvider.Instance);

			encoding = Encoding.GetEncoding(RepeatingCanvasInPdfPageEventParams.DecodeString("", 13));
		}
		/// <summary>
		/// Creates a new instance of the class
		/// </summary>
		/// <param name="A_0">The buffer to be encoded</param>
		public PdfByteWriter(byte[] A_0)
		{
			if(A_0 == null)
			{
				throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("", 9));
			}
			this.buffer = A_0;
		}

		/// <summary>
		/// Gets the encoded buffer
		/// </summary>
		public byte[] GetBuffer()
		{
			return this.buffer;
		}

		/// <summary>
		/// Gets the current write position
		/// </summary>
		private int GetPosition()
		{
			return this.position;
		}

		/// <summary>
		/// Sets the current write position
		/// </summary>
		/// <param name="A_0">The new position</param>
		private void SetPosition(int A_0)
		{
			if(this.position != A_0)
			{
				this.position = A_0;
			}
		}

		/// <summary>
		/// Encodes an int
		/// </summary>
		/// <param name="A_0">The value to be encoded</param>
		public void WriteInt32(int A_0)
		{
			this.GetBuffer()[this.GetPosition()] = (byte)(A_0 >> 24);
			this.SetPosition(this.GetPosition() + 1);
			this.GetBuffer()[this.GetPosition()] = (byte)(A_0 >> 16);
			this.SetPosition(this.GetPosition() + 1);
			this.GetBuffer()[this.GetPosition()] = (byte)(A_0 >> 8);
			this.SetPosition(this.GetPosition() + 1);
			this.GetBuffer()[this.GetPosition()] = (byte)A_0;
			this.SetPosition(this.GetPosition() + 1);
		}
		/// <summary>
		/// Encodes a short
		/// </summary>
		/// <param name="A_0">The value to be encoded</param>
		public void WriteInt16(int A_0)
		{
			this.GetBuffer()[this.GetPosition()] = (byte)(A_0 >> 8);
			this.SetPosition(this.GetPosition() + 1);
			this.GetBuffer()[this.GetPosition()] = (byte)A_0;
			this.SetPosition(this.GetPosition() + 1);
		}
		/// <summary>
		/// Encodes a string
		/// </summary>
		/// <param name="A_0">The value to be encoded</param>
		public void WriteString(string A_0)
		{
			if(A_0 == null)
			{
				throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("", 2));
			}
			
			byte[] b = encoding.GetBytes(A_0);
			Array.Copy(b, 0, this.GetBuffer(), this.GetPosition(), b.Length);
			this.SetPosition(this.GetPosition() + b.Length);
		}
		/// <summary>
		/// Encodes a buffer
		/// </summary>
		/// <param name="A_0">The value to be encoded</param>
		public void WriteBytes(byte[] A_0)
		{
			if(A_0 == null)
			{
				throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("", 3));
			}
			
			Array.Copy(A_0, 0, this.GetBuffer(), this.GetPosition(), A_0.Length);
			this.SetPosition(this.GetPosition() + A_0.Length);
		}
		/// <summary>
		/// Reads data from a stream into the buffer
		/// </summary>
		/// <param name="A_0">The reader to read from</param>
		/// <param name="A_1">Number of bytes to read</param>
		public void ReadFromStream(BinaryReader A_0, int A_1)
		{
			int b = 0;
			int c;

			while(true)
			{
				c = A_0.Read(this.GetBuffer(), this.GetPosition() + b, A_1 - b);
				if(c < 0 || (c == 0 && b < A_1))
				{
					throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("", 15));
				}
				b += c;
				if(b >= A_1)
				{
					break;
				}
			}

			this.SetPosition(this.GetPosition() + ((A_1+3) & (~3)));
		}
	}
}
