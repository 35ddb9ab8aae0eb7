using System;
using System.Collections;
using System.Drawing;


namespace LanriVia
{

#region internal apis

/// <summary>
/// Collection of the pages of a PDF document.
/// </summary>
[Serializable()]
internal class PageCollection : CanvasWrapper, ItemSource, ICollection, IEnumerable
{
	// protected properties

	protected RepeatingElement Canvas;


	/// <summary>
    /// Gets or sets the element at the specified index.
    /// </summary>
	/// <value>The Item[Int32].</value>
	public virtual CanvasContext this[int pindex]
	{
		get { return (CanvasContext)GetItem(pindex); }
		set
		{
			base.SetItem(pindex, value as IPdfElement);
		}
	}

	internal virtual RepeatingElement GetCanvas()
	{
		return Canvas;
	}

    /// <summary>
    /// Constructs an instance of <c>PageCollection</c> class.
    /// </summary>
    /// <param name="owner">Specifies the document to which the collection belongs</param>
    public PageCollection(ElementWalker owner) : base(owner)
    {
		InitializeCanvas();

		owner.AddPageEnd(new LinkCollection(this.OnPageEnd));
    }

    /// <summary>
    /// Adds a page into the collection.
    /// </summary>
    /// <param name="page">Specifies the page element.</param>
    /// <returns>Returns the index of the added element.</returns>
    public int Add(CanvasContext page)
    {
		if (page == null)
			throw new System.Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 1));

		if (Contains(page))
			return IndexOf(page);

		EndRendering();

		RepeatingCanvas6 pcanvasDrawElement = page as RepeatingCanvas6;
		if (this.GetHost() != page.GetDocument())
		{
			pcanvasDrawElement = (page as RepeatingCanvas6).CloneCanvas(this.GetHost(), GetCanvas());
			pcanvasDrawElement.SetVisible(true);
			pcanvasDrawElement.RecalculateSize();
			pcanvasDrawElement.SetParentCanvas(page as RepeatingCanvas6);
			this.GetHost().Renderer().MergeElements(page as IPdfElement, pcanvasDrawElement);
		}

		base.Add2(pcanvasDrawElement);

		return IndexOf(pcanvasDrawElement);
    }

    /// <summary>
    /// Inserts an element into the collection at the specified index.
    /// </summary>
    /// <param name="index">Specifies the index of the new element.</param>
    /// <param name="page">Specifies the element to insert.</param>
    public void Insert(int index, CanvasContext page)
    {
		if (page == null)
			throw new System.Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 1));

		EndRendering();

		RepeatingCanvas6 pcanvasDrawElement = page as RepeatingCanvas6;
		if (this.GetHost() != page.GetDocument())
		{
			pcanvasDrawElement = (page as RepeatingCanvas6).CloneCanvas(this.GetHost(), GetCanvas());
			pcanvasDrawElement.SetVisible(true);
			pcanvasDrawElement.RecalculateSize();
			pcanvasDrawElement.SetParentCanvas(page as RepeatingCanvas6);
			this.GetHost().Renderer().MergeElements(page as IPdfElement, pcanvasDrawElement);
		}

		base.Insert(index, pcanvasDrawElement);
    }

    /// <summary>
    /// Removes the first occurence of the specified page from the collection.
    /// </summary>
    /// <param name="page">Specifies the page element.</param>
    public void Remove(CanvasContext page)
    {
		if (page == null)
			throw new System.Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 5));

		EndRendering();

		try
		{
			this.RemovePages(page as RepeatingCanvas6);
		}
		catch
		{
		}

		base.Remove(page as IPdfElement);
    }

	/// <summary>
	/// Removes the pages that belong to the specified canvas or to one of its parent canvases.
	/// </summary>
	/// <param name="page">Specifies the canvas.</param>
	private void RemovePages(RepeatingCanvas6 page)
	{
		if (page == null)
			return;

		Hashtable childCanvases = new Hashtable();
		childCanvases[page] = page;

		RepeatingCanvas6 parent = page;
		while (parent.GetParentCanvas() != null)
		{
			parent = parent.GetParentCanvas();
			childCanvases[parent] = parent;
		}

		PageList entry = this.GetHost().GetCanvasHost() as PageList;

		this.RemovePages(entry, childCanvases);
	}

    /// <summary>
    /// Recursively removes the pages that belong to the specified canvases, moving their child pages in their place.
    /// </summary>
    /// <param name="childCollection"></param>
    /// <param name="elementsToRemove"></param>
    private static CanvasContext GetOutlinePage(ElementBlock child)
    {
		NativeDestination destination = child.get_Content();
		if (destination == null && child.get_Source() is ITargetProvider)
			destination = (child.get_Source() as ITargetProvider).GetTarget();
		return destination == null ? null : destination.GetCanvas();
    }

    private void RemovePages(PageList childCollection, Hashtable elementsToRemove)
    {
		if (childCollection == null || childCollection.Count == 0)
			return;

		int indexToRemove = 0;
		while (indexToRemove < childCollection.Count)
		{
			ElementBlock child = childCollection.PageAt(indexToRemove) as ElementBlock;
			if (child == null || GetOutlinePage(child) == null)
			{
				indexToRemove++;
			}
			else if (!elementsToRemove.Contains(GetOutlinePage(child)))
			{
				indexToRemove++;
				RemovePages(child.Content() as PageList, elementsToRemove);
			}
			else
			{
				PageList childPages = child.Content() as PageList;
				childCollection.RemovePageAt(indexToRemove);

				if (childPages != null && childPages.Count > 0)
				{
					int insertIndex = indexToRemove;
					IItemCursor itemToInsert = childPages.GetEnumerator3();
					try
					{
						while (itemToInsert.MoveNext())
						{
							ElementBlock childPage = (ElementBlock)itemToInsert.Current();
							childCollection.InsertPageAt(insertIndex++, childPage);
							childPage.SetCanvas(childCollection.Document);
						}
					}
					finally
					{
						IDisposable disposable = itemToInsert as IDisposable;
						if (disposable != null)
							disposable.Dispose();
					}
				}
			}
		}
    }

    /// <summary>
    /// Adds multiple elements to the collection.
    /// </summary>
    /// <param name="array">Specifies the array of elements.</param>
    public void AddRange(CanvasContext[] array)
    {
		if (array == null)
			throw new System.Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 7));
		
		for (int i = 0; i < array.Length; i++)
		{
			Add2(array[i] as IPdfElement);
		}
    }

    /// <summary>
    /// Checks if the element is contained in the collection.
    /// </summary>
    /// <param name="page">Specifies the page element to check.</param>
    /// <returns>Returns true if the element is contained in the collection, otherwise returns false.</returns>
    public bool Contains(CanvasContext page)
    {
		if (page == null)
			throw new System.Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 18));
		
		return base.Contains(page as IPdfElement);
	}

    /// <summary>
    /// Returns the index of the first occurence of an element in the collection.
    /// </summary>
    /// <param name="page">Specifies the element.</param>
    /// <returns>Returns the index of the element in the collection or -1 if the element was not found</returns>
    public int IndexOf(CanvasContext page)
    {
		if (page == null)
			throw new System.Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 4));

		return base.IndexOf(page as IPdfElement);
    }

    /// <summary>
    /// Removes the first occurence of the specified element from the collection.
    /// </summary>
    /// <param name="page">Specifies the element.</param>
    public virtual void RemoveElement(CanvasContext page)
    {
		if (page == null)
			throw new System.Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 3));

		base.Remove(page as IPdfElement);
    }

    /// <summary>
    /// Inserts an element into the collection at the specified index without preparing it.
    /// </summary>
    /// <param name="index">Specifies the index of the new element.</param>
    /// <param name="page">Specifies the element to insert.</param>
    public virtual void InsertElement(int index, CanvasContext page)
    {
		base.Insert(index, page as RepeatingCanvas6);
    }

	/// <summary>
	/// Adds a new page with the size and orientation of the last page and returns it.
	/// </summary>
	/// <param name="margins">Specifies the page margins.</param>
	/// <returns>Returns the added page.</returns>
    public CanvasContext AddPage(Thickness margins)
    {
		if (this.Count > 0)
		{
			CanvasContext pLastChild = this[this.Count - 1];
			return AddPageWithOrientation(pLastChild.GetBoxSize(), pLastChild.GetMargins(), margins);
		}
		return AddPageWithSize(System.Drawing.SizeF.Empty, margins);
    }

	/// <summary>
	/// Adds a new page with the specified size and the orientation of the last page and returns it.
	/// </summary>
	/// <param name="pageSize">Specifies the page size.</param>
	/// <param name="margins">Specifies the page margins.</param>
	/// <returns>Returns the added page.</returns>
	public CanvasContext AddPageWithSize(System.Drawing.SizeF pageSize, Thickness margins)
	{
		if (this.Count > 0)
		{
			CanvasContext pLastChild = this[this.Count - 1];
			return AddPageWithOrientation(pageSize, pLastChild.GetMargins(), margins);
		}
		return AddPageWithOrientation(pageSize, PageOrientation.Landscape2, margins);
	}

	/// <summary>
	/// Adds a new page and returns it.
	/// </summary>
	/// <param name="pageSize">Specifies the page size.</param>
	/// <param name="orientation">Specifies the page orientation.</param>
	/// <param name="margins">Specifies the page margins.</param>
	/// <returns>Returns the added page.</returns>
	public CanvasContext AddPageWithOrientation(System.Drawing.SizeF pageSize, PageOrientation orientation, Thickness margins)
	{
		CanvasContext pcanvasDrawElement = new RepeatingCanvas6(this.GetHost(), GetCanvas(), pageSize, orientation, margins);
		Add(pcanvasDrawElement);
		return pcanvasDrawElement;
	}

	/// <summary>
	/// Inserts a new page at the specified index and returns it.
	/// </summary>
	/// <param name="index">Specifies the index in the collection where to insert the page.</param>
	/// <param name="pageSize">Specifies the page size.</param>
	/// <param name="orientation">Specifies the page orientation.</param>
	/// <param name="margins">Specifies the page margins.</param>
	/// <returns>Returns the inserted page.</returns>
	public CanvasContext InsertPage(int index, System.Drawing.SizeF pageSize, PageOrientation orientation, Thickness margins)
	{
		CanvasContext pcanvasDrawElement = new RepeatingCanvas6(this.GetHost(), GetCanvas(), pageSize, orientation, margins);
		Insert(index, pcanvasDrawElement);
		return pcanvasDrawElement;
	}

	private void EndRendering()
	{
		RepeatingCanvasHandler3 handler = this as RepeatingCanvasHandler3;
		if (handler != null && handler.IsRendering() && handler.GetContext() != null && this.GetHost() != null)
		{
			this.GetHost().IsFinal = true;
			handler.SetRendering(false);
		}
	}

    protected virtual void InitializeCanvas()
    {
		this.Canvas = new RepeatingElement(this, this.GetHost().Content());

		this.GetHost().RegisterElement(this.Canvas);
    }

	/// <summary>
	/// Creates a new enumerator.
	/// </summary>
	/// <returns>Returns an enumerator object.</returns>
	public ContentEnumerator CreatePageEnumerator()
	{
		return new ItemEnumerator2(this);
	}

	/// <summary>
	/// Arranges the elements of all the pages when a page ends.
	/// </summary>
    /// <param name="sender">Specifies the sender of the event.</param>
	/// <param name="e">Specifies additional parameters related to the event.</param>
	private void OnPageEnd(object sender, PageEventArgs e)
	{
		for (int i = 0; i < this.Count; i++)
		{
			(this[i] as RepeatingCanvas6).ArrangeElements(true);
		}
	}
}

#endregion


}
