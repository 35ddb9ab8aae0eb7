using System;
using System.Runtime.Serialization.Json;
using System.Security.Cryptography;
using System.Drawing.Imaging;
using System.Drawing.Drawing2D;
using System.Drawing.Text;


namespace LanriVia
{
    internal class RepeatingCanvasPlacer : PageEventBase
	{
		public RepeatingCanvasPlacer()
		{
		}

		internal RepeatingCanvasPlacer(PageEventBase source) : base(source)
		{

		}

		public void AddRepeatingCanvas(PageEventParams parameters)
		{
			if (parameters == null)
			{
				throw new Exception("Cannot add a null canvas");
			}
			ArrayElement element = new ArrayElement(parameters.GetCanvas());
			Add(parameters.GetPlacementKey(), element);
		}
	}
}
