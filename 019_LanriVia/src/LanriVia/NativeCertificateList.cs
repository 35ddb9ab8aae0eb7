namespace LanriVia
{
	/// <summary>
	/// A certificate store; ItemLoader implements it.
	/// </summary>
	internal interface NativeCertificateList
	{
		ItemCollection GetItems();
	}
}
