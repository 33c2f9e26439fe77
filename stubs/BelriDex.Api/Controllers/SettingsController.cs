// Stand-in for the missing BelriDex backend: settings routes (tenant settings and images, lesson types and
// pricings, seasons, shift configs, e-mail templates and their preview, pay grades, course extras).
using BelriDex.Api.Data;
using BelriDex.Shared.Enums;
using BelriDex.Shared.Models.Course;
using BelriDex.Shared.Models.Settings;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;

namespace BelriDex.Api.Controllers;

/// <summary>The <c>/api/settings</c> routes; reads for every signed-in user, writes for administrators.</summary>
[Route("api/settings")]
public class SettingsController : ApiControllerBase
{
    // ---------------- tenant ----------------

    /// <summary>The tenant settings.</summary>
    [HttpGet("tenant")]
    public IActionResult GetTenantSetting()
    {
        lock (Db.Sync) return Ok(Db.Settings);
    }

    /// <summary>Stores all settable fields; list values are kept with the server's newline.</summary>
    [HttpPut("tenant")]
    public IActionResult UpdateTenantSetting([FromBody] TenantSettingModel model)
    {
        if (!IsAdmin) return Forbidden();
        if (model is null) return Fail(400, "E_VALIDATION", "Asetukset puuttuvat");
        model.CourseGroup1Values = Normalise(model.CourseGroup1Values);
        model.CourseGroup2Values = Normalise(model.CourseGroup2Values);
        model.CourseGroup3Values = Normalise(model.CourseGroup3Values);
        model.PaymentMethodsValues = Normalise(model.PaymentMethodsValues);
        model.InstructorGroupValues = Normalise(model.InstructorGroupValues);
        lock (Db.Sync)
        {
            model.Id = Db.Settings.Id;
            Db.Settings = model;
            return Ok(Db.Settings);
        }
    }

    /// <summary>Saves the public header image and points <c>PublicHeaderImageUrl</c> at it.</summary>
    [HttpPost("tenant/public-image")]
    public async Task<IActionResult> UploadPublicImage(IFormFile file)
    {
        if (!IsAdmin) return Forbidden();
        if (file is null || file.Length == 0) return Fail(400, "E_VALIDATION", "Tiedosto puuttuu");
        using var stream = new MemoryStream();
        await file.CopyToAsync(stream);
        var name = $"{Guid.NewGuid():N}{Path.GetExtension(file.FileName)}";
        lock (Db.Sync)
        {
            Db.PublicImages[name] = (stream.ToArray(), string.IsNullOrEmpty(file.ContentType) ? "application/octet-stream" : file.ContentType);
            Db.Settings.PublicHeaderImageUrl = $"{Request.Scheme}://{Request.Host}/api/settings/tenant/public-image/{name}";
            return Ok(Db.Settings);
        }
    }

    /// <summary>Serves an uploaded public image (anonymous, it is shown on public pages).</summary>
    [AllowAnonymous]
    [HttpGet("tenant/public-image/{name}")]
    public IActionResult GetPublicImage(string name)
    {
        lock (Db.Sync)
        {
            if (!Db.PublicImages.TryGetValue(name, out var image)) return Fail(404, "E_NOT_FOUND", $"Image {name} not found");
            return File(image.Data, image.ContentType);
        }
    }

    /// <summary>Stores the invoice logo as base64; other settings stay.</summary>
    [HttpPost("tenant/invoice-logo")]
    public async Task<IActionResult> UploadInvoiceLogo(IFormFile file)
    {
        if (!IsAdmin) return Forbidden();
        if (file is null || file.Length == 0) return Fail(400, "E_VALIDATION", "Tiedosto puuttuu");
        using var stream = new MemoryStream();
        await file.CopyToAsync(stream);
        lock (Db.Sync)
        {
            Db.Settings.InvoiceLogoBase64 = Convert.ToBase64String(stream.ToArray());
            return Ok(Db.Settings);
        }
    }

    private string? UserName => User.FindFirst("name")?.Value;

    private static string? Normalise(string? values) =>
        values?.Replace("\r\n", "\n").Replace("\n", Environment.NewLine);

    // ---------------- lesson types and pricings ----------------

    /// <summary>
    /// Lesson types. (guess) No caller fixes the source: one row per enabled discipline and active pricing,
    /// StudentCount = the pricing's MaxPax, Price = its BasePrice.
    /// </summary>
    [HttpGet("lesson-types")]
    public IActionResult GetLessonTypes()
    {
        lock (Db.Sync)
        {
            var list = Db.Settings.GetEnabledDisciplineTypes()
                .SelectMany(d => Db.LessonPricings.Where(p => p.Active).Select(p => new LessonModel
                {
                    Discipline = d,
                    Duration = p.Duration,
                    StudentCount = p.MaxPax,
                    Price = p.BasePrice
                })).ToList();
            return Ok(list);
        }
    }

    /// <summary>All lesson pricings, inactive ones too.</summary>
    [HttpGet("lesson-pricings")]
    public IActionResult GetLessonPricings()
    {
        lock (Db.Sync) return Ok(Db.LessonPricings.ToList());
    }

    /// <summary>New pricing; IsDefault clears the others' flag.</summary>
    [HttpPost("lesson-pricings")]
    public IActionResult CreateLessonPricing([FromBody] CreateLessonPricing model)
    {
        if (!IsAdmin) return Forbidden();
        if (model is null) return Fail(400, "E_VALIDATION", "Hinnoittelu puuttuu");
        var pricing = Db.Copy<LessonPricingModel>(model);
        // (guess) A PayDuration left at zero defaults to the Duration.
        if (pricing.PayDuration == 0) pricing.PayDuration = pricing.Duration;
        lock (Db.Sync)
        {
            pricing.Id = Db.NextId();
            Db.LessonPricings.Add(pricing);
            KeepOneDefault(pricing);
            return Ok(pricing);
        }
    }

    /// <summary>Updates a pricing; exactly one stays the default.</summary>
    [HttpPut("lesson-pricings/{id:int}")]
    public IActionResult UpdateLessonPricing(int id, [FromBody] UpdateLessonPricing model)
    {
        if (!IsAdmin) return Forbidden();
        if (model is null) return Fail(400, "E_VALIDATION", "Hinnoittelu puuttuu");
        lock (Db.Sync)
        {
            var index = Db.LessonPricings.FindIndex(p => p.Id == id);
            if (index < 0) return NotFoundError(nameof(LessonPricingModel), id);
            var pricing = Db.Copy<LessonPricingModel>(model);
            pricing.Id = id;
            if (pricing.PayDuration == 0) pricing.PayDuration = pricing.Duration;
            Db.LessonPricings[index] = pricing;
            KeepOneDefault(pricing);
            return Ok(pricing);
        }
    }

    /// <summary>
    /// Removes a pricing. (guess) A pricing used by events is deactivated instead; the only default is
    /// never removed.
    /// </summary>
    [HttpDelete("lesson-pricings/{id:int}")]
    public IActionResult DeleteLessonPricing(int id)
    {
        if (!IsAdmin) return Forbidden();
        lock (Db.Sync)
        {
            var pricing = Db.LessonPricings.FirstOrDefault(p => p.Id == id);
            if (pricing is null) return NotFoundError(nameof(LessonPricingModel), id);
            if (pricing.IsDefault) return Fail(409, "E_CONFLICT", "Oletushinnoittelua ei voi poistaa");
            if (Db.Events.Any(e => e.LessonPricingId == id)) pricing.Active = false;
            else Db.LessonPricings.Remove(pricing);
            return Ok();
        }
    }

    private void KeepOneDefault(LessonPricingModel changed)
    {
        if (changed.IsDefault)
        {
            foreach (var other in Db.LessonPricings.Where(p => p != changed)) other.IsDefault = false;
        }
        else if (!Db.LessonPricings.Any(p => p.IsDefault))
        {
            changed.IsDefault = true;
        }
    }

    // ---------------- seasons ----------------

    /// <summary>All seasons.</summary>
    [HttpGet("seasons")]
    public IActionResult GetSeasons()
    {
        lock (Db.Sync) return Ok(Db.Seasons.OrderBy(s => s.Start).ToList());
    }

    /// <summary>New season; Start after End or an overlap is <c>E_SEASON_CONFLICT</c>.</summary>
    [HttpPost("seasons")]
    public IActionResult CreateSeason([FromBody] SeasonModel model)
    {
        if (!IsAdmin) return Forbidden();
        if (model is null) return Fail(400, "E_VALIDATION", "Kausi puuttuu");
        lock (Db.Sync)
        {
            if (SeasonConflicts(model, 0)) return Fail(409, "E_SEASON_CONFLICT", "Kausi on päällekkäin toisen kauden kanssa");
            model.Id = Db.NextId();
            Db.Seasons.Add(model);
            return Ok(model);
        }
    }

    /// <summary>Updates a season with the same checks.</summary>
    [HttpPut("seasons/{id:int}")]
    public IActionResult UpdateSeason([FromBody] SeasonModel model, int id)
    {
        if (!IsAdmin) return Forbidden();
        if (model is null) return Fail(400, "E_VALIDATION", "Kausi puuttuu");
        lock (Db.Sync)
        {
            var index = Db.Seasons.FindIndex(s => s.Id == id);
            if (index < 0) return NotFoundError(nameof(SeasonModel), id);
            if (SeasonConflicts(model, id)) return Fail(409, "E_SEASON_CONFLICT", "Kausi on päällekkäin toisen kauden kanssa");
            model.Id = id;
            Db.Seasons[index] = model;
            return Ok(model);
        }
    }

    /// <summary>Removes a season. (guess) Its shift plans and wishes go with it.</summary>
    [HttpDelete("seasons/{id:int}")]
    public IActionResult DeleteSeason(int id)
    {
        if (!IsAdmin) return Forbidden();
        lock (Db.Sync)
        {
            var season = Db.Seasons.FirstOrDefault(s => s.Id == id);
            if (season is null) return NotFoundError(nameof(SeasonModel), id);
            var planIds = Db.ShiftPlans.Where(p => p.SeasonId == id).Select(p => p.Plan.Id).ToHashSet();
            Db.ShiftWishes.RemoveAll(w => planIds.Contains(w.ShiftPlanId));
            Db.ShiftPlans.RemoveAll(p => p.SeasonId == id);
            Db.Seasons.Remove(season);
            return Ok();
        }
    }

    private bool SeasonConflicts(SeasonModel model, int ownId) =>
        model.Start > model.End ||
        Db.Seasons.Any(s => s.Id != ownId && s.Start <= model.End && model.Start <= s.End);

    // ---------------- shift configs ----------------

    /// <summary>All shift configs.</summary>
    [HttpGet("shift-configs")]
    public IActionResult GetShiftConfigs()
    {
        lock (Db.Sync) return Ok(Db.ShiftConfigs.ToList());
    }

    /// <summary>New shift config.</summary>
    [HttpPost("shift-configs")]
    public IActionResult CreateShiftConfig([FromBody] CreateShiftConfigRequest model)
    {
        if (!IsAdmin) return Forbidden();
        if (model is null) return Fail(400, "E_VALIDATION", "Vuoroasetus puuttuu");
        var config = Db.Copy<ShiftConfigModel>(model);
        lock (Db.Sync)
        {
            config.Id = Db.NextId();
            Db.ShiftConfigs.Add(config);
            return Ok(config);
        }
    }

    /// <summary>Updates a shift config.</summary>
    [HttpPut("shift-configs/{id:int}")]
    public IActionResult UpdateShiftConfig([FromBody] ShiftConfigModel model, int id)
    {
        if (!IsAdmin) return Forbidden();
        if (model is null) return Fail(400, "E_VALIDATION", "Vuoroasetus puuttuu");
        lock (Db.Sync)
        {
            var index = Db.ShiftConfigs.FindIndex(c => c.Id == id);
            if (index < 0) return NotFoundError(nameof(ShiftConfigModel), id);
            model.Id = id;
            Db.ShiftConfigs[index] = model;
            return Ok(model);
        }
    }

    /// <summary>Removes a shift config. (guess) One used by shift plans is deactivated instead.</summary>
    [HttpDelete("shift-configs/{id:int}")]
    public IActionResult DeleteShiftConfig(int id)
    {
        if (!IsAdmin) return Forbidden();
        lock (Db.Sync)
        {
            var config = Db.ShiftConfigs.FirstOrDefault(c => c.Id == id);
            if (config is null) return NotFoundError(nameof(ShiftConfigModel), id);
            if (Db.ShiftPlans.Any(p => p.Plan.ShiftConfigId == id)) config.Active = false;
            else Db.ShiftConfigs.Remove(config);
            return Ok();
        }
    }

    // ---------------- e-mail templates ----------------

    /// <summary>All e-mail templates.</summary>
    [HttpGet("email-templates")]
    public IActionResult GetEmailTemplates()
    {
        lock (Db.Sync) return Ok(Db.EmailTemplates.ToList());
    }

    /// <summary>New template: Name, Subject and Body required; one template per single-use type.</summary>
    [HttpPost("email-templates")]
    public IActionResult CreateEmailTemplate([FromBody] EmailTemplateModel model)
    {
        if (!IsAdmin) return Forbidden();
        var invalid = CheckTemplate(model, 0);
        if (invalid is not null) return invalid;
        lock (Db.Sync)
        {
            model.Id = Db.NextId();
            model.Created = model.Modified = DateTime.Now;
            model.CreatedBy = model.ModifiedBy = UserName;
            Db.EmailTemplates.Add(model);
            return Ok(model);
        }
    }

    /// <summary>Updates a template with the same checks.</summary>
    [HttpPut("email-templates/{id:int}")]
    public IActionResult UpdateEmailTemplate([FromBody] EmailTemplateModel model, int id)
    {
        if (!IsAdmin) return Forbidden();
        lock (Db.Sync)
        {
            var index = Db.EmailTemplates.FindIndex(t => t.Id == id);
            if (index < 0) return NotFoundError(nameof(EmailTemplateModel), id);
            var invalid = CheckTemplate(model, id);
            if (invalid is not null) return invalid;
            var old = Db.EmailTemplates[index];
            model.Id = id;
            model.Created = old.Created;
            model.CreatedBy = old.CreatedBy;
            model.Modified = DateTime.Now;
            model.ModifiedBy = UserName;
            Db.EmailTemplates[index] = model;
            return Ok(model);
        }
    }

    /// <summary>Removes a template.</summary>
    [HttpDelete("email-templates/{id:int}")]
    public IActionResult DeleteEmailTemplate(int id)
    {
        if (!IsAdmin) return Forbidden();
        lock (Db.Sync)
        {
            if (Db.EmailTemplates.RemoveAll(t => t.Id == id) == 0) return NotFoundError(nameof(EmailTemplateModel), id);
            return Ok();
        }
    }

    /// <summary>
    /// Copy of the template with the placeholders merged; nothing is stored. (guess) The data merged is the
    /// newest stored course and its first participant, and the reference number and due date those of the
    /// next invoice; with no course stored the course and participant placeholders stay as written.
    /// </summary>
    [HttpPost("email-templates/preview")]
    public IActionResult PreviewEmailTemplate([FromBody] EmailTemplateModel model)
    {
        if (model is null) return Fail(400, "E_VALIDATION", "Pohja puuttuu");
        lock (Db.Sync)
        {
            var course = Db.Courses.OrderByDescending(c => c.Start).FirstOrDefault();
            var participant = course is null ? null : Db.CourseParticipants.FirstOrDefault(p => p.CourseId == course.Id);
            var preview = Db.Copy<EmailTemplateModel>(model);
            preview.Subject = Db.MergeCourseText(model.Subject, course, participant, true);
            preview.Body = Db.MergeCourseText(model.Body, course, participant, true);
            return Ok(preview);
        }
    }

    private IActionResult? CheckTemplate(EmailTemplateModel model, int ownId)
    {
        if (model is null || string.IsNullOrWhiteSpace(model.Name) || string.IsNullOrWhiteSpace(model.Subject) || string.IsNullOrWhiteSpace(model.Body))
            return Fail(400, "E_VALIDATION", "Nimi, otsikko ja teksti ovat pakollisia");
        // CombinedReminder and ExamSingleUserAllowed may each have only one template.
        lock (Db.Sync)
        {
            if (model.TemplateType is EmailTemplateType.CombinedReminder or EmailTemplateType.ExamSingleUserAllowed &&
                Db.EmailTemplates.Any(t => t.Id != ownId && t.TemplateType == model.TemplateType))
                return Fail(409, "E_CONFLICT", "Tämän tyyppinen pohja on jo olemassa");
        }
        return null;
    }

    // ---------------- pay grades ----------------

    /// <summary>All pay grades.</summary>
    [HttpGet("pay-grades")]
    public IActionResult GetPayGrades()
    {
        lock (Db.Sync) return Ok(Db.PayGrades.ToList());
    }

    /// <summary>New pay grade.</summary>
    [HttpPost("pay-grades")]
    public IActionResult CreatePayGrade([FromBody] PayGradeModel model)
    {
        if (!IsAdmin) return Forbidden();
        if (model is null) return Fail(400, "E_VALIDATION", "Palkkaluokka puuttuu");
        lock (Db.Sync)
        {
            model.Id = Db.NextId();
            Db.PayGrades.Add(model);
            return Ok(model);
        }
    }

    /// <summary>Updates a pay grade.</summary>
    [HttpPut("pay-grades/{id:int}")]
    public IActionResult UpdatePayGrade([FromBody] PayGradeModel model, int id)
    {
        if (!IsAdmin) return Forbidden();
        if (model is null) return Fail(400, "E_VALIDATION", "Palkkaluokka puuttuu");
        lock (Db.Sync)
        {
            var index = Db.PayGrades.FindIndex(p => p.Id == id);
            if (index < 0) return NotFoundError(nameof(PayGradeModel), id);
            model.Id = id;
            Db.PayGrades[index] = model;
            return Ok(model);
        }
    }

    /// <summary>Removes a pay grade. (guess) One assigned to an instructor is deactivated instead.</summary>
    [HttpDelete("pay-grades/{id:int}")]
    public IActionResult DeletePayGrade(int id)
    {
        if (!IsAdmin) return Forbidden();
        lock (Db.Sync)
        {
            var grade = Db.PayGrades.FirstOrDefault(p => p.Id == id);
            if (grade is null) return NotFoundError(nameof(PayGradeModel), id);
            if (Db.Users.Any(u => u.Profile.PayGrades?.Any(g => g.PayGradeId == id) == true)) grade.Active = false;
            else Db.PayGrades.Remove(grade);
            return Ok();
        }
    }

    // ---------------- course extras ----------------

    /// <summary>The course extras catalogue.</summary>
    [HttpGet("course-extras")]
    public IActionResult GetCourseExtras()
    {
        lock (Db.Sync) return Ok(Db.CourseExtras.ToList());
    }

    /// <summary>New course extra.</summary>
    [HttpPost("course-extras")]
    public IActionResult CreateCourseExtra([FromBody] CourseExtraModel model)
    {
        if (!IsAdmin) return Forbidden();
        if (model is null) return Fail(400, "E_VALIDATION", "Lisäpalvelu puuttuu");
        lock (Db.Sync)
        {
            model.Id = Db.NextId();
            Db.CourseExtras.Add(model);
            return Ok(model);
        }
    }

    /// <summary>Updates a course extra.</summary>
    [HttpPut("course-extras/{id:int}")]
    public IActionResult UpdateCourseExtra(int id, [FromBody] CourseExtraModel model)
    {
        if (!IsAdmin) return Forbidden();
        if (model is null) return Fail(400, "E_VALIDATION", "Lisäpalvelu puuttuu");
        lock (Db.Sync)
        {
            var index = Db.CourseExtras.FindIndex(e => e.Id == id);
            if (index < 0) return NotFoundError(nameof(CourseExtraModel), id);
            model.Id = id;
            Db.CourseExtras[index] = model;
            return Ok(model);
        }
    }

    /// <summary>Removes a course extra with its links to courses and participants.</summary>
    [HttpDelete("course-extras/{id:int}")]
    public IActionResult DeleteCourseExtra(int id)
    {
        if (!IsAdmin) return Forbidden();
        lock (Db.Sync)
        {
            if (Db.CourseExtras.RemoveAll(e => e.Id == id) == 0) return NotFoundError(nameof(CourseExtraModel), id);
            foreach (var links in Db.CourseExtraLinks.Values) links.Remove(id);
            foreach (var participant in Db.CourseParticipants) participant.Extras?.Remove(id);
            return Ok();
        }
    }
}
