/*
 * Declares the values a Razor component takes from its parent: an instructor model, two boolean
 * flags and tenant settings.
 */
using BelriDex.Shared.Models.Settings;
using BelriDex.Shared.Models.User;
using Microsoft.AspNetCore.Components;

namespace BelriDex.Client.Shared.Components;

public partial class InstructorSkills
{
    /// <summary>
    /// Starts as null, so the parent is expected to supply it.
    /// </summary>
    [Parameter]
    public InstructorModel InstructorModel { get; set; } = null!;

    [Parameter]
    public bool ShowAll { get; set; }

    [Parameter]
    public bool UsePills { get; set; }

    /// <summary>
    /// Defaults to a new instance when the parent passes none.
    /// </summary>
    [Parameter]
    public TenantSettingModel TenantSettings { get; set; } = new();
}
