/*
 * Pay grade record: hourly pay, bonus, language bonus, additional-student extra, active flag and
 * description, with no logic.
 */
namespace BelriDex.Shared.Models.Settings;

public class PayGradeModel
{
    public int Id { get; set; }
    public string Name { get; set; }
    public decimal PayPerHour { get; set; }
    public decimal Bonus { get; set; }
    public decimal LanguageBonus { get; set; }
    public decimal AdditionalStudentExtra { get; set; }
    public bool Active { get; set; }
    public string? Description { get; set; }
}
