using System.Reflection;
using HmfToPcd.Model;
using PCDLRN;
using PCDLRN.StandIn;

namespace HmfToPcd.Tests;

[Collection(SharedState.Name)]
public class ProcessingTests
{
    [Fact]
    public async Task StartRewritesProbesAndTipsAndSavesTheRoutines()
    {
        using var s = await new Scenario().MappedAsync();
        // b.prg is flagged before the run starts, so the run skips it.
        Assert.Equal(RoutineStatus.MappingIssue, s.Routine("sub/b.prg").Status);

        await s.ViewModel.StartProcessCommand.ExecuteAsync(null);

        Assert.Equal(RoutineStatus.Completed, s.Routine("a.prg").Status);
        // The saved file carries a new version line and the Hex names, while the backup holds the
        // file exactly as it was.
        Assert.Equal(["VERSION/2025", "LOADPROBE/TP20_STAR", "TIP/T1A0B0", "MOVE/CLEARPLANE", "TIP/T2A90B0, SHANKIJK=0,0,1"], s.Files.Read("routines/a.prg"));
        Assert.Equal(["VERSION/2020", "LOADPROBE/TP20 STAR Ø4", "TIP/T3A0B0", "MOVE/CLEARPLANE", "TIP/T5A90B0, SHANKIJK=0,0,1"], s.Files.Read("backup/a.prg"));
        // The routine with an unmatched probe is skipped and left as it was.
        Assert.Equal(RoutineStatus.MappingIssue, s.Routine("sub/b.prg").Status);
        Assert.Equal(["LOADPROBE/UNKNOWN PROBE", "TIP/T1"], s.Files.Read("routines/sub/b.prg"));
        Assert.Equal(0, s.App.PartPrograms.Count);
        // Two buttons are pressed: OK on the first box, then No on the save prompt, so the file is
        // saved at the current version.
        Assert.Equal([ENUM_BUTTON_TYPE.IDOK, ENUM_BUTTON_TYPE.IDNO], s.App.MessageBoxes.Select(b => b.Pressed!.Value));
    }

    [Fact]
    public async Task SaveToOlderVersionAnswersTheSavePromptWithYes()
    {
        using var s = await new Scenario().MappedAsync();
        // With the older-version option on, the save prompt is answered Yes and the VERSION/2020
        // line stays.
        await s.ChangeSavedOptionAsync(() => s.ViewModel.SaveToOlderVersion = true);

        await s.ViewModel.StartProcessCommand.ExecuteAsync(null);

        Assert.Equal(["VERSION/2020", "LOADPROBE/TP20_STAR"], s.Files.Read("routines/a.prg")[..2]);
        Assert.Equal(ENUM_BUTTON_TYPE.IDYES, s.App.MessageBoxes.Last().Pressed);
    }

    /// <summary>a.prg and c.prg, both older than the application, loaded and mapped.</summary>
    private static async Task<Scenario> TwoRoutinesAsync()
    {
        var s = new Scenario();
        s.Files.Write("routines/c.prg", "VERSION/2020", "LOADPROBE/TP20 STAR Ø4", "TIP/T3A0B0");
        // Deleting b.prg before mapping leaves two routines, both mappable and both older than the
        // application, so each one reaches the save prompt.
        File.Delete(s.RoutinePath("sub/b.prg"));
        return await s.MappedAsync();
    }

    [Fact]
    public async Task CancelStopsTheRunBetweenRoutines()
    {
        using var s = await TwoRoutinesAsync();
        // Cancel while the first routine is being saved.
        s.App.OnPCDMessageBoxOpen += box =>
        {
            // Only the save prompt has a No button. Cancelling there lets the current routine
            // finish and stops the run before the next one.
            if (box.HasButton(ENUM_BUTTON_TYPE.IDNO))
                s.ViewModel.CancelProcessCommand.Execute(null);
        };

        await s.ViewModel.StartProcessCommand.ExecuteAsync(null);

        Assert.Equal([RoutineStatus.Completed, RoutineStatus.Pending], s.ViewModel.Routines!.Select(r => r.Status));
        Assert.Equal("Processing cancelled", s.ViewModel.StatusMessage);
        Assert.False(s.ViewModel.IsProcessing);
    }

    [Fact]
    public async Task ProbeNamesAndTipsResolveThroughLooserForms()
    {
        using var s = new Scenario();
        // The probe is named with quotes, as a folder path with a .PRB extension, and in lower
        // case with a hyphen. The tips are written in lower case and with a decimal angle.
        s.Files.Write("routines/a.prg",
            "LOADPROBE/\"TP20 STAR Ø4\"", "TIP/tip3",
            "LOADPROBE/some/folder/TP20 STAR Ø4.PRB", "TIP/T3A0.0B0",
            "LOADPROBE/tp20-star", "TIP/t5a90b0");
        await s.MappedAsync();

        await s.ViewModel.StartProcessCommand.ExecuteAsync(null);

        Assert.Equal(RoutineStatus.Completed, s.Routine("a.prg").Status);
        // Only the slot part is replaced and the rest keeps its case: "tip3" becomes "T1", and
        // "t5a90b0" becomes "T2a90b0".
        Assert.Equal(["LOADPROBE/TP20_STAR", "TIP/T1", "LOADPROBE/TP20_STAR", "TIP/T1A0.0B0", "LOADPROBE/TP20_STAR", "TIP/T2a90b0"], s.Files.Read("routines/a.prg"));
    }

    [Fact]
    public async Task UnresolvedTipsUnchangedRoutinesAndRoutinesThatDoNotOpenEndAsMappingIssue()
    {
        using var s = new Scenario();
        // a.prg uses an unmapped tip T9, and same.prg already names the target probe, so there is
        // nothing to change.
        s.Files.Write("routines/a.prg", "LOADPROBE/TP20 STAR Ø4", "TIP/T3A0B0", "TIP/T9");
        s.Files.Write("routines/same.prg", "LOADPROBE/TP20_STAR");
        s.Files.Write("routines/gone.prg", "LOADPROBE/TP20 STAR Ø4");
        s.Files.Write("routines/locked.prg", "VERSION/2020", "LOADPROBE/TP20 STAR Ø4", "TIP/T3A0B0");
        await s.MappedAsync();
        // gone.prg is deleted after mapping, so it cannot be opened during the run.
        File.Delete(s.RoutinePath("gone.prg"));
        // locked.prg's tip cannot be written: its probe is still replaced.
        s.App.OnPCDMessageBoxOpen += box =>
        {
            if (box.HasButton(ENUM_BUTTON_TYPE.IDOK) && box.Parent.FullName == s.RoutinePath("locked.prg"))
            {
                // The active tip of CommandList[1] is swapped for a proxy that reports the same
                // TipID but throws when TipID is set.
                var command = ((StandInPartProgram)box.Parent).CommandList[1];
                var tip = DispatchProxy.Create<ActiveTip, ReadOnlyTip>();
                Bag.Of(tip).Set(nameof(ActiveTip.TipID), command.ActiveTipCommand.TipID);
                Bag.Of(command).Set(nameof(command.ActiveTipCommand), tip);
            }
        };

        await s.ViewModel.StartProcessCommand.ExecuteAsync(null);

        // The mapped tip is still rewritten; the unknown one flags the routine.
        Assert.Equal(["LOADPROBE/TP20_STAR", "TIP/T1A0B0", "TIP/T9"], s.Files.Read("routines/a.prg"));
        Assert.Equal(RoutineStatus.MappingIssue, s.Routine("a.prg").Status);
        Assert.Equal(RoutineStatus.MappingIssue, s.Routine("same.prg").Status);
        Assert.Equal(RoutineStatus.MappingIssue, s.Routine("gone.prg").Status);
        // The probe line was still rewritten and saved, even though the tip kept its old slot.
        Assert.Equal(["VERSION/2025", "LOADPROBE/TP20_STAR", "TIP/T3A0B0"], s.Files.Read("routines/locked.prg"));
        Assert.Equal(RoutineStatus.MappingIssue, s.Routine("locked.prg").Status);
    }

    /// <summary>
    /// A DispatchProxy target that throws on the TipID setter and passes every other call to Bag's
    /// Invoke.
    /// </summary>
    public class ReadOnlyTip : Bag
    {
        protected override object Invoke(MethodInfo targetMethod, object[] args) =>
            targetMethod.Name == "set_TipID" ? throw new InvalidOperationException("The tip cannot be changed.") : base.Invoke(targetMethod, args);
    }

    [Fact]
    public async Task ARoutineThatFailsEndsTheRunAndIsMarked()
    {
        using var s = await TwoRoutinesAsync();
        // a.prg cannot be saved: a folder stands where its file was.
        s.App.OnPCDMessageBoxOpen += box =>
        {
            // Replacing a.prg with a folder while its first box is open makes its later save fail.
            if (box.HasButton(ENUM_BUTTON_TYPE.IDOK) && box.Parent.FullName == s.RoutinePath("a.prg"))
            {
                File.Delete(s.RoutinePath("a.prg"));
                Directory.CreateDirectory(s.RoutinePath("a.prg"));
            }
        };

        await s.ViewModel.StartProcessCommand.ExecuteAsync(null);

        // The failed routine is marked NotReplaced, the run stops there, and c.prg is never
        // touched.
        Assert.Equal([RoutineStatus.NotReplaced, RoutineStatus.Pending], s.ViewModel.Routines!.Select(r => r.Status));
        Assert.StartsWith("Processing failed: ", s.ViewModel.StatusMessage);
        Assert.False(s.ViewModel.IsProcessing);
    }

    [Fact]
    public async Task AnExistingBackupIsKeptAndARerunSkipsCompletedRoutines()
    {
        using var s = await new Scenario().MappedAsync();
        // A backup that already exists is not overwritten by the run.
        s.Files.Write("backup/a.prg", "earlier backup");

        await s.ViewModel.StartProcessCommand.ExecuteAsync(null);
        var boxes = s.App.MessageBoxes.Count;
        // The second run skips a.prg because it is Completed, so no further message boxes appear.
        await s.ViewModel.StartProcessCommand.ExecuteAsync(null);

        Assert.Equal(["earlier backup"], s.Files.Read("backup/a.prg"));
        Assert.Equal(boxes, s.App.MessageBoxes.Count);
        Assert.Equal(RoutineStatus.Completed, s.Routine("a.prg").Status);
    }

    [Fact]
    public async Task WithoutABackupFolderNoBackupIsMade()
    {
        using var s = await new Scenario().MappedAsync();
        // A blank backup path counts as none, so the backup folder is never created.
        s.ViewModel.BackupRootPath = " ";

        await s.ViewModel.StartProcessCommand.ExecuteAsync(null);

        Assert.Equal(RoutineStatus.Completed, s.Routine("a.prg").Status);
        Assert.False(Directory.Exists(s.BackupFolder));
    }
}
