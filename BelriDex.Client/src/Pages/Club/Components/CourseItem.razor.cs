/*
 * Code-behind for a Blazor component showing one course: the parent supplies the course and save
 * callback, ancestors cascade the tenant values, and a toggle shows or hides details.
 */
using BelriDex.Shared.Models.Course;
using BelriDex.Shared.Models.Settings;
using Microsoft.AspNetCore.Components;

namespace BelriDex.Client.Pages.Club.Components;

public partial class CourseItem
{
    /// <summary>
    /// Parent is responsible to give it.
    /// </summary>
    [Parameter]
    public CourseListModel Course { get; set; } = new();

    [CascadingParameter]
    public string? Tenant { get; set; }

    [CascadingParameter]
    public TenantSettingModel? TenantSetting { get; set; }
    
    [Parameter]
    public EventCallback<CourseParticipantModel> ParticipantSavedAsync { get; set; }

    private bool _detailsVisible { get; set; } = false;
    /// <summary>
    /// Each call flips the details flag.
    /// </summary>
    private void ToggleVisibility()
    {
        _detailsVisible = !_detailsVisible;
    }

    /// <summary>
    /// Full once the count reaches the limit, so 10 of 10 is full; a MaxPax of 0 makes every course
    /// full.
    /// </summary>
    private bool CheckIfCourseIsFull => Course.ParticipantCount >= Course.MaxPax;
}
