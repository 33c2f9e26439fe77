using System.Text.Json;
using BelriDex.Client.Services;
using BelriDex.Client.Shared.Components.Modals;
using BelriDex.Shared.Enums;
using BelriDex.Shared.Models.Settings;
using Microsoft.AspNetCore.Components;

namespace BelriDex.Client.Pages.Setting;

/// <summary>
/// Lesson pricings (products) offered in the booking modal: list, add, edit and delete.
/// </summary>
public partial class Prices
{
    [Inject] private IAppDataService AppDataService { get; set; } = null!;

    private bool _loading;
    private ICollection<LessonPricingModel> _pricings = new List<LessonPricingModel>();
    private TenantSettingModel _tenantSettingsModel = new();
    private Blazorise.Modal? _modalRef;
    private ConfirmationModal? _confirmModalRef;

    /// <summary>
    /// A copy of the edited pricing, so a cancelled edit leaves the list untouched.
    /// </summary>
    private LessonPricingModel _form = new();
    private LessonPricingModel? _selectedModel;

    protected override async Task OnInitializedAsync()
    {
        _loading = true;
        _tenantSettingsModel = await AppDataService.GetTenantSettingAsync(false);
        await RefreshDataAsync();
        _loading = false;
    }

    /// <summary>
    /// Forces a fetch, which also refreshes the service's cache the booking modal reads.
    /// </summary>
    private async Task RefreshDataAsync()
    {
        _pricings = await AppDataService.GetLessonPricingsAsync(true) ?? new List<LessonPricingModel>();
    }

    private static string TypeName(EventType type) => type == EventType.Group ? "Ryhmätunti" : "Yksityistunti";

    private async Task OpenAsync(LessonPricingModel pricing)
    {
        _form = JsonSerializer.Deserialize<LessonPricingModel>(JsonSerializer.Serialize(pricing))!;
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
            ? await AppDataService.CreateLessonPricingAsync(_form)
            : await AppDataService.UpdateLessonPricingAsync(_form);
        if (saved != null)
        {
            await _modalRef!.Hide();
            await RefreshDataAsync();
        }
        _loading = false;
    }

    private async Task ConfirmDeleteAsync(LessonPricingModel pricing)
    {
        _selectedModel = pricing;
        await _confirmModalRef!.ShowAsync();
    }

    private async Task DeleteAsync()
    {
        _loading = true;
        await AppDataService.RemoveLessonPricingAsync(_selectedModel!);
        await RefreshDataAsync();
        _loading = false;
    }
}
