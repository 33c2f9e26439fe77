/*
 * Describes one lesson pricing entry with an Id, repeating CreateLessonPricing's fields, plus a
 * ready-made Default entry.
 */
using BelriDex.Shared.Enums;

namespace BelriDex.Shared.Models.Settings;

public class LessonPricingModel
{
    public string? Name { get; set; }
    public decimal BasePrice { get; set; }
    public decimal AdditionalCost { get; set; }
    public int Duration { get; set; }
    public int PayDuration { get; set; }
    public int MaxPax { get; set; }
    public int MinPax { get; set; }
    public bool Active { get; set; }
    public int Id { get; set; }
    public EventType EventType { get; set; }
    public bool IsDefault { get; set; }
    /// <summary>
    /// Each read builds a new instance, so changing one returned object does not affect later
    /// reads. It is active, marked IsDefault and of EventType.Single; every numeric field is zero,
    /// including the unset MinPax and PayDuration.
    /// </summary>
    public static LessonPricingModel Default
    {
        get
        {
            return new LessonPricingModel()
            {
                Name = "Oletus",
                BasePrice = 0.0M,
                Duration = 0,
                Active = true,
                AdditionalCost = 0,
                EventType = EventType.Single,
                Id = 0,
                MaxPax = 0,
                IsDefault = true
            };
        }
    }



}
