using System;
using System.Drawing.Imaging;
using System.Runtime.CompilerServices;
using DradaVexPdf;

namespace LanriVia
{
	internal class RepeatingCanvasPageEvent : PageEventBase, IRepeatingCanvasEvents
	{
		private bool headerVisible;

		private bool footerVisible;

		private bool watermarkVisible;

		private bool borderVisible;

		private bool backgroundVisible;

		private bool overlayVisible;

		private PageMode displayMode;

		private ViewerMode viewerOptions;

		private int position;

		private IMetadata canvas;

		private RepeatingCanvasPageEvents2 events;

		private IObjectResolver resolver;

		[System.Runtime.CompilerServices.SpecialName]
		public IMetadata get_Canvas()
		{
			return canvas;
		}

		[System.Runtime.CompilerServices.SpecialName]
		public void set_Canvas(IMetadata value)
		{
			if (canvas != value)
			{
				canvas = value;
			}
			if (resolver != null)
			{
				resolver.ᜃ((IElement)this);
			}
		}

		[System.Runtime.CompilerServices.SpecialName]
		public bool get_HeaderVisible()
		{
			return headerVisible;
		}

		[System.Runtime.CompilerServices.SpecialName]
		public void set_HeaderVisible(bool value)
		{
			if (headerVisible != value)
			{
				headerVisible = value;
			}
			if (resolver != null)
			{
				resolver.ᜃ((IElement)this);
			}
		}

		[System.Runtime.CompilerServices.SpecialName]
		public int get_Position()
		{
			return position;
		}

		[System.Runtime.CompilerServices.SpecialName]
		public void set_Position(int value)
		{
			if (position != value)
			{
				position = value;
			}
			if (resolver != null)
			{
				resolver.ᜃ((IElement)this);
			}
		}

		[System.Runtime.CompilerServices.SpecialName]
		public bool get_FooterVisible()
		{
			return footerVisible;
		}

		[System.Runtime.CompilerServices.SpecialName]
		public void set_FooterVisible(bool value)
		{
			if (footerVisible != value)
			{
				footerVisible = value;
			}
			if (resolver != null)
			{
				resolver.ᜃ((IElement)this);
			}
		}

		[System.Runtime.CompilerServices.SpecialName]
		public bool get_WatermarkVisible()
		{
			return watermarkVisible;
		}

		[System.Runtime.CompilerServices.SpecialName]
		public void set_WatermarkVisible(bool value)
		{
			if (watermarkVisible != value)
			{
				watermarkVisible = value;
			}
			if (resolver != null)
			{
				resolver.ᜃ((IElement)this);
			}
		}

		[System.Runtime.CompilerServices.SpecialName]
		public bool get_BorderVisible()
		{
			return borderVisible;
		}

		[System.Runtime.CompilerServices.SpecialName]
		public void set_BorderVisible(bool value)
		{
			if (borderVisible != value)
			{
				borderVisible = value;
			}
			if (resolver != null)
			{
				resolver.ᜃ((IElement)this);
			}
		}

		[System.Runtime.CompilerServices.SpecialName]
		public bool get_BackgroundVisible()
		{
			return backgroundVisible;
		}

		[System.Runtime.CompilerServices.SpecialName]
		public void set_BackgroundVisible(bool value)
		{
			if (backgroundVisible != value)
			{
				backgroundVisible = value;
			}
			if (resolver != null)
			{
				resolver.ᜃ((IElement)this);
			}
		}

		[System.Runtime.CompilerServices.SpecialName]
		public bool get_OverlayVisible()
		{
			return overlayVisible;
		}

		[System.Runtime.CompilerServices.SpecialName]
		public void set_OverlayVisible(bool value)
		{
			if (overlayVisible != value)
			{
				overlayVisible = value;
			}
			if (resolver != null)
			{
				resolver.ᜃ((IElement)this);
			}
		}

		[System.Runtime.CompilerServices.SpecialName]
		public PageMode get_DisplayMode()
		{
			return displayMode;
		}

		[System.Runtime.CompilerServices.SpecialName]
		public void set_DisplayMode(PageMode value)
		{
			if (displayMode != value)
			{
				displayMode = value;
			}
			if (resolver != null)
			{
				resolver.ᜃ((IElement)this);
			}
		}

		[System.Runtime.CompilerServices.SpecialName]
		public ViewerMode get_ViewerOptions()
		{
			return viewerOptions;
		}

		[System.Runtime.CompilerServices.SpecialName]
		public void set_ViewerOptions(ViewerMode value)
		{
			if (viewerOptions != value)
			{
				viewerOptions = value;
			}
			if (resolver != null)
			{
				resolver.ᜃ((IElement)this);
			}
		}

		[System.Runtime.CompilerServices.SpecialName]
		public OutlineOption get_PageTreeRoot()
		{
			return events.GetPageMode();
		}

		[System.Runtime.CompilerServices.SpecialName]
		public void set_PageTreeRoot(OutlineOption value)
		{
			events.SetPageMode(value);
			if (resolver != null)
			{
				resolver.ᜃ((IElement)events);
			}
		}

		[System.Runtime.CompilerServices.SpecialName]
		public Catalog get_CatalogRoot()
		{
			return events.GetPageLayout();
		}

		[System.Runtime.CompilerServices.SpecialName]
		public void set_CatalogRoot(Catalog value)
		{
			events.SetPageLayout(value);
			if (resolver != null)
			{
				resolver.ᜃ((IElement)events);
			}
		}

		public RepeatingCanvasPageEvent(RepeatingCanvasPageEvents2 pageEvents)
		{
			if (pageEvents == null)
			{
				throw new Exception(RepeatingCanvasInPdfPageEventParams.b("℠ῢℤῦῨ⁪⁬¾ÀÂῴῶῸ⅘⅚⅜≞ῼ≀❂❤", 6));
			}
			events = pageEvents;
			RegisterEvents(pageEvents);
		}

		public RepeatingCanvasPageEvent(RepeatingCanvasPageEvents2 pageEvents, PageEventBase parent, IObjectResolver objectResolver)
			: base(parent)
		{
			if (pageEvents == null)
			{
				throw new Exception(RepeatingCanvasInPdfPageEventParams.b("6,-\" ,$kjk%*'!)dkm =.{wz=<x0D@\"\"XLL^>pnpp%&dvjedi'il(slwvcpsro|expV]Gg\\RajXX^Lulw`~Hskmk", 2));
			}
			if (objectResolver == null)
			{
				throw new Exception(RepeatingCanvasInPdfPageEventParams.b("at|`zd~xnt|`zdcv<\\~IG", 2));
			}
			events = pageEvents;
			resolver = objectResolver;
			ReadSettings();
		}

		public override void OnBeginPage(IVisitor visitor)
		{
			if (visitor == null)
			{
				throw new Exception(RepeatingCanvasInPdfPageEventParams.b("`nilo9%+\"+¡\"\"¡\"+\"*¥!¥ ¥¨)¬©ª¯45>¼ª:?8Á.3=®FM¸9¬½Â", 8));
			}
			WriteSettings();
			base.OnBeginPage(visitor);
		}

		private void WriteSettings()
		{
			WriteHeaderVisible();
			WriteFooterVisible();
			WriteWatermarkVisible();
			WriteBorderVisible();
			WriteBackgroundVisible();
			WriteOverlayVisible();
			WriteDisplayMode();
			WriteViewerOptions();
		}

		private void WriteHeaderVisible()
		{
			ContentTemplate name = jy(RepeatingCanvasInPdfPageEventParams.b("⁹⁻₃₁₍₉₃₅₷₉₻₉₻₽•₉₋₉", 7));
			RepeatingCanvasEvent flag = new RepeatingCanvasEvent(get_HeaderVisible());
			ᜰ(name, (IElement)flag);
		}

		private void WriteFooterVisible()
		{
			ContentTemplate name = jy(RepeatingCanvasInPdfPageEventParams.b("ḹỻ₁₃₅₻ḷẹĨĿ" + "¨ŬźṡỻợⱨⱫ" + "⁻₁₃₅₻₯₁₃₁₭₭¨ŬźṡỻợⱨⱫ", 1));
			RepeatingCanvasEvent flag = new RepeatingCanvasEvent(get_FooterVisible());
			ᜰ(name, (IElement)flag);
		}

		private void WriteBorderVisible()
		{
			ContentTemplate name = jy(RepeatingCanvasInPdfPageEventParams.b("⸵⸷\u2e39\u2e3b\u2e3d\u2e3f⸵⸷⸹⸻⸽⸿⸵⸷", 2));
			RepeatingCanvasEvent flag = new RepeatingCanvasEvent(get_BorderVisible());
			ᜰ(name, (IElement)flag);
		}

		private void WriteWatermarkVisible()
		{
			ContentTemplate name = jy(RepeatingCanvasInPdfPageEventParams.b("ḱṧṩṻἝ₂₄ḱṧṩṻἝ₇₉", 19));
			RepeatingCanvasEvent flag = new RepeatingCanvasEvent(get_WatermarkVisible());
			ᜰ(name, (IElement)flag);
		}

		private void WriteBackgroundVisible()
		{
			ContentTemplate name = jy(RepeatingCanvasInPdfPageEventParams.b("\u2e4b\u2e4dⸯ⸱⸳⸵⸷⸋ⷙⷛⷝⁱ₃₅₷⁻₁₃₅₻ₕ₋₍₏ₑ", 4));
			RepeatingCanvasEvent flag = new RepeatingCanvasEvent(get_BackgroundVisible());
			ᜰ(name, (IElement)flag);
		}

		private void WriteOverlayVisible()
		{
			ContentTemplate name = jy(RepeatingCanvasInPdfPageEventParams.b("ⲻ\u1ccf\u2ce1ⲻ⸽⸿ⸯ⸱⸳⸵⸷", 8));
			RepeatingCanvasEvent flag = new RepeatingCanvasEvent(get_OverlayVisible());
			ᜰ(name, (IElement)flag);
		}

		private void WriteDisplayMode()
		{
			ContentTemplate name = jy(RepeatingCanvasInPdfPageEventParams.b("ⲻ\u1ccf\u2ce1ⲻ⸽⸿ⸯ⸱⸳" + "Ḋṽὧⱅẹ⁉₋℉ℋ", 6));
			PageMode mode = get_DisplayMode();
			ContentTemplate value = jy(mode.ToString());
			ᜰ(name, (IElement)value);
		}

		private void WriteViewerOptions()
		{
			if (get_ViewerOptions() == ViewerMode.ᜀ)
			{
				return;
			}
			ContentTemplate name = jy(RepeatingCanvasInPdfPageEventParams.b("⁽₅Ḻὡⱛẞ⁽₅⁷", 15));
			ContentTemplate value = jy(RepeatingCanvasInPdfPageEventParams.b("⁽₅Ḻὡⱛẞ⁽₅⁷", 15));
			ᜰ(name, (IElement)value);
		}

		public void RegisterEvents(RepeatingCanvasPageEvents2 pageEvents)
		{
			if (pageEvents == null)
			{
				return;
			}
			ArrayElement handler = new ArrayElement(this);
			pageEvents.jp(RepeatingCanvasInPdfPageEventParams.b("‫⁭‱₳₵₹₻₩₺₺₼₾₾‣‥‹", 1), (IElement)handler);
		}

		private void ReadSettings()
		{
			IElement entry = jr(RepeatingCanvasInPdfPageEventParams.b("\ud9a7\ud9f5\ud9a5\ud9f5\ud9bf\ud985\ud9F1\udf87", 5));
			headerVisible = ReadFlag(entry);
			entry = jr(RepeatingCanvasInPdfPageEventParams.b("\ud9a7\ud9f5\ud9a5\ud9f5\ud9bf\ud985\ud9F1\udf87", 5));
			footerVisible = ReadFlag(entry);
			entry = jr(RepeatingCanvasInPdfPageEventParams.b("\ud9a7\ud9f5\ud9a5\ud9f5\ud9bf\ud985\ud9F1\udf87", 5));
			watermarkVisible = ReadFlag(entry);
			entry = jr(RepeatingCanvasInPdfPageEventParams.b("\ud9a7\ud9f5\ud9a5\ud9f5\ud9bf\ud985\ud9F1\udf87", 5));
			borderVisible = ReadFlag(entry);
			entry = jr(RepeatingCanvasInPdfPageEventParams.b("\ud9a7\ud9f5\ud9a5\ud9f5\ud9bf\ud985\ud9F1\udf87", 5));
			backgroundVisible = ReadFlag(entry);
			entry = jr(RepeatingCanvasInPdfPageEventParams.b("\ud9a7\ud9f5\ud9a5\ud9f5\ud9bf\ud985\ud9F1\udf87", 5));
			overlayVisible = ReadFlag(entry);
			entry = jr(RepeatingCanvasInPdfPageEventParams.b("\ud9a7\ud9f5\ud9a5\ud9f5\ud9bf\ud985\ud9F1\udf87", 5));
			displayMode = ReadDisplayMode(entry);
			entry = jr(RepeatingCanvasInPdfPageEventParams.b("\ud9a7\ud9f5\ud9a5\ud9f5\ud9bf\ud985\ud9F1\udf87", 5));
			viewerOptions = ReadViewerOptions(entry);
		}

		private bool ReadFlag(IElement entry)
		{
			RepeatingCanvasEvent flag = resolver.ᜂ(entry) as RepeatingCanvasEvent;
			if (flag == null)
			{
				return false;
			}
			return flag.IsEnabled();
		}

		private PageMode ReadDisplayMode(IElement entry)
		{
			PageMode result = PageMode.UseNone;
			ContentTemplate template = resolver.ᜂ(entry) as ContentTemplate;
			if (!ContentTemplate.ᜄ(template, null))
			{
				return result;
			}
			string text = template.ᜄ();
			if (text == RepeatingCanvasInPdfPageEventParams.b("ᜆᜈᜊᜌᡊᡌᡎሴ嵼", 18))
			{
				result = PageMode.UseOutlines;
			}
			else if (text == RepeatingCanvasInPdfPageEventParams.b("匶匸区匼閾門閎門", 18))
			{
				result = PageMode.UseThumbs;
			}
			else if (text == RepeatingCanvasInPdfPageEventParams.b("ᜆᜈᜊᜌᡊᡌᡎሴ嵼", 18))
			{
				result = PageMode.UseOC;
			}
			return result;
		}

		private ViewerMode ReadViewerOptions(IElement entry)
		{
			ViewerMode result = ViewerMode.ᜀ;
			ContentTemplate template = resolver.ᜂ(entry) as ContentTemplate;
			if (!ContentTemplate.ᜄ(template, null))
			{
				return result;
			}
			string text = template.ᜄ();
			if (text == RepeatingCanvasInPdfPageEventParams.b("ᡝᦗᦉᦓᦙᡛᦗᦉᦓᦙဍ哏司吓", 6))
			{
				result = ViewerMode.ᜁ;
			}
			return result;
		}
	}
}
