using System;
using System.Collections.Generic;
using System.IO;

namespace Meldavik.Services.AdBlock;

/// <summary>
/// Blocks the hosts that the rules file names in lines of the form ||host^, with their
/// subdomains; every other line is skipped, and a missing file blocks nothing.
/// </summary>
public sealed class AdBlockService
{
    private HashSet<string> _hosts = [];

    public AdBlockService()
    {
        Reload();
    }

    public void Reload()
    {
        var hosts = new HashSet<string>(StringComparer.OrdinalIgnoreCase);

        if (File.Exists(PathOptions.AdBlockRules))
        {
            foreach (var line in File.ReadLines(PathOptions.AdBlockRules))
            {
                var rule = line.Trim();
                // A path, $options or a wildcard leaves no plain host between || and ^.
                if (rule.StartsWith("||") && rule.EndsWith('^')
                    && Uri.CheckHostName(rule[2..^1]) != UriHostNameType.Unknown)
                {
                    hosts.Add(rule[2..^1]);
                }
            }
        }

        _hosts = hosts;
    }

    public bool IsBlocked(Uri uri)
    {
        // Tries the host, then each parent domain: a.ads.example, ads.example, example.
        var host = uri.Host;
        while (true)
        {
            if (_hosts.Contains(host))
            {
                return true;
            }

            var dot = host.IndexOf('.');
            if (dot < 0)
            {
                return false;
            }

            host = host[(dot + 1)..];
        }
    }
}
