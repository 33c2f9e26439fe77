/*
 * Declares the asynchronous contract the client uses for tenant-wide reference data: seasons,
 * shift configurations, lesson pricings, email templates, pay grades, tenant settings, course
 * extras and generating events over a date range. Most collection reads take an optional force
 * flag that defaults to false. Creates and updates return the resulting model, and most removals
 * report success as a bool. IsMobile and SetIsMobile are the only synchronous members.
 */
namespace BelriDex.Client.Services;

using BelriDex.Shared.Enums;
using BelriDex.Shared.Models.Course;
using BelriDex.Shared.Models.Event;
using BelriDex.Shared.Models.Settings;

public interface IAppDataService
{
    /// <summary>
    /// Returns the shift configurations as a dictionary keyed by int, a lookup form that sits
    /// alongside the collection from GetShiftConfigsAsync.
    /// </summary>
    Task<Dictionary<int, ShiftConfigModel>> GetShiftConfigDictionaryAsync();

    Task<SeasonModel> GetCurrentSeasonAsync();

    Task<SeasonModel> GetSeasonByDateAsync(DateTime date);

    Task<ICollection<SeasonModel>> GetSeasonsAsync(bool force = false);
    Task<bool> RemoveSeasonAsync(SeasonModel selectedModel);
    Task<SeasonModel> CreateSeasonAsync(SeasonModel item);
    Task<SeasonModel> UpdateSeasonAsync(SeasonModel item);

    Task<ICollection<ShiftConfigModel>> GetShiftConfigsAsync(bool force = false);
    Task<ShiftConfigModel> UpdateShiftConfigAsync(ShiftConfigModel model);
    Task<ShiftConfigModel> CreateShiftConfigAsync(ShiftConfigModel model);
    Task<bool> RemoveShiftConfigAsync(ShiftConfigModel model);

    Task<ICollection<LessonPricingModel>> GetLessonPricingsAsync(bool force = false);
    Task<LessonPricingModel> UpdateLessonPricingAsync(LessonPricingModel model);
    Task<LessonPricingModel> CreateLessonPricingAsync(LessonPricingModel model);
    Task<bool> RemoveLessonPricingAsync(LessonPricingModel model);

    Task<ICollection<EmailTemplateModel>> GetEmailTemplatesAsync();
    Task<EmailTemplateModel> CreateEmailTemplate(EmailTemplateModel model);
    Task<EmailTemplateModel> UpdateEmailTemplate(EmailTemplateModel model);
    Task<EmailTemplateModel> PreviewEmailTemplate(EmailTemplateModel model);
    /// <summary>
    /// Unlike the other template members, this one takes only an id and returns a
    /// ValueTask&lt;bool&gt;, so callers get a success flag rather than a model.
    /// </summary>
    ValueTask<bool> DeleteEmailTemplateAsync(int id);
    Task<ICollection<PayGradeModel>> GetPayGradesAsync(bool force = false);
    Task<PayGradeModel> CreatePayGradeAsync(PayGradeModel model);
    Task<PayGradeModel> UpdatePayGradeAsync(PayGradeModel model);
    Task<bool> DeletePayGradeAsync(PayGradeModel model);

    Task<TenantSettingModel> GetTenantSettingAsync(bool force = false);
    Task<TenantSettingModel> UpdateTenantSettingAsync(TenantSettingModel model);
    /// <summary>
    /// Returns a plain array of DisciplineType values rather than a collection of models.
    /// </summary>
    Task<DisciplineType[]> GetEnabledDisciplines();
    bool IsMobile();
    void SetIsMobile(bool value);
    /// <summary>
    /// Takes the image as a MemoryStream plus a name and returns the updated tenant setting, so
    /// callers can refresh their settings from the result.
    /// </summary>
    Task<TenantSettingModel> UpdatePublicImageAsync(string name, MemoryStream data);
    Task<TenantSettingModel> UpdateInvoiceLogoAsync(string name, MemoryStream data);

    Task<ICollection<CourseExtraModel>> GetCourseExtrasAsync(bool force = false);
    Task<CourseExtraModel> UpdateCourseExtraAsync(CourseExtraModel model);
    Task<CourseExtraModel> CreateCourseExtraAsync(CourseExtraModel model);
    Task<bool> RemoveCourseExtraAsync(CourseExtraModel model);

    /// <summary>
    /// Returns the collection of events produced for the range from start to end.
    /// </summary>
    Task<ICollection<EventModel>> CreateZeroTempEventsAsync(DateTime start, DateTime end);
}
