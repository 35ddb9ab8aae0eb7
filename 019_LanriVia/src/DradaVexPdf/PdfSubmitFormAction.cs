using LanriVia;
using System;

namespace DradaVexPdf
{

    public class PdfSubmitFormAction : PdfActionBase
    {
        internal SubmitFormImpl submitFormImpl; // reference to the submit form implementation

        /// <summary>
        /// Constructs a new PdfSubmitFormAction instance
        /// </summary>
        public PdfSubmitFormAction() : base()
        {
            submitFormImpl = ElementWalker.CreateEmptyObject();
            implementation = submitFormImpl;
        }

        /// <summary>
        /// Constructs a new PdfSubmitFormAction instance
        /// </summary>
        /// <param name="url">The submit URL</param>
        public PdfSubmitFormAction(string url) : base()
        {
            try
            {
                submitFormImpl = ElementWalker.CreateEmptyObject();
                submitFormImpl.Url = url;

                implementation = submitFormImpl;
            }
            catch
            {
                throw new DradaVexPdfException("Error creating the submit form action");
            }
        }

        /// <summary>
        /// Gets or sets the submit URL
        /// </summary>
        public string Url
        {
            get
            {
                return submitFormImpl.Url;
            }
            set
            {
                if (submitFormImpl == null)
                {
                    try
                    {
                        submitFormImpl = ElementWalker.CreateEmptyObject();
                        submitFormImpl.Url = value;

                        implementation = submitFormImpl;
                    }
                    catch
                    {
                        throw new DradaVexPdfException("Error setting the url");
                    }
                }
                else
                {
                    try
                    {
                        submitFormImpl.Url = value;
                    }
                    catch
                    {
                        throw new DradaVexPdfException("Error setting the url");
                    }
                }
            }
        }

        /// <summary>
        /// Gets or sets the PdfSubmitFormAction flags
        /// </summary>
        public PdfFormSubmitFlags Flags
        {
            get
            {
                return (PdfFormSubmitFlags)submitFormImpl.Flags;
            }
            set
            {
                try
                {
                    submitFormImpl.Flags = (FormSubmitFlagValue)value;
                }
                catch
                {
                    throw new DradaVexPdfException("Error setting the flags");
                }
            }
        }

        /// <summary>
        ///  Gets or sets whether all form fields are submitted or only the selected ones
        /// </summary>
        public bool IncludeFields
        {
            get
            {
                return submitFormImpl.Enabled;
            }
            set
            {
                try
                {
                    submitFormImpl.Enabled = value;
                }
                catch
                {
                    throw new DradaVexPdfException("Error setting the include fields");
                }
            }
        }

        /// <summary>
        /// Gets or sets the fields submitted by this action
        /// </summary>
        public PdfFormField[] Fields
        {
            get
            {
                if (submitFormImpl.Items == null)
                {
                    return null;
                }

                PdfFormField[] fields = new PdfFormField[submitFormImpl.Items.Length];
                try
                {
                    for (int i = 0; i < submitFormImpl.Items.Length; i++)
                    {
                        fields[i] = new PdfFormField(submitFormImpl.Items[i]);
                    }
                }
                catch
                {
                    throw new DradaVexPdfException("Error getting the fields");
                }

                return fields;
            }
            set
            {
                if (value == null)
                {
                    return;
                }

                FormFieldImpl[] fieldImpls = new FormFieldImpl[value.Length];
                try
                {
                    for (int i = 0; i < value.Length; i++)
                    {
                        fieldImpls[i] = value[i].NativeField;
                    }

                    submitFormImpl.Items = fieldImpls;
                }
                catch
                {
                    throw new DradaVexPdfException("Error setting the fields");
                }
            }
        }
    }
}
