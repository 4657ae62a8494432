/*
 * Holds one probe row of the mapping grid: the old PC-DMIS probe name, the chosen new name and an
 * observable list of tip rows. The constructor gathers tip slots, sets a suggested new name and
 * runs Realign once, and every later change to PcdNewProbeName runs Realign again. Realign finds
 * the HexMF probe of that name, picks the slot source, adds or drops tip rows and fills each row's
 * new and HexMF tip names.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using CommunityToolkit.Mvvm.ComponentModel;

namespace HmfToPcd.Model;

public partial class ProbeMapItem : ObservableObject
{
    private readonly IReadOnlyList<HexProbeInfo> _hexProbes;
    /// <summary>
    /// Tip slots per PC-DMIS probe name. When none is passed, an empty case-insensitive dictionary
    /// is used, so every lookup misses.
    /// </summary>
    private readonly IReadOnlyDictionary<string, IReadOnlyList<string>> _pcdTipsByProbeName;
    /// <summary>
    /// These are the slots the alignment works against. The list starts as reference plus used tips
    /// and grows or shrinks with each Realign.
    /// </summary>
    private readonly List<string> _referenceTips;
    /// <summary>
    /// True only inside the constructor, so the change hook skips Realign while the suggested name
    /// is assigned.
    /// </summary>
    private readonly bool _suppressRealign;

    public ProbeMapItem(
        string pcdOldProbeName,
        IEnumerable<string> usedTips,
        IEnumerable<string> referenceTips,
        IReadOnlyList<HexProbeInfo> hexProbes,
        string? pcdDisplayProbeName = null,
        IReadOnlyDictionary<string, IReadOnlyList<string>>? pcdTipsByProbeName = null)
    {
        _hexProbes = hexProbes;
        _pcdTipsByProbeName = pcdTipsByProbeName
            ?? new Dictionary<string, IReadOnlyList<string>>(StringComparer.OrdinalIgnoreCase);

        PcdOldProbeName = pcdOldProbeName;
        PcdDisplayProbeName = string.IsNullOrWhiteSpace(pcdDisplayProbeName) ? pcdOldProbeName : pcdDisplayProbeName!;
        HexProbeNames = [.. hexProbes.Select(p => p.Name)];

        _referenceTips = referenceTips
            .Concat(usedTips)
            .Select(HmfToPcd.Services.ProbeNameMatcher.ToTipSlot)
            .Where(t => !string.IsNullOrWhiteSpace(t))
            .Distinct(StringComparer.OrdinalIgnoreCase)
            .ToList();

        foreach (var tipName in usedTips
                     .Select(HmfToPcd.Services.ProbeNameMatcher.ToTipSlot)
                     .Where(t => !string.IsNullOrWhiteSpace(t))
                     .Distinct(StringComparer.OrdinalIgnoreCase))
        {
            Tips.Add(new TipMapItem(tipName));
        }

        // Realign is then called explicitly so it runs exactly once, even when the suggestion
        // equals the initial empty value and the generated setter raises no change.
        _suppressRealign = true;
        PcdNewProbeName = HmfToPcd.Services.ProbeNameMatcher.SuggestProbeName(pcdOldProbeName, hexProbes);
        _suppressRealign = false;
        Realign();
    }

    public string PcdOldProbeName { get; }
    public string PcdDisplayProbeName { get; }
    public IReadOnlyList<string> HexProbeNames { get; }
    public IReadOnlyList<string> HexTipNames { get; private set; } = Array.Empty<string>();

    public ObservableCollection<TipMapItem> Tips { get; } = new();

    [ObservableProperty]
    [NotifyPropertyChangedFor(nameof(IsMatched))]
    private string hexProbeName = string.Empty;

    /// <summary>
    /// True once Realign has found a HexMF probe whose name matches PcdNewProbeName, ignoring case.
    /// </summary>
    public bool IsMatched => !string.IsNullOrEmpty(HexProbeName);

    [ObservableProperty]
    private string pcdNewProbeName = string.Empty;

    partial void OnPcdNewProbeNameChanged(string value)
    {
        if (!_suppressRealign)
            Realign();
    }

    private void Realign()
    {
        var hex = _hexProbes.FirstOrDefault(p => string.Equals(p.Name, PcdNewProbeName, StringComparison.OrdinalIgnoreCase));
        HexProbeName = hex?.Name ?? string.Empty;
        // Tip numbers become T-prefixed names, deduplicated and sorted ordinally ignoring case, so
        // numbers 10, 2, 2 give T10, T2.
        HexTipNames = hex != null
            ? hex.Tips.Select(t => $"T{t.Number}").Distinct(StringComparer.OrdinalIgnoreCase).OrderBy(t => t, StringComparer.OrdinalIgnoreCase).ToList()
            : Array.Empty<string>();
        IReadOnlyList<string> rowTipSource = Array.Empty<string>();
        IReadOnlyList<string>? pcdProbeTips = null;
        // Tries the name as given first, then its normalized ProbeKey. An entry with no tips
        // counts as missing.
        var hasPcdCatalogEntry = _pcdTipsByProbeName.TryGetValue(PcdNewProbeName, out pcdProbeTips) && pcdProbeTips.Count > 0;
        if (!hasPcdCatalogEntry)
        {
            var normalized = HmfToPcd.Services.ProbeNameMatcher.NormalizeProbeName(PcdNewProbeName);
            var key = HmfToPcd.Services.ProbeNameMatcher.ProbeKey(normalized);
            hasPcdCatalogEntry = _pcdTipsByProbeName.TryGetValue(key, out pcdProbeTips) && pcdProbeTips.Count > 0;
        }

        if (hasPcdCatalogEntry)
        {
            rowTipSource = pcdProbeTips!;
            Serilog.Log.Debug("Realign probe '{ProbeName}': using PC-DMIS tips [{Tips}]",
                PcdNewProbeName, string.Join(", ", rowTipSource));
            // Remove tips that do not belong to this probe (e.g. T3 on TMAXW_2)
            for (var i = Tips.Count - 1; i >= 0; i--)
            {
                // The loop walks backward so RemoveAt does not shift rows not yet visited. A
                // dropped slot also leaves _referenceTips, and only a later source listing it
                // brings it back.
                var existing = Tips[i];
                if (!rowTipSource.Contains(existing.PcdOldTipName, StringComparer.OrdinalIgnoreCase))
                {
                    Tips.RemoveAt(i);
                    _referenceTips.RemoveAll(t => string.Equals(t, existing.PcdOldTipName, StringComparison.OrdinalIgnoreCase));
                }
            }
        }
        else if (HexTipNames.Count > 0)
        {
            // Without a catalog entry the HexMF slots are used, and existing rows stay even if
            // that probe lacks them.
            rowTipSource = HexTipNames;
            Serilog.Log.Debug("Realign probe '{ProbeName}': no PC-DMIS tip catalog entry found, fallback to HexMF tips [{Tips}]",
                PcdNewProbeName, string.Join(", ", rowTipSource));
        }
        else
        {
            Serilog.Log.Debug("Realign probe '{ProbeName}': no tip catalog entry found", PcdNewProbeName);
        }

        // Source slots missing from the reference list are added, and a row is created only for a
        // slot that has none yet.
        foreach (var slot in rowTipSource)
        {
            if (!_referenceTips.Contains(slot, StringComparer.OrdinalIgnoreCase))
                _referenceTips.Add(slot);
            if (Tips.Any(t => string.Equals(t.PcdOldTipName, slot, StringComparison.OrdinalIgnoreCase)))
                continue;
            Tips.Add(new TipMapItem(slot));
        }

        // HexTipNames is a plain property, so its change is raised by hand.
        OnPropertyChanged(nameof(HexTipNames));

        var aligned = HmfToPcd.Services.ProbeNameMatcher.AlignTipSlots(_referenceTips, hex);
        foreach (var tipItem in Tips)
        {
            // A row whose slot AlignTipSlots did not map keeps its own name. The HexMF tip is set
            // only when the aligned slot exists on the matched probe, otherwise it is empty.
            var alignedSlot = aligned.TryGetValue(tipItem.PcdOldTipName, out var mapped) ? mapped : tipItem.PcdOldTipName;
            tipItem.PcdNewTipName = alignedSlot;
            tipItem.HexTipName = HexTipNames.Contains(alignedSlot, StringComparer.OrdinalIgnoreCase) ? alignedSlot : string.Empty;
        }
    }
}
