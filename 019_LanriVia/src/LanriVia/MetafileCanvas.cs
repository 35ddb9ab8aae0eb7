using System;
using System.Drawing;
using System.Drawing.Imaging;

using System.Runtime.InteropServices;

namespace LanriVia
{
	/// <summary>
	/// 用于在pdf以矢量方式写图片元文件
	/// </summary>
	internal partial class MetafileCanvas:IDisposable
	{
		private static readonly Int32 IntSize = Marshal.SizeOf(typeof(Int32));
		private static readonly Int32 ShortSize = Marshal.SizeOf(typeof(Int16));
		private static readonly Int32 FloatSize = Marshal.SizeOf(typeof(Single));

		private System.Drawing.Imaging.Metafile picture = null;

		private GraphicsCallbackBase callback = null;

		private RenderBase mainCanvas = null;

		private Boolean disposed = false;
		private Boolean ownsPicture = false;

		private RenderContext renderContext;

		public MetafileCanvas()
		{
		}

		public MetafileCanvas(RenderBase canvas, Metafile metafile):this(canvas, metafile, null)
		{

		}

		public MetafileCanvas(RenderBase canvas, Metafile metafile, RenderContext imageParser):this()
		{
			if(metafile == null)
			{
				throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 19));
			}
			this.renderContext = imageParser;

			this.SetMetafile(metafile);
			this.SetEventParams(canvas);
		}

		/// <summary>
		/// 获取PDF画布
		/// @return
		/// </summary>
		public RenderBase GetEventParams()
		{
			//如果当前文档流为空，返回PDF主画布
			if(Callback.Canvas == null)
			{
				return mainCanvas;
			}
			else
			{
				return Callback.Canvas;
			}
		}

		public void SetEventParams(RenderBase value)
		{
			if(value == null)
			{
				throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 12));
			}
			if(Callback == null)
			{
				//文档流为空
				mainCanvas = value;
			}
			else
			{
				this.Callback.SetCanvas(value);
			}
		}

		/// <summary>
		/// 获取图片元内存
		/// @return
		/// </summary>
		public System.Drawing.Imaging.Metafile GetPicture()
		{
			return picture;
		}

		/// <summary>
		/// 提供矢量图语义数据
		/// @return
		/// </summary>
		public Object Content
		{
			get
			{
				return Callback.State;
			}
		}

		private GraphicsCallbackBase Callback
		{
			get
			{
				return callback;
			}
		}

		public void Dispose()
		{
			if(disposed)
			{
				return;
			}
			if(callback != null)
			{
				callback.Dispose();
				callback = null;
			}
			if(ownsPicture)
			{
				if(picture != null)
				{
					picture.Dispose();
					picture = null;
				}
			}
			disposed = true;
		}

		/// <summary>
		/// 是否写内存文件矢量图
		/// @return
		/// </summary>
		public Boolean TryRender()
		{
			Boolean written = true;
			RectangleF rect = new RectangleF(0, 0, GetPicture().Width, GetPicture().Height);
			try
			{
				using (Bitmap bitmap = new System.Drawing.Bitmap(1, 1))
				{
					using (Graphics 
                    graphics = System.Drawing.Graphics.FromImage(bitmap))
                    {
						graphics.EnumerateMetafile(GetPicture(), rect.Location, Callback.MetafileProc);
                    }
				}
			}
			catch(Exception e)
			{
				written = false;
                GetEventParams().HandleFailure(e);
			}
			return written;
		}

		/// <summary>
		/// Plays a Windows metafile into a new enhanced metafile, which this canvas then owns
		/// </summary>
		private System.Drawing.Imaging.Metafile ConvertToEmf(System.Drawing.Imaging.Metafile metafile)
		{
			using (Bitmap bitmap = new Bitmap(1, 1))
			{
				using (Graphics graphics = Graphics.FromImage(bitmap))
				{
					IntPtr hdc = graphics.GetHdc();
					System.Drawing.Imaging.Metafile emf;
					try
					{
						emf = new System.Drawing.Imaging.Metafile(hdc, EmfType.EmfOnly);
					}
					finally
					{
						graphics.ReleaseHdc(hdc);
					}
					using (Graphics emfGraphics = Graphics.FromImage(emf))
					{
						emfGraphics.DrawImage(metafile, 0, 0);
					}
					ownsPicture = true;
					return emf;
				}
			}
		}

		private void SetMetafile(System.Drawing.Imaging.Metafile metafile)
		{
			if(metafile == null)
			{
				throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 11));
			}
			if(picture == metafile)
			{
				return;
			}

			MetafileHeader header = metafile.GetMetafileHeader();

			if(header.IsEmfOrEmfPlus())
			{
				picture = metafile;
			}
			else
			{
				picture = this.ConvertToEmf(metafile);
				if(picture == null)
				{
					throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 11));
				}
				header = picture.GetMetafileHeader();
			}

			this.CreateCallback(header);
		}


		private void CreateCallback(System.Drawing.Imaging.MetafileHeader header)
		{
			if(header == null)
			{
				throw new Exception(DradaVexPdf.RepeatingCanvasInPdfPageEventParams.DecodeString("", 14));
			}
			switch (header.Type)
			{
				case MetafileType.Wmf:
				callback = new PathRenderer(MetafileType.Wmf, renderContext);
				break;
				case MetafileType.WmfPlaceable:
				break;
				case MetafileType.Emf:
				callback = new PathRenderer(MetafileType.Emf, renderContext);
				break;
				case MetafileType.EmfPlusOnly:
				case MetafileType.EmfPlusDual:
				callback = new RecordRenderer();
				break;
			}
			if(GetEventParams() != null)
			{
				this.Callback.SetCanvas(GetEventParams());
			}
		}
	}
}
