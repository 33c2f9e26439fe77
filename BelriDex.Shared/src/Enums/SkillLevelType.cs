namespace BelriDex.Shared.Enums;

/// <summary>
/// Level of an instructor skill; None (0) means no skill, and higher values are higher levels.
/// </summary>
public enum SkillLevelType
{
    None = 0,
    Beginner = 1,
    Intermediate = 2,
    Advanced = 3,
    Expert = 4,
}
