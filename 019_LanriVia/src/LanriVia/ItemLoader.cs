/*
 * Fills the loader's items with one CertificateContext per certificate, read either from a
 * current-user system store or from PFX data. Each Load starts a new collection, so an earlier
 * load's items are dropped.
 */
using System.Security.Cryptography.X509Certificates;

namespace LanriVia
{
	internal partial class ItemLoader
	{
		/// <summary>Loads the certificates of the current user's system store</summary>
		private void Load(ElementSpec spec)
		{
			this.items = new ItemCollection();
			// The store is opened by the string form of spec.
			X509Store store = new X509Store(spec.ToString(), StoreLocation.CurrentUser);
			store.Open(OpenFlags.ReadOnly);
			try
			{
				foreach (X509Certificate2 certificate in store.Certificates)
				{
					this.items.Add(new CertificateContext(CryptApi.CreateContext(certificate)));
				}
			}
			finally
			{
				// The store is closed in finally, so it is released even if building a context
				// throws.
				store.Close();
			}
		}

		/// <summary>Loads the certificates of a PFX file's data</summary>
		private void Load(byte[] data, string password)
		{
			this.items = new ItemCollection();
			X509Certificate2Collection certificates = new X509Certificate2Collection();
			// A wrong password makes Import throw before any item is added.
			certificates.Import(data, password, X509KeyStorageFlags.Exportable);
			foreach (X509Certificate2 certificate in certificates)
			{
				this.items.Add(new CertificateContext(CryptApi.CreateContext(certificate)));
			}
		}
	}
}
