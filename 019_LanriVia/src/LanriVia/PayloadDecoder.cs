#pragma warning disable
using System;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.Dynamic;
using System.Resources;
using System.Runtime.CompilerServices;
using System.Security;
using System.Text;

using DradaVexPdf;

namespace LanriVia
{
	internal class PayloadDecoder
	{
		public static string Decode(string value)
		{
			byte[] data = Convert.FromBase64String(RemoveFiller(value));
			byte[] result = new byte[data.Length - 1];
			byte seed = (byte)(data[0] ^ 189);
			for (int i = 1; i < data.Length; i++)
			{
				result[i - 1] = (byte)(data[i] ^ 189 ^ seed);
			}
			return ToAscii(result);
		}

		private static string RemoveFiller(string value)
		{
			if (value == null)
			{
				return null;
			}
			for (int i = 8; i < value.Length - 1; i += 8)
			{
				value = value.Remove(i, 1);
			}
			return value;
		}

		private static string ToAscii(byte[] data)
		{
			return new ASCIIEncoding().GetString(data);
		}
	}
}
