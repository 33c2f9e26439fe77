using BelriDex.Shared.Enums;

namespace BelriDex.Client.Pages.Event.Components;

/// <summary>
/// Edit form of an other-work entry. The day and the two clock times are kept apart for the date
/// and time pickers; MapEventsProfile joins them into Start and End. InstructorId, Type and
/// Discipline only travel through the form so that a save keeps them.
/// </summary>
public class OtherWorkForm
{
    public int Id { get; set; }

    public DateTime Date { get; set; }

    public TimeSpan StartTime { get; set; }

    public TimeSpan EndTime { get; set; }

    public decimal Pay { get; set; }

    public string Description { get; set; }

    public bool HideFromCalendar { get; set; }

    public int InstructorId { get; set; }

    public EventType Type { get; set; }

    public DisciplineType Discipline { get; set; }
}
