using System.Drawing;

namespace BelriDex.Client.Utils;

/// <summary>
/// Colour helpers for the colour settings.
/// </summary>
public static class ColorExtensions
{
    /// <summary>
    /// The colour as "#RRGGBB" (alpha dropped), e.g. Color.Blue gives "#0000FF".
    /// </summary>
    public static string ToHexString(this Color color)
    {
        return $"#{color.R:X2}{color.G:X2}{color.B:X2}";
    }
}
