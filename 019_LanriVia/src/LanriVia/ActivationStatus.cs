namespace LanriVia
{
	/// <summary>Activation state of a licence entry</summary>
	internal enum ActivationStatus
	{
		Active,
		Inactive
	}

	/// <summary>Whether a licence entry has an expiry date</summary>
	internal enum LicenseLevel
	{
		Limited,
		Unlimited
	}
}
