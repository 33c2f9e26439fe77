using System.Text.Json;
using BelriDex.Client.Services;
using BelriDex.Client.Shared.Components.Modals;
using BelriDex.Shared.Models.Settings;
using Microsoft.AspNetCore.Components;

namespace BelriDex.Client.Pages.Setting;

/// <summary>
/// Seasons the reports' season bar and the current-season lookups use: list, add, edit and delete.
/// The server refuses overlapping seasons; its message is shown by the service.
/// </summary>
public partial class Seasons
{
    [Inject] private IAppDataService AppDataService { get; set; } = null!;

    private bool _loading;
    private ICollection<SeasonModel> _seasons = new List<SeasonModel>();
    private TenantSettingModel _tenantSettingsModel = new();
    private Blazorise.Modal? _modalRef;
    private ConfirmationModal? _confirmModalRef;

    /// <summary>
    /// A copy of the edited season, so a cancelled edit leaves the list untouched.
    /// </summary>
    private SeasonModel _form = new();
    private SeasonModel? _selectedModel;

    protected override async Task OnInitializedAsync()
    {
        _loading = true;
        _tenantSettingsModel = await AppDataService.GetTenantSettingAsync(false);
        await RefreshDataAsync();
        _loading = false;
    }

    /// <summary>
    /// Forces a fetch, which also refreshes the service's cache the season bar reads.
    /// </summary>
    private async Task RefreshDataAsync()
    {
        _seasons = await AppDataService.GetSeasonsAsync(true) ?? new List<SeasonModel>();
    }

    /// <summary>
    /// A new season starts the day after the last one ends and lasts a year less a day.
    /// </summary>
    private Task AddAsync()
    {
        var start = _seasons.Any() ? _seasons.Max(x => x.End).Date.AddDays(1) : DateTime.Today;
        return OpenAsync(new SeasonModel { Start = start, End = start.AddYears(1).AddDays(-1) });
    }

    private async Task OpenAsync(SeasonModel season)
    {
        _form = JsonSerializer.Deserialize<SeasonModel>(JsonSerializer.Serialize(season))!;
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
            ? await AppDataService.CreateSeasonAsync(_form)
            : await AppDataService.UpdateSeasonAsync(_form);
        if (saved != null)
        {
            await _modalRef!.Hide();
            await RefreshDataAsync();
        }
        _loading = false;
    }

    private async Task ConfirmDeleteAsync(SeasonModel season)
    {
        _selectedModel = season;
        await _confirmModalRef!.ShowAsync();
    }

    private async Task DeleteAsync()
    {
        _loading = true;
        await AppDataService.RemoveSeasonAsync(_selectedModel!);
        await RefreshDataAsync();
        _loading = false;
    }
}
