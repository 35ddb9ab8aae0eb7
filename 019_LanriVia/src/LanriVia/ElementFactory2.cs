namespace LanriVia
{
	internal class ElementFactory2
	{
		public static INode CreateFromImage(System.Drawing.Image image)
		{
			return ImageNodeFactory.CreateFromImage(image);
		}

		public static NativeCertificateList CreateDefault()
		{
			return StyledElement.CreateDefault();
		}

		public static NativeCertificateList CreateFromSource(ElementSpec spec)
		{
			return StyledElement.CreateFrom(spec);
		}

		public static NativeCertificateList CreateFromNamedSource(string first, string second)
		{
			return StyledElement.CreateFrom(first, second);
		}
	}
}
