/*
 * Plugs the service's shift-config calls into SettingsListPage, which holds the list, the edit
 * copy, and the save, delete and reload flow.
 */
using BelriDex.Shared.Models.Settings;
using BelriDex.Client.Pages.Setting.Components;

namespace BelriDex.Client.Pages.Setting;

/// <summary>
/// Shift configs (named working hours) the shift planner offers: list, add, edit and delete.
/// </summary>
public partial class ShiftConfigs : SettingsListPage<ShiftConfigModel>
{
    protected override Task<ICollection<ShiftConfigModel>?> LoadAsync() => AppDataService.GetShiftConfigsAsync(true);
    /// <summary>
    /// An unsaved config has Id 0, so SaveAsync sends it to CreateAsync; any other id goes to
    /// UpdateAsync.
    /// </summary>
    protected override bool IsNew(ShiftConfigModel model) => model.Id == 0;
    protected override Task<ShiftConfigModel?> CreateAsync(ShiftConfigModel model) => AppDataService.CreateShiftConfigAsync(model);
    protected override Task<ShiftConfigModel?> UpdateAsync(ShiftConfigModel model) => AppDataService.UpdateShiftConfigAsync(model);
    /// <summary>
    /// DeleteAsync reloads the list after this call, whether or not the removal succeeded.
    /// </summary>
    protected override Task RemoveAsync(ShiftConfigModel model) => AppDataService.RemoveShiftConfigAsync(model);
}
