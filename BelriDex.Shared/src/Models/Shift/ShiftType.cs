namespace BelriDex.Shared.Models.Shift;

/// <summary>
/// Origin of a shift: a normal work shift, a substitution, or one created for a course.
/// </summary>
public enum ShiftType
{
    Normal = 0,
    Course = 1,
    Substitution = 2,
}
