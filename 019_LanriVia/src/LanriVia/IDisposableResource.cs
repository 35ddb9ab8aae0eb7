namespace LanriVia
{
	/// <summary>An object that tells whether it was disposed</summary>
	internal interface IDisposableResource
	{
		bool IsDisposed();
	}
}
