using System.Text.Json;
using BelriDex.Client.Services;
using BelriDex.Client.Shared.Components.Modals;
using BelriDex.Shared.Models.Settings;
using Microsoft.AspNetCore.Components;

namespace BelriDex.Client.Pages.Setting;

/// <summary>
/// Shift configs (named working hours) the shift planner offers: list, add, edit and delete.
/// </summary>
public partial class ShiftConfigs
{
    [Inject] private IAppDataService AppDataService { get; set; } = null!;

    private bool _loading;
    private ICollection<ShiftConfigModel> _shiftConfigs = new List<ShiftConfigModel>();
    private TenantSettingModel _tenantSettingsModel = new();
    private Blazorise.Modal? _modalRef;
    private ConfirmationModal? _confirmModalRef;

    /// <summary>
    /// A copy of the edited config, so a cancelled edit leaves the list untouched.
    /// </summary>
    private ShiftConfigModel _form = new();
    private ShiftConfigModel? _selectedModel;

    protected override async Task OnInitializedAsync()
    {
        _loading = true;
        _tenantSettingsModel = await AppDataService.GetTenantSettingAsync(false);
        await RefreshDataAsync();
        _loading = false;
    }

    /// <summary>
    /// Forces a fetch, which also refreshes the service's cache the planner reads.
    /// </summary>
    private async Task RefreshDataAsync()
    {
        _shiftConfigs = await AppDataService.GetShiftConfigsAsync(true) ?? new List<ShiftConfigModel>();
    }

    private async Task OpenAsync(ShiftConfigModel config)
    {
        _form = JsonSerializer.Deserialize<ShiftConfigModel>(JsonSerializer.Serialize(config))!;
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
            ? await AppDataService.CreateShiftConfigAsync(_form)
            : await AppDataService.UpdateShiftConfigAsync(_form);
        if (saved != null)
        {
            await _modalRef!.Hide();
            await RefreshDataAsync();
        }
        _loading = false;
    }

    private async Task ConfirmDeleteAsync(ShiftConfigModel config)
    {
        _selectedModel = config;
        await _confirmModalRef!.ShowAsync();
    }

    private async Task DeleteAsync()
    {
        _loading = true;
        await AppDataService.RemoveShiftConfigAsync(_selectedModel!);
        await RefreshDataAsync();
        _loading = false;
    }
}
