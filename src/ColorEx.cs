using UnityEngine;

/// <summary>
/// Colour helpers.
/// </summary>
public static class ColorEx
{
    /// <summary>
    /// "#RRGGBB" (or "#RRGGBBAA") to a Color; a string that does not parse gives white.
    /// </summary>
    public static Color HexToRGBA(string hex)
    {
        return ColorUtility.TryParseHtmlString(hex, out var color) ? color : Color.white;
    }
}
