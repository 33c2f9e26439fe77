namespace BelriDex.Shared.Enums;

/// <summary>
/// Kind of a user account. The name Administrator is also used as a role name.
/// </summary>
public enum UserAccountType
{
    Instructor = 0,
    Administrator = 1,
    Ghost = 2,
    Disabled = 3,
}
