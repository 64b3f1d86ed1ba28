using System.Threading.Tasks;

namespace Meldavik.Services.WebView;

/// <summary>
/// One step of WebViewRequestPipeline; it may change the request or answer it and call Handle.
/// </summary>
public interface IWebViewRequestHandler
{
    Task HandleAsync(WebViewRequestContext context);
}
