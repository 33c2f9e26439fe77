/*
 * Keeps client-side copies of tenant reference data (seasons, shift configs, lesson pricings, pay
 * grades, course extras and tenant settings) and forwards create, update and delete calls for them
 * to the API client. A cached getter fetches when nothing is stored or when force is true, and
 * otherwise returns the stored collection. Mutations other than UpdateTenantSettingAsync leave
 * those caches untouched, so callers pass force afterwards to see their changes. Every API call
 * goes through the base class's TryExecuteApiMethod, together with an English and a Finnish error
 * message. Mobile detection is also exposed: it comes from a JS interop call, or from a settable
 * flag in development.
 */
using BelriDex.Shared;
using BelriDex.Shared.ApiClient;
using BelriDex.Shared.Enums;
using BelriDex.Shared.Models;
using BelriDex.Shared.Models.Course;
using BelriDex.Shared.Models.Event;
using BelriDex.Shared.Models.Settings;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.AspNetCore.Components.WebAssembly.Hosting;
using Microsoft.Extensions.Localization;
using Microsoft.JSInterop;
using Sotsera.Blazor.Toaster;

namespace BelriDex.Client.Services
{
    public class AppDataService : BaseService, IAppDataService
    {
        /// <summary>
        /// Cached results. A null value means nothing is loaded yet, and the next Get call fetches
        /// again.
        /// </summary>
        private ICollection<SeasonModel> _seasons;
        private ICollection<ShiftConfigModel> _shiftConfigs;
        /// <summary>
        /// jsRuntime and hostEnvironment are kept here for IsMobile. The other dependencies go to
        /// BaseService, which supplies the Api and Toaster members used below.
        /// </summary>
        public AppDataService(
            IBelriDexApiClient api,
            IJSRuntime jsRuntime,
            ILogger<AppDataService> logger,
            IWebAssemblyHostEnvironment hostEnvironment,
            NavigationManager navigationManager,
            IToaster toaster,
            IStringLocalizer<Global> localizer
        ) : base(navigationManager, api, logger, toaster, localizer)
        {
            _jsRuntime = jsRuntime;
            _hostEnvironment = hostEnvironment;
        }

        public async Task<ICollection<SeasonModel>> GetSeasonsAsync(bool force = false)
        {
            // If the call yields null, that null is stored, so the next call without force tries
            // the API again.
            if (_seasons == null || force) _seasons = await TryExecuteApiMethod<SeasonModel>(() => Api.GetSeasonsAsync(), "Error while fetching Seasons", "Kausien haku ei onnistunut");
            return _seasons;
        }

        public async Task<ICollection<ShiftConfigModel>> GetShiftConfigsAsync(bool force = false)
        {
            if (_shiftConfigs == null || force) _shiftConfigs = await TryExecuteApiMethod<ShiftConfigModel>(() => Api.GetShiftConfigsAsync(), "Error while fetching ShiftConfigs", "Vuoroasetusen haku ei onnistunut");
            return _shiftConfigs;
        }

        public async Task<SeasonModel> GetCurrentSeasonAsync()
        {
            // SingleOrDefault yields null when no season is flagged IsCurrent and throws
            // InvalidOperationException when more than one is.
            var retVal = (await GetSeasonsAsync()).SingleOrDefault(x => x.IsCurrent);
            if (retVal == null)
            {
                // RequireInteraction keeps the toast open until the user acts. A fixed SeasonModel
                // is then returned instead of null, so callers can still read Start, End and Name.
                Toaster.Error("Nykyistä kautta ei löydy! Varmista asetuksista, että nykyinen kausi on asettu. Ja nykyinen päivämäärä osuu aktiivisen kauden ajalle.", "Oops! Virhe!",opt => opt.RequireInteraction = true);
                return new SeasonModel() { Start = new DateTime(2000, 11, 1), End = new DateTime(2001, 10, 31), Name = "00/01" };
            }
            return retVal;
        }

        public async Task<SeasonModel> GetSeasonByDateAsync(DateTime date)
        {
            // Both ends are inclusive, and DateTime compares time of day too: if End is midnight
            // of the last day, noon that day is later than End and matches no season. Returns null
            // when no season covers the date; overlapping seasons make SingleOrDefault throw.
            return (await GetSeasonsAsync()).SingleOrDefault(x => x.Start <= date && x.End >= date);
        }

        public async Task<Dictionary<int, ShiftConfigModel>> GetShiftConfigDictionaryAsync()
        {
            // Loads the configs through the cached getter if needed, then keys them by Id;
            // ToDictionary throws ArgumentException when two configs share an Id.
            if (_shiftConfigs == null) _shiftConfigs = await GetShiftConfigsAsync();
            return _shiftConfigs.ToDictionary(x => x.Id);
        }

        /// <summary>
        /// Cache for GetLessonPricingsAsync, with the same null-means-unloaded rule as the fields
        /// above.
        /// </summary>
        private ICollection<LessonPricingModel> _lessonPricings;
        public async Task<ICollection<LessonPricingModel>> GetLessonPricingsAsync(bool force = false)
        {
            if (_lessonPricings == null || force) _lessonPricings = await TryExecuteApiMethod<LessonPricingModel>(() => Api.GetLessonPricingsAsync(), "Error while fetching LessonPricings", "Tuotteiden haku ei onnistunut");
            return _lessonPricings;
        }

        /// <summary>
        /// Not cached: every call reaches the API.
        /// </summary>
        public async Task<ICollection<EmailTemplateModel>> GetEmailTemplatesAsync()
        {
            return await TryExecuteApiMethod<EmailTemplateModel>(() => Api.GetEmailTemplatesAsync(), "Error while fetching EmailTemplates", "Sähköpostipohjien haku ei onnistunut");
        }

        public async Task<EmailTemplateModel> CreateEmailTemplate(EmailTemplateModel model)
        {
            return await TryExecuteApiMethod<EmailTemplateModel>(() => Api.CreateEmailTemplatesAsync(model), "Error while creating EmailTemplate", "Sähköpostipohjan luonti ei onnistunut");
        }

        public async Task<EmailTemplateModel> UpdateEmailTemplate(EmailTemplateModel model)
        {
            // The id is sent as a separate argument taken from the model, so model.Id must hold
            // the stored template's id.
            return await TryExecuteApiMethod<EmailTemplateModel>(() => Api.UpdateEmailTemplatesAsync(model, model.Id), "Error while updating EmailTemplate", "Sähköpostipohjan päivitys ei onnistunut");
        }

        public async Task<EmailTemplateModel> PreviewEmailTemplate(EmailTemplateModel model)
        {
            return await TryExecuteApiMethod<EmailTemplateModel>(() => Api.PreviewEmailTemplateAsync(model), "Error while previewing EmailTemplate", "Sähköpostipohjan esikatselu ei onnistunut");
        }

        public bool IsMobile()
        {
            // In development the answer is _isMobile, which is true until SetIsMobile changes it.
            // Elsewhere, the JS function mobileDetectInterop.isMobile is called synchronously;
            // this needs the runtime to be an IJSInProcessRuntime, as in WebAssembly, or the cast
            // throws InvalidCastException.
            return _hostEnvironment.IsDevelopment() ? _isMobile : ((IJSInProcessRuntime)_jsRuntime).Invoke<bool>("mobileDetectInterop.isMobile");
        }

        public void SetIsMobile(bool value)
        {
            _isMobile = value;
        }

        private IJSRuntime _jsRuntime;
        private IWebAssemblyHostEnvironment _hostEnvironment;
        /// <summary>
        /// Starts true, so development builds act as mobile until SetIsMobile(false) is called.
        /// </summary>
        private bool _isMobile = true;

        public async Task<LessonPricingModel> UpdateLessonPricingAsync(LessonPricingModel model)
        {
            // Each editable field is copied into the update DTO, and the id travels separately in
            // the call. A field added to LessonPricingModel is only sent once it is also copied
            // here and in CreateLessonPricingAsync.
            var update = new UpdateLessonPricing
            {
                Active = model.Active,
                AdditionalCost = model.AdditionalCost,
                BasePrice = model.BasePrice,
                Duration = model.Duration,
                PayDuration = model.PayDuration,
                MaxPax = model.MaxPax,
                MinPax = model.MinPax,
                Name = model.Name,
                IsDefault = model.IsDefault,
                EventType = model.EventType,
            };
            return await TryExecuteApiMethod<LessonPricingModel>(() => Api.UpdateLessonPricingAsync(model.Id, update), "Error while updating LessonPricing", "Hinnan päivitys ei onnistunut");
        }

        public async Task<bool> RemoveLessonPricingAsync(LessonPricingModel model)
        {
            return await TryExecuteApiMethod(() => Api.DeleteLessonPricingAsync(model.Id), "Error while deleting LessonPricing", "Hinnan poisto ei onnistunut");
        }

        public async Task<LessonPricingModel> CreateLessonPricingAsync(LessonPricingModel model)
        {
            // Same field copy as the update, without an id, since the server assigns it.
            var create = new CreateLessonPricing
            {
                Active = model.Active,
                AdditionalCost = model.AdditionalCost,
                BasePrice = model.BasePrice,
                Duration = model.Duration,
                PayDuration = model.PayDuration,
                MaxPax = model.MaxPax,
                MinPax = model.MinPax,
                Name = model.Name,
                IsDefault = model.IsDefault,
                EventType = model.EventType,
            };
            return await TryExecuteApiMethod<LessonPricingModel>(() => Api.CreateLessonPricingAsync(create), "Error while creating LessonPricing", "Hinnan luonti ei onnistunut");
        }

        private ICollection<PayGradeModel> _payGrades;
        public async Task<ICollection<PayGradeModel>> GetPayGradesAsync(bool force = false)
        {
            // Cache for pay grades; create, update and delete below don't refresh it, so pass
            // force afterwards.
            if (_payGrades == null || force) _payGrades = await TryExecuteApiMethod<PayGradeModel>(() => Api.GetPayGradesAsync(), "Error while fetching PayGrades", "Palkkatasojen haku ei onnistunut");
            return _payGrades;
        }

        public async Task<PayGradeModel> CreatePayGradeAsync(PayGradeModel model)
        {
            return await TryExecuteApiMethod<PayGradeModel>(() => Api.CreatePayGradeAsync(model), "Error while creating PayGrade", "Palkkatason luonti ei onnistunut");
        }

        public async Task<PayGradeModel> UpdatePayGradeAsync(PayGradeModel model)
        {
            return await TryExecuteApiMethod<PayGradeModel>(() => Api.UpdatePayGradeAsync(model, model.Id), "Error while updating PayGrade", "Palkkatason päivitys ei onnistunut");
        }

        public async Task<bool> DeletePayGradeAsync(PayGradeModel model)
        {
            return await TryExecuteApiMethod(() => Api.DeletePayGradeAsync(model.Id), "Error while deleting PayGrade", "Palkkatason poisto ei onnistunut");
        }

        public async Task<bool> RemoveSeasonAsync(SeasonModel model)
        {
            // _seasons still holds the removed season until GetSeasonsAsync(true) is called.
            return await TryExecuteApiMethod(() => Api.DeleteSeasonAsync(model.Id), "Error while deleting Season", "Kauden poisto ei onnistunut");
        }

        public async Task<SeasonModel> CreateSeasonAsync(SeasonModel model)
        {
            return await TryExecuteApiMethod<SeasonModel>(() => Api.CreateSeasonAsync(model), "Error while creating Season", "Kauden luonti ei onnistunut");
        }

        public async Task<SeasonModel> UpdateSeasonAsync(SeasonModel model)
        {
            return await TryExecuteApiMethod<SeasonModel>(() => Api.UpdateSeasonAsync(model, model.Id), "Error while updating Season", "Kauden päivitys ei onnistunut");
        }

        public async Task<bool> RemoveShiftConfigAsync(ShiftConfigModel model)
        {
            // Removal by id only; _shiftConfigs keeps the old entry until a forced reload.
            return await TryExecuteApiMethod(() => Api.DeleteShiftConfigAsync(model.Id), "Error while deleting ShiftConfig", "Kauden poisto ei onnistunut");
        }

        public async Task<ShiftConfigModel> CreateShiftConfigAsync(ShiftConfigModel model)
        {
            return await TryExecuteApiMethod<ShiftConfigModel>(() => Api.CreateShiftConfigAsync(model), "Error while creating ShiftConfig", "Kauden luonti ei onnistunut");
        }

        public async Task<ShiftConfigModel> UpdateShiftConfigAsync(ShiftConfigModel model)
        {
            return await TryExecuteApiMethod<ShiftConfigModel>(() => Api.UpdateShiftConfigAsync(model, model.Id), "Error while updating ShiftConfig", "Kauden päivitys ei onnistunut");
        }

        private TenantSettingModel _tenantSettingModel;

        public async Task<TenantSettingModel> GetTenantSettingAsync(bool force = false)
        {
            // Settings cache shared by GetEnabledDisciplines and any other reader of this
            // instance.
            if (_tenantSettingModel == null || force) _tenantSettingModel = await TryExecuteApiMethod<TenantSettingModel>(() => Api.GetTenantSettingAsync(), "Error while fetching TenantSettingModel", "Asetusten haku ei onnistunut");

            return _tenantSettingModel;
        }

        public async Task<TenantSettingModel> UpdateTenantSettingAsync(TenantSettingModel model)
        {
            // Stores whatever the call returns, so later calls to GetTenantSettingAsync without
            // force see the saved settings.
            _tenantSettingModel = await TryExecuteApiMethod<TenantSettingModel>(() => Api.UpdateTenantSettingAsync(model), "Error while updating TenantSetting", "Asetusten tallennus ei onnistunut");
            return _tenantSettingModel;
        }

        public async Task<DisciplineType[]> GetEnabledDisciplines()
        {
            // The array follows the order of the checks below. For example, with only EnableSki
            // and EnableFatbike set, the result is [Ski, Fatbike]; with no flags set, it is empty.
            List<DisciplineType> disciplines = new List<DisciplineType>();
            // Uses the cached settings, so a change saved through UpdateTenantSettingAsync is
            // picked up, but a change made elsewhere is not picked up until a forced fetch.
            var settings = await GetTenantSettingAsync();
            if (settings.EnableSki) disciplines.Add(DisciplineType.Ski);
            if (settings.EnableSnowboard) disciplines.Add(DisciplineType.Snowboard);
            if (settings.EnableTelemark) disciplines.Add(DisciplineType.Telemark);
            if (settings.EnableSkiFS) disciplines.Add(DisciplineType.SkiFS);
            if (settings.EnableSnowboardFS) disciplines.Add(DisciplineType.SnowboardFS);
            if (settings.EnableApplied) disciplines.Add(DisciplineType.Applied);
            if (settings.EnableClassicXC) disciplines.Add(DisciplineType.ClassicXC);
            if (settings.EnableSkateXC) disciplines.Add(DisciplineType.SkateXC);
            if (settings.EnableFatbike) disciplines.Add(DisciplineType.Fatbike);
            if (settings.EnableBikepark) disciplines.Add(DisciplineType.Bikepark);
            if (settings.EnableBikeparkFR) disciplines.Add(DisciplineType.BikeparkFR);
            return disciplines.ToArray();
        }

        public async Task<TenantSettingModel> UpdatePublicImageAsync(string name, MemoryStream data)
        {
            // The stream is wrapped with its name in a FileParameter and is not disposed here, so
            // the caller still owns it. The returned settings are not written to
            // _tenantSettingModel.
            return await TryExecuteApiMethod<TenantSettingModel>(() => Api.UploadImagePublicImageAsync(new FileParameter(data, name)), "Error while uploading public header image", "Kuvan upload ei onnistunut");
        }

        private ICollection<CourseExtraModel> _courseExtras;

        /// <summary>
        /// force has no default here, unlike the other cached getters, so every caller must pass
        /// it.
        /// </summary>
        public async Task<ICollection<CourseExtraModel>> GetCourseExtrasAsync(bool force)
        {
            if (_courseExtras == null || force) _courseExtras = await TryExecuteApiMethod<CourseExtraModel>(() => Api.GetCourseExtrasAsync(), "Error while fetching CourseExtras", "Kurssiextrojen haku ei onnistunut");
            return _courseExtras;
        }

        public async Task<CourseExtraModel> UpdateCourseExtraAsync(CourseExtraModel model)
        {
            return await TryExecuteApiMethod<CourseExtraModel>(() => Api.UpdateCourseExtraAsync(model.Id, model), "Error while updating CourseExtra", "Kurssiextran päivitys ei onnistunut");
        }

        public async Task<CourseExtraModel> CreateCourseExtraAsync(CourseExtraModel model)
        {
            return await TryExecuteApiMethod<CourseExtraModel>(() => Api.CreateCourseExtraAsync(model), "Error while creating CourseExtra", "Kurssiextran lisäys ei onnistunut");
        }

        public async Task<bool> RemoveCourseExtraAsync(CourseExtraModel model)
        {
            return await TryExecuteApiMethod(() => Api.DeleteCourseExtraAsync(model.Id), "Error while deleting CourseExtra", "Kurssiextran poisto ei onnistunut");
        }

        public async ValueTask<bool> DeleteEmailTemplateAsync(int id)
        {
            // Takes an id instead of a model and returns a ValueTask, but uses the same
            // bool-returning helper overload as the other deletes.
            return await TryExecuteApiMethod(() => Api.DeleteEmailTemplatesAsync(id), "Error while deleting EmailTemplate", "Sähköpostipohjan poisto ei onnistunut");
        }

        public async Task<TenantSettingModel> UpdateInvoiceLogoAsync(string name, MemoryStream data)
        {
            // Same upload path as UpdatePublicImageAsync; the result also bypasses the settings
            // cache.
            return await TryExecuteApiMethod<TenantSettingModel>(() => Api.UploadImageInvoiceLogoAsync(new FileParameter(data, name)), "Error while uploading logo image", "Kuvan upload ei onnistunut");
        }

        public async Task<ICollection<EventModel>> CreateZeroTempEventsAsync(DateTime start, DateTime end)
        {
            // Sends the start and end as a ZeroCompensationRequest and returns the events the API
            // computes for that range. Only generic error messages are passed here.
            return await TryExecuteApiMethod<EventModel>(() => Api.CalculateZeroCompensationAsync(new ZeroCompensationRequest()
            {
                Start = start,
                End = end,
            }), "Error", "Virhe");
        }
    }
}
