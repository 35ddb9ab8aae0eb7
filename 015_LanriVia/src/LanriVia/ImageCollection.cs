using System;
using System.IO;
using System.Collections;
using System.Drawing;
using System.Drawing.Imaging;

namespace LanriVia
{
	[Serializable()]
	[System.Reflection.DefaultMember("Item")]
	internal class ImageCollection : ImageCollectionBase, IImageEnumerable, ICollection, IEnumerable
	{
		public ICanvasElement GetItem(int A_0)
		{
			return (ICanvasElement)(object)this.ᜑ(A_0);
		}

		public ImageCollection(PdfCanvas A_0) : base(A_0)
		{
		}



		public ICanvasElement Add(string strFileName)
		{
			if(strFileName == "" || strFileName == null)
				throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.b("ꔷꔽ贔ꤻ꤬꠼ϾόѼ٬ڻۨ", 12));

			return AddImage(EnumHelper.ᜆ(strFileName));
		}

		public ICanvasElement AddStream(Stream A_0)
		{
			if(A_0 == null)
				throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.b("贽ꤷ贼ꤿ贼꠰σϰѴ٤ٶ۴A", 8));

			return AddImage(Image.FromStream(A_0));
		}

		public ICanvasElement AddImage(Image A_0)
		{
			if(A_0 == null)
				throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.b("œΧѥA略꠫٧곭곷A", 5));

			ContainerElement cvwaRepeatingCanvasInPdfPageParams = this.CreateElement(A_0);
			AddItem(cvwaRepeatingCanvasInPdfPageParams);

			return cvwaRepeatingCanvasInPdfPageParams;
		}

		public ICanvasElement AddItem(ICanvasElement A_0)
		{
			ContainerElement element;
			int index;

			if(A_0 == null)
				throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.b("أزƜ꤮Ԡᤢܴꤶ砸稺ྼÀ", 11));

			element = A_0 as ContainerElement;
			if(element == null)
				throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.b("أزƜ꤮Ԡᤢܴꤶ砸稺ྼÀ", 11));

			index = IndexOf(A_0);
			if(index != -1)
			{
				ContainerElement existing = GetItem(index) as ContainerElement;

				element.ᜮ(existing.ᡨ());
				InnerList.Add(element);
			}
			else
			{
				if(this.ᜑ() == null)
					throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.b("أزƜ꤮Ԡᤢܴꤶ砸稺ྼÀ", 11));

				element.ᜮ(this.ᜑ().ᝈ());
				InnerList.Add(element);
				bai().baj(element.ᡨ());
			}

			return element;
		}

		public void AddRange(ICanvasElement[] A_0)
		{
			int i = 0, count = 0;

			if(A_0 == null)
				throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.b("贽꤯衻ꤦ砸꠪Ϩόϰѡٯ", 3));

			i = 0;
			count = A_0.Length;
			while(i < count)
			{
				AddItem(A_0[i]);
				i++;
			}
		}

		public bool Contains(ICanvasElement A_0)
		{
			if(A_0 == null)
				throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.b("σϰѧ_ݫ軮注ϡ϶ѫذۭݯ\u0770\u0771\u0772", 19));

			return base.ᜐ(A_0 as IElement);
		}

		public int IndexOf(ICanvasElement A_0)
		{
			if(A_0 == null)
				throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.b("ϣる쾍﮾※Җۚכ쾍ϫ۩", 17));

			return base.ᜑ(A_0 as IElement);
		}
		
		public void Remove(ICanvasElement A_0)
		{
			if(A_0 == null)
				throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.b("ߠߒ\u07d0߬响쮀؀ޒ쾍ϫ۩", 17));

			base.bal(A_0 as IElement);
		}

		public void Insert(int A_0, ICanvasElement A_1)
		{
			base.bak(A_0, (IElement)((object)A_1 as ContainerElement));
		}

		
		private ContainerElement CreateElement(Image A_0)
		{
			if(A_0 == null)
				throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.b("閯控鴳釲釅颤韱讳魃A", 15));

			return ImageFactory.ᜀ(A_0) as ContainerElement;
		}

		#region IImageEnumerable Members

		IEnumerator IImageEnumerable.GetEnumerator()
		{
			return new CollectionEnumerator(this);
		}

		#endregion

	}// end of class ImageCollection
}// end of namespace LanriVia
