namespace BelriDex.Shared.Enums;

/// <summary>
/// Purpose of an e-mail template; a tenant may have at most one template of each type.
/// </summary>
public enum EmailTemplateType
{
    CombinedReminder = 0,
    ExamSingleUserAllowed = 1,
}
