using System.Text.Json;
using BelriDex.Client.Services;
using BelriDex.Client.Shared.Components.Modals;
using BelriDex.Shared.Models.Course;
using BelriDex.Shared.Models.Settings;
using Microsoft.AspNetCore.Components;

namespace BelriDex.Client.Pages.Setting;

/// <summary>
/// Catalogue of the extras a course enrolment can add: list, add, edit and delete.
/// </summary>
public partial class CourseExtras
{
    [Inject] private IAppDataService AppDataService { get; set; } = null!;

    private bool _loading;
    private ICollection<CourseExtraModel> _extras = new List<CourseExtraModel>();
    private TenantSettingModel _tenantSettingsModel = new();
    private Blazorise.Modal? _modalRef;
    private ConfirmationModal? _confirmModalRef;

    /// <summary>
    /// A copy of the edited extra, so a cancelled edit leaves the list untouched.
    /// </summary>
    private CourseExtraModel _form = new();
    private CourseExtraModel? _selectedModel;

    protected override async Task OnInitializedAsync()
    {
        _loading = true;
        _tenantSettingsModel = await AppDataService.GetTenantSettingAsync(false);
        await RefreshDataAsync();
        _loading = false;
    }

    /// <summary>
    /// Forces a fetch, which also refreshes the service's cache the course pages read.
    /// </summary>
    private async Task RefreshDataAsync()
    {
        _extras = await AppDataService.GetCourseExtrasAsync(true) ?? new List<CourseExtraModel>();
    }

    private async Task OpenAsync(CourseExtraModel extra)
    {
        _form = JsonSerializer.Deserialize<CourseExtraModel>(JsonSerializer.Serialize(extra))!;
        await _modalRef!.Show();
    }

    private Task CloseAsync() => _modalRef!.Hide();

    /// <summary>
    /// A null result means the service failed and already showed the error; the modal stays open.
    /// </summary>
    private async Task SaveAsync()
    {
        _loading = true;
        var saved = _form.Id == 0
            ? await AppDataService.CreateCourseExtraAsync(_form)
            : await AppDataService.UpdateCourseExtraAsync(_form);
        if (saved != null)
        {
            await _modalRef!.Hide();
            await RefreshDataAsync();
        }
        _loading = false;
    }

    private async Task ConfirmDeleteAsync(CourseExtraModel extra)
    {
        _selectedModel = extra;
        await _confirmModalRef!.ShowAsync();
    }

    private async Task DeleteAsync()
    {
        _loading = true;
        await AppDataService.RemoveCourseExtraAsync(_selectedModel!);
        await RefreshDataAsync();
        _loading = false;
    }
}
