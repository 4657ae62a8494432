/*
 * Checks HexMfService against a sample SQLite file that TestFiles writes and names through
 * HEXMF_DATABASE: probe names and tip angles, caching, name fallbacks, and the errors for an unset
 * or absent file. The SharedState collection stops xUnit running this class in parallel with
 * others in it, which matters because the tests set a process-wide environment variable.
 */
using HmfToPcd.Services;

namespace HmfToPcd.Tests;

[Collection(SharedState.Name)]
public class HexMfServiceTests
{
    [Fact]
    public async Task LoadsProbesWithTipsFromTheDatabase()
    {
        using var files = new TestFiles();
        files.UseSampleDatabase();

        var service = new HexMfService();
        var probes = await service.GetProbesAsync();

        Assert.True(service.IsLoaded);
        Assert.Equal(["SP25_2X50", "TESASTAR_M", "TP20_STAR"], probes.Select(p => p.Name));
        var star = probes.Single(p => p.Name == "TESASTAR_M");
        Assert.Equal([(1, 0.0, 0.0), (2, 90.0, 0.0), (3, 90.0, 90.0)], star.Tips.Select(t => (t.Number, t.A!.Value, t.B!.Value)));
        // The same instance on the second call shows the first load is kept and returned rather
        // than queried again.
        Assert.Same(probes, await service.GetProbesAsync());
    }

    [Fact]
    public async Task ProbesWithoutANameAreDroppedAndTipsThatAreNoTipNameKeepTheirNumber()
    {
        using var files = new TestFiles();
        files.UseSampleDatabase("INSERT INTO Probe VALUES (7, NULL), (8, '  '); INSERT INTO Tip VALUES (7, 'T1', 1), (3, 'REF', 9);");

        var probes = await new HexMfService().GetProbesAsync();

        // Probe 7 has no assembly name and falls back to its id; probe 8's blank name drops it.
        Assert.Equal(["7", "SP25_2X50", "TESASTAR_M", "TP20_STAR"], probes.Select(p => p.Name));
        // REF was inserted for probe id 3, which the expected names show is SP25_2X50. It keeps
        // its number 9 but has no A angle.
        var reference = probes.Single(p => p.Name == "SP25_2X50").Tips.Single(t => t.Name == "REF");
        Assert.Equal((9, (double?)null), (reference.Number, reference.A));
    }

    [Fact]
    public async Task FailsClearlyWithoutADatabase()
    {
        using var files = new TestFiles();
        var service = new HexMfService();
        Environment.SetEnvironmentVariable("HEXMF_DATABASE", null);

        var unset = await Assert.ThrowsAsync<InvalidOperationException>(() => service.GetProbesAsync());
        Assert.Contains("HEXMF_DATABASE", unset.Message);

        Environment.SetEnvironmentVariable("HEXMF_DATABASE", Path.Combine(files.Root, "missing.db"));
        await Assert.ThrowsAsync<FileNotFoundException>(() => service.GetProbesAsync());
        Assert.False(service.IsLoaded);
        // Cleared again so the variable does not leak into later tests in the same process.
        Environment.SetEnvironmentVariable("HEXMF_DATABASE", null);
    }
}
