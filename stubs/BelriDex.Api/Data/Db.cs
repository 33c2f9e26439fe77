// Stand-in for the missing BelriDex backend: the in-memory store (gone at restart).
namespace BelriDex.Api.Data;

/// <summary>
/// All data of the stand-in, kept in memory. One partial part per area; every access locks <see cref="Sync"/>.
/// </summary>
public partial class Db
{
    private int _lastId;

    /// <summary>Lock taken around every read and write of the lists.</summary>
    public object Sync { get; } = new();

    /// <summary>Gives the next id; ids are unique across all lists.</summary>
    public int NextId() => Interlocked.Increment(ref _lastId);
}
