using System;
using System.Runtime.InteropServices;
using impl = LanriVia;

namespace DradaVexPdf
{
    /// <summary>
    /// Represents a radio button member of a radio buttons group
    /// </summary>
    [ClassInterface(ClassInterfaceType.AutoDual)]
    public class PdfFormRadioButton
    {
        #region Private constructors and methods

        internal impl.GroupItem Impl;

        internal PdfFormRadioButton(impl.GroupItem radioButtonImpl)
        {
            this.Impl = radioButtonImpl;
        }

        #endregion

        /// <summary>
        /// Gets the name of the radio button
        /// </summary>
		public string Name
		{
			get
			{
                return this.Impl.GetButtonName();
			}
		}
        
        /// <summary>
        /// Gets a value indicating whether this button is currently checked
        /// </summary>
		public bool Checked
		{
			get
			{
                return this.Impl.IsChecked();
			}
		}

        /// <summary>
        /// Gets or set the radio button boounding rectangle in PDF page coordinates
        /// </summary>
        public System.Drawing.RectangleF BoundingRectangle
        {
            get
            {
                return this.Impl.GetBoundingRectangleInPdfPage();
            }
            set
            {
                try
                {
                    this.Impl.SetBoundingRectangleInPdfPage(value);
                }
                catch (Exception)
                {
                    throw new DradaVexPdfException(RepeatingCanvasInPdfPageEventParams.DecodeString("᰼ஜჵỼỉⱦព⓲食ℰⴽᲃ⩵", 16));
                }
            }
        }
    }
}
