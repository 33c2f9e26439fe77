using BelriDex.Shared.Enums;
using BelriDex.Shared.Models.Settings;

namespace BelriDex.Shared.Models.Event;

/// <summary>
/// A calendar event of one instructor: a lesson booking, a course session, other work or a
/// pause. Price is what the customer is charged, Pay what the instructor earns.
/// </summary>
public class EventModel : CalendarEvent
{
    public int Id { get; set; }
    public int InstructorId { get; set; }
    public EventType Type { get; set; }
    public DisciplineType Discipline { get; set; }
    public LanguageType Language { get; set; }
    public int? LessonPricingId { get; set; }
    public LessonPricingModel? LessonPricing { get; set; }
    public decimal Price { get; set; }
    /// <summary>True when Price was entered by hand instead of computed from the pricing.</summary>
    public bool OverridePrice { get; set; }
    public decimal Pay { get; set; }
    public bool HasBonus { get; set; }
    public bool HasLanguageBonus { get; set; }
    public bool IsPaid { get; set; }
    public string? PaymentMethod { get; set; }
    /// <summary>Short label shown in the calendar.</summary>
    public string? Abbreviation { get; set; }
    public string? Title { get; set; }
    public string? Description { get; set; }
    public string? CustomerName { get; set; }
    public string? CustomerPhone { get; set; }
    public string? CustomerEmail { get; set; }
    public List<ParticipantModel> Participants { get; set; } = new();
    /// <summary>For course sessions: ids of the participants who attended.</summary>
    public List<int> EventParticipants { get; set; } = new();
    public int ParticipantCount { get; set; }
    public bool IsPause { get; set; }
    public bool HideFromCalendar { get; set; }
    /// <summary>True while the event has not been stored yet (Id 0).</summary>
    public bool New => Id == 0;
}
