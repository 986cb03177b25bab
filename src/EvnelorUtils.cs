using System.Globalization;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

/// <summary>
/// Shared helpers: scene loading, the physics step to restore, colours and alpha.
/// </summary>
public static class EvnelorUtils
{
    /// <summary>
    /// Unity's default physics step, put back after the slow motion of a crash.
    /// </summary>
    public static float defaultFixedDeltaTime = 0.02f;

    /// <summary>
    /// Background colour of each level after level 0, so entry 0 is level 1.
    /// </summary>
    public static string[] colors =
    {
        "F28585", "F2A085", "F2BC85", "F2D785", "F2F285", "D7F285", "BCF285", "A0F285",
        "85F285", "85F2A0", "85F2BC", "85F2D7", "85F2F2", "85D7F2", "85BCF2", "85A0F2",
        "8585F2", "A085F2", "BC85F2", "D785F2", "F285F2", "F285D7", "F285BC", "F285A0"
    };

    public static void openScene(string name)
    {
        SceneManager.LoadScene(name);
    }

    /// <summary>
    /// A colour from 0-255 components.
    /// </summary>
    public static Color Color(int r, int g, int b)
    {
        return new Color(r / 255f, g / 255f, b / 255f);
    }

    public static Color HexToColor(string hex)
    {
        int rgb = int.Parse(hex, NumberStyles.HexNumber);
        return Color(rgb >> 16, (rgb >> 8) & 255, rgb & 255);
    }

    public static void changeAlpha(Graphic graphic, float alpha)
    {
        Color color = graphic.color;
        color.a = alpha;
        graphic.color = color;
    }
}
