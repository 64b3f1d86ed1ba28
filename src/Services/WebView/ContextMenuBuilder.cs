/*
 * Replaces WebView2's default context menu with a short one. It keeps the built-in back, forward
 * and reload entries when they are present, then adds a separator and items that navigate to fixed
 * paths on the current site. A DevTools item is added only when Program.IsDebug is set. Attach
 * must run after CoreWebView2 exists, because it subscribes to its event and the item factories
 * use its Environment.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.Web.WebView2.Core;
using Microsoft.Web.WebView2.Wpf;

namespace Meldavik.Services.WebView;

public sealed class ContextMenuBuilder
{
    private WebView2 _webView;

    public void Attach(WebView2 webView)
    {
        _webView = webView;
        _webView.CoreWebView2.ContextMenuRequested += OnContextMenuRequested;
    }

    private void OnContextMenuRequested(object sender, CoreWebView2ContextMenuRequestedEventArgs e)
    {
        // The items are copied before Clear because the built-in entries are found by name in the
        // copy and added back. An entry the menu does not offer is simply left out.
        var original = e.MenuItems.ToList();
        e.MenuItems.Clear();

        if (TryFindMenuItem(original, "back", out var back)) e.MenuItems.Add(back);
        if (TryFindMenuItem(original, "forward", out var forward)) e.MenuItems.Add(forward);
        if (TryFindMenuItem(original, "reload", out var reload)) e.MenuItems.Add(reload);

        e.MenuItems.Add(CreateSeparator());

        e.MenuItems.Add(CreateNavigationItem("Главная", "/"));
        e.MenuItems.Add(CreateNavigationItem("Популярное", "/popular"));
        e.MenuItems.Add(CreateNavigationItem("Каталог", "/catalog"));

        if (Program.IsDebug) e.MenuItems.Add(CreateDevToolsItem());
    }

    private CoreWebView2ContextMenuItem CreateSeparator()
    {
        return _webView.CoreWebView2.Environment.CreateContextMenuItem("", null,
            CoreWebView2ContextMenuItemKind.Separator);
    }

    private static bool TryFindMenuItem(
        List<CoreWebView2ContextMenuItem> original, string name,
        out CoreWebView2ContextMenuItem item
    )
    {
        item = original.FirstOrDefault(x => x.Name == name);
        return item != null;
    }

    private CoreWebView2ContextMenuItem CreateCustomItem(string label, Func<Task> onClick)
    {
        var item = _webView.CoreWebView2.Environment.CreateContextMenuItem(label, null,
            CoreWebView2ContextMenuItemKind.Command);

        item.CustomItemSelected += (_, _) =>
        {
            // The handler is queued on the WPF dispatcher so that onClick, which touches the
            // WebView2 control, runs on the UI thread.
            _webView.Dispatcher.BeginInvoke(() =>
            {
                onClick();
            });
        };

        return item;
    }

    private CoreWebView2ContextMenuItem CreateNavigationItem(string label, string path)
    {
        return CreateCustomItem(label, () =>
        {
            // Keeps only the scheme, host and port of the current page, so the /catalog item on
            // any deep page leads to the site root plus /catalog.
            var baseUrl = _webView.Source.GetLeftPart(UriPartial.Authority);

            _webView.Source = new Uri(baseUrl + path);

            return Task.CompletedTask;
        });
    }

    private CoreWebView2ContextMenuItem CreateDevToolsItem()
    {
        return CreateCustomItem("DevTools", () =>
        {
            _webView.CoreWebView2.OpenDevToolsWindow();
            return Task.CompletedTask;
        });
    }
}
