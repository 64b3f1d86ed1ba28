/*
 * A throwaway HTTP site for tests, on a free localhost port, that answers each request with the
 * status and body the test's function returns. The listener starts in the constructor, and a
 * background loop serves requests until Dispose closes it.
 */
using System;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;

namespace Meldavik.Tests;

/// <summary>
/// A site on this machine: an HttpListener that answers every request as the test says.
/// </summary>
public sealed class LocalSite : IDisposable
{
    private readonly HttpListener _listener = new();

    /// <summary>
    /// Field and property initializers run before the constructor body, so Uri is set when it is
    /// added as a prefix; its trailing slash is what HttpListener prefixes need.
    /// </summary>
    public Uri Uri { get; } = new($"http://localhost:{FreePort()}/");

    public LocalSite(Func<HttpListenerRequest, (int Status, string Body)> answer)
    {
        _listener.Prefixes.Add(Uri.ToString());
        _listener.Start();
        _ = Task.Run(async () =>
        {
            while (_listener.IsListening)
            {
                var context = await _listener.GetContextAsync();
                var (status, body) = answer(context.Request);
                context.Response.StatusCode = status;
                await context.Response.OutputStream.WriteAsync(Encoding.UTF8.GetBytes(body));
                // Closing the response sends it to the client.
                context.Response.Close();
            }
        });
    }

    public static int FreePort()
    {
        // Port 0 lets the system pick an unused port; stopping frees it for the caller to bind.
        var listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        var port = ((IPEndPoint)listener.LocalEndpoint).Port;
        listener.Stop();
        return port;
    }

    public void Dispose()
    {
        _listener.Close();
    }
}
