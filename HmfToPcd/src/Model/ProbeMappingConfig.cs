/*
 * Plain settable data classes that carry the GUI mapping result. The top-level config holds
 * folder, search order and backup settings plus one entry per probe, each listing PC-DMIS to HexMF
 * tip slot pairs.
 */
using System;
using System.Collections.Generic;

namespace HmfToPcd.Model;

/// <summary>
/// JSON-serializable configuration produced by the GUI mapping step.
/// </summary>
public sealed class ProbeMappingConfig
{
    public int Version { get; set; } = 1;
    /// <summary>
    /// Set to the current UTC time when an instance is created; a deserializer that assigns this
    /// property replaces it.
    /// </summary>
    public DateTimeOffset GeneratedAtUtc { get; set; } = DateTimeOffset.UtcNow;
    public string PcdProbeFolder { get; set; } = string.Empty;
    public int PcdSearchOrder { get; set; } = 146;
    public string BackupRootPath { get; set; } = string.Empty;
    public List<ProbeMappingProbeConfig> Probes { get; set; } = new();
    public bool SaveToOlderVersion { get; set; }
}

public sealed class ProbeMappingProbeConfig
{
    public string PcdProbeName { get; set; } = string.Empty;
    public string PcdDisplayProbeName { get; set; } = string.Empty;
    public string HexProbeName { get; set; } = string.Empty;
    public List<ProbeMappingTipConfig> Tips { get; set; } = new();
}

public sealed class ProbeMappingTipConfig
{
    public string PcdTipSlot { get; set; } = string.Empty;
    public string HexTipSlot { get; set; } = string.Empty;
}
