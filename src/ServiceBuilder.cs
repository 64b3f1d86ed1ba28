/*
 * Builds the dependency-injection container with debug-level console logging and registers the
 * window, its helpers, and the web server, update, ad-block and WebView services.
 */
using Meldavik.Services;
using Meldavik.Services.AdBlock;
using Meldavik.Services.WebServer;
using Meldavik.Services.WebView;
using Meldavik.Services.WebView.Handlers;
using Meldavik.Services.Window;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;

namespace Meldavik;

public static class ServiceBuilder
{
    public static ServiceProvider BuildServices()
    {
        var collection = new ServiceCollection();

        collection.AddLogging(b => { b.AddConsole().SetMinimumLevel(LogLevel.Debug); });

        // Transient registrations give each resolved MainWindow its own HotKeyBinder and
        // PositionService. Everything registered as a singleton below is shared.
        collection.AddTransient<MainWindow>();
        collection.AddTransient<HotKeyBinder>();
        collection.AddTransient<PositionService>();
        collection.AddSingleton<WebServer>();
        collection.AddSingleton<UpdateService>();
        collection.AddSingleton<WebViewService>();
        collection.AddSingleton<ContextMenuBuilder>();
        collection.AddSingleton<WebViewRequestPipeline>();
        // Both handlers share one interface. WebViewRequestPipeline receives them as an
        // IEnumerable in this registration order, so the filter runs before the header modifier.
        collection.AddSingleton<IWebViewRequestHandler, RequestFilterHandler>();
        collection.AddSingleton<IWebViewRequestHandler, HeaderModifierHandler>();
        collection.AddSingleton<AdBlockService>();
        collection.AddSingleton<AdBlockUpdater>();

        return collection.BuildServiceProvider();
    }
}
