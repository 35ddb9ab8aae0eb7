using System;

using LanriVia;

namespace DradaVexPdf
{
    public class PdfResetFormAction : PdfActionBase
    {        
        internal LanriVia.FormFieldCollection FormImpl;

        public PdfResetFormAction()
            :base()
        {
	        try
	        {
                FormImpl = LanriVia.ElementWalker.CreateNewObject();
                base.implementation = FormImpl;
	        }
	        catch (Exception)
	        {
		        throw new DradaVexPdfException(RepeatingCanvasInPdfPageEventParams.DecodeString("", 0));
	        }
        }

        #region properties

        public bool IncludeFields
        {
            get
            {
		        return FormImpl.NextIndent();
            }
            set 
            {
		        try
		        {
			        FormImpl.IsExpanded(value);
		        }
		        catch (Exception)
		        {
			        throw new DradaVexPdfException(RepeatingCanvasInPdfPageEventParams.DecodeString("", 16));
		        }
            }
        }

        public PdfFormField[] Fields
        {
            get
            {
                PdfFormField[] fields;

                if (FormImpl.IsCollapsed() == null)
                    return null;

                fields = new PdfFormField[FormImpl.IsCollapsed().Length];

	            try
	            {
		            for (int i = 0; i < FormImpl.IsCollapsed().Length; i++)
		            {
			            fields[i] = new PdfFormField(FormImpl.IsCollapsed()[i]);
		            }   
		            return fields;
	            }
	            catch (Exception)
	            {
                    throw new DradaVexPdfException(RepeatingCanvasInPdfPageEventParams.DecodeString("", 8));
	            }	
            }
            set
            {
		        LanriVia.FormFieldImpl[] fields;

		        if (value == null)
			        return;

		        fields = new LanriVia.FormFieldImpl[value.Length];

		        try
		        {
			        for (int i = 0; i < value.Length; i++)
			        {
				        fields[i] = value[i].NativeField;
			        }

			        FormImpl.SetFields(fields);
		        }
		        catch (Exception)
		        {
			        throw new DradaVexPdfException(RepeatingCanvasInPdfPageEventParams.DecodeString("", 0));
		        }
            }
        }
        
        #endregion
    }
}
