using System;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.Extensions.DependencyInjection;

namespace Meldavik.Services.WebServer;

/// <summary>
/// Local web server that forwards every request, path and query kept, to the site.
/// </summary>
public sealed class WebServer
{
    /// <summary>
    /// Returns once the server listens on AddressService.ServerUri.
    /// </summary>
    public async Task StartAsync()
    {
        var builder = WebApplication.CreateSlimBuilder();
        builder.WebHost.UseUrls(AddressService.ServerUri);
        builder.Services.AddHttpForwarder();

        var app = builder.Build();
        app.MapForwarder("/{**path}", AddressService.SiteUri.GetLeftPart(UriPartial.Authority));

        await app.StartAsync();
    }
}
