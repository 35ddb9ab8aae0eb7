namespace LanriVia
{
    /// <summary>Quadding of a form field (/Q); Idle means not read yet</summary>
    internal enum LoadPhase
    {
        Idle = -1,
        Loading = 0,
        Loaded = 1,
        Completed = 2
    }
}
