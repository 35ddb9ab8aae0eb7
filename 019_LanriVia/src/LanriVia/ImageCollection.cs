using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using DradaVexPdf;

namespace LanriVia
{
	[Serializable]
	[DefaultMember("Item")]
	internal class ImageCollection : CanvasWrapper, IItemSource, ICollection, IEnumerable
	{
		[SpecialName]
		public INode ImageAt(int index)
		{
			return (INode)GetItem(index);
		}

		public ImageCollection(ElementWalker walker)
			: base(walker)
		{
		}

		public INode Add(string strFileName)
		{
			if (string.IsNullOrEmpty(strFileName))
			{
				throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("", 4));
			}
			Image image = PdfHelper.LoadImageFromFile(strFileName);
			return AddImage(image);
		}

		public INode AddFromStream(Stream stream)
		{
			if (stream == null)
			{
				throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("", 7));
			}
			Image image = Image.FromStream(stream);
			return AddImage(image);
		}

		public INode AddImage(Image image)
		{
			if (image == null)
			{
				throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("", 4));
			}
			ForwardingNode node = CreateNode(image);
			AddElement(node);
			return node;
		}

		public INode AddElement(INode element)
		{
			if (element == null)
			{
				throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("", 18));
			}
			ForwardingNode val = element as ForwardingNode;
			if (val == null)
			{
				throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("", 18));
			}
			int num = IndexOf(element);
			if (num == -1)
			{
				if (GetHost() == null)
				{
					throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("", 18));
				}
				val.SetLabel(GetHost().GenerateId());
				InnerList.Add(val);
				GetWrapped().Add2(val.GetImage());
			}
			else
			{
				ForwardingNode existing = ImageAt(num) as ForwardingNode;
				val.SetImage(existing.GetImage());
				InnerList.Add(val);
			}
			return val;
		}

		public void AddRange(INode[] elements)
		{
			if (elements == null)
			{
				throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("", 9));
			}
			int count = elements.Length;
			for (int num = 0; num < count; num++)
			{
				AddElement(elements[num]);
			}
		}

		public bool Contains(INode element)
		{
			if (element == null)
			{
				throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("", 0));
			}
			return base.Contains(element as IPdfElement);
		}

		public int IndexOf(INode element)
		{
			if (element == null)
			{
				throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("", 2));
			}
			return base.IndexOf(element as IPdfElement);
		}

		public void RemoveElement(INode element)
		{
			if (element == null)
			{
				throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("", 18));
			}
			base.Remove(element as IPdfElement);
		}

		public void InsertAt(int index, INode element)
		{
			base.Insert(index, element as ForwardingNode);
		}

		private ForwardingNode CreateNode(Image image)
		{
			if (image == null)
			{
				throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("", 17));
			}
			return ImageNodeFactory.CreateFromImage(image) as ForwardingNode;
		}

		IEnumerator IItemSource.GetEnumerator()
		{
			return new CollectionEnumerator2(this);
		}
	}
}
