namespace DradaVexPdf
{
    #region PdfGoToAction

    /// <summary>
    /// The PdfGoToAction class defines an action that causes the viewer to jump to a new location in the current document
    /// or another PDF file. The jump destination can be defined by a PdfDestination object.
    /// </summary>
    public class PdfGoToAction : PdfActionBase
    {
        // internal access
        internal LanriVia.ITargetProvider nativeAction = null;

        // the parent document of the destination page
        PdfDocument parentPdfDocument;

        /// <summary>
        /// Constructs an empty PdfGoToAction
        /// </summary>
        public PdfGoToAction()
        { 
        }

        /// <summary>
        /// Contructs an PdfGoToAction having the specified destination inside the same PDF document as the source page. A page destination defines a viewer's 
        /// navigation to a specific location in the current PDF document.
        /// </summary>
        /// <param name="destination">PdfDestination object that defines the destination</param>
        public PdfGoToAction(PdfDestination destination)
        {
            if (destination == null)
            {
                throw new DradaVexPdfException("Invalid object");
            }
            try
            {
                nativeAction = LanriVia.ElementWalker.CreateWrapper(destination.Native);
                // store it to the base
                this.implementation = nativeAction;
            }
            catch
            {
                throw new DradaVexPdfException("Invalid object");
            }

            parentPdfDocument = destination.Page.ParentDocument;
        }

        /// <summary> 
        /// gets or sets the desttination. This can be a page destination to define a viewer's navigation to a specific location in the current PDF document or another one by 
        /// using a PdfExternalDestination object.
        /// By setting a PdfPage object for the destination the PDF is navigated to the specified page in the same document where the action is added
        /// </summary>
        public PdfDestination Destination
        {
            get
            {
                if(nativeAction != null)
                {
                    try
                    {
                        return PdfDestination.FromNative(parentPdfDocument, nativeAction.GetTarget());
                    }
                    catch
                    {
                        throw new DradaVexPdfException("Invalid object");
                    }
                }
                else
                {
                    return null;
                } 
            }
            set
            {
                if(value == null)
                {
                    throw new DradaVexPdfException("Invalid parameter value.");
                }
                if (nativeAction == null)
                {
                    // not created yet - create it
                    try
                    {
                        nativeAction = LanriVia.ElementWalker.CreateWrapper(value.Native);
                        // store it to the base
                        this.implementation = nativeAction;
                    }
                    catch
                    {
                        throw new DradaVexPdfException("Invalid object");
                    }
                    parentPdfDocument = value.Page.ParentDocument;
                }
                try
                {
                    nativeAction.SetTarget(value.Native);
                }
                catch
                {
                    throw new DradaVexPdfException("Invalid parameter value.");
                }
            }
        }
    }

    #endregion
}
