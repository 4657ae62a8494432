/*
 * Saves a ProbeMappingConfig as indented JSON to one fixed file and reads it back. The file sits
 * in a folder under the shared Common Documents folder, named after the executing assembly.
 * GetConfigPath creates that folder on every call, so both save and load can rely on it existing.
 * Saving replaces any existing file; loading returns null when the file is absent.
 */
using System.IO;
using System.Reflection;
using System.Text.Json;
using HmfToPcd.Model;

namespace HmfToPcd.Services;

/// <summary>
/// Saves and loads probe and tip mappings so later runs can reuse them.
/// </summary>
public sealed class ProbeMappingConfigService
{
    private const string ConfigFileName = "pcd-hmf-mapping.json";

    private static readonly JsonSerializerOptions JsonOptions = new()
    {
        WriteIndented = true
    };

    public static string GetConfigPath()
    {
        var appName = Assembly.GetExecutingAssembly().GetName().Name ?? "PcdHmfProbeMapper";
        var folder = Path.Combine(
            Environment.GetFolderPath(Environment.SpecialFolder.CommonDocuments),
            "Hexagon",
            appName);
        Directory.CreateDirectory(folder);
        return Path.Combine(folder, ConfigFileName);
    }

    public async Task SaveAsync(ProbeMappingConfig config, CancellationToken cancellationToken = default)
    {
        ArgumentNullException.ThrowIfNull(config);
        var path = GetConfigPath();
        await using var stream = File.Create(path);
        await JsonSerializer.SerializeAsync(stream, config, JsonOptions, cancellationToken);
    }

    public async Task<ProbeMappingConfig?> LoadAsync(CancellationToken cancellationToken = default)
    {
        var path = GetConfigPath();
        if (!File.Exists(path))
        {
            // A missing file means no mappings have been saved yet, not an error.
            return null;
        }

        await using var stream = File.OpenRead(path);
        return await JsonSerializer.DeserializeAsync<ProbeMappingConfig>(stream, JsonOptions, cancellationToken);
    }
}
