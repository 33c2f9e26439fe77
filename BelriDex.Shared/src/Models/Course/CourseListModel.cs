namespace BelriDex.Shared.Models.Course;

/// <summary>
/// A course row of the course list, with its sessions, participants, extras and counts.
/// </summary>
public class CourseListModel : CourseModel
{
    public int ParticipantCount { get; set; }
    public int EventCount { get; set; }
    /// <summary>Sessions ordered by Start.</summary>
    public List<CourseEventModel> Events { get; set; } = new();
    /// <summary>The next session to come, or null when none is left.</summary>
    public CourseEventModel? NextEvent { get; set; }
    public List<CourseParticipantModel> Participants { get; set; } = new();
    public List<CourseExtraModel> Extras { get; set; } = new();
    /// <summary>True when the course takes place.</summary>
    public bool Actualised { get; set; }
    public int InvoicedCount { get; set; }
    public int OverdueCount { get; set; }
    public int PaidCount { get; set; }
    /// <summary>Last moment a participant may cancel, or null when not set.</summary>
    public DateTime? LastCancelDate { get; set; }
}
