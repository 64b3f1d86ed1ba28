/*
 * Sends any exception left unhandled on the UI dispatcher to an error dialog and marks it handled,
 * so the app keeps running.
 */
using System.Windows;
using Meldavik.Extensions;

namespace Meldavik;

public sealed class App : Application
{
    protected override void OnStartup(StartupEventArgs e)
    {
        base.OnStartup(e);

        DispatcherUnhandledException += (_, args) =>
        {
            ErrorDialog.Show(args.Exception, "Необработанное исключение.");
            args.Handled = true;
        };
    }
}
