using BelriDex.Shared.Models.Settings;
using BelriDex.Client.Pages.Setting.Components;

namespace BelriDex.Client.Pages.Setting;

/// <summary>
/// Seasons the reports' season bar and the current-season lookups use: list, add, edit and delete.
/// The server refuses overlapping seasons; its message is shown by the service.
/// </summary>
public partial class Seasons : SettingsListPage<SeasonModel>
{
    protected override Task<ICollection<SeasonModel>?> LoadAsync() => AppDataService.GetSeasonsAsync(true);
    protected override bool IsNew(SeasonModel model) => model.Id == 0;
    protected override Task<SeasonModel?> CreateAsync(SeasonModel model) => AppDataService.CreateSeasonAsync(model);
    protected override Task<SeasonModel?> UpdateAsync(SeasonModel model) => AppDataService.UpdateSeasonAsync(model);
    protected override Task RemoveAsync(SeasonModel model) => AppDataService.RemoveSeasonAsync(model);

    /// <summary>
    /// A new season starts the day after the last one ends and lasts a year less a day.
    /// </summary>
    private Task AddAsync()
    {
        var start = _items.Any() ? _items.Max(x => x.End).Date.AddDays(1) : DateTime.Today;
        return OpenAsync(new SeasonModel { Start = start, End = start.AddYears(1).AddDays(-1) });
    }
}
