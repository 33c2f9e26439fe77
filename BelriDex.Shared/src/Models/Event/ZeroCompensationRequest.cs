namespace BelriDex.Shared.Models.Event;

/// <summary>
/// Period for which free-time compensation is calculated.
/// </summary>
public class ZeroCompensationRequest : CalendarEvent
{
}
