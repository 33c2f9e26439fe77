using System.Text.Json;
using BelriDex.Client.Services;
using BelriDex.Client.Shared.Components.Modals;
using BelriDex.Shared.Models.Settings;
using Microsoft.AspNetCore.Components;

namespace BelriDex.Client.Pages.Setting.Components;

/// <summary>
/// A settings list with one edit modal and a delete confirmation: the common part of the settings pages
/// whose models the service lists, creates, updates and removes.
/// </summary>
public abstract class SettingsListPage<TModel> : ComponentBase where TModel : class, new()
{
    [Inject] protected IAppDataService AppDataService { get; set; } = null!;

    protected bool _loading;
    protected ICollection<TModel> _items = new List<TModel>();
    protected TenantSettingModel _tenantSettingsModel = new();
    protected Blazorise.Modal? _modalRef;
    protected ConfirmationModal? _confirmModalRef;

    /// <summary>
    /// A copy of the edited item, so a cancelled edit leaves the list untouched.
    /// </summary>
    protected TModel _form = new();
    protected TModel? _selectedModel;

    /// <summary>Fetches the list, forced, which also refreshes the service's cache other pages read.</summary>
    protected abstract Task<ICollection<TModel>?> LoadAsync();
    /// <summary>Whether the form holds a new item (no id yet).</summary>
    protected abstract bool IsNew(TModel model);
    protected abstract Task<TModel?> CreateAsync(TModel model);
    protected abstract Task<TModel?> UpdateAsync(TModel model);
    protected abstract Task RemoveAsync(TModel model);

    protected override async Task OnInitializedAsync()
    {
        _loading = true;
        _tenantSettingsModel = await AppDataService.GetTenantSettingAsync(false);
        await RefreshDataAsync();
        _loading = false;
    }

    protected async Task RefreshDataAsync()
    {
        _items = await LoadAsync() ?? new List<TModel>();
    }

    protected async Task OpenAsync(TModel model)
    {
        _form = JsonSerializer.Deserialize<TModel>(JsonSerializer.Serialize(model))!;
        await _modalRef!.Show();
    }

    protected Task CloseAsync() => _modalRef!.Hide();

    /// <summary>
    /// A null result means the service failed and already showed the error; the modal stays open.
    /// </summary>
    protected async Task SaveAsync()
    {
        _loading = true;
        var saved = IsNew(_form) ? await CreateAsync(_form) : await UpdateAsync(_form);
        if (saved != null)
        {
            await _modalRef!.Hide();
            await RefreshDataAsync();
        }
        _loading = false;
    }

    protected async Task ConfirmDeleteAsync(TModel model)
    {
        _selectedModel = model;
        await _confirmModalRef!.ShowAsync();
    }

    protected async Task DeleteAsync()
    {
        _loading = true;
        await RemoveAsync(_selectedModel!);
        await RefreshDataAsync();
        _loading = false;
    }
}
