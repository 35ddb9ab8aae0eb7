using System;
using System.Runtime.InteropServices;

namespace DradaVexPdf
{
	/// <summary>
	/// The PdfSubmitFormAction class represents an action after pressing a button in PDF document that submits a uniform resource locator (URL) to be mapped to a script on a Web server.
	/// </summary>
	[ClassInterface(ClassInterfaceType.AutoDual)]
	public class PdfSubmitFormAction : PdfActionBase
	{
		internal LanriVia.SubmitFormCore SubmitImplementation;

		/// <summary>
		/// Creates a new PdfSubmitFormAction object.
		/// </summary>
		public PdfSubmitFormAction()
		{
		}

		/// <summary>
		/// Creates a new PdfSubmitFormAction object.
		/// </summary>
		/// <param name="url">The url of the web script.</param>
		public PdfSubmitFormAction(string url)
		{
			try
			{
				SubmitImplementation = LanriVia.PdfCanvas.CreateSubmitFormAction();
				SubmitImplementation.SetUrl(url);
				Implementation = SubmitImplementation;
			}
			catch
			{
				throw new DradaVexPdfException("Failed to initialize Submit Form Action.");
			}
		}

		/// <summary>
		/// Gets or sets the url for the Web Script
		/// </summary>
		public string Url
		{
			get { return SubmitImplementation.GetUrl(); }
			set
			{
				if (SubmitImplementation == null)
				{
					try
					{
						SubmitImplementation = LanriVia.PdfCanvas.CreateSubmitFormAction();
						SubmitImplementation.SetUrl(value);
						Implementation = SubmitImplementation;
					}
					catch
					{
						throw new DradaVexPdfException("Failed to initialize Submit Form Action for Url.");
					}
				}
				else
				{
					try
					{
						SubmitImplementation.SetUrl(value);
					}
					catch
					{
						throw new DradaVexPdfException("Failed to set the URL for the Submit Form Action.");
					}
				}
			}
		}

		/// <summary>
		/// Gets or sets a set of PdfFormSubmitFlags flags specifying various characteristics of the action 
		/// </summary>
		public PdfFormSubmitFlags Flags
		{
			get { return (PdfFormSubmitFlags)SubmitImplementation.GetFlags(); }
			set
			{
				try
				{
					SubmitImplementation.SetFlags((LanriVia.FormSubmitFlagsCore)value);
				}
				catch
				{
					throw new DradaVexPdfException("Failed to set the flags for the Submit Form Action.");
				}
			}
		}

		/// <summary>
		/// Gets or sets a flag specifying whether the fields are excluded or included as in the specified array
		/// </summary>
		public bool IncludeFields
		{
			get { return SubmitImplementation.GetIncludeFields(); }
			set
			{
				try
				{
					SubmitImplementation.SetIncludeFields(value);
				}
				catch
				{
					throw new DradaVexPdfException("Failed to set the include fields flag for the Submit Form Action.");
				}
			}
		}

		/// <summary>
		/// Gets or sets the array of field names to be excluded or included as specified by the IncludeFields flag.
		/// </summary>
		public PdfFormField[] Fields
		{
			get
			{
				LanriVia.PdfObjectBase[] _fields = SubmitImplementation.GetFields();

				if (_fields == null)
					return null;

				PdfFormField[] fields = new PdfFormField[_fields.Length];
				try
				{
					for (int i = 0; i < _fields.Length; i++)
						fields[i] = new PdfFormField(_fields[i]);
				}
				catch
				{
					throw new DradaVexPdfException("Failed to get the fields of the Submit Form Action.");
				}

				return fields;
			}
			set
			{
				if (value == null)
					return;

				LanriVia.PdfObjectBase[] _fields = new LanriVia.PdfObjectBase[value.Length];
				try
				{
					for (int i = 0; i < value.Length; i++)
						_fields[i] = value[i].Impl;

					SubmitImplementation.SetFields(_fields);
				}
				catch
				{
					throw new DradaVexPdfException("Failed to set the fields of the Submit Form Action.");
				}
			}
		}
	}
}
