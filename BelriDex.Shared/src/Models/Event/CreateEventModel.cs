namespace BelriDex.Shared.Models.Event;

/// <summary>
/// Body of the create and update event calls; it carries the same fields as EventModel.
/// </summary>
public class CreateEventModel : EventModel
{
}
