using System;
using System.Drawing;
namespace LanriVia {
	internal partial class RepeatingCanvasRenderer2 : FormFieldImpl, IDrawable, IDisposable, IPdfElement, IPageRenderer {
		RepeatingCanvasRenderer2.ContentChangedHandler contentChangedHandler;
		PdfDictionary dataStore;
		PdfWriter resolver;
		ElementList items;
		bool enabled;
		PdfPageTree owner;
		RepeatingCanvasRenderer2.ElementFactory bindings;
		PdfString headerBlock;
		PdfString footerBlock;
		object cachedValue;
		bool isDirty;
		LoadStatus currentState;
		TextValue pageLayout;
		LongItem contentSettings;
		RepeatingCanvasRenderer2.ContentFactory contentFactory;
		PdfString defaultSettings;
		int flags;
		FontHandle baseLayer;
		FontHandle activeLayer;
		ColorMode context;
		ColorSpaceKind canvasModel;
		bool isReady;
		object cachedSource;
		RepeatingCanvasRenderer2.ContentChangedHandler secondaryAction;
		RepeatingCanvasRenderer2.ContentFactory currentLayout;
		RepeatingCanvasRenderer2.RenderState handlerFactory;
		public ColorMode RenderContext {
			get => context;
			set {
				context = value; }
		}
		public ColorSpaceKind Canvas {
			get => canvasModel;
			set {
				canvasModel = value; }
		}
		public bool IsSuspended {
			get => isEnabled;
			set {
				isEnabled = value; }
		}
		public ElementList LoadItems {
			get {
				if (this.items == null) {
					this.items = resolver.ResolveObject(dataStore[DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 12)]) as ElementList;
					if (Status == LoadStatus.Loaded && this.items != null) {
						for (int index = 0; index < this.items.Count; index++) {
							IPdfElement element = this.items.GetItem(index);
							FilterNode node = new FilterNode(resolver, element);
							resolver.MapReference(element, node);
							this.items.SetItem(index, node);
						}
					}
				}
				return this.items;
			}
		}
		public bool IsEnabled {
			get => this.enabled;
			set {
				this.enabled = value; }
		}
		public string HeaderText {
			get {
				if (this.headerBlock == null) {
					var element = dataStore[DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 17)];
					headerBlock = resolver.ResolveObject(element) as PdfString;
					if (this.headerBlock == null) {
						return null;
					}
				}
				return this.headerBlock.GetText();
			}
			set {
				if (value == null && dataStore[DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 2)] != null) {
					dataStore.RemoveByName(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 2));
					this.headerBlock = null;
					return;
				}
				if (this.headerBlock == null) {
					var element = dataStore[DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 2)];
					headerBlock = resolver.ResolveObject(element) as PdfString;
					if (this.headerBlock == null) {
						this.headerBlock = new PdfString(value);
						dataStore.SetElementByName(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 2), headerBlock);
					}
				}
				this.headerBlock.SetText(value);
			}
		}
		public ElementStyle Owner {
			get => null;
			set {}
		}
		public string FooterText {
			get {
				if (footerBlock == null) {
					var element = dataStore[DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 0)];
					if (element == null) {
						element = ResolveElement(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 0));
					}
					footerBlock = resolver.ResolveObject(element) as PdfString;
					if (footerBlock == null) {
						return null;
					}
				}
				return footerBlock.GetText();
			}
			set {
				if (value == null) {
					throw new System.Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 5));
				}
				if (footerBlock == null) {
					var element = dataStore[DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 5)];
					footerBlock = resolver.ResolveObject(element) as PdfString;
					if (footerBlock == null) {
						footerBlock = new PdfString(value);
						dataStore.SetElementByName(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 5), footerBlock);
						return;
					}
				}
				footerBlock.SetText(value);
			}
		}
		public System.Drawing.RectangleF PageBounds {
			get {
				if (bounds == System.Drawing.RectangleF.Empty) {
					bounds = GetBounds(dataStore);
					System.Drawing.SizeF pageSize = ResolvePageInfo.GetBoxSize();
					bounds.Y = pageSize.Height - (bounds.Y + bounds.Height);
				}
				return bounds;
			}
			set {}
		}
		public bool IsReady => isDirty;
		private bool HasStarted => this.isReady;
		public bool IsLocked {
			get => false;
			set {}
		}
		public bool IsBusy {
			get => false;
			set {}
		}
		public CanvasHolder Template {
			get => null;
			set {}
		}
		public CanvasContext ResolvePageInfo {
			get {
				return resolver.ResolveObject(dataStore[DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 11)]) as CanvasContext;
			}
		}
		public FontHandle RootLayer {
			get => this.baseLayer;
			set {
				this.baseLayer = value; }
		}
		public FontHandle ActiveLayer {
			get {
				if (activeLayer == null) {
					activeLayer = ResolvePageInfo.GetDocument().GetDefaultFont();
					if (RenderSettings.GetText() != string.Empty) {
						RepeatingCanvasRenderer2.LabelSize labelSize = ParseLineDefinition(RenderSettings.GetText());
						activeLayer = LookupByName(labelSize.Label);
						activeLayer.SetLineWidth(labelSize.Size);
					}
				}
				return activeLayer;
			}
		}
	}
}
