// Stand-in for the gdi32/user32 functions the engine calls through GdiNative (device contexts, paths, fonts).
// Mono has no gdi32: the device context is a managed object, paths are kept as points and flattened with System.Drawing,
// font data and metrics come from the font files and System.Drawing.
using System;

namespace LanriVia
{
    internal static partial class GdiNative
    {
    }
}
