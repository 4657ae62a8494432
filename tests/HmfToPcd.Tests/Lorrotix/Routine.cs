using LORROTIX.Pcdmis.Automation;
using PCDLRN;
using PCDLRN.StandIn;

namespace HmfToPcd.Tests.Lorrotix;

/// <summary>
/// A routine file on disk opened in the stand-in PC-DMIS through AutomationBase, the caller handing over the application.
/// </summary>
public sealed class Routine : IDisposable
{
    public const string Part = "PART/PartGuid=7f3c; SerialNumber=SN-9; PartName=BRACKET; RevisionNumber=C; PortLock.LockID=255";

    private readonly TestFiles _files = new();

    public StandInApplication App { get; } = new(version: 2025);
    public AutomationBase Automation { get; }
    public string Path { get; }

    public Routine(params string[] lines)
    {
        Path = _files.Write("routine.prg", lines);
        Automation = new AutomationBase { App = App };
        Assert.True(Automation.RoutineIsOpen(Path, "Offline"));
        Automation.Cmds = Automation.Part.Commands;
    }

    public Command this[string id] => Automation.Cmds.Item(id);

    public void Dispose() => _files.Dispose();
}
