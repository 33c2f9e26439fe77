namespace BelriDex.Shared.Models.ShiftPlan;

/// <summary>
/// An item that belongs to one calendar day.
/// </summary>
public interface IHasDate
{
    /// <summary>The day of the item.</summary>
    DateTime Date { get; }
}
