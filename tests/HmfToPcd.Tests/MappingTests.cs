/*
 * Tests the main view model's mapping workflow on a Scenario of routine and probe files. The
 * workflow covers adding routines, generating a probe mapping from the probes the routines load
 * and the HexMF probe list, saving and reloading that mapping, and rechecking routines after
 * edits. The SharedState collection keeps these tests from running in parallel with others that
 * touch the saved config file and the HEXMF_DATABASE variable.
 */
using CsPcdParser;
using HmfToPcd.Model;
using HmfToPcd.Services;
using HmfToPcd.ViewModel;

namespace HmfToPcd.Tests;

[Collection(SharedState.Name)]
public class MappingTests
{
    /// <summary>
    /// Formats an item as "display=target:old&gt;hex,...", so whole mappings compare as strings. A
    /// tip with no Hex match shows as e.g. "T1&gt;".
    /// </summary>
    private static string Row(ProbeMapItem p) =>
        $"{p.PcdDisplayProbeName}={p.PcdNewProbeName}:{string.Join(",", p.Tips.Select(t => $"{t.PcdOldTipName}>{t.HexTipName}"))}";

    [Fact]
    public async Task DroppedFoldersAreSearchedForRoutinesAndDuplicatesSkipped()
    {
        using var s = new Scenario();
        var vm = s.ViewModel;

        // The drop mixes a folder, a file inside that folder and a non-routine file. The folder is
        // searched recursively and finds sub/b.prg, a.prg is added only once, and notes.txt is
        // ignored.
        await vm.AddDroppedFilesCommand.ExecuteAsync(new[] { Path.Combine(s.Files.Root, "routines"), s.RoutinePath("a.prg"), s.RoutinePath("notes.txt") });

        Assert.Equal([s.RoutinePath("a.prg"), s.RoutinePath("sub/b.prg")], vm.Routines!.Select(r => r.FilePath).Order());
        Assert.Equal("No mapping config found. Click 'Generate mapping'.", vm.StatusMessage);

        // Dropping a file that is already listed adds nothing, so the count stays at 2.
        await vm.AddDroppedFilesCommand.ExecuteAsync(new[] { s.RoutinePath("a.prg") });
        Assert.Equal("No new routine files found", vm.StatusMessage);
        Assert.Equal(2, vm.Routines!.Count);
    }

    [Fact]
    public async Task RemovingTheLastRoutineOrClearingTheListClearsTheMappings()
    {
        using var s = await new Scenario().MappedAsync();
        var vm = s.ViewModel;

        // After a.prg is removed, b.prg remains and both mappings are kept. Removing that last
        // routine then empties ProbeMappings.
        vm.SelectedRoutine = s.Routine("a.prg");
        await vm.RemoveRoutineCommand.ExecuteAsync(null);
        Assert.Equal([s.RoutinePath("sub/b.prg")], vm.Routines!.Select(r => r.FilePath));
        Assert.Equal(2, vm.ProbeMappings.Count);

        vm.SelectedRoutine = vm.Routines![0];
        await vm.RemoveRoutineCommand.ExecuteAsync(null);
        Assert.Empty(vm.ProbeMappings);

        // MappedAsync rebuilds the routines and mappings on the same scenario so that ClearList
        // can also be checked.
        await s.MappedAsync();
        vm.ClearListCommand.Execute(null);
        Assert.Empty(vm.Routines!);
        Assert.Empty(vm.ProbeMappings);
    }

    [Fact]
    public async Task GenerateMappingSuggestsTargetsSavesTheConfigAndMarksRoutines()
    {
        using var s = await new Scenario().MappedAsync();

        // a.prg's tips T3 and T5 pair with the Hex probe's T1 and T2 in order. The unmatched probe
        // gets a target derived from its own name and no tip match.
        Assert.Equal(["TP20 STAR Ø4=TP20_STAR:T3>T1,T5>T2", "UNKNOWN PROBE=UNKNOWN_PROBE:T1>"], s.ViewModel.ProbeMappings.Select(Row));
        // a.prg is fully mapped and so Pending. b.prg is flagged, and its tooltip lists both the
        // missing probe and the missing tip.
        Assert.Equal(RoutineStatus.Pending, s.Routine("a.prg").Status);
        Assert.Equal("RoutineStatus: MappingIssue - Probe 'UNKNOWN PROBE' not found in HexMF; Tip(s) T1 not found in HexMF for probe 'UNKNOWN PROBE'",
            s.Routine("sub/b.prg").StatusToolTip);
        var saved = await new ProbeMappingConfigService().LoadAsync();
        Assert.Equal(["TP20 STAR Ø4:TP20_STAR", "UNKNOWN PROBE:UNKNOWN_PROBE"], saved!.Probes.Select(p => $"{p.PcdProbeName}:{p.HexProbeName}"));
        // Generating stores the probe folder it used and an empty backup path.
        Assert.Equal((s.ProbeFolder, ""), (saved.PcdProbeFolder, saved.BackupRootPath));
    }

    [Fact]
    public async Task GenerateMappingShowsDuplicateNamesWithTheirFileAndMergesSavedEntries()
    {
        using var s = new Scenario();
        // This file declares the same probe name as an existing scenario probe file, which makes
        // that name a duplicate.
        s.Files.Write("probes/TP20B.prb", "PROBE/TP20 STAR Ø4", "TIP/T1");
        // Tips without connection index keep file order; indexes sort first, missing ones last.
        s.Files.Write("probes/ORDER.prb", "PROBE/TP20 STAR", "TIP/T7", "TIP/T6, 2", "TIP/REF", "TIP/T4, 1");
        // This saved entry takes precedence over the suggestion, so UNKNOWN PROBE targets
        // SP25_2X50 and its saved T1>T2 pair is kept.
        await new ProbeMappingConfigService().SaveAsync(new ProbeMappingConfig
        {
            Probes = [new() { PcdProbeName = "UNKNOWN PROBE", HexProbeName = "SP25_2X50", Tips = [new() { PcdTipSlot = "T1", HexTipSlot = "T2" }] }]
        });

        await s.MappedAsync();

        // In ORDER.prb, T4 (index 1) and T6 (index 2) come before T7, and REF has no slot number
        // so it gets no row.
        Assert.Equal(
        [
            "TP20 STAR=TP20_STAR:T4>T1,T6>T2,T7>T3",
            // A duplicate name is keyed, and so suggested, by its file stem.
            "TP20 STAR Ø4 [TP20]=TP20:T3>,T5>",
            "TP20 STAR Ø4 [TP20B]=TP20B:T1>",
            "UNKNOWN PROBE=SP25_2X50:T1>T2,T2>T2",
        ], s.ViewModel.ProbeMappings.Select(Row));
    }

    [Fact]
    public async Task GenerateMappingWithoutTheDatabaseReportsTheFailureAndChangesNothing()
    {
        using var s = new Scenario();
        // Without HEXMF_DATABASE the Hex probes cannot be read. The error goes to the status line,
        // and no mapping or config file is produced.
        Environment.SetEnvironmentVariable("HEXMF_DATABASE", null);

        await s.ViewModel.GenerateMappingCommand.ExecuteAsync(null);

        Assert.StartsWith("Generate mapping failed: ", s.ViewModel.StatusMessage);
        Assert.Contains("HEXMF_DATABASE", s.ViewModel.StatusMessage);
        Assert.Empty(s.ViewModel.ProbeMappings);
        Assert.Null(await new ProbeMappingConfigService().LoadAsync());
    }

    [Fact]
    public async Task StartingFromTheSavedConfigRestoresOptionsMappingsAndMarks()
    {
        using var s = await new Scenario().MappedAsync();
        var service = new ProbeMappingConfigService();
        var config = (await service.LoadAsync())!;
        (config.BackupRootPath, config.SaveToOlderVersion) = (s.BackupFolder, true);
        await service.SaveAsync(config);

        var vm = new MainViewModel();
        // The fresh view model lists only b.prg. Initializing restores the options and mappings
        // and re-flags b.prg because its probe still has no match.
        vm.Routines!.Add(new RoutineItem(s.RoutinePath("sub/b.prg")));
        await vm.InitializeFromConfigAsync();

        Assert.Equal((s.ProbeFolder, s.BackupFolder, true), (vm.PcdProbeFolder, vm.BackupRootPath, vm.SaveToOlderVersion));
        Assert.Equal(s.ViewModel.ProbeMappings.Select(Row), vm.ProbeMappings.Select(Row));
        Assert.Equal(RoutineStatus.MappingIssue, vm.Routines[0].Status);
        // The count is the number of probes in the saved config.
        Assert.Equal("2 mapping probe(s) loaded", vm.StatusMessage);
    }

    [Fact]
    public async Task WithoutASavedConfigLoadingSaysSo()
    {
        using var s = new Scenario();

        // Analyzing with no saved config gives the same hint as dropping files.
        await s.ViewModel.AnalyzeRoutinesCommand.ExecuteAsync(null);

        Assert.Equal("No mapping config found. Click 'Generate mapping'.", s.ViewModel.StatusMessage);
    }

    [Fact]
    public async Task EditingTheTargetRealignsTipsAndRechecksOnlyFlaggedRoutines()
    {
        using var s = await new Scenario().MappedAsync();
        var unknown = s.ViewModel.ProbeMappings.Single(p => p.PcdOldProbeName == "UNKNOWN PROBE");
        s.Routine("a.prg").Status = RoutineStatus.Completed;

        // Changing the target realigns the tips at once and starts a recheck of b.prg in the
        // background. The loop waits up to 100 × 20 ms for b.prg to become Pending.
        unknown.PcdNewProbeName = "SP25_2X50";
        Assert.Equal("UNKNOWN PROBE=SP25_2X50:T1>T1,T2>T2", Row(unknown));
        for (var i = 0; i < 100 && s.Routine("sub/b.prg").Status != RoutineStatus.Pending; i++)
            await Task.Delay(20);

        Assert.Equal(RoutineStatus.Pending, s.Routine("sub/b.prg").Status);
        // a.prg was not flagged, so the recheck leaves its Completed status alone.
        Assert.Equal(RoutineStatus.Completed, s.Routine("a.prg").Status);
        // T9 is not one of the target's tips, so that row loses its Hex match.
        unknown.Tips[0].PcdNewTipName = "T9";
        Assert.Equal("UNKNOWN PROBE=SP25_2X50:T1>,T2>T2", Row(unknown));
    }

    [Fact]
    public async Task SaveMappingWritesTheEditsAndRechecksFlaggedRoutines()
    {
        using var s = await new Scenario().MappedAsync();
        var unknown = s.ViewModel.ProbeMappings.Single(p => p.PcdOldProbeName == "UNKNOWN PROBE");
        unknown.PcdNewProbeName = "TP20_STAR";

        // Saving writes the edited target and rechecks only the routines that were flagged, which
        // here is just b.prg.
        await s.ViewModel.SaveMappingCommand.ExecuteAsync(null);

        Assert.Equal(RoutineStatus.Pending, s.Routine("sub/b.prg").Status);
        Assert.Equal("Mapping saved. Rechecked 1 routine(s) with previous mapping issues.", s.ViewModel.StatusMessage);
        var saved = await new ProbeMappingConfigService().LoadAsync();
        Assert.Equal("TP20_STAR", saved!.Probes.Single(p => p.PcdProbeName == "UNKNOWN PROBE").HexProbeName);
    }

    [Fact]
    public async Task TheSaveVersionOptionIsStoredInTheConfig()
    {
        using var s = await new Scenario().MappedAsync();

        // The helper returns the config as saved after the change. Clearing SaveToCurrentVersion
        // turns SaveToOlderVersion on, and the saved file still holds both probes.
        var saved = await s.ChangeSavedOptionAsync(() => s.ViewModel.SaveToCurrentVersion = false);

        Assert.True(s.ViewModel.SaveToOlderVersion);
        Assert.True(saved.SaveToOlderVersion);
        Assert.Equal(2, saved.Probes.Count);
    }

    [Fact]
    public async Task BuildMakesOneItemPerProbeNameAcrossRoutines()
    {
        using var s = new Scenario();
        // c.prg adds a lower-case form of the known name, a tip with an angle suffix, a bracketed
        // placeholder and a blank name.
        s.Files.Write("routines/c.prg", "LOADPROBE/tp20 star ø4", "TIP/T4", "TIP/T3A0B0", "LOADPROBE/(PROBE)", "LOADPROBE/ ");
        var routines = await ParserFactory.CreateRoutineParser().ParseFilesAsync([s.RoutinePath("a.prg"), s.RoutinePath("c.prg"), s.RoutinePath("sub/b.prg")], CancellationToken.None);

        var items = ProbeMappingBuilder.Build(routines, await new HexMfService().GetProbesAsync());

        // The lower-case name merges into the same item, and the placeholder and blank names get
        // none. T3A0B0 reduces to the slot T3, which is already present, and T4 from c.prg follows
        // a.prg's T3 and T5. T1 and T2 come last as the probe's remaining slots.
        Assert.Equal(["TP20 STAR Ø4=TP20_STAR:T3>T1,T5>T2,T4>T3,T1>T4,T2>T5", "UNKNOWN PROBE=UNKNOWN_PROBE:T1>"], items.Select(Row));
    }
}
