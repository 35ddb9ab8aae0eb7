namespace LanriVia
{
	internal interface INode
	{
	}
}
