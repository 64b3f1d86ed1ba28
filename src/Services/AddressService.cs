using System;

namespace Meldavik.Services;

/// <summary>
/// Addresses of the site and of the local web server that serves it to the window.
/// </summary>
public static class AddressService
{
    /// <summary>
    /// The site that the program is a client for; this address stands in until a real one is set.
    /// </summary>
    public static Uri SiteUri { get; set; } = new("https://meldavik.example/");

    /// <summary>
    /// The local web server's base address, with no trailing slash.
    /// </summary>
    public static string ServerUri { get; set; } = "http://localhost:48120";

    /// <summary>
    /// The path at which the local server serves the origin; it serves the site's origin alone.
    /// </summary>
    public static string AddressOf(Uri origin)
    {
        if (Uri.Compare(origin, SiteUri, UriComponents.SchemeAndServer, UriFormat.Unescaped,
                StringComparison.OrdinalIgnoreCase) != 0)
        {
            throw new ArgumentException($"Локальный сервер не обслуживает адрес {origin}.", nameof(origin));
        }

        return "/";
    }
}
