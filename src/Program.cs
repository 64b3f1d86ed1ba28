/*
 * Entry point. It sets UTF-8 console encoding and lets Velopack handle its hooks first. Then it
 * builds the services, shows the main window and runs the WPF loop. Any failure escaping this
 * method is shown in an error dialog.
 */
using System;
using System.Text;
using Meldavik.Extensions;
using Meldavik.Services;
using Meldavik.Services.AdBlock;
using Meldavik.Services.WebServer;
using Meldavik.Services.WebView;
using Microsoft.Extensions.DependencyInjection;
using Velopack;

namespace Meldavik;

public static class Program
{
    public const bool IsDebug = false;

    [STAThread]
    public static void Main(string[] args)
    {
        Console.OutputEncoding = Encoding.UTF8;
        Console.InputEncoding = Encoding.UTF8;

        try
        {
            VelopackApp.Build().Run();

            var services = ServiceBuilder.BuildServices();

            var app = new App();

            // Startup fires inside app.Run, after the window is shown. It awaits the web server,
            // then the update prompt, then the ad-block refresh, one after another.
            app.Startup += async (_, _) =>
            {
                await services.GetRequiredService<WebServer>().StartAsync();
                await services.GetRequiredService<UpdateService>().CheckUpdatesOnStartup();
                await services.GetRequiredService<AdBlockUpdater>().UpdateAsync();
            };

            services.GetRequiredService<WebViewService>().CreateWindow().Show();

            app.Run();
        }
        catch (Exception ex)
        {
            ErrorDialog.Show(ex, "Ошибка запуска.");
        }
    }
}
