/*
 * Stores the window's size, position and maximized flag as JSON in the app data folder and applies
 * them when the window is created. Restore falls back to Reset when the file is missing,
 * deserializes to null or fails to read. Reset saves what it sets, so the next start finds a file.
 */
using System;
using System.IO;
using System.Text.Json;
using System.Windows;
using Meldavik.Models;
using Microsoft.Extensions.Logging;

namespace Meldavik.Services.Window;

public sealed class PositionService
{
    private static readonly string PositionFilePath = PathOptions.WindowPositionState;

    private static readonly JsonSerializerOptions JsonOptions = new()
    {
        WriteIndented = false
    };

    public void Save(System.Windows.Window window)
    {
        // Any serialization or write failure is swallowed, since this runs from the move, resize
        // and state-change events.
        try
        {
            var pos = new WindowPosition
            {
                Width = window.Width,
                Height = window.Height,
                Left = window.Left,
                Top = window.Top,
                Maximized = window.WindowState == WindowState.Maximized
            };

            var json = JsonSerializer.Serialize(pos, JsonOptions);

            File.WriteAllText(PositionFilePath, json);
        }
        catch (Exception)
        {
        }
    }

    public void Restore(System.Windows.Window window)
    {
        if (!File.Exists(PositionFilePath))
        {
            Reset(window);
            return;
        }

        try
        {
            var json = File.ReadAllText(PositionFilePath);
            var pos = JsonSerializer.Deserialize<WindowPosition>(json);

            if (pos == null)
            {
                Reset(window);
            }
            else
            {
                // Manual placement is needed; otherwise WPF would position the window by its
                // startup location and ignore Left and Top.
                window.WindowStartupLocation = WindowStartupLocation.Manual;
                window.Width = pos.Width;
                window.Height = pos.Height;
                window.Left = pos.Left;
                window.Top = pos.Top;
                window.WindowState = pos.Maximized ? WindowState.Maximized : WindowState.Normal;
            }
        }
        catch (Exception)
        {
            Reset(window);
        }
    }

    public void Reset(System.Windows.Window window)
    {
        var area = SystemParameters.WorkArea;
        window.Width = 1400;
        window.Height = 900;
        // Centres within the work area. For a 1920×1040 area at the origin, Left = (1920 − 1400) /
        // 2 = 260 and Top = (1040 − 900) / 2 = 70.
        window.Left = area.Left + (area.Width - window.Width) / 2;
        window.Top = area.Top + (area.Height - window.Height) / 2;
        window.WindowState = WindowState.Normal;
        Save(window);
    }
}
