namespace BelriDex.Client.Pages.Course.Components;

/// <summary>
/// An instructor offered for a course session, with how many of the course's sessions the
/// instructor is free for (AvailabilityCount) out of all of them (CourseEventCount).
/// </summary>
public class InstructorAvailability
{
    public int InstructorId { get; set; }
    public string Name { get; set; }
    public int AvailabilityCount { get; set; }
    public int CourseEventCount { get; set; }
}
