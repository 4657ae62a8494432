namespace LORROTIX.Pcdmis.Automation;

/// <summary>
/// The identifying details of a part program, read once.
/// </summary>
public sealed record PartInfoSnapshot(string Guid, string FullName, string SerialNumber, string PartName, string RevisionNumber)
{
  public static PartInfoSnapshot Empty { get; } = new(string.Empty, string.Empty, string.Empty, string.Empty, string.Empty);
}
