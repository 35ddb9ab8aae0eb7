using LanriVia;

namespace DradaVexPdf
{
		//
		// Public API for PdfResetFormAction 
		//
		[System.Runtime.InteropServices.ClassInterface(System.Runtime.InteropServices.ClassInterfaceType.AutoDual)]
		public class PdfResetFormAction : PdfActionBase
		{
			internal LanriVia.NativeResetAction NativeResetAction;

			//
			// Constructs a new PdfResetFormAction
			//
			public PdfResetFormAction()
			{
				int sw = 1;
				try
				{
					NativeResetAction = LanriVia.PdfContext.CreateResetAction();
					base.NativeAction = NativeResetAction;
				}
				catch
				{
					throw new DradaVexPdfException(RepeatingCanvasInPdfPageEventParams.DecodeString("", sw));
				}
			}

			//
			// Gets/sets a value indicating whether the form fields value are reset or are reset only those specified in Fields property when the action is executed
			//
			public bool IncludeFields
			{
				get
				{
					return NativeResetAction.GetIncludeFields();
				}
				set
				{
					try
					{
						NativeResetAction.SetIncludeFields(value);
					}
					catch
					{
						throw new DradaVexPdfException(RepeatingCanvasInPdfPageEventParams.DecodeString("", 18));
					}
				}
			}

			//
			// Gets/sets the array of PdfFormField objects to be reset to their default values when the action is executed
			// This property has effect only if IncludeFields property is false.
			//
			public PdfFormField[] Fields
			{
				get
				{
					PdfFormField[] ret_val = null;
					int sw = 5;
					if (NativeResetAction.GetFields() == null)
						return null;
					ret_val = new PdfFormField[NativeResetAction.GetFields().Length];
					try
					{
						for (int i = 0; i < NativeResetAction.GetFields().Length; i++)
							ret_val[i] = new PdfFormField(NativeResetAction.GetFields()[i]);
					}
					catch
					{
						throw new DradaVexPdfException(RepeatingCanvasInPdfPageEventParams.DecodeString("", sw));
					}
					return ret_val;
				}
				set
				{
					LanriVia.NativeFormField[] imArray;
					int sw = 9;
					if (value == null)
						return;
					imArray = new LanriVia.NativeFormField[value.Length];
					try
					{
						for (int i = 0; i < value.Length; i++)
							imArray[i] = value[i].nativeField;
						NativeResetAction.SetFields(imArray);
					}
					catch
					{
						throw new DradaVexPdfException(RepeatingCanvasInPdfPageEventParams.DecodeString("", sw));
					}
				}
			}
		}
}
