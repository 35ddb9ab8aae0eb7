namespace LanriVia
{
	internal abstract class ElementVisitor
	{
		internal abstract ConversionRequest Visit(Element element);
	}
}
