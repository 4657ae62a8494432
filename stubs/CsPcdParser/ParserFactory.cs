// Stand-in for the CsPcdParser library (not served by any registry): reads the probe files
// (*.prb) and routine files (*.prg) in the plain text forms described in the README.
using CsPcdParser.ProbeParser;
using CsPcdParser.RoutineParser;

namespace CsPcdParser
{
    public static class ParserFactory
    {
        /// <summary>
        /// The probes a routine in <paramref name="routineFolder"/> can load: the *.prb files of the routine folder,
        /// then of the probe folder (blank or missing folders are passed over); a file name seen earlier hides a
        /// later one. This stand-in searches in that fixed order whatever <paramref name="searchOrder"/> says.
        /// </summary>
        public static IEnumerable<PrbProbeInfo> GetVisibleProbes(string routineFolder, string probeFolder, int searchOrder)
        {
            var seen = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
            foreach (var folder in new[] { routineFolder, probeFolder })
            {
                if (string.IsNullOrWhiteSpace(folder) || !Directory.Exists(folder))
                    continue;
                foreach (var file in Directory.EnumerateFiles(folder, "*.prb").Order(StringComparer.OrdinalIgnoreCase))
                {
                    if (seen.Add(Path.GetFileName(file)))
                        yield return PrbProbeInfo.Read(file);
                }
            }
        }

        public static RoutineFileParser CreateRoutineParser() => new();
    }
}

namespace CsPcdParser.ProbeParser
{
    public sealed record TipPosition(string Name, int? ConnectionIndex);

    /// <summary>
    /// A probe file: first line PROBE/&lt;name&gt;, then TIP/&lt;tip name&gt;[, &lt;connection index&gt;] lines.
    /// </summary>
    public sealed class PrbProbeInfo
    {
        public string FilePath { get; init; } = string.Empty;
        public bool IsValid { get; init; }
        public string? ProbeName { get; init; }
        public IReadOnlyList<TipPosition> TipPositions { get; init; } = [];

        public static PrbProbeInfo Read(string path)
        {
            var lines = File.ReadAllLines(path).Select(l => l.Trim()).Where(l => l.Length > 0).ToList();
            string? name = lines.Count > 0 ? Line.Value(lines[0], "PROBE") : null;
            var tips = new List<TipPosition>();
            foreach (var line in lines.Skip(1))
            {
                if (Line.Value(line, "TIP") is not { } tip)
                    continue;
                var parts = tip.Split(',', 2, StringSplitOptions.TrimEntries);
                int? index = parts.Length > 1 && int.TryParse(parts[1], out var i) ? i : null;
                tips.Add(new TipPosition(parts[0], index));
            }
            return new PrbProbeInfo { FilePath = path, IsValid = name is not null, ProbeName = name, TipPositions = tips };
        }
    }

    internal static class Line
    {
        /// <summary>The text after "KEYWORD/", or null when the line is another command.</summary>
        internal static string? Value(string line, string keyword) =>
            line.StartsWith(keyword + "/", StringComparison.OrdinalIgnoreCase) ? line[(keyword.Length + 1)..].Trim() : null;
    }
}

namespace CsPcdParser.RoutineParser
{
    public sealed record ProbeUsage(string Name, IReadOnlyList<string> Tips);

    public sealed record RoutineInfo(string FilePath, IReadOnlyDictionary<string, ProbeUsage> Probes);

    /// <summary>
    /// Reads routine files: each LOADPROBE/&lt;probe name&gt; line names a probe, and the TIP/&lt;tip id&gt; lines after it
    /// are its tips.
    /// </summary>
    public sealed class RoutineFileParser
    {
        public async Task<IReadOnlyList<RoutineInfo>> ParseFilesAsync(IEnumerable<string> paths, CancellationToken cancellationToken)
        {
            var result = new List<RoutineInfo>();
            foreach (var path in paths)
            {
                // No captured context: callers may block on this from a UI thread.
                var lines = await File.ReadAllLinesAsync(path, cancellationToken).ConfigureAwait(false);
                result.Add(Parse(path, lines));
            }
            return result;
        }

        private static RoutineInfo Parse(string path, IEnumerable<string> lines)
        {
            var tipsByProbe = new Dictionary<string, List<string>>(StringComparer.OrdinalIgnoreCase);
            List<string>? current = null;
            foreach (var raw in lines)
            {
                var line = raw.Trim();
                if (ProbeParser.Line.Value(line, "LOADPROBE") is { } probe)
                {
                    if (!tipsByProbe.TryGetValue(probe, out current))
                        tipsByProbe[probe] = current = new List<string>();
                }
                else if (current is not null && ProbeParser.Line.Value(line, "TIP") is { } tip)
                {
                    var id = tip.Split(',', 2, StringSplitOptions.TrimEntries)[0];
                    if (!current.Contains(id, StringComparer.OrdinalIgnoreCase))
                        current.Add(id);
                }
            }
            var probes = tipsByProbe.ToDictionary(p => p.Key, p => new ProbeUsage(p.Key, p.Value), StringComparer.OrdinalIgnoreCase);
            return new RoutineInfo(path, probes);
        }
    }
}
