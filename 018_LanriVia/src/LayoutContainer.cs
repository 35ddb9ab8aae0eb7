using System;
using DradaVexPdf;

namespace LanriVia
{
	internal class LayoutContainer : BaseElement
	{
		private BaseElement headerNode;
		private BaseElement footerNode;
		private BaseElement sidebarNode;
		private BaseElement bodyNode;
		private ItemAppender currentReference;
		private PdfLinkList linkList;

		public void SetCurrentReference(ItemAppender value)
		{
			int seed = 3;
			if (object.ReferenceEquals(currentReference, value))
			{
				return;
			}
			Populate(PdfDocumentControl.DecryptString("", seed), value);
			currentReference = value;
		}

		protected internal BaseElement GetHeaderNode()
		{
			ChildEntry entry;
			int seed = 16;
			if (headerNode != null)
			{
				return headerNode;
			}
			headerNode = new BaseElement();
			if (!ᡥ(PdfDocumentControl.DecryptString("", seed)))
			{
				entry = ᡧ(PdfDocumentControl.DecryptString("", seed));
				Add(entry, headerNode);
			}
			return headerNode;
		}

		protected internal BaseElement GetFooterNode()
		{
			ChildEntry entry;
			int seed = 16;
			if (footerNode != null)
			{
				return footerNode;
			}
			footerNode = new BaseElement();
			if (!ᡥ(PdfDocumentControl.DecryptString("", seed)))
			{
				entry = ᡧ(PdfDocumentControl.DecryptString("", seed));
				Add(entry, footerNode);
			}
			return footerNode;
		}

		protected internal BaseElement GetSidebarNode()
		{
			ChildEntry entry;
			int seed = 6;
			if (sidebarNode != null)
			{
				return sidebarNode;
			}
			sidebarNode = new BaseElement();
			if (!ᡥ(PdfDocumentControl.DecryptString("", seed)))
			{
				entry = ᡧ(PdfDocumentControl.DecryptString("", seed));
				Add(entry, sidebarNode);
			}
			return sidebarNode;
		}

		protected internal BaseElement GetBodyNode()
		{
			if (bodyNode == null)
			{
				CreateBodyNode();
			}
			return bodyNode;
		}

		public LayoutContainer()
		{
			int seed = 8;
			linkList = new PdfLinkList();
			Add(PdfDocumentControl.DecryptString("", seed), linkList);
		}

		internal LayoutContainer(BaseElement source)
		: base(source)
		{
			PdfObject value;
			int seed = 19;
			value = ᡤ(PdfDocumentControl.DecryptString("", seed));
			footerNode = Unwrap(value) as BaseElement;
			value = ᡤ(PdfDocumentControl.DecryptString("", seed));
			headerNode = Unwrap(value) as BaseElement;
			value = ᡤ(PdfDocumentControl.DecryptString("", seed));
			sidebarNode = Unwrap(value) as BaseElement;
			value = ᡤ(PdfDocumentControl.DecryptString("", seed));
			if (value != null)
			{
				linkList = new PdfLinkList(Unwrap(value) as ItemList);
			}
			value = ᡤ(PdfDocumentControl.DecryptString("", seed));
			if (value != null)
			{
				currentReference = new ItemAppender(Unwrap(value) as BaseElement);
			}
			value = ᡤ(PdfDocumentControl.DecryptString("", seed));
			bodyNode = Unwrap(value) as BaseElement;
		}

		internal LayoutContainer(BaseElement source, InfoRegistry registry)
		: base(source)
		{
			PdfObject value;
			ItemList list;
			int seed = 0;
			aai(registry);
			value = ᡤ(PdfDocumentControl.DecryptString("", seed));
			footerNode = registry.ᜂ(value) as BaseElement;
			value = ᡤ(PdfDocumentControl.DecryptString("", seed));
			headerNode = registry.ᜂ(value) as BaseElement;
			value = ᡤ(PdfDocumentControl.DecryptString("", seed));
			sidebarNode = registry.ᜂ(value) as BaseElement;
			value = ᡤ(PdfDocumentControl.DecryptString("", seed));
			if (value != null)
			{
				list = registry.ᜂ(value) as ItemList;
				if (list != null)
				{
					linkList = new PdfLinkList(list);
				}
			}
			value = ᡤ(PdfDocumentControl.DecryptString("", seed));
			if (value != null)
			{
				currentReference = new ItemAppender(registry.ᜂ(value) as BaseElement);
			}
			value = ᡤ(PdfDocumentControl.DecryptString("", seed));
			bodyNode = registry.ᜂ(value) as BaseElement;
		}

		public LayoutContainer(LayoutContainer source)
		: base(source)
		{
			int seed = 12;
			if (source == null)
			{
				throw new Exception(PdfDocumentControl.DecryptString("", seed));
			}
			if (source.headerNode != null)
			{
				headerNode = new BaseElement(source.headerNode);
				base.ᝮ(PdfDocumentControl.DecryptString("", seed), headerNode);
			}
			if (source.footerNode != null)
			{
				footerNode = new BaseElement(source.footerNode);
				base.ᝮ(PdfDocumentControl.DecryptString("", seed), footerNode);
			}
			if (source.sidebarNode != null)
			{
				sidebarNode = new BaseElement(source.sidebarNode);
				base.ᝮ(PdfDocumentControl.DecryptString("", seed), sidebarNode);
			}
			if (source.bodyNode != null)
			{
				bodyNode = new BaseElement(source.bodyNode);
				base.ᝮ(PdfDocumentControl.DecryptString("", seed), bodyNode);
			}
			if (source.currentReference != null)
			{
				currentReference = new ItemAppender((BaseElement)source.currentReference);
				base.ᝮ(PdfDocumentControl.DecryptString("", seed), currentReference);
			}
			if (source.linkList != null)
			{
				linkList = new PdfLinkList((ItemList)source.linkList);
				base.ᝮ(PdfDocumentControl.DecryptString("", seed), linkList);
			}
		}

		public bool Attach(PdfImage image)
		{
			EntryWrapper wrapper;
			int seed = 12;
			if (image == null)
			{
				throw new Exception(PdfDocumentControl.DecryptString("", seed));
			}
			if (GetHeaderNode().ᡥ(image.ᡠ()))
			{
				return false;
			}
			wrapper = new EntryWrapper(image.ᡟ());
			GetHeaderNode().Add(image.ᡠ(), wrapper);
			return true;
		}

		public bool Attach(FontReference font)
		{
			string name;
			EntryWrapper wrapper;
			int seed = 17;
			if (font == null)
			{
				throw new Exception(PdfDocumentControl.DecryptString("", seed));
			}
			name = font.apt();
			if (GetFooterNode().ᡥ(name))
			{
				return false;
			}
			wrapper = new EntryWrapper(font.ᜇ());
			GetFooterNode().Add(name, wrapper);
			return true;
		}

		public bool Attach(PdfTableSpec table)
		{
			EntryWrapper wrapper;
			int seed = 3;
			if (table == null)
			{
				throw new Exception(PdfDocumentControl.DecryptString("", seed));
			}
			if (GetSidebarNode().ᡥ(table.ᡭ()))
			{
				return false;
			}
			wrapper = new EntryWrapper(table);
			GetSidebarNode().Add(table.ᡭ(), wrapper);
			return true;
		}

		public bool Attach(ImageSize size)
		{
			EntryWrapper wrapper;
			int seed = 0;
			if (size == null)
			{
				throw new Exception(PdfDocumentControl.DecryptString("", seed));
			}
			if (GetHeaderNode().ᡥ(size.ᡯ()))
			{
				return false;
			}
			wrapper = new EntryWrapper(size);
			GetHeaderNode().Add(size.ᡯ(), wrapper);
			return true;
		}

		public bool Attach(DocumentContext context, PdfGraphicsState state)
		{
			EntryWrapper wrapper;
			int seed = 1;
			if (state == null)
			{
				throw new Exception(PdfDocumentControl.DecryptString("", seed));
			}
			if (state.ᡠ() == null)
			{
				state.ᝮ(context.ᝄ());
			}
			if (GetBodyNode().ᡥ(state.ᡠ()))
			{
				return false;
			}
			wrapper = new EntryWrapper(state);
			GetBodyNode().Add(state.ᡠ(), wrapper);
			return true;
		}

		internal void BuildAll(InfoRegistry registry)
		{
			int seed = 14;
			RegisterEntry(ᡤ(PdfDocumentControl.DecryptString("", seed)), registry);
			RegisterEntry(ᡤ(PdfDocumentControl.DecryptString("", seed)), registry);
			RegisterEntry(ᡤ(PdfDocumentControl.DecryptString("", seed)), registry);
			RegisterEntry(ᡤ(PdfDocumentControl.DecryptString("", seed)), registry);
			RegisterEntry(ᡤ(PdfDocumentControl.DecryptString("", seed)), registry);
		}

		protected void Populate(string key, BaseElement element)
		{
			BaseElement existing;
			ChildEntry entry;
			int seed = 1;
			if (key == null)
			{
				throw new Exception(PdfDocumentControl.DecryptString("", seed));
			}
			if (key.Length == 0)
			{
				throw new Exception(PdfDocumentControl.DecryptString("", seed));
			}
			if (element == null)
			{
				throw new Exception(PdfDocumentControl.DecryptString("", seed));
			}
			if (!ᡥ(key))
			{
				entry = ᡧ(key);
				Add(entry, element);
				return;
			}
			existing = ᡤ(key) as BaseElement;
			foreach (PdfKeyValue pair in element)
			{
				existing.ᝮ(pair.ᜂ(), pair.ᜃ());
			}
		}

		private void CreateBodyNode()
		{
			int seed = 12;
			if (ᡥ(PdfDocumentControl.DecryptString("", seed)))
			{
				return;
			}
			bodyNode = new BaseElement();
			Add(PdfDocumentControl.DecryptString("", seed), bodyNode);
		}

		private PdfObject Unwrap(PdfObject value)
		{
			EntryWrapper wrapper = value as EntryWrapper;
			if (EntryWrapper.ᜃ(wrapper, null))
			{
				value = wrapper.ᜃ();
			}
			return value;
		}

		private void RegisterEntry(PdfObject value, InfoRegistry registry)
		{
			EntryWrapper wrapper = value as EntryWrapper;
			if (EntryWrapper.ᜃ(wrapper, null))
			{
				registry.ᜃ(wrapper.ᜃ());
			}
			ObjectEntry entry = value as ObjectEntry;
			if (ObjectEntry.ᜅ(entry, null))
			{
				registry.ᜃ(registry.ᜂ(entry));
			}
		}
	}
}
