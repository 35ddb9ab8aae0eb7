using System.Runtime.InteropServices;

namespace DradaVexPdf
{
	/// <summary>
	/// An action that jumps to a destination within the same document
	/// </summary>
    [ClassInterface(ClassInterfaceType.AutoDual)]
    public class PdfGoToAction: PdfActionBase
	{
        internal LanriVia.ActionHandle action = null;
        PdfDocument _document;
		/// <summary>
		/// Create a PdfGoToAction. Set the Destination property to set the destination for this action
		/// </summary>
		public PdfGoToAction()
		{
		}


		/// <summary>
		/// Create a PdfGoToAction with the specified destination
		/// </summary>
		/// <param name="destination">The destination</param>
		public PdfGoToAction(PdfDestination destination)
		{
			// destination is null
			if (destination == null)
				throw new DradaVexPdfException("Null destination parameter");

            // create GoTo action
			try
			{
				action = LanriVia.PdfCanvas.CreateAction(destination.m_destination);
                this.Implementation = action;
            }
            catch
            {
                throw new DradaVexPdfException("Error encountered while trying to create Go To action");
            }


            // save the document of the destination
            this._document = destination.Page.ParentDocument;
		}


		/// <summary>
		/// Get/Set the destination to jump to for this action
		/// </summary>
		public PdfDestination Destination
		{
			get
			{
				if (action == null)
					return null;

                // get destination
				try
				{
					return PdfDestination.Create(_document, action.GetDestination());
				}
                catch
                {
                    throw new DradaVexPdfException("Error encountered while trying to get the destination");
                }
            }
			set
			{
				// check parameter
				if (value == null)
					throw new DradaVexPdfException("Null destination parameter");
				
				// action is not created yet, create action
				if (action == null)
				{
                    // create GoTo action
					try
					{
						action = LanriVia.PdfCanvas.CreateAction(value.m_destination);
                        this.Implementation = action;
                    }
					catch
					{
						throw new DradaVexPdfException("Error encountered while trying to create Go To action");
					}

					// save the document of the destination
					this._document = value.Page.ParentDocument;
				}

				// set destination
				try
				{
					action.SetDestination(value.m_destination);
				}
				catch
				{
					throw new DradaVexPdfException("Error encountered while trying to set the destination");
				}
			}
		}
	}
}
