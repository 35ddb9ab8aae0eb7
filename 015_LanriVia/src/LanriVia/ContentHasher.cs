/*
 * Hashes a FrameSequence by having PdfUtilities.WriteContent serialize it into a memory stream,
 * then rewinding that stream and hashing it. One hash algorithm is shared and created on first
 * use: MD5 if it can be constructed, otherwise SHA-1. Hashing runs under a type-wide lock, and
 * creating the algorithm runs under syncRoot.
 */
using System;
using System.IO;
using System.Security.Cryptography;

namespace LanriVia
{
	internal sealed class ContentHasher
	{
		private static object syncRoot;

		private static HashAlgorithm hashAlgorithm;

		private static HashAlgorithm Hasher
		{
			get
			{
				lock (syncRoot)
				{
					if (hashAlgorithm == null)
					{
						try
						{
							hashAlgorithm = new MD5CryptoServiceProvider();
						}
						catch
						{
							hashAlgorithm = new SHA1CryptoServiceProvider();
						}
					}
				}
				return hashAlgorithm;
			}
		}

		public static byte[] ComputeHash2(FrameSequence content)
		{
			if (content == null)
			{
				throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 8));
			}
			lock (typeof(ContentHasher))
			{
				using (MemoryStream memoryStream = new MemoryStream())
				{
					PdfUtilities.WriteContent(memoryStream, content);
					// Writing leaves the position at the end, so without this rewind ComputeHash
					// would read no bytes.
					memoryStream.Position = 0L;
					return Hasher.ComputeHash(memoryStream);
				}
			}
		}

		static ContentHasher()
		{
			syncRoot = new object();
			hashAlgorithm = null;
		}
	}
}
