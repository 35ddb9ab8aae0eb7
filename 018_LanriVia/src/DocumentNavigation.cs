using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using DradaVexPdf;

namespace LanriVia{
	internal class DocumentNavigation : BaseElement{
		private PageMode pageMode;

		private PageLayout3 pageLayout;

		private BaseElement outlines;

		private BaseElement attachments;

		private DocumentContext document;

		private InfoHandle optionalContent;

		[SpecialName]
		public DocumentContext Document(){
			return document;
		}

		[SpecialName]
		public PageMode PageMode(){
			return this.pageMode;
		}

		[SpecialName]
		public void SetPageMode(PageMode value){
			if (this.pageMode == value){
				return;
			}

			this.pageMode = value;
		}

		[SpecialName]
		public PageLayout3 PageLayout(){
			return this.pageLayout;
		}

		[SpecialName]
		public void SetPageLayout(PageLayout3 value){
			if (this.pageLayout == value){
				return;
			}

			this.pageLayout = value;
		}

		[SpecialName]
		public BaseElement Outlines(){
			if (outlines == null){
				outlines = new BaseElement();
				document.RegisterObject(outlines);
			}

			return outlines;
		}

		[SpecialName]
		public BaseElement Attachments(){
			if (attachments == null){
				attachments = new BaseElement();
				document.RegisterObject(attachments);
			}

			return attachments;
		}

		[SpecialName]
		internal InfoHandle OptionalContent(){
			return optionalContent;
		}

		public DocumentNavigation(DocumentContext document){
			var stIndex = 16;

			if (document == null){
				throw new Exception(PdfDocumentControl.DecryptString("", stIndex));
			}

			this.document = document;

			this.EnsureType();

			this.pageLayout = PageLayout3.OneColumn;
		}

		public DocumentNavigation(DocumentContext document, BaseElement parent)
			: base(parent){
			var stIndex = 16;

			if (document == null){
				throw new Exception(PdfDocumentControl.DecryptString("", stIndex));
			}

			this.document = document;

			this.Load();
		}

		public override void Bind(RenderContext context){
			var stIndex = 10;

			if (context == null){
				throw new Exception(PdfDocumentControl.DecryptString("", stIndex));
			}

			this.WriteModeEntries();

			this.WriteReferences();

			base.Bind(context);
		}

		private void EnsureType(){
			var stIndex = 19;

			if (!this.ContainsKey(PdfDocumentControl.DecryptString("", stIndex))){
				ChildEntry name = this.CreateName(PdfDocumentControl.DecryptString("", stIndex));
				this.SetItem(PdfDocumentControl.DecryptString("", stIndex), name);
			}
		}

		private void Load(){
			var stIndex = 14;

			bool resolve;
			if (this.document != null){
				resolve = !this.document.IsIncremental();
			}
			else{
				resolve = true;
			}

			PdfObject item = this.GetItem(PdfDocumentControl.DecryptString("", stIndex));
			if (item != null){
				item = this.document.ResolveObject(item, resolve);
				if (!(item is ChildEntry)){
					throw new Exception(PdfDocumentControl.DecryptString("", stIndex));
				}
				this.SetPageMode(this.ParsePageMode(item as ChildEntry));
			}

			item = this.GetItem(PdfDocumentControl.DecryptString("", stIndex));
			if (item != null){
				item = this.document.ResolveObject(item, resolve);
				if (!(item is ChildEntry)){
					throw new Exception(PdfDocumentControl.DecryptString("", stIndex));
				}
				this.SetPageLayout(this.ParsePageLayout(item as ChildEntry));
			}

			item = this.GetItem(PdfDocumentControl.DecryptString("", stIndex));
			if (item != null){
				item = this.document.ResolveObject(item, resolve);
				if (!(item is BaseElement)){
					throw new Exception(PdfDocumentControl.DecryptString("", stIndex));
				}
				outlines = item as BaseElement;
			}

			item = this.GetItem(PdfDocumentControl.DecryptString("", stIndex));
			if (item != null){
				item = this.document.ResolveObject(item, resolve);
				if (!(item is BaseElement)){
					throw new Exception(PdfDocumentControl.DecryptString("", stIndex));
				}
				attachments = item as BaseElement;
			}

			item = this.GetItem(PdfDocumentControl.DecryptString("", stIndex));
			if (item != null){
				item = this.document.ResolveObject(item, resolve);
				if (!(item is PdfWriterBase)){
					throw new Exception(PdfDocumentControl.DecryptString("", stIndex));
				}
				optionalContent = new InfoHandle(item as PdfWriterBase);
				this.document.ObjectTable().Replace(item, optionalContent);
			}
		}

		private PageLayout3 ParsePageLayout(ChildEntry name){
			var stIndex = 17;

			string value = name.Value();

			if (value == null){
				return PageLayout3.OneColumn;
			}

			if (value == PdfDocumentControl.DecryptString("", stIndex)){
				return PageLayout3.OneColumn;
			}

			if (value == PdfDocumentControl.DecryptString("", stIndex)){
				return PageLayout3.SinglePage;
			}

			if (value == PdfDocumentControl.DecryptString("", stIndex)){
				return PageLayout3.TwoColumnLeft;
			}

			if (value == PdfDocumentControl.DecryptString("", stIndex)){
				return PageLayout3.TwoColumnRight;
			}

			return PageLayout3.OneColumn;
		}

		private PageMode ParsePageMode(ChildEntry name){
			var stIndex = 1;

			string value = name.Value();

			if (value == null){
				return LanriVia.PageMode.UseNone;
			}

			if (PageModeTable.Map == null){
				var dictionaryOptionSwitch = new Dictionary<string, int>(6);
				dictionaryOptionSwitch.Add(PdfDocumentControl.DecryptString("", stIndex), 0);
				dictionaryOptionSwitch.Add(PdfDocumentControl.DecryptString("", stIndex), 1);
				dictionaryOptionSwitch.Add(PdfDocumentControl.DecryptString("", stIndex), 2);
				dictionaryOptionSwitch.Add(PdfDocumentControl.DecryptString("", stIndex), 3);
				dictionaryOptionSwitch.Add(PdfDocumentControl.DecryptString("", stIndex), 4);
				dictionaryOptionSwitch.Add(PdfDocumentControl.DecryptString("", stIndex), 5);
				PageModeTable.Map = dictionaryOptionSwitch;
			}

			int index;
			if (!PageModeTable.Map.TryGetValue(value, out index)){
				return LanriVia.PageMode.UseNone;
			}

			switch (index){
				case 0:
					return LanriVia.PageMode.FullScreen;
				case 1:
					return LanriVia.PageMode.UseNone;
				case 2:
					return LanriVia.PageMode.UseOC;
				case 3:
					return LanriVia.PageMode.UseOutlines;
				case 4:
					return LanriVia.PageMode.UseThumbs;
				case 5:
					return LanriVia.PageMode.UseAttachments;
			}

			return LanriVia.PageMode.UseNone;
		}

		private void WriteModeEntries(){
			var stIndex = 19;

			ChildEntry a;

			ChildEntry x;

			a = this.CreateName(PdfNumberFormatter.FormatEnum(this.PageMode()));

			this.SetItem(PdfDocumentControl.DecryptString("", stIndex), a);

			x = this.CreateName(PdfNumberFormatter.FormatEnum(this.PageLayout()));

			this.SetItem(PdfDocumentControl.DecryptString("", stIndex), x);
		}

		private void WriteReferences(){
			var stIndex = 10;

			if (outlines != null && !this.ContainsKey(PdfDocumentControl.DecryptString("", stIndex))){
				EntryWrapper entry = new EntryWrapper(outlines);
				this.SetItem(PdfDocumentControl.DecryptString("", stIndex), entry);
			}

			if (document.GetObjectCache().Cache() == null){
				return;
			}

			this.WritePageTree();
		}

		private void WritePageTree(){
			var stIndex = 10;

			if (document.GetObjectCache().Cache() == null){
				return;
			}

			ChildEntry name = this.CreateName(PdfDocumentControl.DecryptString("", stIndex));
			Add(name, document.GetObjectCache().Cache() as PageTreeNode);
		}
	}
}
