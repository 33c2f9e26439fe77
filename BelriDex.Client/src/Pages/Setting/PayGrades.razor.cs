/*
 * Fits the shared settings list page to pay grades: the base class runs loading, the edit modal
 * and deletion, and each override forwards to one app data service call.
 */
using BelriDex.Shared.Models.Settings;
using BelriDex.Client.Pages.Setting.Components;

namespace BelriDex.Client.Pages.Setting;

/// <summary>
/// Pay grades the instructor form assigns: list, add, edit and delete.
/// </summary>
public partial class PayGrades : SettingsListPage<PayGradeModel>
{
    protected override Task<ICollection<PayGradeModel>?> LoadAsync() => AppDataService.GetPayGradesAsync(true);
    /// <summary>
    /// An Id of 0 routes the save to CreatePayGradeAsync; any other Id goes to UpdatePayGradeAsync.
    /// </summary>
    protected override bool IsNew(PayGradeModel model) => model.Id == 0;
    protected override Task<PayGradeModel?> CreateAsync(PayGradeModel model) => AppDataService.CreatePayGradeAsync(model);
    protected override Task<PayGradeModel?> UpdateAsync(PayGradeModel model) => AppDataService.UpdatePayGradeAsync(model);
    protected override Task RemoveAsync(PayGradeModel model) => AppDataService.DeletePayGradeAsync(model);
}
