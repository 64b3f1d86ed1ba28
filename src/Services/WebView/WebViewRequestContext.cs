/*
 * Carries one WebView2 resource request and its environment through the handler pipeline. A
 * handler calls Handle to stop later handlers from running.
 */
using Microsoft.Web.WebView2.Core;

namespace Meldavik.Services.WebView;

public sealed class WebViewRequestContext
{
    public CoreWebView2WebResourceRequestedEventArgs Args { get; }
    public CoreWebView2Environment Environment { get; }
    public bool IsHandled { get; private set; } = false;

    public WebViewRequestContext(CoreWebView2WebResourceRequestedEventArgs args, CoreWebView2Environment environment)
    {
        Args = args;
        Environment = environment;
    }

    public void Handle()
    {
        IsHandled = true;
    }
}
