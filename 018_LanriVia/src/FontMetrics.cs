/*
 * Stores seventeen numeric fields and has no other logic: short and ushort values, 32-bit table
 * offset, length, checksum and timestamp, and 64-bit data offset and length. Each field is written
 * through a one-argument method named after it. Only Version, LineGap, WeightClass, Style and YMin
 * also have a zero-argument method that reads the value back. No method checks ranges or relates
 * one field to another, so callers must keep the values consistent themselves.
 */
using System;
using System.Runtime.CompilerServices;

namespace LanriVia
{
	
	internal class FontMetrics
	{
		private short version;
		
		private short ascender;
		
		private short descender;
		
		private short lineGap;
		
		private short weightClass;
		
		private short style;
		
		private short spacing;
		
		private int tableOffset;
		
		private int tableLength;
		
		private int checksum;
		
		private int timestamp;
		
		/// <summary>
		/// The data offset and length are 64-bit, while the table offset and length above are
		/// 32-bit int.
		/// </summary>
		private long dataOffset;
		
		private long dataLength;
		
		/// <summary>
		/// Unsigned, so flags range over 0 to 65535, where the short fields range over -32768 to
		/// 32767.
		/// </summary>
		private ushort flags;
		
		private short xMin;
		
		private short yMin;
		
		private short padding;
		
		[SpecialName]
		internal void DataOffset(long value)
		{
			// Comparing before assigning leaves the same end state as a plain store. Setters that
			// skip the check, such as TableLength, behave alike.
			if (dataOffset != value)
			{
				dataOffset = value;
			}
		}
		
		[SpecialName]
		public void DataLength(long value)
		{
			if (dataLength != value)
				dataLength = value;
		}
		
		
		[SpecialName]
		public void TableOffset(int value)
		{
			if (tableOffset != value)
			{
				tableOffset = value;
			}
		}
		
		
		[SpecialName]
		public void TableLength(int value)
		{
			tableLength = value;
		}
		
		
		[SpecialName]
		public void Checksum(int value)
		{
			checksum = value;
		}
		
		[SpecialName]
		public void Timestamp(int value)
		{
			timestamp = value;
		}
		
		
		
		[SpecialName]
		public short Version()
		{
			return version;
		}
		
		[SpecialName]
		public void Version(short value)
		{
			if (version != value)
				version = value;
		}
		
		[SpecialName]
		public void Descender(short value)
		{
			if (descender != value)
				descender = value;
		}
		
		
		[SpecialName]
		public short LineGap()
		{
			return lineGap;
		}
		
		[SpecialName]
		public void LineGap(short value)
		{
			if (lineGap != value)
				lineGap = value;
		}
		
		[SpecialName]
		public void Spacing(short value)
		{
			if (spacing != value)
				spacing = value;
		}
		
		
		[SpecialName]
		public short WeightClass()
		{
			return weightClass;
		}
		
		[SpecialName]
		public void WeightClass(short value)
		{
			if (weightClass != value)
				weightClass = value;
		}
		
		[SpecialName]
		public short Style()
		{
			return style;
		}
		
		[SpecialName]
		public void Style(short value)
		{
			if (style != value)
				style = value;
		}
		
		
		[SpecialName]
		public void Ascender(short value)
		{
			if (ascender != value)
				ascender = value;
		}
		
		[SpecialName]
		public void Flags(ushort value)
		{
			if (flags != value)
				flags = value;
		}
		
		[SpecialName]
		public void XMin(short value)
		{
			if (xMin != value)
				xMin = value;
		}
		
		
		[SpecialName]
		public short YMin()
		{
			return yMin;
		}
		
		[SpecialName]
		public void YMin(short value)
		{
			yMin = value;
		}
		
		[SpecialName]
		public void Padding(short value)
		{
			if (padding != value)
				padding = value;
		}
	}
}
