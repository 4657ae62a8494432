/*
 * Tests ProbeMapItem, which pairs a PCD probe and its tip slots with a HexMF probe. It suggests a
 * target from the Hex list, aligns the old tips with the target's tips in order, and realigns them
 * whenever the target name is changed. Hex holds a five-tip probe and a two-tip probe.
 */
using HmfToPcd.Model;

namespace HmfToPcd.Tests;

public class ProbeMapItemTests
{
    private static readonly IReadOnlyList<HexProbeInfo> Hex =
    [
        new("STAR5", [.. new[] { 1, 2, 3, 4, 5 }.Select(n => new HexTipInfo($"T{n}", n, null, null))]),
        new("DUO", [new HexTipInfo("T1", 1, null, null), new HexTipInfo("T2", 2, null, null)]),
    ];

    [Fact]
    public void SuggestsTheMatchingProbeAndAlignsItsTips()
    {
        // Matching ignores case, so "star5" picks STAR5. The used tips keep their given order: T3
        // then T1.
        var item = new ProbeMapItem("star5", ["T3", "T1"], [], Hex);

        Assert.Equal("STAR5", item.PcdNewProbeName);
        Assert.True(item.IsMatched);
        // The probe's other slots are added as rows after the used ones.
        Assert.Equal(["T3->T1", "T1->T2", "T2->T3", "T4->T4", "T5->T5"], item.Tips.Select(t => $"{t.PcdOldTipName}->{t.HexTipName}"));
    }

    [Fact]
    public void AnotherTargetProbeRealignsTheTips()
    {
        var item = new ProbeMapItem("OLD", ["T4", "T5"], [], Hex);
        Assert.False(item.IsMatched);
        Assert.All(item.Tips, t => Assert.False(t.IsMatched));

        // The lower-case name is resolved to the Hex list's spelling, "DUO".
        item.PcdNewProbeName = "duo";

        Assert.Equal("DUO", item.HexProbeName);
        Assert.Equal(["T1", "T2"], item.HexTipNames);
        // The probe's slots are added as rows; slots past its tips get no match.
        Assert.Equal(["T4->T1", "T5->T2", "T1->", "T2->"], item.Tips.Select(t => $"{t.PcdOldTipName}->{t.HexTipName}"));
        // The appended rows still get a new slot name, numbered after the slots already taken:
        // here T3.
        Assert.Equal("T3", item.Tips[2].PcdNewTipName);
    }

    [Fact]
    public void ACatalogEntryForTheTargetRemovesTipsThatDoNotBelongToIt()
    {
        var catalog = new Dictionary<string, IReadOnlyList<string>>(StringComparer.OrdinalIgnoreCase) { ["DUO"] = ["T1", "T2"] };
        // The catalog lists the tips each target holds. The display name "Old [A]" is passed
        // separately from the name "OLD".
        var item = new ProbeMapItem("OLD", ["T1", "T3"], [], Hex, "Old [A]", catalog);

        item.PcdNewProbeName = "DUO";

        Assert.Equal("Old [A]", item.PcdDisplayProbeName);
        // T3 is not in DUO's catalog entry, so its row is dropped, leaving exactly DUO's two tips.
        Assert.Equal(["T1->T1", "T2->T2"], item.Tips.Select(t => $"{t.PcdOldTipName}->{t.PcdNewTipName}"));
    }
}
