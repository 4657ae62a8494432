// LORROTIX's example: reads a routine's dimensions, comment, a message string and the part
// information through AutomationBase. There is no PC-DMIS here, so the example does PC-DMIS's part:
// it makes the stand-in application (stubs/PCDLRN) and hands it to AutomationBase.
using LORROTIX.Pcdmis.Automation;
using LORROTIX.Pcdmis.Comments;
using LORROTIX.Pcdmis.Dimensions;
using PCDLRN.StandIn;

var routinePath = Path.Combine(AppContext.BaseDirectory, "routine.prg");
var automation = new AutomationBase { App = new StandInApplication() };
if (!automation.RoutineIsOpen(routinePath, "Offline"))
{
    Console.Error.WriteLine($"Could not open {routinePath}");
    return 1;
}

var commands = automation.Part.Commands;
for (var i = 1; i <= commands.Count; i++)
{
    var command = commands.Item(i);
    if (command.IsComment)
        Console.WriteLine($"Comment: {new CommentCommand(command)}");
    foreach (var row in new DimensionBase(command, automation.MinusTolShowNegative).Items)
        Console.WriteLine($"{row.DimType} {row.Id} {row.AxisLetter}: nominal {row.Nom} +{row.UTol}/{row.LTol} {row.Unit}, measured {row.Mes}");
}

Console.WriteLine($"Message 5907: {automation.MessageString(5907)}");
if (automation.TryGetPartInfoSnapshot(out var part))
    Console.WriteLine($"Part: {part.PartName}, serial {part.SerialNumber}, revision {part.RevisionNumber}, guid {part.Guid}");
automation.RoutineClosed();
return 0;
