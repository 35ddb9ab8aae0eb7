/*
 * Keeps a list of certificates and searches it linearly by serial number, subject or issuer,
 * returning the first match or null. ItemLoader fills that list from a certificate store or a PFX
 * file and forwards its lookups to it after its own null checks. When disposed, it disposes each
 * certificate. SortKey orders pairs by an integer rank and then by a float weight.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace LanriVia
{
	/// <summary>
	/// Add refuses null, so the lookups below can dereference every item they read.
	/// </summary>
	internal class ItemCollection : System.Collections.CollectionBase
	{
		public NativeCertificate this[int index]
		{
			get
			{
				// The as cast yields null, instead of throwing, for a stored object that is not a
				// NativeCertificate.
				return List[index] as NativeCertificate;
			}
		}

		public int Add(NativeCertificate item)
		{
			if (item == null)
			{
				throw new System.Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 14));
			}
			return base.List.Add(item);
		}

		public NativeCertificate FindByKey(byte[] key)
		{
			if (key == null)
			{
				throw new System.Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 14));
			}
			int count = this.Count;
			for (int i = 0; i < count; i++)
			{
				NativeCertificate item = this[i];
				// Serial numbers are compared byte by byte; an item whose serial number is null
				// makes KeysEqual throw rather than be skipped.
				if (this.KeysEqual(item.GetSerialNumber(), key))
				{
					return item;
				}
			}
			return null;
		}

		public NativeCertificate FindByName(string name)
		{
			if (name == null)
			{
				throw new System.Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 7));
			}
			int count = this.Count;
			for (int i = 0; i < count; i++)
			{
				NativeCertificate item = this[i];
				// This is exact, case-sensitive string equality on the subject; when subjects
				// repeat, the earliest added item wins.
				if (item.GetSubject() == name)
				{
					return item;
				}
			}
			return null;
		}

		public NativeCertificate FindByTag(string tag)
		{
			if (tag == null)
			{
				throw new System.Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 19));
			}
			int count = this.Count;
			for (int i = 0; i < count; i++)
			{
				NativeCertificate item = this[i];
				if (item.GetIssuer() == tag)
				{
					return item;
				}
			}
			return null;
		}

		/// <summary>
		/// Arrays of different length are unequal without a byte scan; e.g. {1,2} against {1,2,3}
		/// gives false, and {1,2} against {1,3} stops at index 1.
		/// </summary>
		private bool KeysEqual(byte[] first, byte[] second)
		{
			if (first == null)
			{
				throw new System.Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 9));
			}
			if (second == null)
			{
				throw new System.Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 9));
			}
			if (first.Length != second.Length)
			{
				return false;
			}
			for (int i = 0; i < first.Length; i++)
			{
				if (first[i] != second[i])
				{
					return false;
				}
			}
			return true;
		}
	}

	internal partial class ItemLoader : NativeCertificateList, System.IDisposable
	{
		/// <summary>
		/// Set by the constructor's Load call and cleared by Dispose.
		/// </summary>
		private ItemCollection items;

		private bool disposed;

		public ItemCollection GetItems()
		{
			return this.items;
		}

		public ItemLoader()
		{
			// Opens the store named by ElementSpec.MY.
			this.Load(ElementSpec.MY);
		}

		public ItemLoader(ElementSpec spec)
		{
			this.Load(spec);
		}

		public ItemLoader(string path, string password)
		{
			this.Load(path, password);
		}

		public void Dispose()
		{
			// A second call does nothing; the items are disposed once and the field is cleared.
			if (!this.disposed)
			{
				if (this.items != null)
				{
					int count = this.GetItems().Count;
					for (int i = 0; i < count; i++)
					{
						this.GetItems()[i].Dispose();
					}
					this.items = null;
				}
				this.disposed = true;
				System.GC.SuppressFinalize(this);
			}
		}

		public NativeCertificate FindByKey(byte[] key)
		{
			if (key == null)
			{
				throw new System.Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 13));
			}
			// This needs an undisposed loader, since Dispose sets items to null.
			return this.items.FindByKey(key);
		}

		public NativeCertificate FindByName(string name)
		{
			if (name == null)
			{
				throw new System.Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 3));
			}
			return this.items.FindByName(name);
		}

		public NativeCertificate FindByTag(string tag)
		{
			if (tag == null)
			{
				throw new System.Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 4));
			}
			return this.items.FindByTag(tag);
		}

		private void Load(string path, string password)
		{
			// Checking up front makes a missing path give a FileNotFoundException carrying the
			// path, rather than a null data array from ReadFile.
			if (!System.IO.File.Exists(path))
			{
				throw new System.IO.FileNotFoundException(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 6), path);
			}
			byte[] data = ReadFile(path);
			this.Load(data, password);
		}

		private static byte[] ReadFile(string path)
		{
			if (System.IO.File.Exists(path))
			{
				System.IO.FileStream stream = System.IO.File.OpenRead(path);
				try
				{
					// The whole file is read into one array sized from the stream length.
					int length = (int)stream.Length;
					byte[] data = new byte[length];
					stream.Seek(0, System.IO.SeekOrigin.Begin);
					stream.Read(data, 0, length);
					return data;
				}
				finally
				{
					if (stream != null)
					{
						((System.IDisposable)stream).Dispose();
					}
				}
			}
			else
			{
				// Through Load, this is reached only if the file vanishes after Load's own check.
				return null;
			}
		}
	}

	internal class SortKey : System.IComparable
	{
		private int rank;

		private float weight;

		public int Rank()
		{
			return this.rank;
		}

		public float Weight()
		{
			return this.weight;
		}

		public SortKey(int rank, float weight)
		{
			this.rank = rank;
			this.weight = weight;
		}

		public override string ToString()
		{
			System.Text.StringBuilder builder = new System.Text.StringBuilder();
			builder.Append(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 11));
			builder.Append(this.rank);
			builder.Append(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 11));
			builder.Append(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 11));
			builder.Append(this.weight);
			builder.Append(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 11));
			return builder.ToString();
		}

		public int CompareTo(object obj)
		{
			if (obj == null)
			{
				throw new System.Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 11));
			}
			SortKey other = obj as SortKey;
			if (other == null)
			{
				throw new System.Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 11));
			}
			// Rank decides first and weight breaks ties. E.g. for (2, 0.5) against (2, 1.5) the
			// ranks are equal and 0.5 is neither greater nor equal, so the result is -1 and the
			// first key sorts earlier.
			if (this.Rank() > other.Rank())
			{
				return 1;
			}
			if (this.Rank() != other.Rank())
			{
				return -1;
			}
			if (this.Weight() > other.Weight())
			{
				return 1;
			}
			if (this.Weight() != other.Weight())
			{
				return -1;
			}
			return 0;
		}
	}
}
