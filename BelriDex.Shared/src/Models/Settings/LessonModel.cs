/*
 * Plain record of a lesson's discipline, duration, student count and price.
 */
using BelriDex.Shared.Enums;

namespace BelriDex.Shared.Models.Settings;

public class LessonModel
{
    public DisciplineType Discipline { get; set; }
    public int Duration { get; set; }
    public int StudentCount { get; set; }
    public decimal Price { get; set; }
}
