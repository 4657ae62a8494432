// The in-memory PC-DMIS stand-in. PC-DMIS is a host program and is not rebuilt: this is a plain
// replacement that opens routine files into commands, lets the project's code read and change
// them, raises the message boxes PC-DMIS raises on opening and saving older routines, and saves
// the commands back. The routine file format is described in the README.
using System.Globalization;
using System.Text.RegularExpressions;

namespace PCDLRN.StandIn
{
    /// <summary>
    /// The application. A caller does what PC-DMIS's COM server does on Windows: it hands this
    /// object to the project's code (e.g. <c>AutomationBase.App</c>).
    /// </summary>
    public sealed partial class StandInApplication : Application, ApplicationObjectEvents
    {
        /// <summary>Texts of the translated messages (GETSETTING("LANGSTR(n)")).</summary>
        public static readonly IReadOnlyDictionary<int, string> Messages = new Dictionary<int, string>
        {
            [3537] = "This routine was created with an older version and is converted to the current schema.",
            [5907] = "Save the routine in the format of its older version?",
        };

        private readonly IReadOnlyDictionary<string, object> _registry;
        private readonly StandInPartPrograms _partPrograms;

        /// <param name="version">The routine version this application writes; VERSION lines below it are older.</param>
        /// <param name="registry">Values of the "Option" registry section, by entry name.</param>
        public StandInApplication(int version = 2025, IReadOnlyDictionary<string, object> registry = null)
        {
            Version = version;
            _registry = registry ?? new Dictionary<string, object>();
            _partPrograms = new StandInPartPrograms(this);
        }

        public int Version { get; }
        /// <summary>Set by Quit.</summary>
        public bool HasQuit { get; private set; }
        /// <summary>Every message box raised so far, in order.</summary>
        public List<StandInMessageBox> MessageBoxes { get; } = new();

        public PartProgram ActivePartProgram => _partPrograms.Active;
        public PartPrograms PartPrograms => _partPrograms;
        public LmsLicense LmsLicense { get; } = Bag.Create<LmsLicense>();
        public PortLock PortLock { get; } = Bag.Create<PortLock>();
        public bool UserExit { get; set; }
        public bool Visible { get; set; } = true;
        public string VersionString => $"PC-DMIS stand-in {Version}";
        public ApplicationObjectEvents ApplicationEvents => this;

        public event ApplicationObjectEvents_OnPCDMessageBoxOpenEventHandler OnPCDMessageBoxOpen;

        public void Quit()
        {
            _partPrograms.CloseAll();
            HasQuit = true;
        }

        public bool WaitUntilReady(int TimeOut) => !HasQuit;

        public string GetRegistryString(string Section, string Entry) =>
            _registry.TryGetValue(Entry, out var value) ? Convert.ToString(value, CultureInfo.InvariantCulture) : string.Empty;

        public int GetRegistryInt(string Section, string Entry) =>
            _registry.TryGetValue(Entry, out var value) ? Convert.ToInt32(value, CultureInfo.InvariantCulture) : 0;

        /// <summary>
        /// Raises OnPCDMessageBoxOpen; a box that no handler answers takes its first button.
        /// Returns the button pressed.
        /// </summary>
        internal ENUM_BUTTON_TYPE ShowMessageBox(StandInPartProgram part, string message, params ENUM_BUTTON_TYPE[] buttons)
        {
            var box = new StandInMessageBox(this, part, message, buttons);
            lock (MessageBoxes)
                MessageBoxes.Add(box);
            OnPCDMessageBoxOpen?.Invoke(box);
            if (!box.IsClosed)
                box.PressButton(buttons[0]);
            return box.Pressed!.Value;
        }

        /// <summary>GETSETTING("LANGSTR(n)") gives message n's text; other expressions are not evaluated (null).</summary>
        internal static Variable Solve(string expression)
        {
            var match = LangStr().Match(expression ?? string.Empty);
            if (!match.Success)
                return null;
            var text = Messages.TryGetValue(int.Parse(match.Groups[1].Value, CultureInfo.InvariantCulture), out var m) ? m : string.Empty;
            var variable = Bag.Create<Variable>();
            Bag.Of(variable).Set(nameof(Variable.StringValue), text);
            return variable;
        }

        [GeneratedRegex(@"^\s*GETSETTING\(\s*""LANGSTR\((\d+)\)""\s*\)\s*$", RegexOptions.IgnoreCase)]
        private static partial Regex LangStr();
    }

    public sealed class StandInPartPrograms : PartPrograms
    {
        private readonly StandInApplication _app;
        private readonly List<StandInPartProgram> _open = new();

        internal StandInPartPrograms(StandInApplication app) => _app = app;

        internal StandInPartProgram Active { get; private set; }

        public Application Application => _app;

        public int Count => _open.Count;

        /// <summary>1-based, as in PC-DMIS.</summary>
        public PartProgram Item(int Index) => _open[Index - 1];

        /// <summary>Reads the routine file into commands and makes it the active program; a missing file fails.</summary>
        public PartProgram Open(string FileName, string MachineName)
        {
            if (!File.Exists(FileName))
                throw new FileNotFoundException($"Routine not found: {FileName}", FileName);
            var part = new StandInPartProgram(this, _app, Path.GetFullPath(FileName));
            _open.Add(part);
            Active = part;
            if (part.IsOlder)
                _app.ShowMessageBox(part, $"{StandInApplication.Messages[3537]} ({Path.GetFileName(FileName)})", ENUM_BUTTON_TYPE.IDOK);
            return part;
        }

        public PartProgram OpenRoutine(string FileName, string CadFileName, string MachineName) => Open(FileName, MachineName);

        public PartProgram OpenEx(string FileName, string MachineName, bool IncludeCad, ref OpenRoutineStatus Status)
        {
            var part = Open(FileName, MachineName);
            Status = OpenRoutineStatus.RoutineOpened;
            return part;
        }

        public PartProgram OpenRoutineEx(string FileName, string CadFileName, string MachineName, ref OpenRoutineStatus Status) =>
            OpenEx(FileName, MachineName, true, ref Status);

        /// <summary>Closes (and so saves) every open program.</summary>
        public void CloseAll()
        {
            foreach (var part in _open.ToList())
                part.Close();
        }

        internal void Remove(StandInPartProgram part)
        {
            _open.Remove(part);
            if (ReferenceEquals(Active, part))
                Active = _open.LastOrDefault();
        }
    }

    /// <summary>
    /// An open routine: its commands, one a line of the file, and the part information of its
    /// PART/ line.
    /// </summary>
    public sealed class StandInPartProgram : PartProgram, Commands
    {
        private readonly StandInPartPrograms _parent;
        private readonly StandInApplication _app;
        private readonly int? _version;
        private readonly Dictionary<string, string> _info = new(StringComparer.OrdinalIgnoreCase);
        /// <summary>The part's own lines (PART/...), kept for saving.</summary>
        private readonly List<string> _partLines = new();

        internal StandInPartProgram(StandInPartPrograms parent, StandInApplication app, string fullName)
        {
            _parent = parent;
            _app = app;
            FullName = fullName;
            PartProgramSettings = Bag.Create<PartProgramSettings>();
            var lines = File.ReadAllLines(fullName).ToList();
            if (lines.Count > 0 && RoutineLine.Value(lines[0], "VERSION") is { } v && int.TryParse(v, out var version))
            {
                _version = version;
                lines.RemoveAt(0);
            }
            foreach (var line in lines)
            {
                if (RoutineLine.Value(line, "PART") is { } part)
                    ReadPartLine(part);
                else
                    CommandList.Add(StandInCommand.Parse(line, this));
            }
        }

        /// <summary>The commands in file order (Item is 1-based).</summary>
        public List<Command> CommandList { get; } = new();

        internal bool IsOlder => _version < _app.Version;
        internal Application App => _app;

        public PartPrograms Parent => _parent;
        public Commands Commands => this;
        public ExecutedCommands ExecutedCommands { get; } = Bag.Create<ExecutedCommands>();
        public PartProgramSettings PartProgramSettings { get; }
        public string PartGuid => Info(nameof(PartGuid));
        public string FullName { get; }
        public string SerialNumber => Info(nameof(SerialNumber));
        public string PartName => Info(nameof(PartName));
        public string RevisionNumber => Info(nameof(RevisionNumber));

        /// <summary>
        /// Saves the commands back to the file and closes the program. An older routine first asks
        /// (message 5907) whether to keep its older version: Yes keeps its VERSION line, No writes
        /// the application's.
        /// </summary>
        public bool Close()
        {
            var version = _version;
            if (IsOlder && _app.ShowMessageBox(this, StandInApplication.Messages[5907], ENUM_BUTTON_TYPE.IDYES, ENUM_BUTTON_TYPE.IDNO) == ENUM_BUTTON_TYPE.IDNO)
                version = _app.Version;
            var lines = new List<string>();
            if (version is not null)
                lines.Add($"VERSION/{version}");
            lines.AddRange(_partLines);
            lines.AddRange(CommandList.Select(StandInCommand.ToLine));
            File.WriteAllLines(FullName, lines);
            _parent.Remove(this);
            return true;
        }

        /// <summary>Closes without saving.</summary>
        public bool Quit()
        {
            _parent.Remove(this);
            return true;
        }

        // Commands
        PartProgram Commands.Parent => this;
        int Commands.Count => CommandList.Count;

        /// <summary>A 1-based number or a command ID; null when there is none.</summary>
        public Command Item(object NameOrNum) => NameOrNum switch
        {
            int n => n >= 1 && n <= CommandList.Count ? CommandList[n - 1] : null,
            string id => CommandList.FirstOrDefault(c => string.Equals(c.ID, id, StringComparison.OrdinalIgnoreCase)),
            _ => null
        };

        private string Info(string key) => _info.GetValueOrDefault(key) ?? string.Empty;

        private void ReadPartLine(string entries)
        {
            _partLines.Add("PART/" + entries);
            // "<object>.<member>" sets a member of the settings or of the application's licence objects.
            var objects = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase)
            {
                [nameof(PartProgramSettings)] = PartProgramSettings,
                [nameof(LmsLicense)] = _app.LmsLicense,
                [nameof(PortLock)] = _app.PortLock,
            };
            foreach (var (key, value) in RoutineLine.Entries(entries))
            {
                var dot = key.IndexOf('.');
                if (dot > 0 && objects.TryGetValue(key[..dot], out var target))
                    Bag.Of(target).Set(key[(dot + 1)..], value);
                else
                    _info[key] = value;
            }
        }
    }

    public sealed class StandInMessageBox : PCDMessageBox
    {
        private readonly ENUM_BUTTON_TYPE[] _buttons;

        internal StandInMessageBox(Application app, PartProgram parent, string message, ENUM_BUTTON_TYPE[] buttons)
        {
            Application = app;
            Parent = parent;
            Message = message;
            _buttons = buttons;
        }

        /// <summary>The button that closed the box.</summary>
        public ENUM_BUTTON_TYPE? Pressed { get; private set; }

        public Application Application { get; }
        public PartProgram Parent { get; }
        public string Message { get; }
        public string Caption => "PC-DMIS";
        public bool IsClosed => Pressed is not null;
        public bool IsReady => !IsClosed;
        public bool HasShutDownButton => false;

        public bool HasButton(ENUM_BUTTON_TYPE ButtonType) => _buttons.Contains(ButtonType);

        public ENUM_PRESS_BUTTON_RESULTS PressButton(ENUM_BUTTON_TYPE ButtonType)
        {
            lock (_buttons)
            {
                if (IsClosed)
                    return ENUM_PRESS_BUTTON_RESULTS.DIALOG_ALREADY_CLOSED;
                if (!HasButton(ButtonType))
                    return ENUM_PRESS_BUTTON_RESULTS.BUTTON_NOT_AVAILABLE;
                Pressed = ButtonType;
                return ENUM_PRESS_BUTTON_RESULTS.SUCCESS;
            }
        }

        public ENUM_PRESS_BUTTON_RESULTS PressShutDownButton() => ENUM_PRESS_BUTTON_RESULTS.BUTTON_NOT_AVAILABLE;

        public bool BringToZPosition(BringToZPositionMode zPositionMode) => !IsClosed;
    }

    /// <summary>The text forms of a routine file's lines.</summary>
    internal static class RoutineLine
    {
        /// <summary>The text after "KEYWORD/", or null when the line is another command.</summary>
        internal static string Value(string line, string keyword)
        {
            var trimmed = line.Trim();
            return trimmed.StartsWith(keyword + "/", StringComparison.OrdinalIgnoreCase) ? trimmed[(keyword.Length + 1)..].Trim() : null;
        }

        /// <summary>
        /// "key=value; key(args)=value; ...": a key with arguments ends at its closing parenthesis,
        /// so arguments may hold '=' (e.g. "GetTextEx(TP_MODIFIER,1,SEG=1)=MMC"); "\n" in a value is a
        /// line break.
        /// </summary>
        internal static IEnumerable<(string Key, string Value)> Entries(string text)
        {
            foreach (var entry in text.Split(';', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries))
            {
                var close = entry.IndexOf(')');
                var paren = entry.IndexOf('(');
                var eq = paren >= 0 && paren < entry.IndexOf('=') && close > 0 ? entry.IndexOf('=', close) : entry.IndexOf('=');
                if (eq <= 0)
                    continue;
                var key = Regex.Replace(entry[..eq], @"\s+", string.Empty);
                yield return (key, entry[(eq + 1)..].Trim().Replace("\\n", "\n"));
            }
        }
    }
}
