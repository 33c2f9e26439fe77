/*
 * Fits the shared settings list page to lesson pricings, forwarding each list, create, update and
 * remove step to the app data service, and adds a label for the lesson type.
 */
using BelriDex.Shared.Enums;
using BelriDex.Shared.Models.Settings;
using BelriDex.Client.Pages.Setting.Components;

namespace BelriDex.Client.Pages.Setting;

/// <summary>
/// Lesson pricings (products) offered in the booking modal: list, add, edit and delete.
/// </summary>
public partial class Prices : SettingsListPage<LessonPricingModel>
{
    protected override Task<ICollection<LessonPricingModel>?> LoadAsync() => AppDataService.GetLessonPricingsAsync(true);
    /// <summary>
    /// An Id of 0 makes SaveAsync in the base class call CreateAsync instead of UpdateAsync.
    /// </summary>
    protected override bool IsNew(LessonPricingModel model) => model.Id == 0;
    protected override Task<LessonPricingModel?> CreateAsync(LessonPricingModel model) => AppDataService.CreateLessonPricingAsync(model);
    protected override Task<LessonPricingModel?> UpdateAsync(LessonPricingModel model) => AppDataService.UpdateLessonPricingAsync(model);
    protected override Task RemoveAsync(LessonPricingModel model) => AppDataService.RemoveLessonPricingAsync(model);

    /// <summary>
    /// Only EventType.Group gets the first label; every other value, whatever it is, gets the
    /// second.
    /// </summary>
    private static string TypeName(EventType type) => type == EventType.Group ? "Ryhmätunti" : "Yksityistunti";
}
