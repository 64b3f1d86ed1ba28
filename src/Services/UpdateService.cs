/*
 * Wraps a Velopack UpdateManager to check for, download and apply releases. The startup flow stays
 * silent on failure, and the manual flow reports every outcome. CheckUpdateAsync caches its last
 * result in _updateInfo, and ApplyUpdateAsync installs whatever that cache holds, so an apply does
 * nothing until a check has succeeded. Both take one shared semaphore without waiting, so
 * overlapping calls are skipped rather than queued.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using Meldavik.Extensions;
using Velopack;
using Velopack.Sources;

namespace Meldavik.Services;

public sealed class UpdateService
{
    private readonly UpdateManager _updateManager = new("https://updates.example/releases/");
    private readonly SemaphoreSlim _semaphore = new(1, 1);
    private UpdateInfo _updateInfo;

    public async Task<UpdateInfo> CheckUpdateAsync()
    {
        // Zero timeout: if a check or apply is already running, the cached result is returned at
        // once instead of waiting.
        if (!await _semaphore.WaitAsync(TimeSpan.Zero))
        {
            return _updateInfo;
        }

        try
        {
            // When the app is not installed through Velopack there is nothing to check, so null is
            // returned and the cache is left untouched.
            if (!_updateManager.IsInstalled)
            {
                return null;
            }

            // A failure reaches the caller and leaves the previous _updateInfo in place.
            _updateInfo = await _updateManager.CheckForUpdatesAsync();
        }
        finally
        {
            _semaphore.Release();
        }

        return _updateInfo;
    }

    public async Task ApplyUpdateAsync(Action<int> progress = null)
    {
        // A busy semaphore means another check or apply is in progress, so this call is dropped.
        if (!await _semaphore.WaitAsync(TimeSpan.Zero))
        {
            return;
        }

        try
        {
            if (_updateInfo == null)
            {
                return;
            }

            await _updateManager.DownloadUpdatesAsync(_updateInfo, progress);
            // ApplyUpdatesAndRestart restarts the app into the new version. A download failure
            // lands in the catch below and shows a dialog.
            _updateManager.ApplyUpdatesAndRestart(_updateInfo);
        }
        catch (Exception ex)
        {
            ErrorDialog.Show(ex, "Не удалось установить обновление.");
        }
        finally
        {
            _semaphore.Release();
        }
    }

    public async Task CheckUpdatesOnStartup()
    {
        UpdateInfo update;
        try
        {
            // Check failures are swallowed here so that a network or server error never interrupts
            // startup.
            update = await CheckUpdateAsync();
        }
        catch (Exception)
        {
            return;
        }

        if (update == null)
        {
            return;
        }

        var result = MessageBox.Show(
            $"Доступна новая версия: {update.TargetFullRelease.Version}\nОбновить сейчас?",
            "Обновление",
            MessageBoxButton.YesNo,
            MessageBoxImage.Information
        );

        if (result == MessageBoxResult.Yes)
        {
            await ApplyUpdateAsync();
        }
    }

    public async Task CheckUpdatesManual()
    {
        if (!_updateManager.IsInstalled)
        {
            MessageBox.Show("Обновления недоступны в portable-версии.", "Обновление", MessageBoxButton.OK,
                MessageBoxImage.Warning);
            return;
        }

        UpdateInfo update;
        try
        {
            update = await CheckUpdateAsync();
        }
        catch (Exception ex)
        {
            ErrorDialog.Show(ex, "Не удалось проверить обновления.");
            return;
        }

        if (update == null)
        {
            MessageBox.Show("Обновления отсутствуют.", "Обновление", MessageBoxButton.OK, MessageBoxImage.Information);
            return;
        }

        var result = MessageBox.Show(
            $"Доступна новая версия: {update.TargetFullRelease.Version}\nОбновить сейчас?",
            "Обновление",
            MessageBoxButton.YesNo,
            MessageBoxImage.Question
        );

        if (result == MessageBoxResult.Yes)
        {
            await ApplyUpdateAsync();
        }
    }
}
