/*
 * Copies a PdfPageSize's Width and Height into a System.Drawing SizeF and carries no other page
 * data.
 */
using DradaVexPdf;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace LanriVia
{
	internal class PageSizeConverter
	{
		public static SizeF ToSizeF(PdfPageSize pageSize)
		{
			return new SizeF(pageSize.Width, pageSize.Height);
		}
	}
}
