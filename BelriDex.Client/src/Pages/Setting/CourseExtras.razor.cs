using BelriDex.Shared.Models.Course;
using BelriDex.Client.Pages.Setting.Components;

namespace BelriDex.Client.Pages.Setting;

/// <summary>
/// Catalogue of the extras a course enrolment can add: list, add, edit and delete.
/// </summary>
public partial class CourseExtras : SettingsListPage<CourseExtraModel>
{
    protected override Task<ICollection<CourseExtraModel>?> LoadAsync() => AppDataService.GetCourseExtrasAsync(true);
    protected override bool IsNew(CourseExtraModel model) => model.Id == 0;
    protected override Task<CourseExtraModel?> CreateAsync(CourseExtraModel model) => AppDataService.CreateCourseExtraAsync(model);
    protected override Task<CourseExtraModel?> UpdateAsync(CourseExtraModel model) => AppDataService.UpdateCourseExtraAsync(model);
    protected override Task RemoveAsync(CourseExtraModel model) => AppDataService.RemoveCourseExtraAsync(model);
}
