/*
 * Loads all HexMF probes once through the LORROTIX connector, converts them into the app's
 * HexProbeInfo and HexTipInfo model, and keeps that list in memory. Later calls to GetProbesAsync
 * return the cached list until Invalidate clears it; the next call then connects and loads again.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using HmfToPcd.Model;
using LORROTIX.Model;
using Serilog;
using HmfProbe = LORROTIX.Model.Probe;

namespace HmfToPcd.Services
{
    /// <summary>
    /// HexMF-Datenbank als Faktendatenquelle.
    /// LORROTIX wird ausschließlich hinter diesem Service verwendet; der Rest der App
    /// kennt nur das isolierte Modell HexProbeInfo.
    /// Reine Lese-/Cache-Schicht.
    /// </summary>
    public sealed class HexMfService
    {
        /// <summary>
        /// Null means not loaded yet or invalidated, and IsLoaded reports exactly that.
        /// </summary>
        private List<HexProbeInfo>? _cache;

        public bool IsLoaded => _cache != null;

        /// <summary>Lädt (und cacht) alle HMF-Sonden.</summary>
        public async Task<IReadOnlyList<HexProbeInfo>> GetProbesAsync(CancellationToken cancellationToken = default)
        {
            // On a cache hit no connection is opened at all.
            if (_cache != null)
            {
                return _cache;
            }

            try
            {
                var connector = new LORROTIX.HexMFConnector();
                // The finally disposes the connector whether loading succeeds, fails or is
                // cancelled.
                try
                {
                    await connector.ConnectAsync(cancellationToken);
                    var probes = await connector
                        .LoadProbesAsync(ProbeLoadOptions.Auto, cancellationToken);
                    // The cache is assigned only after conversion finishes, so a failure leaves it
                    // null and the next call retries.
                    _cache = Convert(probes);
                    Log.Information("HexMF: {Count} probes loaded", _cache.Count);
                    return _cache;
                }
                finally
                {
                    await connector.DisposeAsync();
                }
            }
            catch (OperationCanceledException)
            {
                // Cancellation is rethrown without being logged as an error.
                throw;
            }
            catch (Exception ex)
            {
                // Other failures are logged and rethrown, and the cache stays null.
                Log.Error(ex, "HexMF: loading probes failed");
                throw;
            }
        }

        /// <summary>Invalidiert den Cache (z. B. nach erfolgreichem Import).</summary>
        public void Invalidate() => _cache = null;

        /// <summary>LORROTIX-Modell → isoliertes App-Modell.</summary>
        internal static List<HexProbeInfo> Convert(IEnumerable<HmfProbe> probes)
        {
            var result = new List<HexProbeInfo>();
            foreach (var probe in probes)
            {
                // The name falls back from AssemblyName to Id; a probe whose name ends up empty or
                // whitespace is skipped.
                var name = probe.AssemblyName ?? probe.Id ?? string.Empty;
                if (string.IsNullOrWhiteSpace(name))
                {
                    continue;
                }

                var tips = new List<HexTipInfo>();
                foreach (var tip in probe.Tips)
                {
                    var tipName = tip.Name;
                    // When the tip name parses, the number and both angles come from the name
                    // rather than from tip.Number.
                    if (ProbeNameMatcher.TryParseTip(tipName, out var number, out var a, out var b))
                    {
                        tips.Add(new HexTipInfo(tipName, number, a, b));
                    }
                    else
                    {
                        // Kein gültiges Tip-Format: Name und Nummer bleiben erhalten,
                        // die Winkel A und B sind unbekannt.
                        tips.Add(new HexTipInfo(tipName, tip.Number, null, null));
                    }
                }

                // A probe is kept even when it has no tips.
                result.Add(new HexProbeInfo(name, tips));
            }

            // deterministische Reihenfolge
            result.Sort((x, y) => StringComparer.OrdinalIgnoreCase.Compare(x.Name, y.Name));
            return result;
        }
    }
}
