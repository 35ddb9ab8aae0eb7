using System;
using System.IO;
using DradaVexPdf;

namespace LanriVia
{
	internal class PdfObjectWriter : PdfWriterBase
	{
		internal int ObjectCount()
		{
			return this.offsets.Count;
		}

		internal PdfObjectWriter(DocumentContext A_0)
		{
			if (A_0 == null)
			{
				throw new Exception(PdfDocumentControl.DecryptString("", 0));
			}
			this.documentContext = A_0;
			this.objectData = new MemoryStream(1000);
			this.renderContext = new RenderContext(this.objectData);
			this.renderContext.SetDocumentContext(this.documentContext);
			this.offsets = new OffsetTable(16);
		}

		public void WriteObject(PdfObject A_0, ObjectEntry A_1)
		{
			long num = this.renderContext.GetPosition();
			this.offsets[num] = A_1.GetObjectNumber();
			ExclusiveLock exclusiveLock = this.documentContext.GetSyncRoot() as ExclusiveLock;
			exclusiveLock.Enter();
			A_0.WriteDocument(this.renderContext);
			exclusiveLock.Exit();
		}

		public int GetOffset(long A_0)
		{
			return this.offsets.IndexOfKey(A_0);
		}

		public override void WriteDocument(RenderContext A_0)
		{
			using (MemoryStream memoryStream = new MemoryStream((int)this.objectData.Length + 100))
			{
				using (this.writer = new StreamWriter(memoryStream))
				{
					this.WriteOffsetTable();
					this.writer.Flush();
					this.SetEntry(PdfDocumentControl.DecryptString("", 19), new CountEntry(this.writer.BaseStream.Position));
					this.WriteObjectData();
					this.writer.Flush();
					this.SetData(memoryStream.ToArray());
				}
			}
			this.SetEntry(PdfDocumentControl.DecryptString("", 19), new CountEntry((long)this.offsets.Count));
			this.SetEntry(PdfDocumentControl.DecryptString("", 19), new ChildEntry(PdfDocumentControl.DecryptString("", 19)));
			base.WriteDocument(A_0);
		}

		private void WriteObjectData()
		{
			this.renderContext.Flush();
			byte[] array = this.objectData.ToArray();
			this.writer.BaseStream.Write(array, 0, array.Length);
		}

		private void WriteOffsetTable()
		{
			foreach (long num in this.offsets.Keys)
			{
				this.writer.Write(this.offsets[num]);
				this.writer.Write(PdfDocumentControl.DecryptString("", 17));
				this.writer.Write(num);
				this.writer.Write(PdfDocumentControl.DecryptString("", 17));
			}
		}

		private OffsetTable offsets;

		private MemoryStream objectData;

		private StreamWriter writer;

		private RenderContext renderContext;

		private DocumentContext documentContext;
	}
}
