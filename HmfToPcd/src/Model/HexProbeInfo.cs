namespace HmfToPcd.Model;

/// <summary>
/// A probe and the tips that belong to it.
/// </summary>
public sealed record HexProbeInfo(string Name, IReadOnlyList<HexTipInfo> Tips);

/// <summary>
/// A single tip of a probe, with its number and optional A/B angles.
/// </summary>
public sealed record HexTipInfo(string Name, int Number, double? A, double? B);
