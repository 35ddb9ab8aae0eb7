/*
 * Presents the fields of a PdfForm as a collection that supports lookup by index, lookup by name,
 * enumeration, adding and removing. It holds no list of its own: every member asks form.Engine.ᦖ()
 * again, so results follow the form's current state. Each native field found is wrapped in a new
 * PdfFormField on every access, so repeated lookups of one field return different objects. A null
 * argument, or a null result from the native lookup, yields null or does nothing. Native failures
 * are rethrown as DradaVexPdfException.
 */
namespace DradaVexPdf
{
    using System.Collections;
    using System.Runtime.InteropServices;

    [ClassInterface(ClassInterfaceType.AutoDual)]
    public class PdfFormFieldsCollection : IEnumerable
    {
        /// <summary>
        /// Never checked for null; every member dereferences it through form.Engine.
        /// </summary>
        private PdfForm form;

        internal PdfFormFieldsCollection(PdfForm form)
        {
            this.form = form;
        }

        public IEnumerator GetEnumerator()
        {
            return new FieldsEnumerator(this);
        }

        public PdfFormField this[int index]
        {
            get
            {
                LanriVia.NativeFormField field;
                try
                {
                    field = this.form.Engine.ᦖ().ᨓ(index);
                }
                catch
                {
                    throw new DradaVexPdfException(string.Format(RepeatingCanvasInPdfPageEventParams.DecodeString("", 3)));
                }
                // A missing field gives null rather than an exception; only failures inside the
                // lookup itself become DradaVexPdfException.
                if (field == null)
                {
                    return null;
                }
                // The result is always the base PdfFormField type, never a subclass such as
                // PdfFormComboBox.
                return new PdfFormField(field);
            }
        }

        public PdfFormField this[string fieldName]
        {
            get
            {
                // Returns before contacting the engine, so a null name can't cause a native error.
                if (fieldName == null)
                {
                    return null;
                }
                LanriVia.NativeFormField field = null;
                try
                {
                    field = this.form.Engine.ᦖ().ᨒ(fieldName);
                }
                catch
                {
                    throw new DradaVexPdfException(string.Format(RepeatingCanvasInPdfPageEventParams.DecodeString("", 0)));
                }
                if (field == null)
                {
                    return null;
                }
                return new PdfFormField(field);
            }
        }

        public void Remove(PdfFormField formField)
        {
            // A null field is ignored silently rather than rejected.
            if (formField == null)
            {
                return;
            }
            try
            {
                // Only the wrapper's nativeField is passed on, so any wrapper around the same
                // native object would have the same effect.
                this.form.Engine.ᦖ().awy(formField.nativeField);
            }
            catch
            {
                throw new DradaVexPdfException(string.Format(RepeatingCanvasInPdfPageEventParams.DecodeString("", 5)));
            }
        }

        public void Add(PdfFormField formField)
        {
            if (formField == null)
            {
                return;
            }
            try
            {
                this.form.Engine.ᦖ().awz(formField.nativeField);
            }
            catch
            {
                throw new DradaVexPdfException(string.Format(RepeatingCanvasInPdfPageEventParams.DecodeString("", 14)));
            }
        }

        /// <summary>
        /// Takes the engine's enumerator once, when GetEnumerator runs, and maps each native item
        /// to a new PdfFormField when Current is read.
        /// </summary>
        private class FieldsEnumerator : IEnumerator
        {
            private PdfFormFieldsCollection collection;
            private IEnumerator innerEnumerator;

            public FieldsEnumerator(PdfFormFieldsCollection collection)
            {
                this.collection = collection;
                try
                {
                    // Failure here surfaces from GetEnumerator, before any MoveNext call.
                    this.innerEnumerator = collection.form.Engine.ᦖ().ᨖ();
                }
                catch
                {
                    throw new DradaVexPdfException(RepeatingCanvasInPdfPageEventParams.DecodeString("", 14));
                }
            }

            public bool MoveNext()
            {
                try
                {
                    return this.innerEnumerator.MoveNext();
                }
                catch
                {
                    throw new DradaVexPdfException(RepeatingCanvasInPdfPageEventParams.DecodeString("", 13));
                }
            }

            public void Reset()
            {
                try
                {
                    this.innerEnumerator.Reset();
                }
                catch
                {
                    throw new DradaVexPdfException(RepeatingCanvasInPdfPageEventParams.DecodeString("", 7));
                }
            }

            public object Current
            {
                get
                {
                    try
                    {
                        // The cast fails if an item is not a NativeFormField, and that failure is
                        // reported as DradaVexPdfException; each read of Current builds a fresh
                        // wrapper.
                        return new PdfFormField((LanriVia.NativeFormField) this.innerEnumerator.Current);
                    }
                    catch
                    {
                        throw new DradaVexPdfException(RepeatingCanvasInPdfPageEventParams.DecodeString("", 6));
                    }
                }
            }
        }
    }
}
