/*
 * Exception raised for license decoding or validation failures, optionally wrapping a cause.
 */
using System;

namespace LanriVia
{
	internal class LicenseException : Exception
	{

		public LicenseException(string A_0) : this(A_0, null)
		{
		}

		public LicenseException(string A_0, Exception A_1) : base(A_0, A_1)
		{
		}
	}
}
