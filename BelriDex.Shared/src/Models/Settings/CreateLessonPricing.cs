/*
 * Carries the lesson pricing fields of a create request; UpdateLessonPricing inherits every field
 * and adds none, so both requests share one shape.
 */
using BelriDex.Shared.Enums;

namespace BelriDex.Shared.Models.Settings;

public class CreateLessonPricing
{
    public string? Name { get; set; }
    public decimal BasePrice { get; set; }
    public decimal AdditionalCost { get; set; }
    public int Duration { get; set; }
    public int PayDuration { get; set; }
    public int MaxPax { get; set; }
    public int MinPax { get; set; }
    public bool Active { get; set; }
    public EventType EventType { get; set; }
    public bool IsDefault { get; set; }
}

public class UpdateLessonPricing : CreateLessonPricing
{
}
