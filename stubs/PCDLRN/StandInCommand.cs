// Part of the in-memory PC-DMIS stand-in: the commands of an open routine, made from its lines.
using System.Globalization;
using System.Reflection;

namespace PCDLRN.StandIn
{
    /// <summary>
    /// Makes a command (a <see cref="Bag"/> proxy of <see cref="Command"/>) from a routine line and
    /// writes it back: LOADPROBE/&lt;probe&gt; (LoadProbeCommand.FileName), TIP/&lt;tip id&gt;[, &lt;rest&gt;]
    /// (ActiveTipCommand.TipID), COMMAND/&lt;member&gt;=&lt;value&gt;; ... (the values the command's readers
    /// ask for); any other line is a command kept as it is.
    /// </summary>
    internal static class StandInCommand
    {
        private const string LineKey = ":line";
        private const string TipRestKey = ":rest";

        internal static Command Parse(string line, StandInPartProgram part)
        {
            var command = Bag.Create<Command>();
            var bag = Bag.Of(command);
            bag.Set(LineKey, line);
            bag.Set(nameof(ICommand.Parent), part);
            bag.Set(nameof(ICommand.Application), part.App);
            bag.Calls[nameof(ICommand.GetNext)] = _ => Neighbour(part, command, +1);
            bag.Calls[nameof(ICommand.GetPrev)] = _ => Neighbour(part, command, -1);
            bag.Calls[nameof(ICommand.SolveExpression)] = args => StandInApplication.Solve((string)args[0]);
            bag.Calls[nameof(ICommand.GetUniqueID)] = args =>
            {
                // Stored as "hi,lo".
                var parts = (bag.Values.GetValueOrDefault(nameof(ICommand.GetUniqueID)) as string ?? "0,0").Split(',');
                args[0] = int.Parse(parts[0], CultureInfo.InvariantCulture);
                args[1] = int.Parse(parts[^1], CultureInfo.InvariantCulture);
                return null;
            };

            if (RoutineLine.Value(line, "LOADPROBE") is { } probe)
            {
                bag.Set(nameof(ICommand.IsLoadProbe), true);
                Sub(bag, command, nameof(ICommand.LoadProbeCommand)).Set(nameof(LoadProbe.FileName), probe);
            }
            else if (RoutineLine.Value(line, "TIP") is { } tip)
            {
                var comma = tip.IndexOf(',');
                bag.Set(nameof(ICommand.IsActiveTip), true);
                bag.Set(TipRestKey, comma < 0 ? string.Empty : tip[comma..]);
                Sub(bag, command, nameof(ICommand.ActiveTipCommand)).Set(nameof(ActiveTip.TipID), comma < 0 ? tip : tip[..comma].TrimEnd());
            }
            else if (RoutineLine.Value(line, "COMMAND") is { } entries)
            {
                foreach (var (key, value) in RoutineLine.Entries(entries))
                {
                    var dot = key.IndexOf('.');
                    var paren = key.IndexOf('(');
                    if (dot > 0 && (paren < 0 || dot < paren))
                        Sub(bag, command, key[..dot]).Set(key[(dot + 1)..], value);
                    else
                        bag.Set(key, value);
                }
            }
            return command;
        }

        /// <summary>The line that saves the command, with its current probe name or tip id.</summary>
        internal static string ToLine(Command command)
        {
            var bag = Bag.Of(command);
            if (command.IsLoadProbe)
                return $"LOADPROBE/{command.LoadProbeCommand.FileName}";
            if (command.IsActiveTip)
                return $"TIP/{command.ActiveTipCommand.TipID}{bag.Values[TipRestKey]}";
            return (string)bag.Values[LineKey];
        }

        private static Command Neighbour(StandInPartProgram part, Command command, int step)
        {
            var index = part.CommandList.IndexOf(command) + step;
            return index >= 0 && index < part.CommandList.Count ? part.CommandList[index] : null;
        }

        /// <summary>
        /// The bag of a sub-object (DimensionCommand, ToleranceCommand, CommentCommand, ...), made on
        /// first use with the type the command's member returns; its Parent is the command.
        /// </summary>
        private static Bag Sub(Bag bag, Command command, string member)
        {
            if (!bag.Values.TryGetValue(member, out var sub))
            {
                var type = new[] { typeof(Command), typeof(ICommand) }
                    .Select(t => t.GetProperty(member, BindingFlags.Public | BindingFlags.Instance))
                    .FirstOrDefault(p => p is not null)?.PropertyType
                    ?? throw new InvalidDataException($"Command has no member {member}");
                sub = Bag.Create(type);
                Bag.Of(sub).Set("Parent", command).Set("Application", bag.Values[nameof(ICommand.Application)]);
                if (sub is Comment)
                    CommentLines(Bag.Of(sub));
                else if (sub is TRACEFIELD)
                    ValueOptions(Bag.Of(sub));
                bag.Set(member, sub);
            }
            return Bag.Of(sub);
        }

        /// <summary>A comment's text is its lines; GetLine, SetLine and RemoveLine count from 1.</summary>
        private static void CommentLines(Bag comment)
        {
            var lines = new List<string>();
            bool InRange(int line) => line >= 1 && line <= lines.Count;
            comment.Calls["get_Comment"] = _ => string.Join("\n", lines);
            comment.Calls["set_Comment"] = args => { lines.Clear(); lines.AddRange(((string)args[0] ?? string.Empty).Split('\n')); return null; };
            comment.Calls[nameof(IComment.GetLine)] = args => InRange((int)args[0]) ? lines[(int)args[0] - 1] : string.Empty;
            comment.Calls[nameof(IComment.SetLine)] = args => InRange((int)args[0]) && (lines[(int)args[0] - 1] = (string)args[1]) is not null;
            comment.Calls[nameof(IComment.AddLine)] = args => { lines.Add((string)args[0]); return true; };
            comment.Calls[nameof(IComment.RemoveLine)] = args => { var ok = InRange((int)args[0]); if (ok) lines.RemoveAt((int)args[0] - 1); return ok; };
        }

        /// <summary>A trace field's value options; SetValueOptionIndex (from 1) makes an option the value.</summary>
        private static void ValueOptions(Bag field)
        {
            var options = new List<string>();
            field.Calls[nameof(ITraceField.ClearValueOptions)] = _ => { options.Clear(); return null; };
            field.Calls[nameof(ITraceField.AddValueOption)] = args => { options.Add((string)args[0]); return null; };
            field.Calls[nameof(ITraceField.GetValueOptions)] = _ => options.ToArray();
            field.Calls[nameof(ITraceField.SetValueOptionIndex)] = args =>
            {
                var index = (int)args[0];
                if (index >= 1 && index <= options.Count)
                    field.Values[nameof(ITraceField.Value)] = options[index - 1];
                return null;
            };
        }
    }
}
