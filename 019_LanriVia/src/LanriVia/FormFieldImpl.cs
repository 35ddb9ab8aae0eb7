namespace LanriVia
{
    /// <summary>
    /// A form field of the document: one the engine creates, or one read from a loaded document
    /// </summary>
    internal interface FormFieldImpl
    {
        object Value { get; set; }

        object DefaultValue { get; set; }
    }
}
