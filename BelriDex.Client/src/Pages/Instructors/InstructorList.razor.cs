/*
 * Lists instructors and, for administrators only, basic users, each showing only active entries by
 * default. Initialisation checks the Administrator role first, then reads the mobile flag and
 * tenant settings and loads instructors. It loads users only when the role is present, so
 * non-administrators keep an empty user list. The add and edit actions open modal components, and
 * UserSavedCallback reloads the user list after a save.
 */
using Blazorise;
using BelriDex.Client.Pages.Instructors.Components;
using BelriDex.Client.Services;
using BelriDex.Shared.Models.Settings;
using BelriDex.Shared.Models.User;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;

namespace BelriDex.Client.Pages.Instructors;

[Route("/instructors")]
public partial class InstructorList
{
    private AddInstructorModal _addInstructorModal;
    private BasicUserModal _basicUserModal;
    [Inject] private IAppDataService AppDataService { get; set; }
    [Inject] private IInstructorService InstructorService { get; set; }
    private bool _loading;
    [CascadingParameter] private Task<AuthenticationState> AuthenticationStateTask { get; set; }
    private bool _onlyActiveUsers = true;
    private bool _onlyActiveInstructors = true;
    private ICollection<InstructorModel> _instructors = new List<InstructorModel>();
    private ICollection<InstructorModel> _users = new List<InstructorModel>();
    private bool _isAdmin;
    private bool _isMobile;
    private TenantSettingModel _tenantSettings = new();
    /// <summary>
    /// Recomputed on each read; with the flag off it returns the stored collection itself rather
    /// than a filtered copy.
    /// </summary>
    private ICollection<InstructorModel> _filteredInstructors => _onlyActiveInstructors ? _instructors.Where(x => x.Active).ToList() : _instructors;
    private ICollection<InstructorModel> _filteredUsers => _onlyActiveUsers ? _users.Where(x => x.Active).ToList() : _users;

    protected override async Task OnInitializedAsync()
    {
        // The role is resolved first because the user load below depends on it.
        _isAdmin = (await AuthenticationStateTask).User.IsInRole("Administrator");
        _loading = true;
        _isMobile = AppDataService.IsMobile();
        _tenantSettings = await AppDataService.GetTenantSettingAsync();
        _instructors = await InstructorService.GetInstructorsAsync(true);
        if (_isAdmin) _users = await InstructorService.GetBasicUsersAsync();
        _loading = false;
    }

    private async Task AddInstructorAsync()
    {
        await _addInstructorModal.OpenAsync();
    }

    private async Task AddUserAsync()
    {
        // A fresh empty model opens the modal for a new user, while EditBasicUserAsync passes an
        // existing model.
        await _basicUserModal.OpenModalAsync(new InstructorModel());
    }

    private async Task EditBasicUserAsync(InstructorModel model)
    {
        await _basicUserModal.OpenModalAsync(model);
    }

    private async Task UserSavedCallback()
    {
        _loading = true;
        // Only users are reloaded; the instructor list stays as loaded at initialisation.
        _users = await InstructorService.GetBasicUsersAsync();
        _loading = false;
    }
}
