/*
 * Tests that AdBlockService blocks only plain ||host^ rules and their subdomains, and that
 * AdBlockUpdater writes a downloaded list and reloads the service, leaving both as they were when
 * the download fails. Each test gets its own temporary data folder through the constructor, so the
 * rules file starts absent. The tests write PathOptions.AdBlockRules directly or serve it from a
 * LocalSite, then ask the service about hosts.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using Meldavik.Services;
using Meldavik.Services.AdBlock;
using Microsoft.Extensions.Logging.Abstractions;
using Xunit;

namespace Meldavik.Tests;

/// <summary>
/// These tests share the rules file, so they stay in one class and never run in parallel.
/// </summary>
public sealed class AdBlockTests : IDisposable
{
    /// <summary>
    /// Each test gets a new instance, so every test gets a new empty folder.
    /// </summary>
    private readonly string _dataHome = Directory.CreateTempSubdirectory().FullName;

    public AdBlockTests()
    {
        // On Linux PathOptions lives under XDG_DATA_HOME.
        Environment.SetEnvironmentVariable("XDG_DATA_HOME", _dataHome);
    }

    public void Dispose()
    {
        // Recursive, so the rules folder and file go with it.
        Directory.Delete(_dataHome, true);
    }

    private static void WriteRules(string rules)
    {
        // The data folder starts empty, so the rules folder must exist before writing.
        Directory.CreateDirectory(Path.GetDirectoryName(PathOptions.AdBlockRules));
        File.WriteAllText(PathOptions.AdBlockRules, rules);
    }

    private static bool Blocks(AdBlockService service, string host)
    {
        // Only the host counts for IsBlocked; the path is filler.
        return service.IsBlocked(new Uri($"https://{host}/banner.js"));
    }

    [Fact]
    public async Task UpdateWritesRulesAndReloadsService()
    {
        // Answers every request with 200, so GetStringAsync succeeds and returns this list.
        using var list = new LocalSite(_ => (200, "[Adblock Plus 2.0]\n||ads.example^\n"));
        AdBlockUpdater.RulesUri = list.Uri;
        // Built before the file exists, so it blocks nothing until UpdateAsync reloads it.
        var service = new AdBlockService();

        await new AdBlockUpdater(service, NullLogger<AdBlockUpdater>.Instance).UpdateAsync();

        Assert.True(File.Exists(PathOptions.AdBlockRules));
        Assert.True(Blocks(service, "ads.example"));
        // Passes through the parent-domain walk: cdn.ads.example misses, then ads.example hits.
        Assert.True(Blocks(service, "cdn.ads.example"));
    }

    [Fact]
    public void RulesBlockListedHostsAndTheirSubdomainsOnly()
    {
        // Only the last line yields a host. The others start with "!" or "@@", lack "||", keep a
        // path that CheckHostName rejects, or end in $options rather than ^.
        WriteRules("""
            [Adblock Plus 2.0]
            ! ||comment.example^
            cosmetic.example##.banner
            @@||exception.example^
            ||path.example/ads^
            ||options.example^$third-party
            ||ads.example^
            """);
        var service = new AdBlockService();

        Assert.True(Blocks(service, "ads.example"));
        Assert.True(Blocks(service, "a.b.ads.example"));
        // notads.example misses, then example misses; a suffix match alone is not enough.
        Assert.False(Blocks(service, "notads.example"));
        Assert.False(Blocks(service, "example"));
        Assert.False(Blocks(service, "comment.example"));
        Assert.False(Blocks(service, "cosmetic.example"));
        Assert.False(Blocks(service, "exception.example"));
        Assert.False(Blocks(service, "path.example"));
        Assert.False(Blocks(service, "options.example"));

        File.Delete(PathOptions.AdBlockRules);
        service.Reload();

        Assert.False(Blocks(service, "ads.example"));
    }

    [Fact]
    public async Task FailedDownloadKeepsRules()
    {
        WriteRules("||ads.example^");
        var service = new AdBlockService();
        // A 404 makes GetStringAsync throw, so UpdateAsync logs and returns false before touching
        // the file.
        using var list = new LocalSite(_ => (404, "||other.example^"));
        AdBlockUpdater.RulesUri = list.Uri;

        await new AdBlockUpdater(service, NullLogger<AdBlockUpdater>.Instance).UpdateAsync();

        Assert.Equal("||ads.example^", File.ReadAllText(PathOptions.AdBlockRules));
        Assert.True(Blocks(service, "ads.example"));
        Assert.False(Blocks(service, "other.example"));
    }
}
