using System.Drawing;

namespace LanriVia
{
    /// <summary>
    /// A form field of the document: one the engine creates, or one read from a loaded document
    /// </summary>
    internal interface FormFieldImpl
    {
        object Value { get; set; }

        object DefaultValue { get; set; }

        string FieldName { get; set; }

        /// <summary>Bounds of the field on its page</summary>
        RectangleF Bounds { get; set; }

        ElementStyle Style { get; set; }

        /// <summary>The field is read only</summary>
        bool IsLocked { get; set; }

        /// <summary>The field must have a value when the form is submitted</summary>
        bool IsVisible { get; set; }

        /// <summary>The field is exported when the form is submitted</summary>
        bool IsPrintable { get; set; }

        /// <summary>The field is drawn into the page content instead of being kept as a field</summary>
        bool IsAbsolute { get; set; }

        /// <summary>The tool tip of the field</summary>
        string AppearanceText { get; set; }

        /// <summary>The actions of the field</summary>
        CanvasHolder Settings { get; set; }

        CanvasContext Context { get; }
    }
}
