using BelriDex.Shared.Enums;

namespace BelriDex.Shared.Models.Course;

/// <summary>
/// An e-mail to send to chosen participants of a course.
/// </summary>
public class CourseEmailModel
{
    public int CourseId { get; set; }
    public string? Subject { get; set; }
    public string? Body { get; set; }
    /// <summary>Ids of the participants to mail.</summary>
    public List<int> Recipients { get; set; } = new();
    public EmailTemplateType TemplateType { get; set; }
}
