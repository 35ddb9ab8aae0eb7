using LanriVia;
using System;

namespace DradaVexPdf
{
	//
	// Public API for PdfSubmitFormAction 
	//
	[System.Runtime.InteropServices.ClassInterface(System.Runtime.InteropServices.ClassInterfaceType.AutoDual)]
	public class PdfSubmitFormAction : PdfActionBase
	{
		internal LanriVia.NativeSubmitAction NativeSubmitAction;

		//
		// Constructs a new PdfSubmitFormAction object
		//
		public PdfSubmitFormAction()
		{
			NativeSubmitAction = LanriVia.PdfContext.CreateSubmitAction();
			base.NativeAction = NativeSubmitAction;
		}

		//
		// Constructs a new PdfSubmitFormAction object with a given url
		// 
		// Param url - the URL to submit the form to
		//
		public PdfSubmitFormAction(string url)
		{
			int sw = 13;
			try
			{
				NativeSubmitAction = LanriVia.PdfContext.CreateSubmitAction();
				NativeSubmitAction.SetUrl(url);
				base.NativeAction = NativeSubmitAction;
			}
			catch
			{
				throw new DradaVexPdfException(RepeatingCanvasInPdfPageEventParams.DecodeString("", sw));
			}
		}

		//
		// Gets/sets the URL to submit the form to
		//
		public string Url
		{
			get
			{
				return NativeSubmitAction.GetUrl();
			}
			set
			{
				int sw = 10;
				if (NativeSubmitAction == null)
				{
					try
					{
						NativeSubmitAction = LanriVia.PdfContext.CreateSubmitAction();
						NativeSubmitAction.SetUrl(value);
						base.NativeAction = NativeSubmitAction;
					}
					catch
					{
						throw new DradaVexPdfException(RepeatingCanvasInPdfPageEventParams.DecodeString("", sw));
					}
				}
				try
				{
					NativeSubmitAction.SetUrl(value);
				}
				catch
				{
					throw new DradaVexPdfException(RepeatingCanvasInPdfPageEventParams.DecodeString("", sw));
				}
			}
		}

		//
		// Gets/sets options for reporting back from a submit action
		//
		public PdfFormSubmitFlags Flags
		{
			get
			{
				return (PdfFormSubmitFlags)NativeSubmitAction.GetFlags();
			}
			set
			{
				try
				{
					NativeSubmitAction.SetFlags((LanriVia.NativeSubmitFlags)value);
				}
				catch
				{
					throw new DradaVexPdfException(RepeatingCanvasInPdfPageEventParams.DecodeString("", 8));
				}
			}
		}

		//
		// Gets/sets a value indicating whether the form fields should be submitted or the one specified in the Fields property
		//
		public bool IncludeFields
		{
			get
			{
				return NativeSubmitAction.GetIncludeFields();
			}
			set
			{
				try
				{
					NativeSubmitAction.SetIncludeFields(value);
				}
				catch
				{
					throw new DradaVexPdfException(RepeatingCanvasInPdfPageEventParams.DecodeString("", 19));
				}
			}
		}

		//
		// Gets/sets the array of PdfFormField objects to submit
		// This property has effect only if IncludeFields property is false.
		//
		public PdfFormField[] Fields
		{
			get
			{
				PdfFormField[] ret_val = null;
				int sw = 14;
				if (NativeSubmitAction.GetFields() == null)
					return null;
				ret_val = new PdfFormField[NativeSubmitAction.GetFields().Length];
				try
				{
					for (int i = 0; i < NativeSubmitAction.GetFields().Length; i++)
						ret_val[i] = new PdfFormField(NativeSubmitAction.GetFields()[i]);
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
				int sw = 7;
				if (value == null)
					return;
				imArray = new LanriVia.NativeFormField[value.Length];
				try
				{
					for (int i = 0; i < value.Length; i++)
						imArray[i] = value[i].nativeField;
					NativeSubmitAction.SetFields(imArray);
				}
				catch
				{
					throw new DradaVexPdfException(RepeatingCanvasInPdfPageEventParams.DecodeString("", sw));
				}
			}
		}
	}
}
