using System;
using System.Collections;
namespace LanriVia {
	internal class RepeatingCanvasHandler : CollectionSource {
		private int pageCount;

		private IObjectResolver resolver;

		private PageEventBase rootNode;

		private ArrayList lastPath;

		private bool canvasCreated;

		private bool needsRefresh;

		private Hashtable pageCache = new Hashtable();

		public RepeatingCanvasHandler(PdfCanvas A_0, IObjectResolver A_1) : base(A_0) {
			if (A_1 == null) {
				throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.ResolveString("" , 8));
			}
			this.resolver = A_1;
			IElement pagesEntry = A_0.GetCatalog().GetEntry(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.ResolveString("" , 8));
			this.rootNode = A_1.Resolve(pagesEntry) as PageEventBase;
			repeatingCanvas = new RepeatingCanvas(this.rootNode, this, base.GetOwner().GetCatalog());
			if (pagesEntry is ArrayElement) {
				this.resolver.ReplaceObject(this.rootNode, repeatingCanvas);
				ArrayElement reference = new ArrayElement(repeatingCanvas);
				A_0.GetCatalog().SetEntry(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.ResolveString("" , 8), reference);
			}
			else {
				A_0.GetCatalog().SetEntry(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.ResolveString("" , 8), repeatingCanvas);
			}
			this.pageCount = this.ReadPageCount();
			for (int num = 0; num < this.pageCount; num++) {
				InnerList.Add(this.GetPage(num));
			}
		}

		internal override RepeatingCanvas CreateRepeatingCanvas() {
			if (this.canvasCreated) {
				return repeatingCanvas;
			}
			if (ArrayElement.NotEqual(this.GetOwner().GetCatalog().GetEntry(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.ResolveString("" , 19)) as ArrayElement, null)) {
				this.resolver.MarkModified(repeatingCanvas);
			}
			else {
				this.resolver.MarkModified(this.GetOwner().GetCatalog());
			}
			this.canvasCreated = true;
			IItemEnumerator pages = this.EnumeratePages();
			try {
				while (pages.MoveNext()) {
					PageElement page = (PageElement)pages.CurrentItem();
					if (page != null) {
						((PageEventBase)page).SetEntry(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.ResolveString("" , 19), new ArrayElement(repeatingCanvas));
					}
				}
			}
			finally {
				IDisposable disposable = pages as IDisposable;
				if (disposable != null) {
					disposable.Dispose();
				}
			}
			return repeatingCanvas;
		}

		public bool NeedsRefresh {
			get {
				return this.needsRefresh;
			}
			set {
				this.needsRefresh = value;
			}
		}

		public IObjectResolver Document {
			get {
				return this.resolver;
			}
		}

		protected override void ResetState() {
		}

		public override void DetachPage(IElementKey A_0) {
			RenderBox box = A_0 as RenderBox;
			if (box == null) {
				base.DetachPage(A_0);
				return;
			}
			IElement kidsEntry;
			PageEventBase parent;
			ElementList kids = this.FindParentList(A_0, out kidsEntry, out parent);
			this.FindPage(this.IndexOfPage(A_0));
			ArrayList arrayList = this.lastPath;
			if (kids == null) {
				return;
			}
			((PageEventBase)(A_0 as PageElement)).SetEntry(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.ResolveString("" , 19), box.GetEntry(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.ResolveString("" , 19)));
			kids.RemoveItem(new ArrayElement(box));
			if (kidsEntry is ArrayElement) {
				this.resolver.MarkModified(kids);
			}
			else {
				this.resolver.MarkModified(parent);
			}
			foreach (PageEventBase node in arrayList) {
				IElement countEntry = node.GetEntry(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.ResolveString("" , 19));
				IntegerElement count = this.resolver.Resolve(countEntry) as IntegerElement;
				count.SetValue(count.GetValue() - 1L);
				if (countEntry is ArrayElement) {
					this.resolver.MarkModified(count);
				}
				else {
					this.resolver.MarkModified(node);
				}
			}
			this.pageCount--;
			this.pageCache.Clear();
		}

		public override void AttachPage(int A_0, IElementKey A_1) {
			RenderBox box = this.GetPageAt(A_0) as RenderBox;
			ArrayElement obj = new ArrayElement(box);
			if (box == null) {
				base.AttachPage(A_0, A_1);
				return;
			}
			IElement kidsEntry;
			PageEventBase parent;
			ElementList kids = this.FindParentList(box, out kidsEntry, out parent);
			this.FindPage(A_0);
			ArrayList arrayList = this.lastPath;
			if (kids == null) {
				return;
			}
			((PageEventBase)(A_1 as PageElement)).SetEntry(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.ResolveString("" , 16), box.GetEntry(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.ResolveString("" , 16)));
			int num = kids.IndexOfItem(obj);
			kids.InsertItem(num, new ArrayElement(A_1 as IElement));
			if (kidsEntry is ArrayElement) {
				this.resolver.MarkModified(kids);
			}
			else {
				this.resolver.MarkModified(parent);
			}
			foreach (PageEventBase node in arrayList) {
				IElement countEntry = node.GetEntry(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.ResolveString("" , 16));
				IntegerElement count = this.resolver.Resolve(countEntry) as IntegerElement;
				count.SetValue(count.GetValue() + 1L);
				if (countEntry is ArrayElement) {
					this.resolver.MarkModified(count);
				}
				else {
					this.resolver.MarkModified(node);
				}
			}
			this.pageCount++;
			this.pageCache.Clear();
		}

		private int ReadPageCount() {
			IElement countEntry = this.rootNode.GetEntry(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.ResolveString("" , 6));
			return (int)(this.resolver.Resolve(countEntry) as IntegerElement).GetValue();
		}

		private IElementKey GetPage(int A_0) {
			IElementKey page = this.pageCache[A_0] as IElementKey;
			if (page == null) {
				page = (this.FindPage(A_0) as PageElement);
				(page as PageElement).SetOwner(base.GetOwner());
				this.pageCache[A_0] = page;
			}
			return page;
		}

		private int IndexOfPage(IElementKey A_0) {
			int num = 0;
			while (!object.ReferenceEquals(this.GetPageAt(num), A_0)) {
				num++;
			}
			return num;
		}

		private bool IsOutOfRange(int A_0) {
			return A_0 < 0 || A_0 >= this.pageCount;
		}

		private PageEventBase FindPage(int A_0) {
			ArrayList arrayList = new ArrayList();
			arrayList.Add(this.rootNode);
			if (A_0 < 0) {
				throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.ResolveString("" , 15));
			}
			bool flag = false;
			int num = 0;
			Stack stack = new Stack();
			PageEventBase node = null;
			IElement entry = this.rootNode.GetEntry(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.ResolveString("" , 15));
			ElementList items = this.resolver.Resolve(entry) as ElementList;
			entry = this.rootNode.GetEntry(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.ResolveString("" , 15));
			ElementList alternate = this.resolver.Resolve(entry) as ElementList;
			TraversalFrame frame = new TraversalFrame(items, alternate, 0);
			while (!flag && !this.IsOutOfRange(num)) {
				while (frame.Index < frame.Items.Count) {
					entry = frame.Items.ItemAt(frame.Index);
					node = this.resolver.Resolve(entry) as PageEventBase;
					entry = node.GetEntry(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.ResolveString("" , 15));
					if (entry != null) {
						this.needsRefresh = true;
						int count = (int)(this.resolver.Resolve(entry) as IntegerElement).GetValue();
						if (num + count <= A_0) {
							num += count;
							frame.Index++;
							continue;
						}
						arrayList.Add(node);
						frame.Index++;
						stack.Push(frame);
						items = this.resolver.Resolve(node.GetEntry(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.ResolveString("" , 15))) as ElementList;
						alternate = this.resolver.Resolve(node.GetEntry(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.ResolveString("" , 15))) as ElementList;
						if (alternate == null) {
							alternate = frame.Alternate;
						}
						frame = new TraversalFrame(items, alternate, 0);
						break;
					}
					if (A_0 != num) {
						num++;
						frame.Index++;
						continue;
					}
					flag = true;
					break;
				}
				if (frame.Items.Count <= frame.Index) {
					frame = (TraversalFrame)stack.Pop();
				}
			}
			this.lastPath = arrayList;
			return node;
		}

		private ElementList FindParentList(IElementKey A_0, out IElement A_1, out PageEventBase A_2) {
			PageEventBase parent = A_0 as PageEventBase;
			IElement entry = parent.GetEntry(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.ResolveString("" , 14));
			entry = this.resolver.Resolve(entry);
			parent = (entry as PageEventBase);
			ElementList kids = null;
			if (parent != null) {
				entry = parent.GetEntry(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.ResolveString("" , 14));
				kids = (this.resolver.Resolve(entry) as ElementList);
			}
			A_1 = entry;
			A_2 = parent;
			return kids;
		}

		private struct TraversalFrame {
			public TraversalFrame(ElementList A_0, ElementList A_1, int A_2) {
				this.Items = A_0;
				this.Alternate = A_1;
				this.Index = A_2;
			}

			public ElementList Items;

			public ElementList Alternate;

			public int Index;
		}
	}
}
