/*
 * Round-trips a ProbeMappingConfig through the service's file at GetConfigPath. The test starts
 * and ends with that file deleted, so other tests in the shared collection find no config.
 */
using HmfToPcd.Model;
using HmfToPcd.Services;

namespace HmfToPcd.Tests;

[Collection(SharedState.Name)]
public class ProbeMappingConfigServiceTests
{
    [Fact]
    public async Task SavedMappingLoadsBack()
    {
        var service = new ProbeMappingConfigService();
        File.Delete(ProbeMappingConfigService.GetConfigPath());
        // With no file present, LoadAsync returns null rather than an empty config.
        Assert.Null(await service.LoadAsync());

        await service.SaveAsync(new ProbeMappingConfig
        {
            PcdProbeFolder = "/probes",
            SaveToOlderVersion = true,
            Probes = [new() { PcdProbeName = "A", HexProbeName = "B", Tips = [new() { PcdTipSlot = "T1", HexTipSlot = "T2" }] }]
        });
        var loaded = await service.LoadAsync();

        // PcdSearchOrder was never set, so 146 is the value a loaded config carries by default.
        Assert.Equal(("/probes", true, 146), (loaded!.PcdProbeFolder, loaded.SaveToOlderVersion, loaded.PcdSearchOrder));
        Assert.Equal("T2", loaded.Probes.Single(p => p.HexProbeName == "B").Tips.Single().HexTipSlot);
        File.Delete(ProbeMappingConfigService.GetConfigPath());
    }
}
