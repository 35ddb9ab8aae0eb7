using System;
using System.Collections;
using System.IO;
using System.Text;
using DradaVexPdf;

namespace LanriVia
{
	[Serializable]
	internal class ContentBuffer : PdfDictionary, IDisposableResource, IDisposable, IObjectHolder
	{
		private System.Collections.ArrayList filters;
		protected System.IO.MemoryStream buffer;
		private bool filtersPending;
		private bool disposed;
		private bool encrypted;
		private bool locked;
		public bool isSerialized;

		public byte[] ToBytes()
		{
			return this.GetBufferBytes();
		}

		public void SetBytes(byte[] data)
		{
			filters.Clear();
			buffer.SetLength(0L);
			buffer.Position = 0L;
			if (data != null)
				this.Write(data);
		}

		public long Length()
		{
			return buffer.Length;
		}

		protected CodecBase[] GetItems()
		{
			return (CodecBase[])filters.ToArray(typeof(CodecBase));
		}

		internal virtual bool HasPendingItems()
		{
			if (filters.Count != 0)
				return filtersPending;
			return false;
		}

		internal virtual void SetSplittable(bool value)
		{
			if (filtersPending == value)
				return;
			filtersPending = value;
		}

		internal RepeatingCanvasCollection GetObjectTable()
		{
			return this.objectTable;
		}

		public bool IsDisposed()
		{
			return this.disposed;
		}

		public bool IsFinalized()
		{
			return this.encrypted;
		}

		private RepeatingCanvasCollection objectTable = new RepeatingCanvasCollection();

		public ContentBuffer()
		{
			this.Initialize();
		}

		public ContentBuffer(PdfDictionary source, byte[] data) : base(source)
		{
			int msgId = 17;
			if (data == null)
				throw new System.Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("%?&S%V;R%H/M#_\"J#S?V:{?H$J&H*?*J,J$_-{!N3W8", msgId));
			this.Initialize();
			filtersPending = false;
			buffer.Write(data, 0, data.Length);
		}

		public override void Dispose()
		{
			if (this.disposed)
				return;
			base.Dispose();
			if (filters != null)
			{
				filters.Clear();
				filters = null;
			}
			if (buffer != null)
			{
				buffer.Close();
				buffer = null;
			}
			this.disposed = true;
		}

		public long Write(string text)
		{
			byte[] bytes;
			int msgId = 16;
			if (text == null)
				throw new System.Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("%?$Q9Z\"(U?*G86_\"_M%:!", msgId));
			if (PdfHelper.HasMultiByteChars(text))
				bytes = PdfHelper.EncodeUnicodeBigEndian(text, true);
			else
				bytes = System.Text.Encoding.ASCII.GetBytes(text);
			buffer.Write(bytes, 0, bytes.Length);
			return bytes.Length;
		}

		public long Write(byte[] data)
		{
			int msgId = 11;
			if (data == null)
				throw new System.Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("{d!x(\\%K?\\*m/F8M0", msgId));
			buffer.Write(data, 0, data.Length);
			return data.Length;
		}

		public void ProcessItems()
		{
			int msgId = 3;
			IPdfElement filter = this[RepeatingCanvasInPdfPageEventParams.DecodeString("!%8\\8h(J/m&F", msgId)];
			if (filter is PageWrapper)
				filter = (filter as PageWrapper).Inner;
			if (filter != null)
			{
				if (filter is TextValue)
				{
					TextValue filterName = filter as TextValue;
					this.SetBytes(this.DecodeWithFilter(this.ToBytes(), filterName.Text));
				}
				else if (filter is ElementList)
				{
					foreach (IPdfElement element in filter as ElementList)
					{
						string text = (element as TextValue).Text;
						if (text == null)
							throw new System.Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("", msgId));
						this.SetBytes(this.DecodeWithFilter(this.ToBytes(), text));
					}
				}
				else
				{
					throw new System.Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("", msgId));
				}
			}
			RemoveByName(RepeatingCanvasInPdfPageEventParams.DecodeString("+%*_8V?8V", msgId));
			filtersPending = true;
		}

		public void Encrypt(PdfSecurityHandler securityHandler, long objectNumber)
		{
			if (securityHandler == null || this.encrypted)
				return;
			this.encrypted = true;
			this.SetBytes(securityHandler.ComputeObjectKey(objectNumber, this.ToBytes(), false));
		}

		public void MarkFinalized()
		{
			this.encrypted = true;
		}

		void PdfArray.ReadFrom(PdfSecurityHandler handler, long objectNumber)
		{
			this.Encrypt(handler, objectNumber);
		}

		void PdfArray.Close()
		{
			this.MarkFinalized();
		}

		public void Lock()
		{
			this.locked = true;
		}

		public override void Serialize(PdfStreamWriter writer)
		{
			int msgId = 19;
			if (writer == null)
				throw new System.Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("", msgId));
			this.RegisterWriterFilter(writer);
			long position = buffer.Length;
			long length = buffer.Length;
			PdfStreamWriter objectWriter = new PdfStreamWriter((System.IO.Stream)buffer);
			objectWriter.Owner = writer.Owner;
			int count = this.GetObjectTable().Count;
			for (int i = 0; i < count; i++)
				this.GetObjectTable().GetItem(i).WriteTo(objectWriter);
			if (writer.Owner.IsActive())
				this.GetObjectTable().Clear();
			objectWriter.Flush();
			byte[] bytes = objectWriter.Bytes;
			bytes = this.EncodeWithFilters(bytes);
			if (!this.locked)
				bytes = this.EncryptData(bytes, writer);
			this.SetElementByName(RepeatingCanvasInPdfPageEventParams.DecodeString(" 8+-dw:0\"`{>h", msgId), new LongItem((long)bytes.Length));
			if (!this.isSerialized)
				this.SimplifyFilterArray();
			base.Serialize(writer);
			writer.WriteString(RepeatingCanvasInPdfPageEventParams.DecodeString(" 8/+\"", msgId));
			writer.WriteString(RepeatingCanvasInPdfPageEventParams.DecodeString(" 8/+\"", msgId));
			writer.WriteBytes(bytes);
			writer.WriteString(RepeatingCanvasInPdfPageEventParams.DecodeString(" 8/+\"", msgId));
			writer.WriteString(RepeatingCanvasInPdfPageEventParams.DecodeString(" 8/+\"", msgId));
			writer.WriteString(RepeatingCanvasInPdfPageEventParams.DecodeString(" 8/+\"", msgId));
			objectWriter.Dispose();
			buffer.Position = position;
			buffer.SetLength(length);
		}

		internal void SetBuffer(System.IO.MemoryStream stream)
		{
			if (stream == null)
				throw new System.Exception(RepeatingCanvasInPdfPageEventParams.DecodeString(";%m:`%g;G46", 14));
			this.buffer = stream;
		}

		internal void ReplaceContent(string text)
		{
			if (text == null)
				throw new System.Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("/5)w8V;A86Y(Q8S\"K", 16));
			this.buffer.SetLength(0L);
			this.Write(text);
		}

		internal void ReplaceContent(byte[] data)
		{
			if (data == null)
				throw new System.Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("0%+}h{>h8V;A86Y(Q8S\"K", 7));
			this.buffer.SetLength(0L);
			this.Write(data);
		}

		private byte[] DecodeWithFilter(byte[] data, string filterName)
		{
			int msgId = 0;
			if (data == null)
				throw new System.Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("!?*V8+90X5*/:", msgId));
			if (filterName == null)
				throw new System.Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("!?*V8+90X5*/:", msgId));
			if (data.Length == 0)
				return data;
			CodecBase filter = this.CreateFilter(filterName);
			return this.ApplyPredictor(filter.Decode(data), filterName);
		}

		private CodecBase CreateFilter(string filterName)
		{
			int msgId = 16;
			if (filterName == null)
				throw new System.Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("{m`&S84V+S%G", msgId));
			if (filterName == RepeatingCanvasInPdfPageEventParams.DecodeString("", msgId))
				return new FlateStreamFilter();
			if (filterName == RepeatingCanvasInPdfPageEventParams.DecodeString(" ", msgId))
				return new LzwDecoder();
			throw new System.Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("{m`&S84V+S%G", msgId) + filterName);
		}

		private byte[] ApplyPredictor(byte[] data, string filterName)
		{
			int msgId = 7;
			if (!(filterName == RepeatingCanvasInPdfPageEventParams.DecodeString(" ", msgId)))
				return data;
			IPdfElement element = this[RepeatingCanvasInPdfPageEventParams.DecodeString("<?<X+X%<^ :", msgId)];
			if (element == null)
				return data;
			PdfDictionary decodeParams = element as PdfDictionary;
			if (decodeParams == null)
				throw new System.Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("", msgId));
			int predictor = (int)(decodeParams[RepeatingCanvasInPdfPageEventParams.DecodeString("", msgId)] as LongItem).GetValue();
			if (predictor == 1)
				return data;
			if (predictor == 2)
				throw new System.Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("", msgId));
			if (predictor >= 16 || predictor <= 2)
				throw new System.Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("*(\"~&~*m/F9A:", msgId) + predictor.ToString());
			int colors = 1;
			int bitsPerComponent = 1;
			element = decodeParams[RepeatingCanvasInPdfPageEventParams.DecodeString("", msgId)];
			if (element != null)
				colors = (int)(element as LongItem).GetValue();
			element = decodeParams[RepeatingCanvasInPdfPageEventParams.DecodeString("", msgId)];
			if (element != null)
				bitsPerComponent = (int)(element as LongItem).GetValue();
			element = decodeParams[RepeatingCanvasInPdfPageEventParams.DecodeString("", msgId)];
			if (element != null)
				(element as LongItem).GetValue();
			return PngFilter.FilterScanlines(data, colors * bitsPerComponent);
		}

		private void SimplifyFilterArray()
		{
			int msgId = 19;
			ElementList filterList = this[RepeatingCanvasInPdfPageEventParams.DecodeString("8Y+]/M! :", msgId)] as ElementList;
			if (filterList != null && filterList.Count == 1)
				base.SetElementByName(RepeatingCanvasInPdfPageEventParams.DecodeString("8Y+]/M! :", msgId), filterList.GetItem(0));
		}

		private void Initialize()
		{
			buffer = new System.IO.MemoryStream();
			filters = new System.Collections.ArrayList();
			filtersPending = true;
		}

		private byte[] GetBufferBytes()
		{
			return buffer.ToArray();
		}

		private byte[] EncodeWithFilters(byte[] data)
		{
			int msgId = 6;
			byte[] bytes = data;
			if (!this.HasPendingItems())
				return bytes;
			ElementList filterNames = new ElementList();
			for (int i = this.GetItems().Length - 1; i >= 0; i--)
			{
				CodecBase filter = this.GetItems()[i];
				if (filter != null && (int)filter.Kind != 0)
				{
					filterNames.AddElement(MakeKey(filter.Name));
					bytes = filter.Encode(bytes);
				}
			}
			this.SetElementByName(RepeatingCanvasInPdfPageEventParams.DecodeString("", msgId), filterNames);
			return bytes;
		}

		internal byte[] EncryptData(byte[] data, PdfStreamWriter writer)
		{
			int msgId = 8;
			if (data == null)
				throw new System.Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("", msgId));
			if (writer == null)
				throw new System.Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("", msgId));
			ElementWalker walker = writer.Owner;
			FontScope scope = walker.Outlines;
			if (scope.IsReady())
				data = scope.Font().ComputeObjectKey(walker.Template().ObjectId, data, true);
			return data;
		}

		private void RegisterWriterFilter(PdfStreamWriter writer)
		{
			int msgId = 3;
			if (writer == null)
				throw new System.Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("", msgId));
			ElementWalker walker = writer.Owner;
			if ((int)walker.Zoom == 0)
				return;
			CodecBase filter = writer.GetOrAddObject(DecoderStatus.Flate);
			if (!filters.Contains(filter))
				filters.Add(filter);
			FlateStreamFilter flateFilter = filter as FlateStreamFilter;
			if (flateFilter != null)
				flateFilter.Compression = walker.Zoom;
		}
	}
}
