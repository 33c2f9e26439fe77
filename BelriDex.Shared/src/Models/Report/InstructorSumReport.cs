/*
 * Sums lesson, course and other amounts per instructor into a read-only Total; Shifts is marked
 * Required for data-annotation validation.
 */
using BelriDex.Shared.Enums;
using System.ComponentModel.DataAnnotations;

namespace BelriDex.Shared.Models.Report;

public class InstructorSumReport
{
    public int InstructorId { get; set; }
    public decimal Lessons { get; set; }
    public decimal Courses { get; set; }
    public decimal Other { get; set; }
    [Required]
    public int Shifts { get; set; }
    public decimal Total => Lessons + Courses + Other;
}
