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
		        return FormImpl.Enabled;
            }
            set 
            {
		        try
		        {
			        FormImpl.Enabled = value;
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

                if (FormImpl.Items == null)
                    return null;

                fields = new PdfFormField[FormImpl.Items.Length];

	            try
	            {
		            for (int i = 0; i < FormImpl.Items.Length; i++)
		            {
			            fields[i] = new PdfFormField(FormImpl.Items[i]);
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

			        FormImpl.Items = fields;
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
