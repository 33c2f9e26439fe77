namespace BelriDex.Shared.Models.Course;

/// <summary>
/// An optional extra that can be added to a course enrolment at its own price.
/// </summary>
public class CourseExtraModel
{
    public int Id { get; set; }
    public string? Name { get; set; }
    public decimal Price { get; set; }
}
