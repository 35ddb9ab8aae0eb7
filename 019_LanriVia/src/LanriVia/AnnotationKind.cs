namespace LanriVia
{
    /// <summary>Annotation subtype; the member name is written as the PDF name</summary>
    internal enum AnnotationKind
    {
        Default,
        Text,
        Link,
        FileAttachment,
        Widget
    }
}
