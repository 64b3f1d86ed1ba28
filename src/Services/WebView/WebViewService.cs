using System;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Web.WebView2.Core;
using Microsoft.Web.WebView2.Wpf;

namespace Meldavik.Services.WebView;

/// <summary>
/// Creates the main window and joins its WebView2 to the context menu and the request pipeline.
/// </summary>
public sealed class WebViewService
{
    private readonly IServiceProvider _services;
    private readonly ContextMenuBuilder _contextMenuBuilder;
    private readonly WebViewRequestPipeline _pipeline;

    public WebViewService(
        IServiceProvider services,
        ContextMenuBuilder contextMenuBuilder,
        WebViewRequestPipeline pipeline
    )
    {
        _services = services;
        _contextMenuBuilder = contextMenuBuilder;
        _pipeline = pipeline;
    }

    public MainWindow CreateWindow()
    {
        // Taken from the provider, so the window gets its own PositionService and HotKeyBinder.
        var window = _services.GetRequiredService<MainWindow>();
        window.StartUri = AddressService.SiteUri;
        window.WebView.CreationProperties = new CoreWebView2CreationProperties
        {
            UserDataFolder = PathOptions.WebViewProfile
        };
        window.WebView.CoreWebView2InitializationCompleted += (_, _) => _contextMenuBuilder.Attach(window.WebView);

        return window;
    }

    /// <summary>
    /// Runs every request of the WebView through the pipeline; the request waits until it ends.
    /// </summary>
    public void Attach(CoreWebView2 webView)
    {
        webView.AddWebResourceRequestedFilter("*", CoreWebView2WebResourceContext.All);
        webView.WebResourceRequested += async (_, args) =>
        {
            var deferral = args.GetDeferral();
            try
            {
                await _pipeline.ExecuteAsync(args, webView.Environment);
            }
            finally
            {
                deferral.Complete();
            }
        };
    }
}
