using System.Runtime.InteropServices;
using impl = LanriVia;

namespace DradaVexPdf
{
    /// <summary>
    /// Represents a gradient fill
    /// </summary>
    [ClassInterface(ClassInterfaceType.AutoDual)]
    public class PdfGradient
    {
        internal impl.GradientImpl Impl;
        
        /// <summary>
        /// Creates a new gradient instance
        /// </summary>
        /// <param name="direction">the gradient direction</param>
        /// <param name="start">the starting color of the gradient</param>
        /// <param name="end">the ending color of the gradient</param>
        public PdfGradient(PdfGradientDirection direction, PdfColor start, PdfColor end)
        {
            this.Impl = impl.PdfContext.CreateGradient((System.Drawing.Color)start, (System.Drawing.Color)end, impl.PdfEnumMappings.ToLinearGradientMode(direction));
        }

        /// <summary>
        /// Gets/sets the starting color of the gradient
        /// </summary>
        public PdfColor StartColor
        {
            get
            {
                return (PdfColor)this.Impl.GetStartColor();
            }
            set
            {
                this.Impl.SetStartColor((System.Drawing.Color)value);
            }
        }

        /// <summary>
        /// Gets/sets the ending color of the gradient
        /// </summary>
        public PdfColor EndColor
        {
            get
            {
                return (PdfColor)this.Impl.GetEndColor();
            }
            set
            {
                this.Impl.SetEndColor((System.Drawing.Color)value);
            }
        }

        /// <summary>
        /// Gets/sets the gradient direction
        /// </summary>
        public PdfGradientDirection Direction
        {
            get
            {
                return impl.PdfEnumMappings.ToGradientDirection(this.Impl.GetGradientDirection());
            }
            set
            {
                this.Impl.SetGradientDirection(impl.PdfEnumMappings.ToLinearGradientMode(value));
            }
        }
    }
}
