namespace BelriDex.Shared.Models.Report;

/// <summary>
/// Marks the event rows used in reports.
/// </summary>
public interface IEventModel
{
}
