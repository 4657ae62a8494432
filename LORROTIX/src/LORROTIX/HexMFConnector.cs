/*
 * Opens the SQLite file named by HEXMF_DATABASE read-only and turns its Probe and Tip tables into
 * Probe objects with their tips. ConnectAsync must run first; it keeps one open connection that
 * LoadProbesAsync reuses and DisposeAsync closes. A load reads all probes, indexes them by id,
 * then attaches each tip row to its probe by ProbeId.
 */
using LORROTIX.Model;
using Microsoft.Data.Sqlite;

namespace LORROTIX;

/// <summary>
/// Reads the probes of the HexMF database, an SQLite file named by the environment variable HEXMF_DATABASE.
/// </summary>
public sealed class HexMFConnector : IAsyncDisposable
{
  public const string DatabaseVariable = "HEXMF_DATABASE";

  /// <summary>
  /// Null until ConnectAsync succeeds and again after DisposeAsync; LoadProbesAsync throws while it
  /// is null.
  /// </summary>
  private SqliteConnection? _connection;

  public async Task ConnectAsync(CancellationToken cancellationToken = default)
  {
    var path = Environment.GetEnvironmentVariable(DatabaseVariable);
    if (string.IsNullOrWhiteSpace(path))
      throw new InvalidOperationException($"HexMF database not configured: set {DatabaseVariable} to the database file.");
    if (!File.Exists(path))
      throw new FileNotFoundException($"HexMF database not found: {path} (named by {DatabaseVariable}).", path);

    var connection = new SqliteConnection(new SqliteConnectionStringBuilder { DataSource = path, Mode = SqliteOpenMode.ReadOnly }.ToString());
    await connection.OpenAsync(cancellationToken);
    // The old connection is replaced only after the new one has opened, so a failed reconnect
    // keeps the earlier one usable.
    if (_connection is not null)
      await _connection.DisposeAsync();
    _connection = connection;
  }

  public async Task<IEnumerable<Probe>> LoadProbesAsync(ProbeLoadOptions options, CancellationToken cancellationToken = default)
  {
    var connection = _connection ?? throw new InvalidOperationException("HexMF database is not connected: call ConnectAsync first.");

    var probes = new List<Probe>();
    // Ordinal map from id to probe for the tip query. A repeated id keeps the last probe, which
    // then gets all the tips for that id, and probes with a null id stay in the list but get no
    // tips.
    var byId = new Dictionary<string, Probe>(StringComparer.Ordinal);
    await using (var cmd = connection.CreateCommand())
    {
      cmd.CommandText = "SELECT Id, AssemblyName FROM Probe ORDER BY Id";
      await using var reader = await cmd.ExecuteReaderAsync(cancellationToken);
      while (await reader.ReadAsync(cancellationToken))
      {
        // The invariant culture turns an integer id 7 into "7", which matches the same ProbeId
        // read from Tip below.
        var probe = new Probe
        {
          Id = reader.IsDBNull(0) ? null : Convert.ToString(reader.GetValue(0), System.Globalization.CultureInfo.InvariantCulture),
          AssemblyName = reader.IsDBNull(1) ? null : reader.GetString(1)
        };
        probes.Add(probe);
        if (probe.Id is not null)
          byId[probe.Id] = probe;
      }
    }

    await using (var cmd = connection.CreateCommand())
    {
      cmd.CommandText = "SELECT ProbeId, Name, Number FROM Tip ORDER BY ProbeId, Number";
      await using var reader = await cmd.ExecuteReaderAsync(cancellationToken);
      while (await reader.ReadAsync(cancellationToken))
      {
        var probeId = Convert.ToString(reader.GetValue(0), System.Globalization.CultureInfo.InvariantCulture);
        // Tip rows whose ProbeId matches no loaded probe are skipped; a null name becomes empty
        // and a null number 0.
        if (probeId is not null && byId.TryGetValue(probeId, out var probe))
          probe.Tips.Add(new Tip { Name = reader.IsDBNull(1) ? string.Empty : reader.GetString(1), Number = reader.IsDBNull(2) ? 0 : reader.GetInt32(2) });
      }
    }

    return probes;
  }

  public async ValueTask DisposeAsync()
  {
    if (_connection is not null)
    {
      await _connection.DisposeAsync();
      _connection = null;
    }
  }
}
