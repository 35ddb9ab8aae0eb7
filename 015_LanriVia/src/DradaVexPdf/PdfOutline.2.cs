using System.Data.Common;

namespace DradaVexPdf
{
    /// <summary>
    /// Represents an outline element
    /// </summary>
    [System.Runtime.InteropServices.ClassInterface(System.Runtime.InteropServices.ClassInterfaceType.AutoDual)]
    public class PdfOutline
    {
        // implementation object
        internal LanriVia.CanvasGroup nativeOutline;

        // private fields

        private PdfDocument document;

        //-------------------------------------------------------------

        // private constructor
        private PdfOutline()
        {

        }

        //-------------------------------------------------------------

        // static construction method
        internal static PdfOutline Create(PdfDocument A_0, LanriVia.CanvasGroup A_1)
        {
            // check parameter
            if (A_1 == null)
                throw new DradaVexPdfException(string.Format(RepeatingCanvasInPdfPageEventParams.ResolveString("\x5e5a\x5bf5\x5e69\x5bfb\x5e73\x5bff\x5e7f\x5be2\x5e6a\x5be7\x5e6f\x5dc3\x5e76\x5be6\x5e68\x5be3\x5e64\x5be7\x5e6d\x5bf6\x5e7c", 4)));

            // create the object instance
            return new PdfOutline { nativeOutline = A_1, document = A_0 };
        }

        //-------------------------------------------------------------

        // public members

        /// <summary>
        /// Gets or sets the outline title
        /// </summary>
        public string Title
        {
            get
            {
                try
                {
                    return nativeOutline.ks();
                }
                catch
                {
                    throw new DradaVexPdfException(string.Format(RepeatingCanvasInPdfPageEventParams.ResolveString("\x381d\x3819\x3804\x385b\x3840\x385e\x383a\x3856\x380e\x385a\x3816\x385e\x3806\x387a\x383f\x3853\x3826", 12)));
                }

            }
            set
            {
                try
                {
                    nativeOutline.kt(value);
                }
                catch
                {
                    throw new DradaVexPdfException(string.Format(RepeatingCanvasInPdfPageEventParams.ResolveString("\x381f\x3813\x3802\x385b\x3840\x385e\x383a\x3856\x380e\x385a\x3816\x385e\x3806\x387a\x383f\x3853\x3826", 14)));
                }

            }
        }

        /// <summary>
        /// Gets or sets the outline title color
        /// </summary>
        public PdfColor TitleColor
        {
            get
            {
                try
                {
                    return new PdfColor(nativeOutline.ku().ᜑ(), nativeOutline.ku().ᜍ(), nativeOutline.ku().ᜋ());
                }
                catch
                {
                    throw new DradaVexPdfException(string.Format(RepeatingCanvasInPdfPageEventParams.ResolveString("\x3809\x380d\x3802\x3851\x3803\x3829\x3856\x3808\x3818\x383a\x3816\x381d\x3800\x3834\x381f\x3838", 7)));
                }

            }
            set
            {
                try
                {
                    nativeOutline.kv(value.colorValue);
                }
                catch
                {
                    throw new DradaVexPdfException(string.Format(RepeatingCanvasInPdfPageEventParams.ResolveString("\x3829\x383d\x3802\x3851\x3803\x3829\x3856\x3808\x3818\x383a\x3816\x381d\x3800\x3834\x381f\x3838", 10)));
                }

            }
        }

        /// <summary>
        /// Gets or sets the outline title style
        /// </summary>
        public PdfOutlineStyle TitleStyle
        {
            get
            {
                try
                {
                    return (PdfOutlineStyle)nativeOutline.kw();
                }
                catch
                {
                    throw new DradaVexPdfException(string.Format(RepeatingCanvasInPdfPageEventParams.ResolveString("\x385f\x3803\x3802\x385a\x383f\x3856\x3838\x3869\x3858\x3852\x386a\x3812\x3830\x3803\x385f\x385a\x3817\x384b\x3808", 15)));
                }

            }
            set
            {
                try
                {
                    nativeOutline.kx((LanriVia.NativeOutlineStyle)value);
                }
                catch
                {
                    throw new DradaVexPdfException(string.Format(RepeatingCanvasInPdfPageEventParams.ResolveString("\x3841\x387b\x3858\x3863\x387e\x386e\x3862\x386b\x3812\x3830\x3803\x385f\x385a\x3817\x384b\x3808", 17)));
                }

            }
        }

        /// <summary>
        /// Gets or sets the destination of the outline
        /// </summary>
        public PdfDestination Destination
        {
            get
            {
                try
                {
                    if (nativeOutline.kz() == null)
                        return null;
                    else
                        return PdfDestination.ᜀ(document, nativeOutline.kz());
                }
                catch
                {
                    throw new DradaVexPdfException(string.Format(RepeatingCanvasInPdfPageEventParams.ResolveString("\x3803\x3818\x3803\x3819\x3807\x3829\x381e\x3808\x385d\x3809\x381d\x3808\x387a\x3815\x3802\x3844\x3818\x3806\x3843\x382b\x3824", 10)));
                }

            }
            set
            {
                try
                {
                    if (value == null)
                        nativeOutline.la(null);
                    else
                        nativeOutline.la(value.ᜁ);
                }
                catch
                {
                    throw new DradaVexPdfException(string.Format(RepeatingCanvasInPdfPageEventParams.ResolveString("\x3814\x3802\x3844\x3818\x3806\x3843\x382b\x3824\x386a\x383b\x3809\x387a\x3815\x3802\x3844\x3818\x3806\x3843\x382b\x3824", 19)));
                }

            }
        }

        /// <summary>
        /// Gets the parent outline of the current outline
        /// </summary>
        public PdfOutline ParentOutline
        {
            get
            {
                try
                {
                    if (nativeOutline.ky() == null)
                        return null;
                    else
                        return Create(document, nativeOutline.ky());
                }
                catch
                {
                    throw new DradaVexPdfException(string.Format(RepeatingCanvasInPdfPageEventParams.ResolveString("\x3847\x385c\x3834\x383f\x3846\x381a\x3834\x381e\x3808\x383b\x3805\x3828\x381d\x385a\x380d\x3807\x385f\x3857\x3834\x3846\x3815", 2)));
                }

            }
        }

        /// <summary>
        /// Gets the collection of child outlines
        /// </summary>
        public PdfOutlinesCollection ChildOutlines
        {
            get
            {
                try
                {
                    if (nativeOutline.ᜍ() == null)
                        return null;
                    else
                        return PdfOutlinesCollection.Create(document, nativeOutline.ᜍ());
                }
                catch
                {
                    throw new DradaVexPdfException(string.Format(RepeatingCanvasInPdfPageEventParams.ResolveString("\x3802\x3850\x383f\x3846\x3815\x384d\x3803\x385c\x3834\x381e\x3808\x383b\x3805\x3828\x381d\x385a\x380d\x3807\x385f", 3)));
                }

            }
        }

        //-------------------------------------------------------------
    }
}
