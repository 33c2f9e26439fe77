using BelriDex.Shared.Enums;
using BelriDex.Shared.Models.Shift;
using BelriDex.Shared.Models.User;

namespace BelriDex.Client.Pages.Event.Components.FlexGrid;

/// <summary>
/// One lane of the grid: an instructor with the shifts shown for them.
/// </summary>
public class InstructorShift
{
    public InstructorModel Instructor { get; set; } = null!;

    /// <summary>
    /// True when at least one of the shifts is a planned one.
    /// </summary>
    public bool IsPlanned { get; set; }

    public List<ShiftModel> Shifts { get; set; } = new();

    /// <summary>
    /// A ghost is a placeholder instructor; its lane is tinted and sorted last.
    /// </summary>
    public bool IsGhost => Instructor?.UserAccountType == UserAccountType.Ghost;
}
