/*
 * Starts the real WebServer against a LocalSite that echoes what it receives, and checks that a
 * request through the server reaches the site with its path, query and the site's own Host.
 * AddressOf is also checked to reject other origins.
 */
using System;
using System.Net.Http;
using System.Threading.Tasks;
using Meldavik.Services;
using Meldavik.Services.WebServer;
using Xunit;

namespace Meldavik.Tests;

public sealed class WebServerTests
{
    [Fact]
    public async Task ForwardsRequestToSiteWithPathQueryAndSiteHost()
    {
        // The body echoes the path and query and the Host header the site saw, so one string
        // checks all three.
        using var site = new LocalSite(request => (200, $"{request.Url!.PathAndQuery} {request.Headers["Host"]}"));
        AddressService.SiteUri = site.Uri;
        AddressService.ServerUri = $"http://localhost:{LocalSite.FreePort()}";
        await new WebServer().StartAsync();

        // Scheme, host and port only, matching SiteUri, so AddressOf returns "/" and the request
        // URL becomes ServerUri + "/popular?page=2".
        var origin = new Uri(site.Uri.GetLeftPart(UriPartial.Authority));
        using var client = new HttpClient();
        var answer = await client.GetStringAsync(
            AddressService.ServerUri + AddressService.AddressOf(origin) + "popular?page=2");

        Assert.Equal($"/popular?page=2 {site.Uri.Authority}", answer);
    }

    [Fact]
    public void AddressOfRefusesOriginThatIsNotTheSite()
    {
        // other.example differs from SiteUri in host, so the origin check fails.
        Assert.Throws<ArgumentException>(() => AddressService.AddressOf(new Uri("https://other.example")));
    }
}
