using System;
using System.Threading.Tasks;
using Meldavik.Services.AdBlock;

namespace Meldavik.Services.WebView.Handlers;

/// <summary>
/// Answers requests that the ad-block rules block with 403, so they never leave the app.
/// </summary>
public sealed class RequestFilterHandler : IWebViewRequestHandler
{
    private readonly AdBlockService _adBlockService;

    public RequestFilterHandler(AdBlockService adBlockService)
    {
        _adBlockService = adBlockService;
    }

    public Task HandleAsync(WebViewRequestContext context)
    {
        if (Uri.TryCreate(context.Args.Request.Uri, UriKind.Absolute, out var uri) && _adBlockService.IsBlocked(uri))
        {
            context.Args.Response = context.Environment.CreateWebResourceResponse(null, 403, "Blocked", "");
            context.Handle();
        }

        return Task.CompletedTask;
    }
}
