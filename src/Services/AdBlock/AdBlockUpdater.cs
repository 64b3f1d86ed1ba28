using System;
using System.IO;
using System.Net.Http;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;

namespace Meldavik.Services.AdBlock;

/// <summary>
/// Downloads the rules list into PathOptions.AdBlockRules and reloads AdBlockService.
/// </summary>
public sealed class AdBlockUpdater
{
    /// <summary>
    /// RuAdList with EasyList, in Adblock Plus form.
    /// </summary>
    public static Uri RulesUri { get; set; } = new("https://easylist-downloads.adblockplus.org/ruadlist+easylist.txt");

    private static readonly HttpClient HttpClient = new();

    private readonly AdBlockService _adBlockService;
    private readonly ILogger<AdBlockUpdater> _logger;

    public AdBlockUpdater(AdBlockService adBlockService, ILogger<AdBlockUpdater> logger)
    {
        _adBlockService = adBlockService;
        _logger = logger;
    }

    /// <summary>
    /// A failed download is logged, leaves the file and the rules as they were and returns false.
    /// </summary>
    public async Task<bool> UpdateAsync()
    {
        string rules;
        try
        {
            rules = await HttpClient.GetStringAsync(RulesUri);
        }
        catch (Exception ex)
        {
            _logger.LogWarning(ex, "Ad-block rules could not be downloaded from {RulesUri}", RulesUri);
            return false;
        }

        // PathOptions creates no folder.
        Directory.CreateDirectory(Path.GetDirectoryName(PathOptions.AdBlockRules));
        await File.WriteAllTextAsync(PathOptions.AdBlockRules, rules);
        _adBlockService.Reload();
        return true;
    }
}
