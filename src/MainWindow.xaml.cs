/*
 * Hosts the browser window. The constructor applies the saved placement. Once the window has
 * loaded, WebView2 is initialized, the request service is attached and the page is pointed at the
 * local server. Moves, resizes and state changes are written back through PositionService, the
 * title follows the page title, and hotkeys are bound last.
 */
using System;
using System.Text.Json;
using System.Windows;
using System.Windows.Controls;
using Meldavik.Extensions;
using Meldavik.Models;
using Meldavik.Services;
using Meldavik.Services.AdBlock;
using Meldavik.Services.WebView;
using Meldavik.Services.Window;
using Microsoft.Extensions.Logging;
using Microsoft.Web.WebView2.Core;
using Microsoft.Web.WebView2.Wpf;

namespace Meldavik;

public sealed partial class MainWindow : Window
{
    public Uri StartUri { get; set; }

    private readonly PositionService _positionService;
    private readonly HotKeyBinder _hotKeyBinder;
    private readonly WebViewService _webViewService;

    public MainWindow(PositionService positionService, HotKeyBinder hotKeyBinder, WebViewService webViewService)
    {
        _positionService = positionService;
        _hotKeyBinder = hotKeyBinder;
        _webViewService = webViewService;

        _positionService.Restore(this);

        InitializeComponent();

        Loaded += OnLoaded;
    }

    private async void OnLoaded(object sender, RoutedEventArgs e)
    {
        // CoreWebView2 stays null until this completes, so Attach and every hookup below must come
        // after it.
        await WebView.EnsureCoreWebView2Async();

        _webViewService.Attach(WebView.CoreWebView2);

        // Only the scheme, host and port of StartUri are kept. AddressService turns them into a
        // path, and that path is appended to ServerUri.
        var startPath = AddressService.AddressOf(new Uri(StartUri.GetLeftPart(UriPartial.Authority)));
        var url = AddressService.ServerUri + startPath;

        WebView.Source = new Uri(url);

        WebView.SizeChanged += (_, _) => _positionService.Save(this);
        LocationChanged += (_, _) => _positionService.Save(this);
        StateChanged += (_, _) => _positionService.Save(this);

        WebView.CoreWebView2.DocumentTitleChanged += (_, _) => { Title = WebView.CoreWebView2.DocumentTitle; };

        _hotKeyBinder.Bind(this);
    }

    private void OnClosed(object sender, EventArgs e)
    {
    }
}
