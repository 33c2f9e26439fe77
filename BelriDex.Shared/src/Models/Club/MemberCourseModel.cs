using BelriDex.Shared.Models.Course;

namespace BelriDex.Shared.Models.Club;

/// <summary>
/// A course a member is enrolled in, with the member's participant record.
/// </summary>
public class MemberCourseModel
{
    public int MemberId { get; set; }
    public CourseListModel Course { get; set; } = new();
    public CourseParticipantModel Participant { get; set; } = new();
}
