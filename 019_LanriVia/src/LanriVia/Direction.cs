/// <summary>Vertical placement of text in its box; also the reading direction</summary>
internal enum Direction
{
    Top = 0,
    LeftToRight = 0,
    Middle = 1,
    Bottom = 2
}
