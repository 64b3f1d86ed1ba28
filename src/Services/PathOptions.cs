using System;
using System.IO;

namespace Meldavik.Services;

public static class PathOptions
{
    /// <summary>
    /// With no name this resolves to the app folder itself under LocalApplicationData.
    /// </summary>
    private static string ApplicationPath(string name = null)
    {
        var dir = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
        return Path.Join(dir, "Meldavik", name);
    }

    /// <summary>
    /// Every path sits under LocalApplicationData\Meldavik; nothing here creates that folder.
    /// </summary>
    public static string WebViewProfile => ApplicationPath("profile");

    public static string WindowPositionState => ApplicationPath("position.json");

    public static string AdBlockRules => ApplicationPath("adb.txt");
}
