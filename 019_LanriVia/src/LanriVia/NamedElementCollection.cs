namespace LanriVia
{
	/// <summary>
	/// The fields of a document's form, in the order they were added; written as the /Fields array of the form.
	/// </summary>
	internal class NamedElementCollection : RepeatingCanvasCollection, IElementCollection
	{
		private ElementWalker walker;

		public NamedElementCollection(ElementWalker walker)
		{
			this.walker = walker;
		}

		public FormFieldImpl this[int index]
		{
			get
			{
				return (FormFieldImpl)this.GetItem(index);
			}
		}

		public FormFieldImpl this[string fieldName]
		{
			get
			{
				foreach (IPdfElement element in this.InnerList)
				{
					CanvasElementBase field = element as CanvasElementBase;
					if (field != null && field.FieldName == fieldName)
					{
						return field;
					}
				}
				return null;
			}
		}

		public IPdfElement GetElementAt(int index)
		{
			return this.GetItem(index);
		}

		/// <summary>Adds the field unless the collection holds it already.</summary>
		public void InsertElement(IPdfElement field)
		{
			if (!this.Contains(field))
			{
				this.Add2(field);
			}
		}

		public void AddItem(IPdfElement field)
		{
			this.InsertElement(field);
		}

		public void Add(FormFieldImpl field)
		{
			this.InsertElement((IPdfElement)field);
		}

		public void Remove(FormFieldImpl field)
		{
			this.Remove((IPdfElement)field);
		}

		public RepeatingCanvasEnumerator CreateCursor()
		{
			return new RepeatingCanvasEnumerator(this);
		}

		/// <summary>The fields as the array the form writes.</summary>
		public ElementList GetTree()
		{
			ElementList fields = new ElementList();
			foreach (IPdfElement field in this.InnerList)
			{
				fields.AddElement(field);
			}
			return fields;
		}
	}
}
