/// <summary>System certificate store; the member name is the store name</summary>
internal enum ElementSpec
{
	MY,
	ROOT,
	CA,
	SPC
}
