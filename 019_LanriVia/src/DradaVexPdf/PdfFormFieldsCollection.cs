using LanriVia;
using System;
using System.Collections;

namespace DradaVexPdf
{
    /// <summary>
    /// This class provides form fields collection functionality.
    /// </summary>
    public class PdfFormFieldsCollection : IEnumerable
    {
        #region Private members

        // reference to the form object
        PdfForm _pdfForm;

        #endregion


        #region Constructor

        internal PdfFormFieldsCollection(PdfForm pdfForm)
        {
            _pdfForm = pdfForm;
        }

        #endregion


        #region Public methods and properties

        /// <summary>
        /// Returns an enumerator that can iterate through the collection.
        /// </summary>
        /// <returns>An System.Collections.IEnumerator that can iterate through the collection.</returns>
        public IEnumerator GetEnumerator()
        {
            return new FormFieldEnumerator(this);
        }

        /// <summary>
        /// Gets the PdfFormField object having the specified index.
        /// </summary>
        public PdfFormField this[int index]
        {
            get
            {
                FormFieldImpl formField = null;
                try
                {
                    formField = _pdfForm.engine.ElementList()[index];
                }
                catch (Exception ex)
                { throw new DradaVexPdfException(string.Format(RP.GetString("formFieldError"), ex.Message), ex); }

                if (formField == null)
                    return null;
                return new PdfFormField(formField);
            }
        }

        /// <summary>
        /// Gets the PdfFormField object having the specified field name. If the field is not available then null is returned.
        /// </summary>
        public PdfFormField this[string fieldName]
        {
            get
            {
                if (fieldName == null)
                    return null;

                FormFieldImpl pdfFormField = null;
                try
                {
                    pdfFormField = _pdfForm.engine.ElementList()[fieldName];
                }
                catch (Exception ex)
                { throw new DradaVexPdfException(string.Format(RP.GetString("formFieldError"), ex.Message), ex); }

                if (pdfFormField == null)
                    return null;
                return new PdfFormField(pdfFormField);
            }
        }

        /// <summary>
        /// Removes the specified form field from the form.
        /// </summary>
        /// <param name="formField">The PdfFormField object to remove from the form fields collection.</param>
        public void Remove(PdfFormField formField)
        {
            if (formField == null)
                return;

            try
            {
                _pdfForm.engine.ElementList().Remove(formField.NativeField);
            }
            catch (Exception ex)
            { throw new DradaVexPdfException(string.Format(RP.GetString("formFieldError"), ex.Message), ex); }
        }

        /// <summary>
        /// Adds a form field to form.
        /// </summary>
        /// <param name="formField">The PdfFormField object to add to the form's fields collection.</param>
        public void Add(PdfFormField formField)
        {
            if (formField == null)
                return;

            try
            {
                _pdfForm.engine.ElementList().Add(formField.NativeField);
            }
            catch (Exception ex)
            { throw new DradaVexPdfException(string.Format(RP.GetString("formFieldError"), ex.Message), ex); }
        }

        #endregion


        #region FormFieldEnumerator class

        /// <summary>
        /// This helper class provides enumerator support for PdfFormFieldsCollection.
        /// </summary>
        private class FormFieldEnumerator : IEnumerator
        {
            #region Private members

            PdfFormFieldsCollection _pdfFormFieldsCollection;
            IEnumerator _pdfFormFieldCollectionEnumerator;
            #endregion


            #region Constructor

            public FormFieldEnumerator(PdfFormFieldsCollection pdfFormFieldsCollection)
            {
                _pdfFormFieldsCollection = pdfFormFieldsCollection;
                try
                {
                    _pdfFormFieldCollectionEnumerator = pdfFormFieldsCollection._pdfForm.engine.ElementList().GetEnumerator();
                }
                catch (Exception ex)
                { throw new DradaVexPdfException(string.Format(RP.GetString("formFieldEnumeratorError"), ex.Message), ex); }
            }

            #endregion


            #region IEnumerator members

            public bool MoveNext()
            {
                try
                {
                    return _pdfFormFieldCollectionEnumerator.MoveNext();
                }
                catch (Exception ex)
                { throw new DradaVexPdfException(string.Format(RP.GetString("formFieldEnumeratorError"), ex.Message), ex); }
            }

            public void Reset()
            {
                try
                {
                    _pdfFormFieldCollectionEnumerator.Reset();
                }
                catch (Exception ex)
                { throw new DradaVexPdfException(string.Format(RP.GetString("formFieldEnumeratorError"), ex.Message), ex); }
            }

            public object Current
            {
                get
                {
                    try
                    {
                        return new PdfFormField(((FormFieldImpl)_pdfFormFieldCollectionEnumerator.Current));
                    }
                    catch (Exception ex)
                    { throw new DradaVexPdfException(string.Format(RP.GetString("formFieldEnumeratorError"), ex.Message), ex); }
                }
            }

            #endregion
        }

        #endregion
    }
}
