/*
 * Declares event reads, either for one date or for a range, with hidden events excluded unless
 * includeHidden is true. It also declares upsert, delete and a copy, cut and paste flow.
 */
namespace BelriDex.Client.Services;

using BelriDex.Shared.Models.Event;
using BelriDex.Shared.Models.User;

public interface IEventService
{
    Task<ICollection<EventModel>> GetEventsAsync(DateTime date, bool includeHidden = false);
    Task<ICollection<EventModel>> GetInstructorEventsAsync(DateTime start, DateTime end, int instructorId);
    Task<ICollection<EventModel>> GetEventsAsync(DateTime start, DateTime end, bool includeHidden = false);
    Task<EventModel> UpsertEventAsync(EventModel e);
    ValueTask<bool> DeleteEvent(int id);
    Task CopyEventAsync(EventModel eventModel);
    Task CutEventAsync(EventModel eventModel);
    /// <summary>
    /// Pastes at an instructor id and start time. The bool reports success, while CanPasteEvent and
    /// HasClipboardContent let callers check beforehand.
    /// </summary>
    ValueTask<bool> PasteEventAsync(int instructorId, DateTime start);
    bool CanPasteEvent(InstructorModel instructor);
    bool HasClipboardContent { get; }
}
