using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Drawing2D;
using System.Runtime.InteropServices;

using DradaVexPdf;

namespace LanriVia
{
	internal abstract class GraphicsCallbackBase : IDisposable
	{
		// functions
		protected abstract Graphics.EnumerateMetafileProc CreateMetafileProc();

		public Graphics.EnumerateMetafileProc MetafileProc
		{
			get
			{
				if (this.metafileProc == null)
					this.metafileProc = this.CreateMetafileProc();

				return this.metafileProc;
			}
		}

		public RenderBase Canvas
		{
			get
			{
				return this.canvas;
			}
		}

		public void SetCanvas(RenderBase value)
		{
			if (value == null)
				throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("", 10));

			if (this.canvas != value)
				this.canvas = value;
		}

		public object State
		{
			get
			{
				return this.state;
			}
		}

		protected internal static void CheckResult(bool test)
		{
			if (!test)
			{
				CharTypeNative.GetLastError();
			}
		}

		protected float ReadValue(byte[] buffer, int offset, int size)
		{
			if (buffer == null)
				throw new Exception(RepeatingCanvasInPdfPageEventParams.DecodeString("", 5));

			float value = 0.0f;

			if (size == ShortSize)
			{
				value = System.BitConverter.ToInt16(buffer, offset);
			}
			else if (size == FloatSize)
			{
				value = System.BitConverter.ToSingle(buffer, offset);
			}

			return value;
		}

		public virtual void Dispose()
		{
			this.metafileProc = null;
			this.canvas = null;
		}

		// static fields
		protected static readonly int IntSize = System.Runtime.InteropServices.Marshal.SizeOf(typeof(int));
		protected static readonly int ShortSize = System.Runtime.InteropServices.Marshal.SizeOf(typeof(System.Int16));
		protected static readonly int FloatSize = System.Runtime.InteropServices.Marshal.SizeOf(typeof(System.Single));

		// fields
		private Graphics.EnumerateMetafileProc metafileProc = null; // metafile callback function
		private RenderBase canvas = null;
		private object state = null;
	}
}
