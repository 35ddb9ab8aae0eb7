namespace LanriVia
{
	/// <summary>A stream filter: encodes the data a document writes and decodes the data it reads</summary>
	internal interface CodecBase
	{
		DecoderStatus Kind { get; }

		/// <summary>The PDF name of the filter</summary>
		string Name { get; }

		byte[] Encode(byte[] data);

		byte[] Decode(byte[] data);
	}
}
