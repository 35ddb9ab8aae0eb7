using System;

namespace LanriVia
{
	/// <summary>A certificate of a store or a PFX file, able to sign</summary>
	internal interface NativeCertificate : ICloneable, IDisposable
	{
		int GetVersion();

		byte[] GetSerialNumber();

		string GetIssuer();

		string GetSubject();

		DateTime GetValidFrom();

		DateTime GetValidTo();
	}
}
