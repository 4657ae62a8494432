using HmfToPcd.Model;
using HmfToPcd.Services;
using HmfToPcd.ViewModel;
using PCDLRN.StandIn;

namespace HmfToPcd.Tests;

/// <summary>
/// Probe files, routine files and the sample HexMF database on disk, and a MainViewModel joined to the
/// stand-in PC-DMIS as the program joins it: ConnectToPcdmis(), then PC-DMIS's part, handing over the application.
/// </summary>
public sealed class Scenario : IDisposable
{
    public TestFiles Files { get; } = new();
    public StandInApplication App { get; } = new(version: 2025);
    public MainViewModel ViewModel { get; } = new();
    public string ProbeFolder => Path.Combine(Files.Root, "probes");
    public string BackupFolder => Path.Combine(Files.Root, "backup");

    public Scenario()
    {
        File.Delete(ProbeMappingConfigService.GetConfigPath());
        Files.UseSampleDatabase();
        // TP20 STAR's tips 3 and 5 become the HexMF probe's slots 1 and 2.
        Files.Write("probes/TP20.prb", "PROBE/TP20 STAR Ø4", "TIP/T5A90B0, 2", "TIP/T3A0B0, 1");
        Files.Write("probes/UNKNOWN.prb", "PROBE/UNKNOWN PROBE", "TIP/T1");
        Files.Write("routines/a.prg", "VERSION/2020", "LOADPROBE/TP20 STAR Ø4", "TIP/T3A0B0", "MOVE/CLEARPLANE", "TIP/T5A90B0, SHANKIJK=0,0,1");
        Files.Write("routines/sub/b.prg", "LOADPROBE/UNKNOWN PROBE", "TIP/T1");
        Files.Write("routines/notes.txt", "not a routine");
        ViewModel.ConnectToPcdmis();
        ViewModel.PcdAutomation!.App = App;
        ViewModel.PcdProbeFolder = ProbeFolder;
    }

    public string RoutinePath(string name) => Path.Combine(Files.Root, "routines", name);

    public RoutineItem Routine(string name) => ViewModel.Routines!.Single(r => r.FilePath == RoutinePath(name));

    /// <summary>Loads the routine folder and generates the mapping, as a user does before Start.</summary>
    public async Task<Scenario> MappedAsync()
    {
        await ViewModel.AddDroppedFilesCommand.ExecuteAsync(new[] { Path.Combine(Files.Root, "routines") });
        await ViewModel.GenerateMappingCommand.ExecuteAsync(null);
        ViewModel.BackupRootPath = BackupFolder;
        return this;
    }

    /// <summary>
    /// Changes an option whose setter saves the config in the background, and waits for that save: the file's write
    /// time changes when the save starts, and the file can be read once it ends.
    /// </summary>
    public async Task<ProbeMappingConfig> ChangeSavedOptionAsync(Action change)
    {
        var path = ProbeMappingConfigService.GetConfigPath();
        var before = File.GetLastWriteTimeUtc(path);
        change();
        for (var i = 0; i < 200; i++, await Task.Delay(25))
        {
            if (File.GetLastWriteTimeUtc(path) == before)
                continue;
            try { return (await new ProbeMappingConfigService().LoadAsync())!; }
            catch (Exception e) when (e is IOException or System.Text.Json.JsonException) { }
        }
        throw new TimeoutException("The config was not saved.");
    }

    public void Dispose()
    {
        ViewModel.DisconnectFromPcdmis();
        File.Delete(ProbeMappingConfigService.GetConfigPath());
        Files.Dispose();
    }
}
