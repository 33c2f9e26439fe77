using System.Text.Json;
using BelriDex.Client.Services;
using BelriDex.Client.Shared.Components.Modals;
using BelriDex.Shared.Models.Settings;
using Microsoft.AspNetCore.Components;

namespace BelriDex.Client.Pages.Setting;

/// <summary>
/// Pay grades the instructor form assigns: list, add, edit and delete.
/// </summary>
public partial class PayGrades
{
    [Inject] private IAppDataService AppDataService { get; set; } = null!;

    private bool _loading;
    private ICollection<PayGradeModel> _payGrades = new List<PayGradeModel>();
    private TenantSettingModel _tenantSettingsModel = new();
    private Blazorise.Modal? _modalRef;
    private ConfirmationModal? _confirmModalRef;

    /// <summary>
    /// A copy of the edited pay grade, so a cancelled edit leaves the list untouched.
    /// </summary>
    private PayGradeModel _form = new();
    private PayGradeModel? _selectedModel;

    protected override async Task OnInitializedAsync()
    {
        _loading = true;
        _tenantSettingsModel = await AppDataService.GetTenantSettingAsync(false);
        await RefreshDataAsync();
        _loading = false;
    }

    /// <summary>
    /// Forces a fetch, which also refreshes the service's cache other pages read.
    /// </summary>
    private async Task RefreshDataAsync()
    {
        _payGrades = await AppDataService.GetPayGradesAsync(true) ?? new List<PayGradeModel>();
    }

    private async Task OpenAsync(PayGradeModel payGrade)
    {
        _form = JsonSerializer.Deserialize<PayGradeModel>(JsonSerializer.Serialize(payGrade))!;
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
            ? await AppDataService.CreatePayGradeAsync(_form)
            : await AppDataService.UpdatePayGradeAsync(_form);
        if (saved != null)
        {
            await _modalRef!.Hide();
            await RefreshDataAsync();
        }
        _loading = false;
    }

    private async Task ConfirmDeleteAsync(PayGradeModel payGrade)
    {
        _selectedModel = payGrade;
        await _confirmModalRef!.ShowAsync();
    }

    private async Task DeleteAsync()
    {
        _loading = true;
        await AppDataService.DeletePayGradeAsync(_selectedModel!);
        await RefreshDataAsync();
        _loading = false;
    }
}
