using DradaVexPdf;
using System;
using System.Collections;
using System.Globalization;
namespace LanriVia
{
	internal class RepeatingCanvasRenderer : RepeatingCanvasCollection, IDisposable
	{
		private PdfDictionary rootDictionary;

		private INodeValue page;

		private PdfWriter pdfWriter;

		private ElementWalker document;

		private Hashtable mappings;

		private ArrayList writtenReferences;

		private ContentWriter contentWriter;

		private int objectCounter = 1;

		internal INodeValue Page
		{
			get
			{
				return page;
			}
			set
			{
				if (value == null)
				{
					throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("", 3));
				}
				page = value;
			}
		}

		internal bool HasPendingCanvas()
		{
			return pdfWriter.IsPageBuffered();
		}

		internal void SetBusy(bool value)
		{
			pdfWriter.SetPageBuffered(value);
		}

		public RepeatingCanvasRenderer(ElementWalker document)
		{
			if (document == null)
			{
				throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("栋枆旔昤橨榮橨榬樏旛郎昐枆欑栋栢枆気旀曃樔栏栨旂伇广卾佥邩玏玡皣庳民簯径怫檩免氥惿滎宱氥惿滎宱曃榷忟伇欿久屽氋忢止樏欐樏忮伝琂阨庯免尰曃榷庮庮栋栆佾檨尠栋枆怡栞橨邈庯曃榷忞庰汔早旉菣愿樏忮伝琂阨免尰曃榷忟伇栢枆椤龐氼标陿栢枆椠杒樏樼弳旮伳欰弳榳久尧榰佰木樏欀氃椤阨氋檡尩曃榷庮庮栋栆佾檨尠佥邩玏玡皣忸欒弳忸欒弳忸欒弳栋枆気旀曃榷忟伇志栝榷忳竗橩尲惞尲惞尲惞栋枆気旀曃", 9));
			}
			this.document = document;
			pdfWriter = new PdfWriter();
			rootDictionary = pdfWriter.GetPagesRoot();
			pdfWriter.SetCurrentPage(document);
		}

		public RepeatingCanvasRenderer(ElementWalker document, PdfWriter writer)
		{
			if (document == null)
			{
				throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("布昤沇渨渞庱郉決欦漅昤栰布栱勢沇庳勢昤栰布氥氰勢栀汰欮琩挠热汙欮佬弤挢欮欰尠渂欮狇煸庮汾氹氆昳戺氹栰氶弳欮栂尠欮戳昙佬汙欮椷旭砿汾栰椺氋昅阪栀伾抧欮柶旭欦漅挢欮欰尠渂欮狇煸傜泎栱汾栱欮戳昙佬汙欮栢旭慸檪昤樝佫樉椺氋昅阪栀伾抧欮栂尠欮浈昳浈昤栰椢氹狇氼欮桔尠欮浈昤拽萍郎決椺氋昅阪栀伾抧欮柶旭欦漅挢欮欰尠渂欮狇煸挠汙栱栰欦硤曃欓欮桔尠欮斻昅昤佦氋樞氹椢欮弻栭沇庳勢昤栰布栱勢沇勢氹椢栰氆旀旚栣栧毸佺佭伒硤曃欓欮桔尠欮斻昅昤佦氋樞氹椢欮戳昙佬汙欮椷旭砿汾栰椺氋昅阪栀伾抧欮柶旭欦漅挢欮欰尠渂欮狇煸傜泎栱汾栱欮戳昙佬汙欮栢旭慸檪昤樝佫樉椺氋昅阪栀伾抧欮栂尠欮浈昳浈昤栰椢氹狇氼欮桔尠欮斻昅昤佦氋樞氹椢欮桔尠欮浈昤拽萍郎決椺氋昅阪栀伾抧欮柶旭欦漅挢欮欰尠渂欮狇煸挠汙栱栰欦硤曃欓欮桔尠欮斻昅昤佦氋樞氹椢欮狾伝欮戳昙佬汙欮椷旭砿汾栰椺氋昅阪栀伾抧欮柶旭欦漅挢欮欰尠渂欮狇煸傜泎栱汾栱欮戳昙佬汙欮栢旭慸檪昤樝佫樉椺氋昅阪栀伾抧欮栂尠欮浈昳浈昤栰椢氹狇氼欮桔尠欮斻昅昤佦氋樞氹椢欮圿欮戳昙佬汙欮", 12));
			}
			this.document = document;
			pdfWriter = writer;
			rootDictionary = writer.GetPagesRoot();
		}

		public void Dispose()
		{
			for (int index = 0; index < Count; index++)
			{
				IDisposableResource item = GetItem(index) as IDisposableResource;
				if (item != null && !item.IsDisposed())
				{
					((IDisposable)item).Dispose();
				}
			}
			Clear();
		}

		public void WriteContent(PdfStreamWriter stream)
		{
			if (stream == null)
			{
				throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("拉阆栎昒氉拉栅昅榋曳朡氉柽拉氉拉栅阾雥昱曳朡栰拉柱曳昡榒昷阋", 11));
			}
			WriteEncryptionEntries();
			CollectionEnumerator enumerator = GetEnumerator();
			try
			{
				while (enumerator.MoveNext())
				{
					IPdfElement item = enumerator.CurrentCanvas();
					WriteElement(item, stream);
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
			if (contentWriter != null)
			{
				WriteElement(contentWriter, stream);
			}
			WriteEncryptionKeyEntry();
			WritePageEntry();
			pdfWriter.WriteFile(stream);
		}

		public void MergeElements(IPdfElement source, IPdfElement target)
		{
			pdfWriter.MapReference(source, target);
		}

		public override void Add2(IPdfElement element)
		{
			if (element == null)
			{
				throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("帳庬絔怮昨栲庨氤庨欴庬椰小氤玼淴橼橣夤氬栆怬怤昨栴昨拴帯庬椸氤武椙欜夤氬栆怤昰柄玠拔柍帡庯怰昨帨昨椼椻汙桴源淴櫔慗整樈殀欳氥夼帯渻永泠氤往渞稠昨昪泤旄", 3));
			}
			if (element is IPdfLayer)
			{
				element = (element as IPdfLayer).GetContainer();
			}
			if (!Contains(element))
			{
				base.Add2(element);
			}
		}

		internal void WriteElement(IPdfElement element, PdfStreamWriter stream)
		{
			if (stream == null)
			{
				throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("帳庬氄氤往挠氤梀昝旄", 10));
			}
			if (element == null)
			{
				throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("帳庬泎栀朰氤欬庰氤昨氤栴映挈极拈朘栃昒栐拨昽欬昡榖怬朰栴挈栴昼栃挘椠昒栰挤氤朸拉栃昔梼拌昨曅氤庬旀", 10));
			}
			if (element is IDisposableResource)
			{
				if ((element as IDisposableResource).IsDisposed())
				{
					return;
				}
			}
			else if (element is EncryptionHandler && !(element as EncryptionHandler).HasPassword())
			{
				return;
			}
			if (writtenReferences == null)
			{
				writtenReferences = new ArrayList();
			}
			PdfReference reference = Resolve(element);
			if (writtenReferences.Contains(reference))
			{
				return;
			}
			writtenReferences.Add(reference);
			if (element is RepeatingCanvasHandler)
			{
				rootDictionary.SetElementByName(RepeatingCanvasInPdfPageEventParams.DecodeString("", 10), reference);
				if (document.RepeatMode() == ColorMode.Hidden || document.RepeatMode() == ColorMode.Visible)
				{
					rootDictionary.SetElementByName(RepeatingCanvasInPdfPageEventParams.DecodeString("", 10), CreateFileIdentifier());
				}
			}
			document.SetTemplate(reference);
			bool deferred = !(element is ContentBuffer) && !(element is EncryptionHandler) && !(element is RepeatingCanvasHandler) && !(element is RepeatingCanvasPageEvent);
			if (deferred && pdfWriter.IsPageBuffered() && reference.PageIndex == 0)
			{
				BufferObject(element, reference);
			}
			else
			{
				pdfWriter.RegisterObject(stream.Position, reference);
				WriteObject(element, reference, stream);
				if (ReferenceEquals(element, contentWriter))
				{
					contentWriter = null;
				}
			}
			objectCounter++;
			RepeatingCanvas6 canvas = element as RepeatingCanvas6;
			if (canvas != null)
			{
				canvas.PrepareElements(stream);
			}
		}

		private void BufferObject(IPdfElement element, PdfReference reference)
		{
			if (contentWriter == null)
			{
				contentWriter = new ContentWriter(document);
			}
			pdfWriter.RegisterPageSource(contentWriter, reference);
			contentWriter.WriteObject(element, reference);
			if (contentWriter.ObjectCount() >= 100)
			{
				Add2(contentWriter);
				contentWriter = null;
			}
		}

		private void WriteObject(IPdfElement element, PdfReference reference, PdfStreamWriter stream)
		{
			stream.WriteString(reference.ObjectId.ToString(CultureInfo.InvariantCulture));
			stream.WriteString(RepeatingCanvasInPdfPageEventParams.DecodeString("", 14));
			stream.WriteString(reference.PageIndex.ToString(CultureInfo.InvariantCulture));
			stream.WriteString(RepeatingCanvasInPdfPageEventParams.DecodeString("", 14));
			stream.WriteString(RepeatingCanvasInPdfPageEventParams.DecodeString("", 14));
			stream.WriteString(RepeatingCanvasInPdfPageEventParams.DecodeString("", 14));
			element.Owner = document.RepeatMode();
			element.Parent = document.ColorSpace();
			element.IsEnabled = document.IsEnabled();
			element.Serialize(stream);
			stream.WriteString(RepeatingCanvasInPdfPageEventParams.DecodeString("", 14));
			stream.WriteString(RepeatingCanvasInPdfPageEventParams.DecodeString("", 14));
			stream.WriteString(RepeatingCanvasInPdfPageEventParams.DecodeString("", 14));
		}

		internal PdfReference Resolve(IPdfElement element)
		{
			bool isWrapper = false;
			PageWrapper wrapper = element as PageWrapper;
			if (wrapper != null)
			{
				element = wrapper.Inner;
				element = LookupMapping(element);
				isWrapper = wrapper.IsWrapper;
			}
			if (element is IPdfLayer)
			{
				element = (element as IPdfLayer).GetContainer();
			}
			bool created;
			PdfReference reference = pdfWriter.GetReference(element, out created);
			if (created && !isWrapper)
			{
				Add2(element);
			}
			return reference;
		}

		internal void RegisterMapping(IPdfElement source, IPdfElement target)
		{
			if (mappings == null)
			{
				mappings = new Hashtable();
			}
			mappings[source] = target;
			RepeatingCanvas6 canvas = source as RepeatingCanvas6;
			if (canvas == null)
			{
				return;
			}
			while (canvas.GetParentCanvas() != null)
			{
				canvas = canvas.GetParentCanvas();
				mappings[canvas] = target;
			}
		}

		internal IPdfElement LookupMapping(IPdfElement element)
		{
			if (mappings == null)
			{
				mappings = new Hashtable();
			}
			IPdfElement result = mappings[element] as IPdfElement;
			if (result == null)
			{
				result = element;
			}
			return result;
		}

		private void WriteEncryptionEntries()
		{
			FontScope scope = document.Outlines;
			if (!scope.IsReady())
			{
				return;
			}
			PdfReference reference = Resolve(scope.Font());
			rootDictionary.SetElementByName(RepeatingCanvasInPdfPageEventParams.DecodeString("", 16), reference);
			rootDictionary.SetElementByName(RepeatingCanvasInPdfPageEventParams.DecodeString("", 16), scope.Font().FileIdArray());
		}

		private void WriteEncryptionKeyEntry()
		{
			FontScope scope = document.Outlines;
			if (!scope.IsReady())
			{
				return;
			}
			rootDictionary.SetElementByName(RepeatingCanvasInPdfPageEventParams.DecodeString("", 12), scope.Font().FileIdArray());
		}

		private ElementList CreateFileIdentifier()
		{
			Random random = new Random();
			PdfString first = new PdfString(CreateRandomBytes(random));
			PdfString second = new PdfString(CreateRandomBytes(random));
			first.SetDirty(false);
			second.SetDirty(false);
			ElementList list = new ElementList();
			list.AddElement(first);
			list.AddElement(second);
			return list;
		}

		private byte[] CreateRandomBytes(Random random)
		{
			byte[] array = new byte[16];
			for (byte index = 0; index < 16; index++)
			{
				byte value = (byte)random.Next(0, 255);
				array[index] = value;
			}
			return array;
		}

		private void WritePageEntry()
		{
			if (Page == null)
			{
				return;
			}
			PdfReference reference = Resolve(page as PropertyNode);
			rootDictionary.SetElementByName(RepeatingCanvasInPdfPageEventParams.DecodeString("", 10), reference);
		}
	}
}
