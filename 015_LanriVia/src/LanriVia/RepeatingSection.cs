/*
 * An abstract section that keeps a header list and a content list and writes them into its own
 * entries just before output. The constructor calls Initialize, which adds a count from
 * ComputeRowCount unless that key already exists. Because this happens in the base constructor, a
 * subclass's ComputeRowCount runs before that subclass's constructor body. Process rejects a null
 * writer, then calls AddItems and Finish before base processing.
 */
using System;
using DradaVexPdf;

namespace LanriVia
{
	internal abstract class RepeatingSection : ContentBase
	{
		private ElementList header;
		private ElementList content;

		protected abstract int ComputeRowCount();

		public ElementList GetContent()
		{
			return content;
		}

		public void SetContent(ElementList value)
		{
			if (content != value)
				content = value;
		}

		public ElementList GetHeader()
		{
			return header;
		}

		public void SetHeader(ElementList value)
		{
			if (header != value)
				header = value;
		}

		public RepeatingSection()
		{
			Initialize();
		}

		public override void Process(FilteredStreamWriter writer)
		{
			if (writer == null)
				throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("", 5));
			AddItems();
			Finish();
			base.Process(writer);
		}

		private void Initialize()
		{
			int index = 15;
			if (!Contains(RepeatingCanvasInPdfPageEventParams.DecodeString("", index)))
			{
				IntegerElement count = new IntegerElement((long)ComputeRowCount());
				Add(RepeatingCanvasInPdfPageEventParams.DecodeString("", index), (IPdfObject)count);
			}
		}

		protected virtual void AddItems()
		{
			int index = 10;
			if (!Contains(RepeatingCanvasInPdfPageEventParams.DecodeString("", index)))
				Add(RepeatingCanvasInPdfPageEventParams.DecodeString("", index), (IPdfObject)GetHeader());
			// This checks the same key as the header step, so content is added only if that key is
			// still absent.
			if (!Contains(RepeatingCanvasInPdfPageEventParams.DecodeString("", index)))
				Add(RepeatingCanvasInPdfPageEventParams.DecodeString("", index), (IPdfObject)GetContent());
		}

		/// <summary>
		/// This is an empty hook that runs after AddItems and before base processing.
		/// </summary>
		protected virtual void Finish()
		{
		}
	}
}
