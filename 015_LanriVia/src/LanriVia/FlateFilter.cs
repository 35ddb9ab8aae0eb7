using System;
using System.IO;
using System.Text;

namespace LanriVia
{
	internal class FlateFilter : FilterBase
	{
		private static string filterName;

		private FlateOptions options;

		public string FilterName
		{
			get
			{
				return filterName;
			}
		}

		public FilterKind Filter
		{
			get
			{
				return FilterKind.Flate;
			}
		}

		public Encoding TextEncoding
		{
			get
			{
				return Encoding.ASCII;
			}
		}

		public FlateOptions Options
		{
			get
			{
				return options;
			}
		}

		public void SetOptions(FlateOptions value)
		{
			if (options == value)
			{
				return;
			}
			options = value;
		}

		public FlateFilter()
		{
			options = FlateOptions.Default;
		}

		public byte[] Compress(byte[] data)
		{
			if (data == null)
			{
				throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString(string.Empty, 12));
			}
			using (MemoryStream memoryStream = new MemoryStream(data))
			{
				using (Stream stream = CompressStream(memoryStream))
				{
					return Guard.ReadAllBytes(stream);
				}
			}
		}

		public Stream CompressStream(Stream stream)
		{
			if (stream == null)
			{
				throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString(string.Empty, 14));
			}
			MemoryStream memoryStream = new MemoryStream();
			DeflateParameters parameters = (DeflateParameters)Options;
			FlateEncoder encoder = new FlateEncoder(memoryStream, parameters, false);
			byte[] array = new byte[stream.Length];
			stream.Position = 0L;
			stream.Read(array, 0, array.Length);
			encoder.Write(array, 0, array.Length, true);
			return memoryStream;
		}

		public byte[] CompressString(string input)
		{
			if (input == null)
			{
				throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString(string.Empty, 7));
			}
			using (MemoryStream memoryStream = new MemoryStream(TextEncoding.GetBytes(input)))
			{
				using (Stream stream = CompressStream(memoryStream))
				{
					return Guard.ReadAllBytes(stream);
				}
			}
		}

		public byte[] DecompressString(string input)
		{
			if (input == null)
			{
				throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString(string.Empty, 5));
			}
			using (MemoryStream memoryStream = new MemoryStream(PdfUtilities.ToRawBytes(input)))
			{
				using (Stream stream = DecompressStream(memoryStream))
				{
					return Guard.ReadAllBytes(stream);
				}
			}
		}

		public byte[] Decompress(byte[] input)
		{
			if (input == null)
			{
				throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString(string.Empty, 5));
			}
			if (input.Length == 0)
			{
				return input;
			}
			using (MemoryStream memoryStream = new MemoryStream(input))
			{
				using (Stream stream = DecompressStream(memoryStream))
				{
					return Guard.ReadAllBytes(stream);
				}
			}
		}

		public Stream DecompressStream(Stream inputStream)
		{
			if (inputStream == null)
			{
				throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString(string.Empty, 4));
			}
			MemoryStream memoryStream = new MemoryStream();
			InflateStream inflateStream = new InflateStream(inputStream);
			byte[] array = new byte[32];
			int count;
			while ((count = inflateStream.Read(array, 0, array.Length)) > 0)
			{
				memoryStream.Write(array, 0, count);
			}
			return memoryStream;
		}

		static FlateFilter()
		{
			PdfFilterType filterType = PdfFilterType.FlateDecode;
			filterName = filterType.ToString();
		}
	}
}
