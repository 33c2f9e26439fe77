using System.ComponentModel.DataAnnotations;
using BelriDex.Shared.Enums;

namespace BelriDex.Shared.Models.Course;

/// <summary>
/// A course as created and edited; Duration is the length of one session in minutes.
/// </summary>
public class CourseModel
{
    public int Id { get; set; }
    [Required(ErrorMessage = "Pakollinen tieto")]
    public string? Name { get; set; }
    public string? Description { get; set; }
    public DisciplineType Discipline { get; set; }
    /// <summary>Start of the course (first session), local wall-clock time.</summary>
    public DateTime Start { get; set; }
    /// <summary>Length of one session in minutes.</summary>
    public int Duration { get; set; }
    public int MinPax { get; set; }
    public int MaxPax { get; set; }
    /// <summary>What a participant is charged.</summary>
    public decimal Price { get; set; }
    /// <summary>What the instructor earns per session.</summary>
    public decimal Pay { get; set; }
    public DateTime RegistrationStart { get; set; }
    public DateTime RegistrationEnd { get; set; }
    public bool ShowInPublicRegistration { get; set; }
    /// <summary>Chosen values of the tenant's course groups 1 to 3.</summary>
    public string? Group1 { get; set; }
    public string? Group2 { get; set; }
    public string? Group3 { get; set; }
}
