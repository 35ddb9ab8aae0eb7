namespace LanriVia
{
    /// <summary>
    /// The list box form field; the form builder hands it out as a FormListBoxImpl
    /// </summary>
    internal interface ILinesBlock : FormListBoxImpl
    {
    }
}
