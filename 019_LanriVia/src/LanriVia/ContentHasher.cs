using System;
using System.IO;
using System.Security.Cryptography;

namespace LanriVia
{
	internal sealed class ContentHasher
	{
		private static object syncRoot = new object();

		private static HashAlgorithm hashAlgorithm;

		private static HashAlgorithm GetHashAlgorithm()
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

		public static byte[] ComputeContentHash(INode A_0)
		{
			if (A_0 == null)
			{
				throw new Exception("Argument AObject is null!");
			}
			lock (typeof(ContentHasher))
			{
				using (MemoryStream memoryStream = new MemoryStream())
				{
					PdfHelper.WriteContentToStream(memoryStream, A_0);
					memoryStream.Position = 0L;
					return GetHashAlgorithm().ComputeHash(memoryStream);
				}
			}
		}
	}
}
