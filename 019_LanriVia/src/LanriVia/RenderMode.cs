namespace LanriVia
{
    /// <summary>How a canvas element is painted: the first values are the PDF text rendering modes, the others the engine's drawing modes</summary>
    internal enum RenderMode
    {
        Fill = 0,
        Normal = Fill,
        Stroke = 1,
        FillAndStroke = 2,
        Default,
        Standard,
        Direct,
        Replay,
        Template,
        Layout,
        Shape,
        Image,
        Text,
        Vector,
        Solid,
        Left,
        Wrapped,
        Cropped,
        ContainerBounds,
        ᜁ
    }
}
