using Microsoft.Data.Sqlite;

namespace HmfToPcd.Tests;

/// <summary>
/// Tests that touch process-wide state (HEXMF_DATABASE, the saved mapping config, the working folder) run one at a time.
/// </summary>
[CollectionDefinition(Name, DisableParallelization = true)]
public sealed class SharedState
{
    public const string Name = "Shared state";
}

/// <summary>
/// A temporary folder for routine, probe and database files, removed on dispose.
/// </summary>
public sealed class TestFiles : IDisposable
{
    public string Root { get; } = Directory.CreateTempSubdirectory("hmftopcd-").FullName;

    public string Write(string relativePath, params string[] lines)
    {
        var path = Path.Combine(Root, relativePath);
        Directory.CreateDirectory(Path.GetDirectoryName(path)!);
        File.WriteAllLines(path, lines);
        return path;
    }

    public string[] Read(string relativePath) => File.ReadAllLines(Path.Combine(Root, relativePath));

    /// <summary>Makes the sample HexMF database from stubs/hexmf/hexmf.sql and points HEXMF_DATABASE at it.</summary>
    public string UseSampleDatabase(string extraSql = "")
    {
        var path = Path.Combine(Root, "hexmf.db");
        using (var connection = new SqliteConnection($"Data Source={path};Pooling=False"))
        {
            connection.Open();
            using var cmd = connection.CreateCommand();
            cmd.CommandText = File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "hexmf.sql")) + extraSql;
            cmd.ExecuteNonQuery();
        }
        Environment.SetEnvironmentVariable("HEXMF_DATABASE", path);
        _database = true;
        return path;
    }

    private bool _database;

    public void Dispose()
    {
        if (_database)
            Environment.SetEnvironmentVariable("HEXMF_DATABASE", null);
        try { Directory.Delete(Root, recursive: true); } catch (IOException) { }
    }
}
