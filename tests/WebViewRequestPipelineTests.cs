/*
 * Checks that WebViewRequestPipeline runs the registered handlers in registration order and stops
 * after the first one that calls Handle. The pipeline is resolved from a service collection
 * holding three recording handlers.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Meldavik.Services.WebView;
using Microsoft.Extensions.DependencyInjection;
using Xunit;

namespace Meldavik.Tests;

public sealed class WebViewRequestPipelineTests
{
    /// <summary>
    /// Adds its name to the shared list on every call, and calls Handle when handles is true.
    /// </summary>
    private sealed class RecordingHandler(List<string> calls, string name, bool handles) : IWebViewRequestHandler
    {
        public Task HandleAsync(WebViewRequestContext context)
        {
            calls.Add(name);
            if (handles)
            {
                context.Handle();
            }

            return Task.CompletedTask;
        }
    }

    [Fact]
    public async Task RunsHandlersInRegistrationOrderAndStopsAfterOneHandlesTheRequest()
    {
        var calls = new List<string>();
        var collection = new ServiceCollection();
        collection.AddSingleton<WebViewRequestPipeline>();
        collection.AddSingleton<IWebViewRequestHandler>(new RecordingHandler(calls, "first", false));
        collection.AddSingleton<IWebViewRequestHandler>(new RecordingHandler(calls, "second", true));
        collection.AddSingleton<IWebViewRequestHandler>(new RecordingHandler(calls, "third", false));

        // These handlers never read the arguments or the environment, so nulls suffice.
        await collection.BuildServiceProvider().GetRequiredService<WebViewRequestPipeline>().ExecuteAsync(null, null);

        // third is never called, because second handled the request.
        Assert.Equal(["first", "second"], calls);
    }
}
