using BelriDex.Shared.Models.Event;

namespace BelriDex.Client.Pages.Event.Components;

/// <summary>
/// What a modal did to an event: added, updated or deleted.
/// </summary>
public enum EventChangeType
{
    Add,
    Update,
    Delete
}

/// <summary>
/// Sent by the event modals after a successful save or delete. For a delete, EventModel is the
/// snapshot taken before the event was removed.
/// </summary>
public class EventChangedArgs
{
    public EventChangedArgs(EventModel eventModel, EventChangeType change)
    {
        EventModel = eventModel;
        Change = change;
    }

    public EventModel EventModel { get; }

    public EventChangeType Change { get; }
}
