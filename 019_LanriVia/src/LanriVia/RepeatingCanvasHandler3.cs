using System;
using System.Collections;
#pragma warning disable 108,219,624,628
namespace LanriVia {
	internal class RepeatingCanvasHandler3 : PageCollection {
		int pageCount;
		PdfWriter writer;
		PdfDictionary pagesRoot;
		System.Collections.Hashtable pageCache = new System.Collections.Hashtable();
		System.Collections.ArrayList parentChain;
		bool canvasCreated;
		bool rendering;
		public RepeatingCanvasHandler3(ElementWalker walker, PdfWriter pdfWriter) : base(walker) {
			IPdfElement b;
			PageWrapper x;
			int key = 12;
			if (pdfWriter == null) {
				throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", key));
			}
			this.writer = pdfWriter;
			b = walker.Content()[DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", key)];
			this.pagesRoot = pdfWriter.ResolveObject(b) as PdfDictionary;
			this.Canvas = new RepeatingElement(this.pagesRoot, this, this.GetHost().Content());
			if (b is PageWrapper) {
				this.writer.MapReference(this.pagesRoot, this.Canvas);
				x = new PageWrapper(this.Canvas);
				walker.Content().SetElementByName(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", key), x);
			} else {
				walker.Content().SetElementByName(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", key), this.Canvas);
			}
			pageCount = this.ReadPageCount();
			for (int y = 0; y < pageCount; y++) {
				InnerList.Add(this.GetPageItem(y));
			}
		}
		internal override RepeatingElement GetCanvas() {
			ContentEnumerator pages;
			RepeatingCanvas6 canvas;
			System.IDisposable disposable;
			int key = 7;
			if (this.canvasCreated) {
				return this.Canvas;
			}
			if ((this.GetHost().Content()[DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", key)] as PageWrapper) != null) {
				this.writer.AddPageObject(this.Canvas);
			} else {
				this.writer.AddPageObject(this.GetHost().Content());
			}
			this.canvasCreated = true;
			pages = CreatePageEnumerator();
			try {
				while (pages.MoveNext()) {
					canvas = (RepeatingCanvas6) pages.CurrentItem();
					if (canvas != null) {
						((PdfDictionary) (canvas)).SetElementByName(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", key), new PageWrapper(this.Canvas));
					}
				}
			}
			finally {
				disposable = pages as System.IDisposable;
				if (disposable != null) {
					disposable.Dispose();
				}
			}
			return this.Canvas;
		}
		public bool IsRendering() {
			return this.rendering;
		}
		public void SetRendering(bool value) {
			this.rendering = value;
		}
		public PdfWriter GetContext() {
			return this.writer;
		}
		protected override void InitializeCanvas() {
		}
		public override void RemoveElement(CanvasContext item) {
			IPdfElement kidsReference;
			PdfDictionary parent;
			int key = 6;
			RepeatingCanvasElement3 page = item as RepeatingCanvasElement3;
			if (page == null) {
				base.RemoveElement(item);
				return;
			}
			ElementList kids = this.GetParentKids((CanvasContext) page, out kidsReference, out parent);
			this.FindPageNode(this.IndexOfPage(item));
			System.Collections.ArrayList chain = this.parentChain;
			if (kids == null) {
				return;
			}
			((PdfDictionary) (item as RepeatingCanvas6)).SetElementByName(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", key), page[DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", key)]);
			kids.RemoveElement(new PageWrapper(page));
			if (kidsReference is PageWrapper) {
				this.writer.AddPageObject(kids);
			} else {
				this.writer.AddPageObject(parent);
			}
			System.Collections.IEnumerator nodes = chain.GetEnumerator();
			try {
				while (nodes.MoveNext()) {
					PdfDictionary node = (PdfDictionary) nodes.Current;
					IPdfElement countReference = node[DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", key)];
					LongItem count = this.writer.ResolveObject(countReference) as LongItem;
					count.SetValue(count.GetValue() - 1L);
					if (countReference is PageWrapper) {
						this.writer.AddPageObject(count);
					} else {
						this.writer.AddPageObject(node);
					}
				}
			}
			finally {
				System.IDisposable disposable = nodes as System.IDisposable;
				if (disposable != null) {
					disposable.Dispose();
				}
			}
			pageCount--;
			this.pageCache.Clear();
		}
		public override void InsertElement(int index, CanvasContext item) {
			IPdfElement kidsReference;
			PdfDictionary parent;
			int key = 14;
			RepeatingCanvasElement3 page = this[index] as RepeatingCanvasElement3;
			PageWrapper pageReference = new PageWrapper(page);
			if (page == null) {
				base.InsertElement(index, item);
				return;
			}
			ElementList kids = this.GetParentKids((CanvasContext) page, out kidsReference, out parent);
			this.FindPageNode(index);
			System.Collections.ArrayList chain = this.parentChain;
			if (kids == null) {
				return;
			}
			((PdfDictionary) (item as RepeatingCanvas6)).SetElementByName(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", key), page[DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", key)]);
			int position = kids.IndexOfElement(pageReference);
			kids.InsertElement(position, new PageWrapper(item as IPdfElement));
			if (kidsReference is PageWrapper) {
				this.writer.AddPageObject(kids);
			} else {
				this.writer.AddPageObject(parent);
			}
			System.Collections.IEnumerator nodes = chain.GetEnumerator();
			try {
				while (nodes.MoveNext()) {
					PdfDictionary node = (PdfDictionary) nodes.Current;
					IPdfElement countReference = node[DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", key)];
					LongItem count = this.writer.ResolveObject(countReference) as LongItem;
					count.SetValue(count.GetValue() + 1L);
					if (countReference is PageWrapper) {
						this.writer.AddPageObject(count);
					} else {
						this.writer.AddPageObject(node);
					}
				}
			}
			finally {
				System.IDisposable disposable = nodes as System.IDisposable;
				if (disposable != null) {
					disposable.Dispose();
				}
			}
			pageCount++;
			this.pageCache.Clear();
		}
		private int ReadPageCount() {
			int key = 7;
			IPdfElement countReference = this.pagesRoot[DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", key)];
			return (int) (this.writer.ResolveObject(countReference) as LongItem).GetValue();
		}
		private CanvasContext GetPageItem(int index) {
			CanvasContext item = this.pageCache[index] as CanvasContext;
			if (item == null) {
				item = this.FindPageNode(index) as RepeatingCanvas6;
				(item as RepeatingCanvas6).SetDocument(this.GetHost());
				this.pageCache[index] = item;
			}
			return item;
		}
		private int IndexOfPage(CanvasContext item) {
			int index = 0;
			while ((object) this[index] != (object) item) {
				index++;
			}
			return index;
		}
		private bool IsOutOfRange(int index) {
			if (index < 0) {
				return true;
			}
			return index >= pageCount;
		}
		private PdfDictionary FindPageNode(int index) {
			bool found;
			int position;
			System.Collections.Stack pending;
			PdfDictionary node;
			IPdfElement element;
			ElementList kids;
			ElementList root;
			TraversalState state;
			int key = 16;
			System.Collections.ArrayList chain = new System.Collections.ArrayList();
			chain.Add(this.pagesRoot);
			if (index < 0) {
				throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", key));
			}
			found = false;
			position = 0;
			pending = new System.Collections.Stack();
			node = null;
			element = this.pagesRoot[DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", key)];
			kids = this.writer.ResolveObject(element) as ElementList;
			element = this.pagesRoot[DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", key)];
			root = this.writer.ResolveObject(element) as ElementList;
			state = new TraversalState(kids, root, 0);
			while (!found && !this.IsOutOfRange(position)) {
				while (state.Index < state.Items.Count) {
					element = state.Items.GetItem(state.Index);
					node = this.writer.ResolveObject(element) as PdfDictionary;
					element = node[DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", key)];
					if (element != null) {
						this.rendering = true;
						int count = (int) (this.writer.ResolveObject(element) as LongItem).GetValue();
						if (position + count <= index) {
							position += count;
							state.Index++;
							continue;
						}
						chain.Add(node);
						state.Index++;
						pending.Push(state);
						kids = this.writer.ResolveObject(node[DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", key)]) as ElementList;
						root = this.writer.ResolveObject(node[DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", key)]) as ElementList;
						if (root == null) {
							root = state.Root;
						}
						state = new TraversalState(kids, root, 0);
						break;
					}
					if (index == position) {
						found = true;
						break;
					}
					position++;
					state.Index++;
				}
				if (state.Items.Count <= state.Index) {
					state = (TraversalState) pending.Pop();
				}
			}
			this.parentChain = chain;
			return node;
		}
		private ElementList GetParentKids(CanvasContext item, out IPdfElement kidsReference, out PdfDictionary parent) {
			int key = 6;
			PdfDictionary dictionary = item as PdfDictionary;
			IPdfElement element = dictionary[DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", key)];
			element = this.writer.ResolveObject(element);
			dictionary = element as PdfDictionary;
			ElementList kids = null;
			if (dictionary != null) {
				element = dictionary[DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", key)];
				kids = this.writer.ResolveObject(element) as ElementList;
			}
			kidsReference = element;
			parent = dictionary;
			return kids;
		}
		private struct TraversalState {
			public ElementList Items;
			public ElementList Root;
			public int Index;
			public TraversalState(ElementList items, ElementList root, int index) {
				Items = items;
				this.Root = root;
				this.Index = index;
			}
		}
	}
}
