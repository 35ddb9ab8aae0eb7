using System;
using System.IO;

using DradaVexPdf;

namespace LanriVia
{
	internal class FlateStreamFilter : CodecBase
	{
		static FlateStreamFilter()
		{
			FilterKind kind = FilterKind.FlateDecode;
			filterName = kind.ToString();
		}


		public FlateStreamFilter()
		{
			compression = NativeCompressionMode.Default;
		}


		public string Filter
		{
			get { return filterName; }
		}


		public DecoderStatus Mode
		{
			get { return DecoderStatus.Flate; }
		}


		public System.Text.Encoding TextEncoding
		{
			get { return System.Text.Encoding.ASCII; }
		}


		public NativeCompressionMode Compression
		{
			get { return compression; }
			set 
			{
				if (compression == value)
					return;

				compression = value;
			}
		}


		public byte[] Compress(byte[] inData)
		{
			if (inData == null)
				throw new Exception("Invalid parameter");

			using (System.IO.MemoryStream outStream = new System.IO.MemoryStream(inData))
			using (System.IO.Stream inStream = CompressStream(outStream))
				return PdfHelper.ReadStreamBytes(inStream);
		}


		public Stream CompressStream(Stream inStream)
		{
			if ((inStream == null))
				throw new Exception("Invalid parameter");

			MemoryStream outStream = new MemoryStream();
			System.IO.Compression.CompressionLevel t = Compression == NativeCompressionMode.None ? System.IO.Compression.CompressionLevel.NoCompression : System.IO.Compression.CompressionLevel.Optimal;
			DeflaterWriter zOut = new DeflaterWriter(outStream, t, false);

			byte[] buffer = new byte[inStream.Length];
			inStream.Position = 0;
			inStream.Read(buffer, 0, buffer.Length);
			zOut.Write(buffer, 0, buffer.Length, true);

			return outStream;
		}


		public byte[] CompressString(string text)
		{
			if (text == null)
				throw new Exception("Invalid parameter");

			using (MemoryStream textStream = new MemoryStream(TextEncoding.GetBytes(text)))
			using (Stream outStream = CompressStream(textStream))
				return PdfHelper.ReadStreamBytes(outStream);
		}


		public byte[] DecompressString(string text)
		{
			if (text == null)
				throw new Exception("Invalid parameter");

			using (MemoryStream textStream = new MemoryStream(PdfHelper.ToByteArray(text)))
			using (Stream outStream = DecompressStream(textStream))
				return PdfHelper.ReadStreamBytes(outStream);
		}


		public byte[] DecompressBytes(byte[] inData)
		{
			if (inData == null)
				throw new Exception("Invalid parameter");

			if (inData.Length == 0)
				return inData;

			using (MemoryStream stream = new MemoryStream(inData))
			using (Stream outStream = DecompressStream(stream))
				return PdfHelper.ReadStreamBytes(outStream);
		}


		public Stream DecompressStream(Stream inStream)
		{
			if (inStream == null)
				throw new Exception("Invalid parameter");

			MemoryStream outStream = new MemoryStream();
			InflateDecoder decoder = new InflateDecoder(inStream);
			byte[] buffer = new byte[32];

			int count;
			while ((count = decoder.Read(buffer, 0, buffer.Length)) > 0)
				outStream.Write(buffer, 0, count);

			return outStream;
		}


		DecoderStatus CodecBase.Kind
		{
			get { return Mode; }
		}


		string CodecBase.Name
		{
			get { return Filter; }
		}


		byte[] CodecBase.Encode(byte[] data)
		{
			return Compress(data);
		}


		byte[] CodecBase.Decode(byte[] data)
		{
			return DecompressBytes(data);
		}


		private NativeCompressionMode compression;


		private static string filterName;
	}
}
