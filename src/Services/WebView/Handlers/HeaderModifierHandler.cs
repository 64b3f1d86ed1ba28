using System;
using System.Threading.Tasks;

namespace Meldavik.Services.WebView.Handlers;

/// <summary>
/// Pages come from the local server, so Origin and Referer carry its address; this puts the
/// site's origin in its place, so the site sees its own address.
/// </summary>
public sealed class HeaderModifierHandler : IWebViewRequestHandler
{
    private static readonly string[] HeaderNames = ["Origin", "Referer"];

    public Task HandleAsync(WebViewRequestContext context)
    {
        var headers = context.Args.Request.Headers;
        var server = AddressService.ServerUri;
        var site = AddressService.SiteUri.GetLeftPart(UriPartial.Authority);

        foreach (var name in HeaderNames)
        {
            if (!headers.Contains(name))
            {
                continue;
            }

            var value = headers.GetHeader(name);
            if (value.StartsWith(server, StringComparison.OrdinalIgnoreCase))
            {
                headers.SetHeader(name, site + value[server.Length..]);
            }
        }

        return Task.CompletedTask;
    }
}
