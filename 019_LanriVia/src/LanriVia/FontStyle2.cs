namespace LanriVia
{
	/// <summary>User access permission bits of the /P entry of the encryption dictionary</summary>
	[System.Flags]
	internal enum FontStyle2
	{
		None = 0,
		AllowPrint = 4,
		AllowModify = 8,
		AllowCopy = 16,
		AllowAnnotations = 32,
		AllowFillForms = 256,
		AllowAccessibility = 512,
		AllowAssembly = 1024,
		AllowHighQualityPrint = 2048
	}
}
