using System.Drawing;
using System.Drawing.Imaging;
using System.IO;

namespace LanriVia
{
	/// <summary>
	/// An image of the document; ForwardingNode forwards each member to the image it wraps.
	/// </summary>
	internal interface INode
	{
		Image GetSourceImage();

		int GetPixelWidth();

		int GetPixelHeight();

		bool GetIsMetafile();

		Metafile GetMetafile();

		MemoryStream GetMemoryBuffer();

		bool GetIsPrepared();

		float GetHorizontalDpi();

		float GetVerticalDpi();

		void ApplyOptions(ElementWalker options);

		int GetCurrentFrame();

		void SetCurrentFrame(int value);

		int GetFrameCount();
	}
}
