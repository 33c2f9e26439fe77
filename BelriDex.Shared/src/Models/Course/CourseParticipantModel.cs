using BelriDex.Shared.Enums;

namespace BelriDex.Shared.Models.Course;

/// <summary>
/// A participant enrolled in a course; the Parent fields are the guardian who is contacted and
/// invoiced.
/// </summary>
public class CourseParticipantModel : EntityModel
{
    public int CourseId { get; set; }
    /// <summary>Club member the enrolment belongs to, 0 when none.</summary>
    public int MemberId { get; set; }
    public string? Name { get; set; }
    public string? Phone { get; set; }
    public string? City { get; set; }
    public int YearOfBirth { get; set; }
    public string? AdditionalInformation { get; set; }
    public string? ParentName { get; set; }
    public string? ParentPhone { get; set; }
    public string? ParentEmail { get; set; }
    /// <summary>Ids of the chosen course extras.</summary>
    public List<int> Extras { get; set; } = new();
    /// <summary>Set to have the participant removed on update.</summary>
    public bool Deleted { get; set; }
    public DateTime? CourseInformationSent { get; set; }
    public DateTime? InvoiceInformationSent { get; set; }
    public bool PaymentOk { get; set; }
    public InvoiceStatusType InvoiceStatus { get; set; }
}
