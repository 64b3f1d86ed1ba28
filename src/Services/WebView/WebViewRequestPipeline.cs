/*
 * Runs the registered request handlers in order over one shared context for each WebView2 resource
 * request.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Microsoft.Web.WebView2.Core;

namespace Meldavik.Services.WebView;

public sealed class WebViewRequestPipeline
{
    private readonly IEnumerable<IWebViewRequestHandler> _handlers;

    public WebViewRequestPipeline(IEnumerable<IWebViewRequestHandler> handlers)
    {
        _handlers = handlers;
    }

    public async Task ExecuteAsync(
        CoreWebView2WebResourceRequestedEventArgs args,
        CoreWebView2Environment environment
    )
    {
        var context = new WebViewRequestContext(args, environment);

        foreach (var handler in _handlers)
        {
            await handler.HandleAsync(context);
            // Checked after each await, so a handler that calls Handle still finishes but no later
            // handler runs.
            if (context.IsHandled)
                break;
        }
    }
}
