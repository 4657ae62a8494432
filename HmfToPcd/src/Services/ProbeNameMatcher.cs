using System.Text;
using System.Text.RegularExpressions;
using HmfToPcd.Model;

namespace HmfToPcd.Services;

public static partial class ProbeNameMatcher
{
    /// <summary>
    /// Example: "PROBE 2 Ø4" becomes "PROBE_2". Everything from the first diameter sign on is
    /// dropped, and whitespace runs become '_'.
    /// </summary>
    public static string NormalizeProbeName(string pcdName)
    {
        if (string.IsNullOrWhiteSpace(pcdName))
        {
            return string.Empty;
        }

        var value = DiameterSuffixPattern().Replace(pcdName, string.Empty).Trim();
        value = value.Replace("°", string.Empty).Replace("º", string.Empty);
        return WhitespacePattern().Replace(value, "_");
    }

    // Matching ignores any character that is not a letter or digit.
    public static string ProbeKey(string name)
    {
        // Example: "Probe_2 Ø4" gives "PROBE24". The diameter digits stay unless the name is
        // normalized first.
        var sb = new StringBuilder(name.Length);
        foreach (var c in name)
        {
            if (char.IsLetterOrDigit(c))
            {
                sb.Append(char.ToUpperInvariant(c));
            }
        }

        return sb.ToString();
    }

    /// <summary>
    /// Passes run in order: exact name ignoring case, then key of the normalized name, then key of
    /// the raw name. Within each pass, the first probe in list order wins.
    /// </summary>
    public static HexProbeInfo? MatchProbe(string pcdName, IReadOnlyList<HexProbeInfo> hexProbes)
    {
        if (string.IsNullOrWhiteSpace(pcdName) || hexProbes.Count == 0)
        {
            return null;
        }

        foreach (var probe in hexProbes)
        {
            if (string.Equals(probe.Name, pcdName, StringComparison.OrdinalIgnoreCase))
            {
                return probe;
            }
        }

        var key = ProbeKey(NormalizeProbeName(pcdName));

        foreach (var probe in hexProbes)
        {
            if (ProbeKey(probe.Name) == key)
            {
                return probe;
            }
        }

        // The raw key keeps the diameter digits, so it can match library names that include the
        // diameter.
        var pcdKey = ProbeKey(pcdName);
        foreach (var probe in hexProbes)
        {
            if (ProbeKey(probe.Name) == pcdKey)
            {
                return probe;
            }
        }

        return null;
    }

    public static string SuggestProbeName(string pcdName, IReadOnlyList<HexProbeInfo> hexProbes)
    {
        var match = MatchProbe(pcdName, hexProbes);
        return match?.Name ?? NormalizeProbeName(pcdName);
    }

    [GeneratedRegex(@"\s*[Øø⌀].*$")]
    private static partial Regex DiameterSuffixPattern();

    [GeneratedRegex(@"\s+")]
    private static partial Regex WhitespacePattern();

    /// <summary>
    /// The whole name must match: T or TIP, a slot number, and optionally both A and B angles with
    /// a dot or comma decimal, e.g. "T1A22,5B-90".
    /// </summary>
    [GeneratedRegex(@"^(?:TIP|T)(\d+)(?:A(-?\d+(?:[.,]\d+)?)B(-?\d+(?:[.,]\d+)?))?$", RegexOptions.IgnoreCase)]
    private static partial Regex TipPattern();

    [GeneratedRegex(@"^(?:TIP|T)(\d+)(.*)$", RegexOptions.IgnoreCase)]
    private static partial Regex TipSlotWithSuffixPattern();

    public static bool TryParseTip(string name, out int number, out double? a, out double? b)
    {
        number = 0;
        a = null;
        b = null;
        var match = TipPattern().Match(name?.Trim() ?? string.Empty);
        if (!match.Success)
        {
            return false;
        }

        // The pattern allows any number of digits, so a slot too large for int throws
        // OverflowException instead of returning false.
        number = int.Parse(match.Groups[1].Value, System.Globalization.CultureInfo.InvariantCulture);
        if (match.Groups[2].Success)
        {
            // The comma is swapped for a dot so either decimal separator parses under the
            // invariant culture.
            a = double.Parse(match.Groups[2].Value.Replace(',', '.'), System.Globalization.CultureInfo.InvariantCulture);
            b = double.Parse(match.Groups[3].Value.Replace(',', '.'), System.Globalization.CultureInfo.InvariantCulture);
        }
        return true;
    }

    public static bool TryParseTipSlot(string name, out int slot)
    {
        slot = 0;
        if (!TryParseTip(name, out var number, out _, out _))
        {
            return false;
        }
        slot = number;
        return true;
    }

    /// <param name="name">Source tip name (for example T10 or TIP10A0B0).</param>
    /// <returns>Tip slot as "TN" (for example T10), or an empty string when the name is not a tip.</returns>
    public static string ToTipSlot(string name)
    {
        return TryParseTipSlot(name, out var slot) ? $"T{slot}" : string.Empty;
    }

    /// <summary>
    /// Replaces leading T# in name with newTipSlot (T#), keeping the remainder of the original string unchanged.
    /// Example: TIP2A0B0 -> T1A0B0 when newTipSlot is T1.
    /// </summary>
    public static string ReplaceTipSlotPreserveSuffix(string originalTip, string newTipSlot)
    {
        if (string.IsNullOrWhiteSpace(originalTip) || string.IsNullOrWhiteSpace(newTipSlot))
        {
            return originalTip;
        }

        // Any remainder after the slot is kept verbatim. The output always starts with "T", even
        // when the original started with "TIP".
        var origMatch = TipSlotWithSuffixPattern().Match(originalTip.Trim());
        var newMatch = TipSlotWithSuffixPattern().Match(newTipSlot.Trim());
        if (!origMatch.Success || !newMatch.Success)
        {
            return originalTip;
        }

        var suffix = origMatch.Groups[2].Value;
        var slotNewNumber = newMatch.Groups[1].Value;
        return $"T{slotNewNumber}{suffix}";
    }

    /// <summary>
    /// Builds per-probe source tip slot -> destination slot names (T1, T2, ...).
    /// </summary>
    public static Dictionary<string, string> AlignTipSlots(
        IEnumerable<string> pcdTips,
        HexProbeInfo? hexProbe)
    {
        var map = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        var sourceSlots = new List<int>();

        foreach (var tip in pcdTips)
        {
            // Slots are kept in first-seen order without duplicates, so "T2" and "TIP2A0B0" share
            // slot 2.
            if (TryParseTipSlot(tip, out var slot) && !sourceSlots.Contains(slot))
            {
                sourceSlots.Add(slot);
            }
        }

        var hexSlots = hexProbe == null
            ? new List<int>()
            : hexProbe.Tips.Select(t => t.Number).Distinct().Order().ToList();

        for (var i = 0; i < sourceSlots.Count; i++)
        {
            var oldSlot = sourceSlots[i];
            // Pairing is by position, and slots past the probe's tips fall back to i+1, or the next
            // number not yet given. Example: source slots 5, 2, 7 with probe tips 4, 6 give T5→T4,
            // T2→T6 and T7→T3; source slots 1, 2, 3 with probe tips 1, 3 give T3→T4.
            var newSlot = i < hexSlots.Count ? hexSlots[i] : i + 1;
            while (map.ContainsValue($"T{newSlot}"))
            {
                newSlot++;
            }
            map[$"T{oldSlot}"] = $"T{newSlot}";
        }

        return map;
    }

    /// <summary>
    /// Maps each source tip name (for example T2 or T2A0B0) to a destination name, preserving any
    /// A/B suffix on compound tip names. Plain TIP# tips of a probe with no matching probe
    /// keep the TIP prefix on their new slot number.
    /// </summary>
    public static Dictionary<string, string> AlignTips(
        IEnumerable<string> pcdTips,
        HexProbeInfo? hexProbe)
    {
        var pcdList = pcdTips.ToList();
        var slotMap = AlignTipSlots(pcdList, hexProbe);
        var map = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

        // Names that are not tips, or have no slot entry, map to themselves.
        foreach (var tip in pcdList.Distinct(StringComparer.OrdinalIgnoreCase))
        {
            if (!TryParseTipSlot(tip, out var oldSlot))
            {
                map[tip] = tip;
                continue;
            }

            var key = $"T{oldSlot}";
            if (!slotMap.TryGetValue(key, out var newTipSlot))
            {
                map[tip] = tip;
                continue;
            }

            // Compound names (TIP#A#B#) get the new slot number and keep their A/B suffix,
            // e.g. TIP12A3B3 -> T2A3B3.
            var isCompound = tip.Contains('A', StringComparison.OrdinalIgnoreCase)
                && tip.Contains('B', StringComparison.OrdinalIgnoreCase);
            if (isCompound)
            {
                map[tip] = ReplaceTipSlotPreserveSuffix(tip, newTipSlot);
                continue;
            }

            // Without a matching probe, a plain TIP# name keeps its TIP prefix.
            if (hexProbe == null && tip.StartsWith("TIP", StringComparison.OrdinalIgnoreCase)
                && TryParseTipSlot(newTipSlot, out var newSlot))
            {
                map[tip] = $"TIP{newSlot}";
                continue;
            }

            map[tip] = newTipSlot;
        }

        return map;
    }

    private static bool SameAngle(double? x, double? y) =>
        x.HasValue == y.HasValue
        && (!x.HasValue || Math.Abs(x.Value - y!.Value) < AngleTolerance);

    private const double AngleTolerance = 0.01;
}
