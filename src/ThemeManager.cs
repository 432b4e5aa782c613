using UnityEngine;

/// <summary>
/// The colours of the game's single palette.
/// </summary>
public static class ThemeManager
{
    public static Color GetTopBlockColor
    {
        get { return new Color(0.93f, 0.93f, 0.95f, 1f); }
    }

    public static Color GetBottomBlockColor
    {
        get { return new Color(0.55f, 0.6f, 0.7f, 1f); }
    }

    public static Color GetUnableBlockColor
    {
        get { return new Color(0.9f, 0.3f, 0.3f, 1f); }
    }

    public static Color GetInnerBaseColor
    {
        get { return new Color(0.6f, 0.62f, 0.68f, 1f); }
    }

    /// <summary>
    /// The yellow of cells joined to the start (#D9CA1C, the popups' highlight colour).
    /// </summary>
    public static Color GetInnerConnectColor
    {
        get { return new Color(0.85f, 0.79f, 0.11f, 1f); }
    }

    public static Color GetInnerGlowColor
    {
        get { return new Color(1f, 0.95f, 0.6f, 1f); }
    }

    public static Color GetProgressBarColor
    {
        get { return new Color(1f, 1f, 1f, 0.3f); }
    }

    public static Color GetIconBackgroundColor
    {
        get { return new Color(0f, 0f, 0f, 0.35f); }
    }

    public static Color GetEnvironmentColor
    {
        get { return new Color(0.45f, 0.6f, 0.45f, 1f); }
    }
}
