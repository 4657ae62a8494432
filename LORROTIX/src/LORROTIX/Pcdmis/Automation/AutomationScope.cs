namespace LORROTIX.Pcdmis.Automation;

/// <summary>
/// Selects which PC-DMIS objects an <see cref="AutomationBase"/> connects.
/// </summary>
public enum AutomationScope
{
  /// <summary>Application and active part only.</summary>
  PartOnly,
  /// <summary>Application, parts, active part and both command collections.</summary>
  Full
}
