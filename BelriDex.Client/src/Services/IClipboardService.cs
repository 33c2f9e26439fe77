/*
 * Declares a clipboard for a single EventModel: copy or cut fills it, Copy reads it and Clear
 * empties it.
 */
namespace BelriDex.Client.Services;

using BelriDex.Shared.Models.Event;

public interface IClipboardService
{
    Task CopyEvent(EventModel eventModel);
    Task CutEvent(EventModel eventModel);
    void Clear();
    EventModel Copy { get; }
}
