using System.Drawing;

namespace LanriVia
{
	/// <summary>
	/// The target of a link or an outline: a place on a page; PageDestination implements it.
	/// </summary>
	internal interface NativeDestination
	{
		float GetZoom();

		void SetZoom(float value);

		CanvasContext GetCanvas();

		void SetCanvas(CanvasContext value);

		DestinationType GetDestinationType();

		void SetDestinationType(DestinationType value);

		PointF GetLocation();

		void SetLocation(PointF value);
	}
}
