/*
 * Attaches key handling to a window. A fixed set of combinations is swallowed outright. F1, F2, F9
 * and F10 open the about box, reset the window placement, run a manual update check or refresh the
 * ad-block rules. Each action is queued on the window's dispatcher rather than run inside the key
 * event, and the key is marked handled. Bind stores the window that these actions use.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using Meldavik.Services.AdBlock;
using Microsoft.Extensions.Logging;
using Microsoft.Web.WebView2.Core;

namespace Meldavik.Services.Window;

public sealed class HotKeyBinder
{
    private readonly PositionService _position;
    private readonly UpdateService _updateService;
    private readonly AdBlockUpdater _adBlockUpdater;

    public HotKeyBinder(
        PositionService position,
        UpdateService updateService,
        AdBlockUpdater adBlockUpdater
    )
    {
        _position = position;
        _updateService = updateService;
        _adBlockUpdater = adBlockUpdater;
    }

    /// <summary>
    /// Matched on the exact modifier state, so Ctrl+P and Ctrl+Shift+P are listed separately, and
    /// Ctrl+Alt+P is not blocked.
    /// </summary>
    private static readonly HashSet<(Key, ModifierKeys)> BlockedCombos =
    [
        (Key.F7, ModifierKeys.None),
        (Key.P, ModifierKeys.Control),
        (Key.P, ModifierKeys.Control | ModifierKeys.Shift),
        (Key.J, ModifierKeys.Control)
    ];
    
    private System.Windows.Window _window;

    public void Bind(System.Windows.Window window)
    {
        _window = window;

        _window.KeyDown += OnKeyDown;
    }

    private void OnKeyDown(object sender, KeyEventArgs args)
    {
        if (BlockedCombos.Contains((args.Key, Keyboard.Modifiers)))
        {
            args.Handled = true;
            return;
        }

        // WPF reports F10 and Alt combinations as Key.System and puts the real key in SystemKey,
        // so this unwraps it for F10 to match.
        switch (args.Key == Key.System ? args.SystemKey : args.Key)
        {
            case Key.F1:
                _window.Dispatcher.BeginInvoke(ShowAbout);
                args.Handled = true;
                break;
            case Key.F2:
                _window.Dispatcher.BeginInvoke(() => _position.Reset(_window));
                args.Handled = true;
                break;
            case Key.F9:
                // CheckUpdatesManual shows its own dialogs for every outcome, so nothing is read
                // back from it here.
                _window.Dispatcher.BeginInvoke(_updateService.CheckUpdatesManual);
                args.Handled = true;
                break;
            case Key.F10:
                _window.Dispatcher.BeginInvoke(UpdateAdBlock);
                args.Handled = true;
                break;
        }
    }

    private static void ShowAbout()
    {
        var info = new System.Text.StringBuilder();

        info.AppendLine("Версия: 2.0.0");
        info.AppendLine("Дата: 11.04.2026");
        info.AppendLine($"WebView: {CoreWebView2Environment.GetAvailableBrowserVersionString()}");

        MessageBox.Show(
            info.ToString(),
            "О программе",
            MessageBoxButton.OK,
            MessageBoxImage.Information
        );
    }

    private async Task UpdateAdBlock()
    {
        var result = MessageBox.Show(
            "Обновить правила AdBlock?",
            "AdBlock",
            MessageBoxButton.YesNo,
            MessageBoxImage.Question
        );

        if (result == MessageBoxResult.Yes)
        {
            // UpdateAsync returns success as a bool, and both the dialog text and its icon follow
            // that bool.
            var updated = await _adBlockUpdater.UpdateAsync();

            MessageBox.Show(
                updated ? "Правила AdBlock обновлены." : "Не удалось обновить правила AdBlock.",
                "AdBlock",
                MessageBoxButton.OK,
                updated ? MessageBoxImage.Information : MessageBoxImage.Warning
            );
        }
    }
}
