using BelriDex.Shared.Models.Event;
using BelriDex.Shared.Models.Settings;
using BelriDex.Shared.Models.Shift;
using BelriDex.Shared.Models.User;
using Microsoft.AspNetCore.Components;

namespace BelriDex.Client.Pages.Event.Components;

/// <summary>
/// Phone view of one day: a card per instructor with that day's shifts, listing the events in
/// time order and, between them, a free half-hour slot row (an EventSlot) for every half hour of
/// the shifts that no event covers.
/// </summary>
public partial class MobileEventList
{
    private const int SlotMinutes = 30;

    [Parameter]
    public TenantSettingModel TenantSettings { get; set; } = new();

    [Parameter]
    public ICollection<EventModel> Events { get; set; } = new List<EventModel>();

    [Parameter]
    public ICollection<ShiftModel> Shifts { get; set; } = new List<ShiftModel>();

    [Parameter]
    public ICollection<InstructorModel> Instructors { get; set; } = new List<InstructorModel>();

    [Parameter]
    public EventCallback<EventModel> OnNewEvent { get; set; }

    [Parameter]
    public EventCallback<EventModel> OnExistingEvent { get; set; }

    [Parameter]
    public DateTime Date { get; set; } = DateTime.Today;

    /// <summary>
    /// A row is either an event or a free slot starting at Time.
    /// </summary>
    private record Row(DateTime Time, EventModel? Event);

    private IEnumerable<ShiftModel> DayShifts(InstructorModel instructor) =>
        (Shifts ?? new List<ShiftModel>()).Where(x => x.InstructorId == instructor.Id && x.Start.Date == Date.Date).OrderBy(x => x.Start);

    private string ShiftText(InstructorModel instructor) =>
        string.Join(", ", DayShifts(instructor).Select(x => $"{x.Start:HH\\:mm}–{x.End:HH\\:mm}"));

    private List<Row> Rows(InstructorModel instructor)
    {
        var events = (Events ?? new List<EventModel>())
            .Where(x => x.InstructorId == instructor.Id && x.Start.Date == Date.Date)
            .ToList();
        var rows = events.Select(x => new Row(x.Start, x)).ToList();

        foreach (var shift in DayShifts(instructor))
        {
            for (var time = shift.Start; time.AddMinutes(SlotMinutes) <= shift.End; time = time.AddMinutes(SlotMinutes))
            {
                var slotEnd = time.AddMinutes(SlotMinutes);
                // A slot is offered only when no event overlaps it and no earlier shift gave it.
                if (!events.Any(x => x.Start < slotEnd && time < x.End) && !rows.Any(x => x.Event == null && x.Time == time))
                {
                    rows.Add(new Row(time, null));
                }
            }
        }

        return rows.OrderBy(x => x.Time).ThenBy(x => x.Event == null).ToList();
    }
}
