/*
 * Tests the static ProbeNameMatcher helpers. They match PCD probe names to Hex probes in three
 * passes and suggest Hex-style names. They also parse tip names such as "T1A22,5B-90" into a slot
 * number and angles, and map old tip slots onto a probe's tips while keeping angle suffixes.
 */
using HmfToPcd.Model;
using HmfToPcd.Services;

namespace HmfToPcd.Tests;

public class ProbeNameMatcherTests
{
    /// <summary>
    /// Builds a probe whose tips are named T&lt;n&gt;, with connection index n and no angles.
    /// </summary>
    private static HexProbeInfo Probe(string name, params int[] tips) =>
        new(name, tips.Select(t => new HexTipInfo($"T{t}", t, null, null)).ToList());

    [Fact]
    public void MatchProbeTriesExactNameThenNormalizedKeyThenRawKey()
    {
        var exact = Probe("tp20 star");
        var normalized = Probe("TP20-STAR");
        var raw = Probe("PROBE_Ø4");
        // The list puts normalized before exact, so the results show the priority of the passes
        // rather than the order of the list.
        IReadOnlyList<HexProbeInfo> hex = [normalized, exact, raw];

        // The exact pass ignores case.
        Assert.Same(exact, ProbeNameMatcher.MatchProbe("TP20 STAR", hex));
        // No name matches exactly, so the normalized key picks TP20-STAR.
        Assert.Same(normalized, ProbeNameMatcher.MatchProbe("TP20 STAR Ø4", hex));
        // Only the raw key, which keeps the Ø part, matches PROBE_Ø4.
        Assert.Same(raw, ProbeNameMatcher.MatchProbe("PROBE Ø4", hex));
        Assert.Null(ProbeNameMatcher.MatchProbe("OTHER", hex));
        // The suggestion collapses the double space into one underscore and leaves out the Ø2
        // part.
        Assert.Equal("OTHER_PROBE", ProbeNameMatcher.SuggestProbeName("OTHER  PROBE Ø2", hex));
    }

    [Fact]
    public void TryParseTipReadsSlotAndOptionalAngles()
    {
        // Angles accept a comma as the decimal separator and a leading minus sign.
        Assert.True(ProbeNameMatcher.TryParseTip("T1A22,5B-90", out var n, out var a, out var b));
        Assert.Equal((1, 22.5, -90.0), (n, a!.Value, b!.Value));
        // The "tip" prefix is read in any case. A name with no angles yields null for them.
        Assert.True(ProbeNameMatcher.TryParseTip("tip12", out n, out a, out _));
        Assert.Equal((12, (double?)null), (n, a));
        // An A angle without a B angle makes the whole name invalid.
        Assert.False(ProbeNameMatcher.TryParseTip("T1A0", out _, out _, out _));
        // A name with no slot number gives an empty slot.
        Assert.Equal(string.Empty, ProbeNameMatcher.ToTipSlot("REF"));
        Assert.Equal("T3", ProbeNameMatcher.ToTipSlot("TIP3A0B0"));
    }

    [Fact]
    public void AlignTipSlotsPairsByPositionAndFallsBackToTheNextNumber()
    {
        // The probe's tips are used in ascending order (4, 6). The distinct old slots T5, T2 and
        // T7 pair with them in turn, and T5A90B0 collapses into T5. T7, with no tip left, falls
        // back to its position number 3.
        var map = ProbeNameMatcher.AlignTipSlots(["T5", "TIP2A0B0", "T7", "T5A90B0"], Probe("P", 6, 4));

        Assert.Equal(new Dictionary<string, string> { ["T5"] = "T4", ["T2"] = "T6", ["T7"] = "T3" }, map);
        // A fallback number that a probe tip already takes moves on to the next free one.
        Assert.Equal(new Dictionary<string, string> { ["T1"] = "T1", ["T2"] = "T3", ["T3"] = "T4" },
            ProbeNameMatcher.AlignTipSlots(["T1", "T2", "T3"], Probe("P", 1, 3)));
    }

    [Fact]
    public void ReplacementKeepsTheAngleSuffix()
    {
        // Only the slot part is replaced and the A0B0 suffix stays. A name with no slot comes back
        // unchanged.
        Assert.Equal("T1A0B0", ProbeNameMatcher.ReplaceTipSlotPreserveSuffix("TIP2A0B0", "T1"));
        Assert.Equal("REF", ProbeNameMatcher.ReplaceTipSlotPreserveSuffix("REF", "T1"));

        // TIP12A3B3 and T13 pair in order with the probe's tips 2 and 3, each keeping whatever
        // follows its slot.
        var withProbe = ProbeNameMatcher.AlignTips(["TIP12A3B3", "T13"], Probe("P", 2, 3));
        Assert.Equal("T2A3B3", withProbe["TIP12A3B3"]);
        Assert.Equal("T3", withProbe["T13"]);
        // Without a probe, a plain TIP# name keeps its prefix.
        Assert.Equal("TIP1", ProbeNameMatcher.AlignTips(["TIP4"], null)["TIP4"]);
    }
}
