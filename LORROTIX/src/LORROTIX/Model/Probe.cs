namespace LORROTIX.Model;

/// <summary>
/// How <see cref="HexMFConnector.LoadProbesAsync"/> loads probes.
/// </summary>
public enum ProbeLoadOptions
{
  /// <summary>Every probe with its tips.</summary>
  Auto
}

/// <summary>
/// A probe assembly of the HexMF database.
/// </summary>
public sealed class Probe
{
  public string? Id { get; set; }
  public string? AssemblyName { get; set; }
  public List<Tip> Tips { get; } = new();
}

/// <summary>
/// A tip of a HexMF probe.
/// </summary>
public sealed class Tip
{
  public string Name { get; set; } = string.Empty;
  public int Number { get; set; }
}
