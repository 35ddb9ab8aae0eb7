using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;

namespace LanriVia
{
	/// <summary>
	/// 缓存字体和画刷对象
	/// </summary>
	internal class ResourceCache
	{
		private Object[] slots;
		private Object[] secondarySlots;

		private Graphics measureGraphics = null;
		private Image measureImage = null;

		public ResourceCache()
		{
			measureImage = new Bitmap(1, 1);
			measureGraphics = Graphics.FromImage(measureImage);
			slots = new Object[256];
			secondarySlots = new Object[256];
		}

		public void ResetCache()
		{
			ReleaseSlots();
		}

		private void ReleaseSlots()
		{
			if(slots != null)
			{
				for(int i = 0; i < slots.Length; i++)
				{
					if(slots[i] != null)
					{
						if(slots[i] is IDisposable)
						{
							IDisposable disposable = (IDisposable)slots[i];
							disposable.Dispose();
						}
						slots[i] = null;
					}
				}
				slots = null;
			}
		}

		public Font GetFont(Int32 index)
		{
			index = index & 0x000000ff;
			return GetSlot(index) as Font;
		}
		public Brush GetBrush(Int32 index)
		{
			index = index & 0x000000ff;
			return GetSlot(index) as Brush;
		}

		public object GetSlot(int index)
		{
			Object item = null; 
			index = index & 0x000000ff;
			if((index >= 0) && (index < slots.Length))
			{
				item = slots[index];
			}
			return item;
		}

		public void SetSlot(int index, object value)
		{
			index = index & 0x000000ff;
			if((index < 0) || (index >= slots.Length))
			{
				return;
			}
			if(value == null)
			{
				return;
			}
			IDisposable disposable = slots[index] as IDisposable;
			if(disposable != null)
			{
				disposable.Dispose();
			}
			slots[index] = value;
		}

		public object GetSecondarySlot(int index)
		{
			Object item = null;
			index = index & 0x000000ff;
			if(index >= 0 && index < secondarySlots.Length)
			{
				item = secondarySlots[index];
			}
			return item;
		}

		public void SetSecondarySlot(int index, object value)
		{
			index = index & 0x000000ff;
			if(index >= 0 && index < secondarySlots.Length)
			{
				if(value == null)
				{
					return;
				}
				IDisposable disposable = secondarySlots[index] as IDisposable;
				if(disposable != null)
				{
					disposable.Dispose();
				}
				secondarySlots[index] = value;
			}
		}
	}
}
