using System;
using System.Collections.Generic;
using System.Drawing;
using DradaVexPdf;

namespace LanriVia
{
	internal class ContentElement2 : LayoutElement
	{
		internal ContentElement2(BaseElement dictionary, InfoRegistry registry) : base(dictionary)
		{
			if (registry == null)
			{
				throw new Exception(PdfDocumentControl.DecryptString("", 12));
			}
			this.registry = registry;
		}

		protected internal override LayoutElement GetOwnerFrame()
		{
			if (!this.loaded)
			{
				this.LoadChildren();
			}
			return base.GetOwnerFrame();
		}

		protected internal override void SetOwnerFrame(LayoutElement frame)
		{
			base.SetOwnerFrame(frame);
		}

		protected internal override LayoutElement GetContainer()
		{
			if (!this.loaded)
			{
				this.LoadChildren();
			}
			return base.GetContainer();
		}

		protected internal override void SetContainer(LayoutElement container)
		{
			base.SetContainer(container);
		}

		public override ElementCollection GetResource()
		{
			if (!this.loaded)
			{
				this.LoadChildren();
			}
			return base.GetResource();
		}

		public override void SetResource(ElementCollection resource)
		{
			base.SetResource(resource);
		}

		private string ReadTitle()
		{
			string result = string.Empty;
			if (this.GetDictionary().ContainsKey(PdfDocumentControl.DecryptString("", 13)))
			{
				PdfString title = this.registry.Resolve(this.GetDictionary().Get(PdfDocumentControl.DecryptString("", 13))) as PdfString;
				result = title.Text();
			}
			return result;
		}

		private PdfPoint ReadColor()
		{
			PdfPoint result = PdfPoint.Empty();
			float red = 0f;
			float green = 0f;
			float value = 0f;
			if (!this.GetDictionary().ContainsKey(PdfDocumentControl.DecryptString("", 12)))
			{
				return result;
			}
			ItemList components = this.registry.Resolve(this.GetDictionary().Get(PdfDocumentControl.DecryptString("", 12))) as ItemList;
			if (components == null)
			{
				return result;
			}
			if (components.Count != 3)
			{
				return result;
			}
			for (int i = 0; i < 3; i++)
			{
				RealNumber realValue = components.GetItem(i) as RealNumber;
				CountEntry countValue = components.GetItem(i) as CountEntry;
				if (realValue == null && countValue == null)
				{
					break;
				}
				if (realValue != null)
				{
					value = (float)realValue.GetValue();
				}
				else
				{
					value = countValue.GetValue();
				}
				if (i == 0)
				{
					red = value;
				}
				else if (i == 1)
				{
					green = value;
				}
				else if (i == 2)
				{
					return new PdfPoint((byte)(red * 255f), (byte)(green * 255f), (byte)(value * 255f));
				}
			}
			return result;
		}

		private StyleFlags ReadFlags()
		{
			StyleFlags flags = StyleFlags.None;
			if (this.GetDictionary().ContainsKey(PdfDocumentControl.DecryptString("", 8)))
			{
				int value = 0;
				RealNumber realValue = this.registry.Resolve(this.GetDictionary().Get(PdfDocumentControl.DecryptString("", 8))) as RealNumber;
				CountEntry countValue = this.registry.Resolve(this.GetDictionary().Get(PdfDocumentControl.DecryptString("", 8))) as CountEntry;
				if (realValue == null && countValue == null)
				{
					return flags;
				}
				if (realValue != null)
				{
					value = (int)realValue.GetValue();
				}
				else
				{
					value = (int)countValue.GetValue();
				}
				flags = (StyleFlags)((int)flags | value);
			}
			return flags;
		}

		private GraphicsContext ReadDestination()
		{
			if (this.GetDictionary().ContainsKey(PdfDocumentControl.DecryptString("", 0)) && base.GetTarget() == null)
			{
				PdfObject destination = this.registry.Resolve(this.GetDictionary().Get(PdfDocumentControl.DecryptString("", 0)));
				ItemList items = destination as ItemList;
				ChildEntry name = destination as ChildEntry;
				PdfString text = destination as PdfString;
				DocumentContext context = this.registry.GetDocumentContext();
				if (context != null)
				{
					if (ChildEntry.NotEqual(name, null))
					{
						items = context.ResolveDestination(name);
					}
					else if (text != null)
					{
						items = context.ResolveDestination(text);
					}
				}
				if (items == null)
				{
					return null;
				}
				EntryWrapper page = items.GetItem(0) as EntryWrapper;
				if (EntryWrapper.AreEqual(page, null))
				{
					return null;
				}
				if (page.GetValue() == null)
				{
					return null;
				}
				MeasuredBox box = page.GetValue() as MeasuredBox;
				if (box == null)
				{
					return null;
				}
				base.SetTarget(new GraphicsContext(box));
				ChildEntry kind = items.GetItem(1) as ChildEntry;
				if (ChildEntry.NotEqual(kind, null) && kind.GetName() == PdfDocumentControl.DecryptString("", 0))
				{
					RealNumber leftReal = items.GetItem(2) as RealNumber;
					RealNumber topReal = items.GetItem(3) as RealNumber;
					RealNumber zoomReal = items.GetItem(4) as RealNumber;
					CountEntry leftValue = items.GetItem(2) as CountEntry;
					CountEntry topValue = items.GetItem(3) as CountEntry;
					CountEntry zoomValue = items.GetItem(4) as CountEntry;
					float top = 0f;
					float left = 0f;
					float zoom = 0f;
					if (topReal != null)
					{
						top = (float)(box.GetSize().Height - topReal.GetValue());
					}
					else if (topValue != null)
					{
						top = (float)((double)box.GetSize().Height - (double)topValue.GetValue());
					}
					if (leftReal != null)
					{
						left = (float)leftReal.GetValue();
					}
					else if (leftValue != null)
					{
						left = leftValue.GetValue();
					}
					base.GetTarget().SetLocation(new PointF(left, top));
					if (zoomReal != null || zoomValue != null)
					{
						if (zoomReal != null)
						{
							zoom = (float)zoomReal.GetValue();
						}
						else
						{
							zoom = zoomValue.GetValue();
						}
						base.GetTarget().SetZoom(zoom);
					}
				}
				return base.GetTarget() as GraphicsContext;
			}
			if (this.GetDictionary().ContainsKey(PdfDocumentControl.DecryptString("", 0)) && base.GetTarget() == null)
			{
				PdfObject action = this.registry.Resolve(this.GetDictionary().Get(PdfDocumentControl.DecryptString("", 0)));
				BaseElement actionDictionary = action as BaseElement;
				PdfObject destination = actionDictionary.Get(PdfDocumentControl.DecryptString("", 0));
				ItemList items = destination as ItemList;
				ChildEntry name = destination as ChildEntry;
				PdfString text = destination as PdfString;
				DocumentContext context = this.registry.GetDocumentContext();
				if (context != null)
				{
					if (ChildEntry.NotEqual(name, null))
					{
						items = context.ResolveDestination(name);
					}
					else if (text != null)
					{
						items = context.ResolveDestination(text);
					}
				}
				if (items == null)
				{
					return null;
				}
				EntryWrapper page = items.GetItem(0) as EntryWrapper;
				if (EntryWrapper.AreEqual(page, null))
				{
					return null;
				}
				if (page.GetValue() == null)
				{
					return null;
				}
				MeasuredBox box = page.GetValue() as MeasuredBox;
				if (box == null)
				{
					return null;
				}
				base.SetTarget(new GraphicsContext(box));
				ChildEntry kind = items.GetItem(1) as ChildEntry;
				if (ChildEntry.NotEqual(kind, null))
				{
					if (kind.GetName() == PdfDocumentControl.DecryptString("", 0))
					{
						RealNumber topReal = items.GetItem(2) as RealNumber;
						CountEntry topValue = items.GetItem(2) as CountEntry;
						float top = 0f;
						if (topReal != null)
						{
							top = (float)(box.GetSize().Height - topReal.GetValue());
						}
						else if (topValue != null)
						{
							top = (float)((double)box.GetSize().Height - (double)topValue.GetValue());
						}
						base.GetTarget().SetLocation(new PointF(0f, top));
					}
					else if (kind.GetName() == PdfDocumentControl.DecryptString("", 0))
					{
						RealNumber leftReal = items.GetItem(2) as RealNumber;
						RealNumber topReal = items.GetItem(3) as RealNumber;
						RealNumber zoomReal = items.GetItem(4) as RealNumber;
						CountEntry leftValue = items.GetItem(2) as CountEntry;
						CountEntry topValue = items.GetItem(3) as CountEntry;
						CountEntry zoomValue = items.GetItem(4) as CountEntry;
						float top = 0f;
						float left = 0f;
						float zoom = 0f;
						if (topReal != null)
						{
							top = (float)(box.GetSize().Height - topReal.GetValue());
						}
						else if (topValue != null)
						{
							top = (float)((double)box.GetSize().Height - (double)topValue.GetValue());
						}
						if (leftReal != null)
						{
							left = (float)leftReal.GetValue();
						}
						else if (leftValue != null)
						{
							left = leftValue.GetValue();
						}
						base.GetTarget().SetLocation(new PointF(left, top));
						if (zoomReal != null || zoomValue != null)
						{
							if (zoomReal != null)
							{
								zoom = (float)zoomReal.GetValue();
							}
							else
							{
								zoom = zoomValue.GetValue();
							}
							base.GetTarget().SetZoom(zoom);
						}
					}
				}
			}
			return base.GetTarget() as GraphicsContext;
		}

		internal void LoadChildren()
		{
			this.loaded = true;
			if (this.visited == null)
			{
				this.visited = new List<BaseElement>();
				this.visited.Add(this.GetDictionary());
			}
			ContentElement2 child = null;
			try
			{
				child = this.CreateFirstChild(this);
			}
			catch
			{
				return;
			}
			while (child != null)
			{
				if (this.IsVisited(child.GetDictionary()))
				{
					break;
				}
				this.visited.Add(child.GetDictionary());
				child.visited = this.visited;
				child.AttachTo(this);
				try
				{
					child.SetColor(child.ReadColor());
				}
				catch
				{
				}
				try
				{
					child.SetFlags(child.ReadFlags());
				}
				catch
				{
				}
				try
				{
					child.SetTarget(child.ReadDestination());
				}
				catch
				{
				}
				try
				{
					child.SetTitle(child.ReadTitle());
				}
				catch
				{
				}
				try
				{
					if (child.GetLabel() != null)
					{
						base.GetResource().Add(child);
					}
				}
				catch
				{
				}
				try
				{
					child = child.CreateNext() as ContentElement2;
				}
				catch
				{
					return;
				}
			}
			ElementEnumerator enumerator = base.GetResource().GetEnumerator();
			try
			{
				while (enumerator.MoveNext())
				{
					ContentElement2 item = (ContentElement2)enumerator.GetCurrent();
					try
					{
						item.LoadChildren();
					}
					catch
					{
					}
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
		}

		private bool IsVisited(BaseElement dictionary)
		{
			foreach (BaseElement item in this.visited)
			{
				if (object.ReferenceEquals(item, dictionary))
				{
					return true;
				}
			}
			return false;
		}

		private ContentElement2 CreateFirstChild(ContentElement2 parent)
		{
			ContentElement2 result = null;
			BaseElement dictionary = parent.GetDictionary();
			if (dictionary.ContainsKey(PdfDocumentControl.DecryptString("", 10)))
			{
				BaseElement first = this.registry.Resolve(dictionary.Get(PdfDocumentControl.DecryptString("", 10))) as BaseElement;
				result = new ContentElement2(first, this.registry);
			}
			return result;
		}

		private LayoutElement CreateNext()
		{
			LayoutElement result = null;
			if (this.GetDictionary().ContainsKey(PdfDocumentControl.DecryptString("", 6)))
			{
				BaseElement next = this.registry.Resolve(this.GetDictionary().Get(PdfDocumentControl.DecryptString("", 6))) as BaseElement;
				result = new ContentElement2(next, this.registry);
				this.registry.Register(next, result);
			}
			return result;
		}

		private InfoRegistry registry;

		private bool loaded;

		private List<BaseElement> visited;
	}
}
