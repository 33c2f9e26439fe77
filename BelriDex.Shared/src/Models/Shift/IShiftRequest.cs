namespace BelriDex.Shared.Models.Shift;

/// <summary>
/// Marks the request types that select or create shifts.
/// </summary>
public interface IShiftRequest
{
}
