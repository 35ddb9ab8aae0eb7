using System;
using System.Collections;
using System.Text;
using System.IO;
using System.Globalization;
using System.Security.Cryptography;

namespace LanriVia
{
	internal class PdfWriter : ElementListBase, IDisposable
	{

		private BaseElement trailer;

		private IDocumentInfoCache target;

		private InfoRegistry registry;

		private int writtenCount = 1;

		private DocumentContext context;

		private Hashtable mappedObjects;

		private System.Collections.ArrayList writtenEntries;

		private PdfObjectWriter objectStream;

		internal IDocumentInfoCache Target
		{
			get
			{
				return target;
			}
			set
			{
				if (value == null)
				{
					throw new Exception(DradaVexPdf.PdfDocumentControl.DecryptString("", 10));
				}
				target = value;
			}
		}

		internal bool Compressed
		{
			get
			{
				return registry.ᜆ();
			}
			set
			{
				registry.ᜁ(value);
			}
		}

		public PdfWriter(DocumentContext A_0)
		{
			if (A_0 == null)
			{
				throw new Exception(DradaVexPdf.PdfDocumentControl.DecryptString("", 11));
			}
			this.context = A_0;
			this.registry = new InfoRegistry();
			this.trailer = this.registry.ᜇ();
			this.registry.ᜁ(A_0);
		}

		public PdfWriter(DocumentContext A_0, InfoRegistry A_1)
		{
			if (A_0 == null)
			{
				throw new Exception(DradaVexPdf.PdfDocumentControl.DecryptString("", 16));
			}
			this.context = A_0;
			this.registry = A_1;
			this.trailer = A_1.ᜇ();
		}

		public void Dispose()
		{
			for (int i = 0; i < this.Count; i++)
			{
				PdfPageNode node = this.ᜑ(i) as PdfPageNode;
				if (node != null && !node.aas())
				{
					node.Dispose();
				}
			}
			this.Clear();
		}

		public void Write(RenderContext A_0)
		{
			if (A_0 == null)
			{
				throw new Exception(DradaVexPdf.PdfDocumentControl.DecryptString("", 8));
			}
			EnumeratorBase enumerator = this.abp();
			try
			{
				while (enumerator.MoveNext())
				{
					PdfObject item = enumerator.ᜈ();
					this.WriteObject(item, A_0);
				}
			}
			finally
			{
				IDisposable disposable = enumerator as IDisposable;
				if (disposable != null)
				{
					disposable.Dispose();
				}
			}
			if (this.objectStream != null)
			{
				this.WriteObject(this.objectStream, A_0);
			}
			this.WriteSecurityEntries();
			this.WriteInfoEntry();
			this.registry.ᜂ(A_0);
		}

		public void Relink(PdfObject A_0, PdfObject A_1)
		{
			this.registry.ᜁ(A_0, A_1);
		}

		public override void abm(PdfObject A_0)
		{
			if (A_0 == null)
			{
				throw new Exception(DradaVexPdf.PdfDocumentControl.DecryptString("", 18));
			}
			if (A_0 is PdfReference)
			{
				A_0 = (A_0 as PdfReference).ᣉ();
			}
			if (this.ᜐ(A_0))
			{
				return;
			}
			base.abm(A_0);
		}

		internal void WriteObject(PdfObject A_0, RenderContext A_1)
		{
			if (A_1 == null)
			{
				throw new Exception(DradaVexPdf.PdfDocumentControl.DecryptString("", 18));
			}
			if (A_0 == null)
			{
				throw new Exception(DradaVexPdf.PdfDocumentControl.DecryptString("", 18));
			}
			if (A_0 is PdfPageNode && (A_0 as PdfPageNode).aas())
			{
				return;
			}
			if (A_0 is PdfEncryptionKey && !(A_0 as PdfEncryptionKey).aoa())
			{
				return;
			}
			if (this.writtenEntries == null)
			{
				this.writtenEntries = new System.Collections.ArrayList();
			}
			ObjectEntry entry = this.ResolveState(A_0);
			if (this.writtenEntries.Contains(entry))
			{
				return;
			}
			this.writtenEntries.Add(entry);
			if (A_0 is DocumentNavigation)
			{
				this.trailer.ᝰ(DradaVexPdf.PdfDocumentControl.DecryptString("", 18), entry);
				if (this.context.ajo() == FlagResult.Ready || this.context.ajo() == FlagResult.ᜂ)
				{
					this.trailer.ᝮ(DradaVexPdf.PdfDocumentControl.DecryptString("", 18), this.DocumentId);
				}
			}
			this.context.ajb(entry);
			bool flag = false;
			if (!(A_0 is PdfWriterBase) && !(A_0 is PdfEncryptionKey) && !(A_0 is DocumentNavigation))
			{
				flag = !(A_0 is ICustomRenderer);
			}
			if (flag && this.registry.ᜆ() && entry.ᜆ() == 0)
			{
				this.AddToObjectStream(A_0, entry);
			}
			else
			{
				this.registry.ᜁ(A_1.ᜉ(), entry);
				this.WriteIndirectObject(A_0, entry, A_1);
				if (A_0 == this.objectStream)
				{
					this.objectStream = null;
				}
			}
			this.writtenCount++;
			if (A_0 is IEntryValue)
			{
				(A_0 as IEntryValue).ᝰ(A_1);
			}
		}

		private void AddToObjectStream(PdfObject A_0, ObjectEntry A_1)
		{
			if (this.objectStream == null)
			{
				this.objectStream = new PdfObjectWriter(this.context);
			}
			this.objectStream.ObjectCount();
			this.registry.ᜁ(this.objectStream, A_1);
			this.objectStream.WriteObject(A_0, A_1);
			if (this.objectStream.ObjectCount() >= 100)
			{
				this.abm(this.objectStream);
				this.objectStream = null;
			}
		}

		private void WriteIndirectObject(PdfObject A_0, ObjectEntry A_1, RenderContext A_2)
		{
			A_2.ᜇ((A_1.ᜅ()).ToString(CultureInfo.InvariantCulture));
			A_2.ᜇ(DradaVexPdf.PdfDocumentControl.DecryptString("", 6));
			A_2.ᜇ((A_1.ᜆ()).ToString(CultureInfo.InvariantCulture));
			A_2.ᜇ(DradaVexPdf.PdfDocumentControl.DecryptString("", 6));
			A_2.ᜇ(DradaVexPdf.PdfDocumentControl.DecryptString("", 6));
			A_2.ᜇ(DradaVexPdf.PdfDocumentControl.DecryptString("", 6));
			A_0.ᝯ(this.context.ajo());
			A_0.aaf(this.context.ajs());
			A_0.aag(this.context.ajp());
			A_0.aad(A_2);
			A_2.ᜇ(DradaVexPdf.PdfDocumentControl.DecryptString("", 6));
			A_2.ᜇ(DradaVexPdf.PdfDocumentControl.DecryptString("", 6));
			A_2.ᜇ(DradaVexPdf.PdfDocumentControl.DecryptString("", 6));
		}

		internal ObjectEntry ResolveState(PdfObject A_0)
		{
			bool flag = false;
			EntryWrapper wrapper = A_0 as EntryWrapper;
			if (EntryWrapper.ᜃ(wrapper, null))
			{
				A_0 = wrapper.ᜃ();
				A_0 = this.LookupMapped(A_0);
				flag = wrapper.ᜄ();
			}
			if (A_0 is PdfReference)
			{
				A_0 = (A_0 as PdfReference).ᣉ();
			}
			bool created;
			ObjectEntry result = registry.ᜁ(A_0, out created);
			if (created && !flag)
			{
				this.abm(A_0);
			}
			return result;
		}

		internal void MapObject(PdfObject A_0, PdfObject A_1)
		{
			if (mappedObjects == null)
			{
				mappedObjects = new Hashtable();
			}
			mappedObjects[(object)A_0] = A_1;
			IEntryValue value = (A_0 as IEntryValue);
			while (value != null && value.ᡥ() != null)
			{
				value = value.ᡥ();
				mappedObjects[(object)value] = A_1;
			}
		}

		internal PdfObject LookupMapped(PdfObject A_0)
		{
			if (mappedObjects == null)
			{
				mappedObjects = new Hashtable();
			}
			PdfObject mapped = (mappedObjects[(object)A_0] as PdfObject);
			if (mapped == null)
			{
				mapped = A_0;
			}
			return mapped;
		}

		private void WriteSecurityEntries()
		{
			ExclusiveLock security = this.context.ᜭ() as ExclusiveLock;
			if (security.ᜋ())
			{
				ObjectEntry entry = this.ResolveState(security.ᜍ());
				this.trailer.ᝰ(DradaVexPdf.PdfDocumentControl.DecryptString("", 0), entry);
				this.trailer.ᝰ(DradaVexPdf.PdfDocumentControl.DecryptString("", 0), security.ᜍ().ᡭ());
			}
		}

		private ItemList DocumentId
		{
			get
			{
				using (RandomNumberGenerator random = RandomNumberGenerator.Create())
				{
					PdfString first = new PdfString(this.CreateRandomBytes(random));
					PdfString second = new PdfString(this.CreateRandomBytes(random));
					first.ᜇ(false);
					second.ᜇ(false);
					ItemList list = new ItemList();
					list.ᜉ(first);
					list.ᜉ(second);
					return list;
				}
			}
		}

		private byte[] CreateRandomBytes(RandomNumberGenerator A_0)
		{
			byte[] array = new byte[16];
			A_0.GetBytes(array);
			return array;
		}

		private void WriteInfoEntry()
		{
			if (this.Target != null)
			{
				ObjectEntry entry = this.ResolveState(this.target as DocumentInfoCache);
				this.trailer.ᝰ(DradaVexPdf.PdfDocumentControl.DecryptString("", 0), entry);
			}
		}
	}
}
