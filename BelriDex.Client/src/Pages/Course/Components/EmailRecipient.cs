namespace BelriDex.Client.Pages.Course.Components;

/// <summary>
/// One recipient of a course email: the participant it concerns and the guardian who gets it.
/// </summary>
public class EmailRecipient
{
    public int CourseParticipantId { get; set; }
    public string ParentEmail { get; set; }
    public string ParentName { get; set; }
}
