using System;

namespace LanriVia;

internal partial class ElementRenderer : PdfObjectBase, IPageEventHandler, IDisposable, IElement, IPdfWritable
{
	private void RunStateMachine()
	{
		IElement flagsItem = null;
		IElement typeItem = document.GetItem("");
		string typeName = null;
		if (typeItem == null)
		{
			typeItem = GetInheritedItem("");
		}
		if (typeItem != null)
		{
			typeName = (resolver.Resolve(typeItem) as ContentTemplate).GetValue();
		}
		else if (ContentTemplate.Differs(currentText, null))
		{
			typeName = currentText.GetValue();
		}
		if (typeName == null)
		{
			return;
		}
		flagsItem = document.GetItem("");
		if (flagsItem != null)
		{
			flags = (int)(resolver.Resolve(flagsItem) as IntegerElement).GetValue();
		}
		else
		{
			flags = (int)counter.GetValue();
		}
		if (typeName == "")
		{
			phase = RenderPhase.Signature;
			startHandler = ThrowUnsupported;
			writeHandler = ReadObject;
			endHandler = ThrowUnsupported;
			resetHandler = ReadCurrentObject;
			layout = ValidateLayout;
			fontHandler = EmitEvent;
		}
		else if (typeName == "")
		{
			phase = RenderPhase.Text;
			startHandler = WriteStringLiteral;
			endHandler = WriteNameLiteral;
			layout = WriteCurrentObject;
			fontHandler = BuildBlock;
		}
		else if (typeName == "")
		{
			if ((flags & 0x10000) != 0)
			{
				phase = RenderPhase.PushButton;
				startHandler = ResetState;
				endHandler = ResetState;
				layout = ValidateLayout;
				fontHandler = EmitEvent;
			}
			else if ((flags & 0x8000) != 0)
			{
				if (document.GetItem("") == null)
				{
					phase = RenderPhase.RadioButton;
					startHandler = WriteToken;
					endHandler = WriteSingleToken;
					layout = ValidateLayout;
					fontHandler = EmitEvent;
				}
				else
				{
					phase = RenderPhase.Toggle;
					startHandler = ResetValue;
					writeHandler = GetNullValue;
					endHandler = ResetValue;
					resetHandler = GetNullValue;
					fontHandler = EmitEvent;
				}
			}
			else
			{
				startHandler = BeginValue;
				endHandler = WriteValue;
				layout = ValidateLayout;
				writeHandler = ReadObject;
				resetHandler = ReadCurrentObject;
				fontHandler = EmitEvent;
			}
		}
		else if (typeName == "")
		{
			if ((flags & 0x20000) == 0)
			{
				phase = RenderPhase.ListBox;
				fontHandler = ResetState;
			}
			else
			{
				if (GetPhase() == RenderPhase.ComboBox)
				{
					return;
				}
				phase = RenderPhase.ComboBox;
				startHandler = WriteDictionaryValue;
				endHandler = WriteNameValue;
				layout = RenderPageFrame;
				fontHandler = EmitEvent;
			}
		}
		else if (document.GetItem("") != null)
		{
			phase = RenderPhase.Generic;
			fontHandler = BuildBlock;
		}
		else
		{
			throw new Exception("" + typeName + "");
		}
	}

	private void EmitEvent(IVisitor A_0)
	{
		if (GetRenderStep() != RenderStep.None)
		{
			document.AddItem("", new IntegerElement((long)(int)GetRenderStep()));
		}
		document.Accept(A_0);
	}

	private void ProcessItems()
	{
		if (!ValidateChildren())
		{
			throw new Exception("");
		}
		ArrayElement context = new ArrayElement(document);
		this.HandleContext(context);
		this.EmitEvent(context);
		PdfRenderItem[] items = this.GetRenderItems();
		if (items == null)
		{
			return;
		}
		for (int i = 0; i < items.Length; i++)
		{
			PdfRenderItem item = items[i];
			PageEventBase value = this.resolver.Resolve(item.Widget) as PageEventBase;
			PdfResource resource = this.pageProvider.GetResource(value);
			string text = this.WriteTransformMatrix(resource, item);
			this.SetAttribute(value, text, item);
		}
	}

	private void SetAttribute(PageEventBase A_0, string A_1, PdfRenderItem A_2)
	{
		PageEventBase appearance;
		PageEventBase normal;
		IElement b = A_0.GetItem("");
		if (b != null)
		{
			appearance = this.resolver.Resolve(b) as PageEventBase;
		}
		else
		{
			appearance = new PageEventBase();
			A_0.SetItem("", appearance);
		}
		b = appearance.GetItem("");
		if (b is ArrayElement)
		{
			resolver.MarkDirty(((ArrayElement)b).GetReference());
		}
		if (b != null && !(b is ArrayElement))
		{
			normal = this.resolver.Resolve(b) as PageEventBase;
		}
		else
		{
			normal = new PageEventBase();
			appearance.SetItem("", normal);
		}
		normal.SetItem(A_1, A_2.Appearance);
		resolver.MarkDirty(A_0);
	}

	private string WriteTransformMatrix(PdfResource A_0, PdfRenderItem A_1)
	{
		string text = null;
		PathBuilder fu = new PathBuilder();
		fu.Translate(A_1.Bounds.X, A_1.Bounds.Y);
		fu.Scale(A_1.Bounds.Width / A_1.ContentSize.Width, A_1.Bounds.Height / A_1.ContentSize.Height);
		A_0.WriteLine("");
		A_0.WriteLine(fu.ToString() + "");
		A_0.WriteLine("");
		text = CreateUniqueId();
		A_0.WriteLine("" + text + "");
		A_0.WriteLine("");
		A_0.WriteLine("");
		return text;
	}

	private string CreateUniqueId()
	{
		return Guid.NewGuid().ToString();
	}

	private bool ValidateChildren()
	{
		bool x = true;
		if (GetPhase() == RenderPhase.ComboBox)
		{
			x &= document.ContainsKey("");
		}
		else
		{
			if (GetChildren() == null)
			{
				return x;
			}
			int count = GetChildren().Count;
			for (int i = 0; i < count; i++)
			{
				x &= (this.contentStream.ItemAt(i) as PdfPageList).Contains("");
			}
		}
		x = x & (document.ContainsKey("") || this.CanHandleContext());
		return x;
	}

	private bool CanHandleContext()
	{
		return pageProvider.CanRender(new ArrayElement(this));
	}

	private void HandleContext(ArrayElement A_0)
	{
		if (document.ContainsKey(""))
		{
			IElement b = document.GetItem("");
			PageEventBase value = resolver.Resolve(b) as PageEventBase;
			b = value.GetItem("");
			ElementList fn = resolver.Resolve(b) as ElementList;
			if (fn.ContainsItem(A_0))
			{
				fn.RemoveItem(A_0);
			}
			resolver.MarkDirty(value);
		}
		pageProvider.GetDocument().Register(this);
	}
}
