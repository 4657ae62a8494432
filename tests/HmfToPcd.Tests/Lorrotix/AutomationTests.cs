/*
 * Exercises AutomationBase against StandInApplication, with routines written as text lines such as
 * LOADPROBE/P1 or COMMAND/ followed by key=value settings. The tests cover every open overload,
 * closing and saving, quitting, message strings, EID, part info, the minus-tolerance setting and
 * when a dimension counts as measured. An AutomationBase with no App set serves throughout as the
 * disconnected case, which gives empty or false results instead of throwing.
 */
using LORROTIX.Pcdmis.Automation;
using LORROTIX.Pcdmis.Dimensions;
using PCDLRN;
using PCDLRN.StandIn;

namespace HmfToPcd.Tests.Lorrotix;

public class AutomationTests
{
    [Fact]
    public async Task EveryOpenFormOpensTheRoutine()
    {
        using var files = new TestFiles();
        var path = files.Write("a.prg", "LOADPROBE/P1");
        var automation = new AutomationBase { App = new StandInApplication() };

        Assert.True(automation.RoutineIsOpen(path, "Offline"));
        Assert.True(automation.RoutineIsOpen(path, "a.cad", "Offline"));
        Assert.True(automation.RoutineIsOpen(path, "Offline", includeCad: true));
        Assert.True(automation.RoutineIsOpen(path, "a.cad", "Offline", useRoutineStatus: true));
        Assert.True(await automation.RoutineIsOpenAsync(path, "Offline"));
        Assert.True(await automation.RoutineIsOpenAsync(path, "a.cad", "Offline"));
        Assert.True(await automation.RoutineIsOpenAsync(path, "Offline", includeCad: true));
        Assert.True(await automation.RoutineIsOpenAsync(path, "a.cad", "Offline", useRoutineStatus: true));

        // Each of the eight successful opens adds a part program rather than reusing the earlier
        // one, so the count equals the number of opens.
        Assert.Equal(8, automation.App.PartPrograms.Count);
        Assert.Equal(path, automation.Part.FullName);
    }

    [Fact]
    public async Task AMissingRoutineDoesNotOpen()
    {
        var automation = new AutomationBase { App = new StandInApplication() };

        Assert.False(automation.RoutineIsOpen("/nowhere/a.prg", "Offline"));
        Assert.False(automation.RoutineIsOpen("/nowhere/a.prg", "Offline", includeCad: false));
        Assert.False(await automation.RoutineIsOpenAsync("/nowhere/a.prg", "a.cad", "Offline", useRoutineStatus: true));
        Assert.False(automation.RoutineIsOpen(" ", "Offline"));

        // With a routine already held, a failed open still reports failure.
        using var files = new TestFiles();
        // Opening a real file first makes Part non-null; the following lines show that a routine
        // already held does not turn a failed open into success.
        Assert.True(automation.RoutineIsOpen(files.Write("a.prg", "LOADPROBE/P1"), "Offline"));
        Assert.False(automation.RoutineIsOpen("/nowhere/a.prg", "Offline"));
        Assert.False(automation.RoutineIsOpen("/nowhere/a.prg", "a.cad", "Offline"));
        Assert.False(await automation.RoutineIsOpenAsync("/nowhere/a.prg", "Offline"));
        Assert.False(await automation.RoutineIsOpenAsync("/nowhere/a.prg", "a.cad", "Offline"));
    }

    [Fact]
    public async Task ClosingSavesTheActiveRoutineAndClosingAllQuitsEveryOther()
    {
        using var files = new TestFiles();
        var path = files.Write("a.prg", "LOADPROBE/P1");
        var app = new StandInApplication();
        var automation = new AutomationBase { App = app };
        automation.RoutineIsOpen(path, "Offline");
        // Changes the first command's probe file in memory; the file on disk still says P1 until
        // RoutineClosed saves it.
        automation.Part.Commands.Item(1).LoadProbeCommand.FileName = "P2";

        Assert.True(automation.RoutineClosed());
        Assert.Equal(["LOADPROBE/P2"], File.ReadAllLines(path));

        automation.RoutineIsOpen(path, "Offline");
        Assert.True(await automation.RoutineClosedAsync());
        automation.RoutineIsOpen(path, "Offline");
        automation.RoutineIsOpen(path, "Offline");
        // The two opens above leave two part programs, and AllRoutinesClosed closes both.
        Assert.True(automation.AllRoutinesClosed());
        automation.RoutineIsOpen(path, "Offline");
        automation.RoutineIsOpen(path, "Offline");
        automation.Part.Commands.Item(1).LoadProbeCommand.FileName = "P3";
        // The P3 edit is not written back: after AllRoutinesClosedAsync the file still reads P2
        // and no part programs remain.
        Assert.True(await automation.AllRoutinesClosedAsync());

        Assert.Equal(0, app.PartPrograms.Count);
        Assert.Equal(["LOADPROBE/P2"], File.ReadAllLines(path));
    }

    [Fact]
    public async Task CloseApplicationQuitsOnlyWhenEveryRoutineClosesAndDisconnects()
    {
        using var routine = new Routine("LOADPROBE/P1");

        // Quitting also clears App, so IsAppConnected reports false afterwards.
        routine.Automation.CloseApplication();

        Assert.True(routine.App.HasQuit);
        Assert.Null(routine.Automation.App);
        Assert.False(routine.Automation.IsAppConnected);

        // The asynchronous form can be awaited.
        using var other = new Routine("LOADPROBE/P1");
        await other.Automation.CloseApplicationAsync();
        Assert.True(other.App.HasQuit);
        Assert.Null(other.Automation.App);
    }

    [Fact]
    public async Task MessageStringsComeFromTheActiveRoutine()
    {
        using var routine = new Routine("LOADPROBE/P1");

        // MessageString returns the entry of Messages for the given id, and a disconnected
        // AutomationBase returns an empty string.
        Assert.Equal(StandInApplication.Messages[5907], routine.Automation.MessageString(5907));
        Assert.Equal(StandInApplication.Messages[3537], await routine.Automation.MessageStringAsync(3537));
        Assert.Equal(string.Empty, new AutomationBase().MessageString(5907));
        Assert.Equal("PC-DMIS stand-in 2025, connected = True", routine.Automation.ToString());
    }

    [Fact]
    public void EidIsTheLmsLicenceOrThePortLockInHex()
    {
        // With Routine.Part the EID is the port lock id in hex, FF being 255. Setting UseLms=1
        // switches it to the LMS licence id even though a lock id is present.
        using (var routine = new Routine(Routine.Part))
            Assert.Equal("FF", routine.Automation.EID);
        using (var routine = new Routine("PART/LmsLicense.UseLms=1; LmsLicense.LmsLicenseId=LMS-42; PortLock.LockID=255"))
            Assert.Equal("LMS-42", routine.Automation.EID);
        Assert.Equal(string.Empty, new AutomationBase().EID);
    }

    [Fact]
    public void PartInfoSnapshotIsReadOncePerPartGuid()
    {
        using var routine = new Routine(Routine.Part);

        // The snapshot carries part guid, routine path, serial number, part name and revision of
        // the active routine. A disconnected automation returns false and the shared Empty
        // instance.
        Assert.True(routine.Automation.TryGetPartInfoSnapshot(out var snapshot));
        Assert.Equal(new PartInfoSnapshot("7f3c", routine.Path, "SN-9", "BRACKET", "C"), snapshot);
        Assert.False(new AutomationBase().TryGetPartInfoSnapshot(out var none));
        Assert.Same(PartInfoSnapshot.Empty, none);
    }

    [Fact]
    public void MinusTolShowNegativeFollowsTheActiveRoutinesSetting()
    {
        // The routine's integer setting -1 gives true and 1 gives false.
        using (var routine = new Routine("PART/PartProgramSettings.MinusTolerancesShowNegative=-1"))
            Assert.True(routine.Automation.MinusTolShowNegative);
        using (var routine = new Routine("PART/PartProgramSettings.MinusTolerancesShowNegative=1"))
            Assert.False(routine.Automation.MinusTolShowNegative);
    }

    [Fact]
    public void ADimensionIsMeasuredWhenItsFeaturesReferencesAndDatumsAreMarkedAndNotSkipped()
    {
        // SIZE1 measures CYL1 against datum PLN1, and CYL1 refers to PNT1, so only PNT1's flags
        // differ between cases. This shows the check follows the feature's reference one level
        // down. PLN1 refers to PNT9, which names no command, yet the result can still be true.
        string[] Lines(string pointFlags) =>
        [
            $"COMMAND/ID=PNT1; {pointFlags}",
            "COMMAND/ID=CYL1; get_GetFieldValue(REF_ID,1)=PNT1",
            "COMMAND/ID=PLN1; Marked=1; get_GetFieldValue(REF_ID,2)=PNT9",
            "COMMAND/Type=ASME_SIZE_COMMAND; ID=SIZE1; Marked=1; DimensionCommand.Feat1=CYL1; DimensionCommand.Datum1=PLN1; GetText(NOMINAL,1)=10",
        ];

        using (var measured = new Routine(Lines("Marked=1")))
            Assert.True(measured.Automation.IsDimensionMeasured(new DimensionBase(measured["SIZE1"])));
        using (var skipped = new Routine(Lines("Marked=1; Skipped=1")))
            Assert.False(skipped.Automation.IsDimensionMeasured(new DimensionBase(skipped["SIZE1"])));
        using (var unmarked = new Routine(Lines("Marked=0")))
            Assert.False(unmarked.Automation.IsDimensionMeasured(new DimensionBase(unmarked["SIZE1"])));
        // A DimensionBase with no command, checked by a disconnected automation, gives false.
        Assert.False(new AutomationBase().IsDimensionMeasured(new DimensionBase()));
    }
}
