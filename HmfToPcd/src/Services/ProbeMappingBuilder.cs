/*
 * Gathers every probe named in the given routines, with its tips, into one mapping row per probe,
 * sorted by name ignoring case. Probe and tip names are merged ignoring case, so the first
 * spelling seen is the one kept, and tips stay in the order first met across routines.
 */
using CsPcdParser.RoutineParser;
using HmfToPcd.Model;

namespace HmfToPcd.Services;

public static class ProbeMappingBuilder
{
    public static List<ProbeMapItem> Build(
        IEnumerable<RoutineInfo> routines,
        IReadOnlyList<HexProbeInfo> hexProbes)
    {
        var tipsByProbeName = new Dictionary<string, List<string>>(StringComparer.OrdinalIgnoreCase);

        foreach (var routine in routines)
        {
            foreach (var probe in routine.Probes.Values)
            {
                // Blank names and names starting with '(' are skipped and get no row.
                if (string.IsNullOrWhiteSpace(probe.Name) || probe.Name.StartsWith('('))
                {
                    continue;
                }

                if (!tipsByProbeName.TryGetValue(probe.Name, out var tips))
                {
                    tips = new List<string>();
                    tipsByProbeName[probe.Name] = tips;
                }

                foreach (var tip in probe.Tips)
                {
                    // Ignoring case here too, so T1 and t1 become one tip.
                    if (!tips.Contains(tip, StringComparer.OrdinalIgnoreCase))
                    {
                        tips.Add(tip);
                    }
                }
            }
        }

        var items = new List<ProbeMapItem>();
        foreach (var (pcdName, tips) in tipsByProbeName.OrderBy(p => p.Key, StringComparer.OrdinalIgnoreCase))
        {
            items.Add(new ProbeMapItem(pcdName, tips, Array.Empty<string>(), hexProbes, null, null));
        }

        return items;
    }
}
