/*
 * Drives the administrator settings pages with bUnit against the live test server and checks each
 * saved change through the API. Open signs in and then calls Show, which waits for a second render
 * and a given text before the test goes on. The modal helpers Fill, Save and Confirm work on
 * whichever modal carries the 'show' class, and Delete goes through that confirmation. Saves run
 * after a click on the renderer's side, so checks of server data retry with Eventually on the test
 * thread, while markup checks use WaitForAssertion. The last tests cover the underlying rules:
 * only one default pricing, overlapping seasons refused with a localized error, and discipline
 * colours kept in their own slots.
 */
using BelriDex.Client.Services;
using AngleSharp.Dom;
using BelriDex.Client.Pages.Setting;
using BelriDex.Shared.Enums;
using BelriDex.Shared.Models.Settings;
using BelriDex.Shared.Models.Shift;
using Microsoft.AspNetCore.Components.Forms;
using Sotsera.Blazor.Toaster;

namespace BelriDex.Tests.Jobs;

/// <summary>Settings jobs G1-G13 for administrators, then the rules they rest on.</summary>
public class SettingsTests : JobTest
{
    /// <summary>
    /// Twenty seconds, longer than the link and report tests use; it bounds both WaitForAssertion
    /// and Eventually here.
    /// </summary>
    private static readonly TimeSpan Wait = TimeSpan.FromSeconds(20);

    /// <summary>A 2x1 red PNG.</summary>
    private static readonly byte[] Png = Convert.FromBase64String(
        "iVBORw0KGgoAAAANSUhEUgAAAAIAAAABCAIAAAB7QOjdAAAADklEQVR4nGP4z8DAwMAAAAv/Af8Ht8iKAAAAAElFTkSuQmCC");

    /// <summary>
    /// Each read sends a fresh request to the server, so two uses make two requests.
    /// </summary>
    private TenantSettingModel Settings => Api.GetTenantSettingAsync().Result;

    /// <summary>
    /// scope is a CSS selector prefix such as '.modal.show', so a page button with the same label
    /// behind the modal is not picked.
    /// </summary>
    private static IElement Button<T>(IRenderedComponent<T> cut, string text, string scope = "") where T : IComponent =>
        cut.FindAll(scope + " button").First(b => b.TextContent.Trim() == text);

    /// <summary>The input (or textarea) number <paramref name="index"/> in the form row labelled <paramref name="label"/>.</summary>
    private static IElement Field<T>(IRenderedComponent<T> cut, string label, int index = 0, string kind = "input") where T : IComponent =>
        cut.FindAll("form .form-group.row").First(r => r.QuerySelector("label")!.TextContent.StartsWith(label)).QuerySelectorAll(kind)[index];

    /// <summary>Retries a check of the server's data on the test thread (not the renderer's) until it passes.</summary>
    private static void Eventually(Action check)
    {
        // Retries every 100 ms; the exception filter swallows failures only before the deadline,
        // after which the last assertion failure propagates.
        for (var end = DateTime.Now + Wait; ; Thread.Sleep(100))
        {
            try { check(); return; }
            catch when (DateTime.Now < end) { }
        }
    }

    private IRenderedComponent<T> Open<T>(string waitFor) where T : IComponent
    {
        // Signs in first, so a test that has to seed data through the API after signing in calls
        // Show directly instead.
        SignIn(Admin);
        return Show<T>(waitFor);
    }

    /// <summary>Renders a page and waits until it has loaded its data.</summary>
    private IRenderedComponent<T> Show<T>(string waitFor) where T : IComponent
    {
        var cut = Render<T>();
        // The first render comes before any data, and requiring a second one keeps static text
        // from satisfying the check early.
        cut.WaitForState(() => cut.RenderCount > 1, Wait);
        cut.WaitForAssertion(() => Assert.Contains(waitFor, cut.Markup), Wait);
        Idle(cut);
        return cut;
    }

    /// <summary>Fills the open modal's fields in order; null leaves one as it is.</summary>
    private static void Fill<T>(IRenderedComponent<T> cut, params string[] values) where T : IComponent =>
        JobTest.Fill(cut, ".modal.show .form-group input, .modal.show .form-group select, .modal.show .form-group textarea", values);

    private static void Save<T>(IRenderedComponent<T> cut, params string[] values) where T : IComponent
    {
        Fill(cut, values);
        Act(cut, () => Button(cut, "Tallenna", ".modal.show").Click());
    }

    /// <summary>Answers "Kyllä" in the confirmation once it shows.</summary>
    private static void Confirm<T>(IRenderedComponent<T> cut) where T : IComponent
    {
        // Button throws until the confirmation button exists, so this retry waits for it to
        // appear.
        cut.WaitForAssertion(() => Button(cut, "Kyllä", ".modal.show"), Wait);
        Act(cut, () => Button(cut, "Kyllä", ".modal.show").Click());
    }

    /// <summary>Deletes the table row showing <paramref name="name"/> through the confirmation.</summary>
    private static void Delete<T>(IRenderedComponent<T> cut, string name) where T : IComponent
    {
        // Clicks the first button in the first row that contains the name.
        Act(cut, () => cut.FindAll("tbody tr").First(r => r.TextContent.Contains(name)).QuerySelector("button")!.Click());
        Confirm(cut);
        cut.WaitForAssertion(() => Assert.DoesNotContain(name, cut.Find("tbody").TextContent), Wait);
    }

    [Fact]
    public void G1_tenant_settings_are_saved_and_read_back()
    {
        // The page is ready once the seeded company name shows.
        var cut = Open<TenantSettings>("Demo Hiihtokoulu");
        Act(cut, () => Field(cut, "Yrityksen").Input("Testikoulu Oy"));
        Act(cut, () => Field(cut, "Vuorotoiveet").Change(true));
        Act(cut, () => Field(cut, "Kauden pituus").Change("7"));
        Act(cut, () => Field(cut, "Maksutavat").Change(true));
        // The textarea in the payment-methods row takes the methods one per line.
        Act(cut, () => Field(cut, "Maksutavat", 0, "textarea").Input("Käteinen\nKortti"));
        Act(cut, () => cut.Find("form").Submit());
        // Eventually waits for the submit to reach the server, and the remaining fields are then
        // read from a single later fetch.
        Eventually(() => Assert.Equal("Testikoulu Oy", Settings.CompanyName));
        var saved = Settings;
        Assert.True(saved.EnableShiftWishes);
        Assert.Equal(7, saved.SeasonLength);
        Assert.Equal(new[] { "Käteinen", "Kortti" }, saved.PaymentMethodsValues.Split(Environment.NewLine));

        // A fresh render has to load the saved values back into the form.
        var again = Render<TenantSettings>();
        again.WaitForAssertion(() => Assert.Equal("Testikoulu Oy", Field(again, "Yrityksen").GetAttribute("value")), Wait);
        Assert.True(Field(again, "Vuorotoiveet").HasAttribute("checked"));
    }

    [Fact]
    public void Failed_save_keeps_the_edits_on_the_page()
    {
        var cut = Open<TenantSettings>("Demo Hiihtokoulu");
        Act(cut, () => Field(cut, "Yrityksen").Input("Testikoulu Oy"));
        // The server goes away, so the save fails as on a network error.
        Server.Dispose();
        Act(cut, () => cut.Find("form").Submit());
        // The failed save shows as an error toast in the shared toaster service.
        cut.WaitForAssertion(() => Assert.Contains(Services.GetRequiredService<IToaster>().Toasts, t => t.Type == ToastType.Error), Wait);
        Idle(cut);
        // The typed name stays in the field after the failure.
        Assert.Equal("Testikoulu Oy", Field(cut, "Yrityksen").GetAttribute("value"));
    }

    [Fact]
    public void G2_uploaded_invoice_logo_is_shown()
    {
        var cut = Open<TenantSettings>("Demo Hiihtokoulu");
        cut.FindComponent<InputFile>().UploadFiles(InputFileContent.CreateFromBinary(Png, "logo.png", contentType: "image/png"));
        // The preview holds the same bytes as a data URL with the image/jpg prefix, while the
        // server stores the bare base64 string.
        cut.WaitForAssertion(() => Assert.Equal("data:image/jpg;base64," + Convert.ToBase64String(Png), cut.Find("form img").GetAttribute("src")), Wait);
        Assert.Equal(Convert.ToBase64String(Png), Settings.InvoiceLogoBase64);
    }

    [Fact]
    public void G3_discipline_colour_is_saved_and_previewed()
    {
        var cut = Open<Colors>("Suksi");
        // The first colour input is the ski colour, as the check against SkiColor shows.
        Act(cut, () => cut.FindAll("input[type=color]")[0].Change("#ff0000"));
        Act(cut, () => Button(cut, "Tallenna").Click());
        Eventually(() => Assert.Equal("#ff0000", Settings.SkiColor));
        // The preview event at index 0 takes the new colour as its inline background.
        cut.WaitForAssertion(() => Assert.Contains("background-color:#ff0000", cut.FindAll(".calendar-event")[0].GetAttribute("style")), Wait);
    }

    [Fact]
    public void G4_template_is_listed_and_deleted()
    {
        SignIn(Admin);
        // The template is created through the API before the page renders, which is why Show is
        // used instead of Open.
        Api.CreateEmailTemplatesAsync(new EmailTemplateModel { Name = "Muistutus", Subject = "S", Body = "B" }).Wait();
        var cut = Show<EmailTemplates>("Muistutus");
        Delete(cut, "Muistutus");
        Assert.Empty(Api.GetEmailTemplatesAsync().Result);
    }

    [Fact]
    public void G5_templates_are_created_previewed_and_edited()
    {
        var cut = Open<EmailTemplates>("Sähköpostipohjat");
        Act(cut, () => Button(cut, "Lisää").Click());
        // null keeps the first field's value; the rest are name, subject and a body with a
        // placeholder.
        Fill(cut, null, "Muistutus", "Kurssi alkaa", "Viite #REFERENCENUMBER#");
        // Päivitä builds the preview, where the placeholder is replaced by digits in the read-only
        // textarea.
        Act(cut, () => Button(cut, "Päivitä", ".modal.show").Click());
        cut.WaitForAssertion(() => Assert.Matches(@"Viite \d+", cut.Find(".modal textarea[readonly]").OuterHtml), Wait);
        Act(cut, () => Button(cut, "Tallenna", ".modal.show").Click());
        cut.WaitForAssertion(() =>
        {
            Assert.Empty(cut.FindAll(".modal.show"));
            Assert.Contains("Muistutus", cut.Find("tbody").TextContent);
        }, Wait);
        Idle(cut);

        Act(cut, () => Button(cut, "Lisää").Click());
        Save(cut, null, "Koe", "Koe", "Hei");
        cut.WaitForAssertion(() =>
        {
            Assert.Empty(cut.FindAll(".modal.show"));
            Assert.Contains("Koe", cut.Find("tbody").TextContent);
        }, Wait);
        Idle(cut);
        // Both templates were saved without touching the first field, yet the server lists two
        // different types, compared here in enum order.
        Assert.Equal(new[] { EmailTemplateType.CombinedReminder, EmailTemplateType.ExamSingleUserAllowed },
            Api.GetEmailTemplatesAsync().Result.Select(t => t.TemplateType).OrderBy(t => t));

        Act(cut, () => cut.FindAll("tbody a").First(a => a.TextContent == "Koe").Click());
        // In the edit modal, null keeps the first field and the second becomes the new name.
        Save(cut, null, "Koekutsu");
        Eventually(() => Assert.Contains(Api.GetEmailTemplatesAsync().Result, t => t.Name == "Koekutsu"));
    }

    [Fact]
    public void G6_ghost_is_added_and_deleted()
    {
        var cut = Open<Ghosts>("Haamuopettajat");
        Act(cut, () => Button(cut, "Lisää").Click());
        // Adding creates exactly one ghost entry in the list.
        cut.WaitForAssertion(() => Assert.Single(cut.FindAll(".list-group-item")), Wait);
        Idle(cut);
        Act(cut, () => Button(cut, "Poista").Click());
        Confirm(cut);
        cut.WaitForAssertion(() => Assert.Empty(cut.FindAll(".list-group-item")), Wait);
        // No ghost account is left on the server.
        Assert.DoesNotContain(Api.GetInstructorsAsync().Result, i => i.UserAccountType == BelriDex.Shared.Enums.UserAccountType.Ghost);
    }

    [Fact]
    public void G7_zero_hour_compensation_prints_the_number_of_events()
    {
        SignIn(Admin);
        var settings = Settings;
        settings.FreeTimeCompensationEnabled = true;
        (settings.FreeTimeCompensationStart, settings.FreeTimeCompensationEnd, settings.FreeTimeCompensationPerHour) = (10, 15, 10);
        Api.UpdateTenantSettingAsync(settings).Wait();
        // Two instructors get shifts from 9 to 17 that cover the whole compensation window from 10
        // to 15; Take(2) relies on at least two seeded instructors.
        foreach (var instructor in Api.GetInstructorsAsync().Result.Take(2))
            Api.AddShiftAsync(new CreateShiftRequest { InstructorId = instructor.Id, Start = DateTime.Today.AddHours(9), End = DateTime.Today.AddHours(17) }).Wait();
        // The service caches the current season, so the page has it at its first render.
        Services.GetRequiredService<IAppDataService>().GetCurrentSeasonAsync().Wait();
        var cut = Render<ZeroTemp>();
        Act(cut, () => Button(cut, "Laske").Click());
        // The printed result 2 matches the two shifts entered above.
        cut.WaitForAssertion(() => Assert.Equal("2", cut.Find("pre").TextContent), Wait);
    }

    [Fact]
    public void G8_pricing_is_created_with_its_pay_duration_and_deleted()
    {
        var cut = Open<Prices>("Yksityistunti");
        Act(cut, () => Button(cut, "Lisää").Click());
        // The values fill the modal fields in order; the check below reads the name, type,
        // duration 90, pay duration 60, base price 120 and max pax 5 from them.
        Save(cut, "Perhetunti", "Group", "90", "60", "120", "20", "2", "5");
        cut.WaitForAssertion(() => Assert.Contains("Perhetunti", cut.Find("tbody").TextContent), Wait);
        var pricing = Api.GetLessonPricingsAsync().Result.Single(p => p.Name == "Perhetunti");
        Assert.Equal((EventType.Group, 90, 60, 120m, 5), (pricing.EventType, pricing.Duration, pricing.PayDuration, pricing.BasePrice, pricing.MaxPax));
        Delete(cut, "Perhetunti");
    }

    [Fact]
    public void G9_pay_grade_is_created_and_edited()
    {
        var cut = Open<PayGrades>("Perustaso");
        Act(cut, () => Button(cut, "Lisää").Click());
        Save(cut, "Kouluttaja", "18.5", "2", "1.5", "3", "Kokeneet");
        cut.WaitForAssertion(() => Assert.Contains("Kouluttaja", cut.Find("tbody").TextContent), Wait);
        Idle(cut);
        Act(cut, () => cut.FindAll("tbody a").First(a => a.TextContent == "Kouluttaja").Click());
        // Only the second field, the hourly pay, changes from 18.5 to 19.
        Save(cut, null, "19");
        // The table shows the rate with a comma as decimal separator and two decimals.
        cut.WaitForAssertion(() => Assert.Contains("19,00", cut.Find("tbody").TextContent), Wait);
        var grade = Api.GetPayGradesAsync().Result.Single(g => g.Name == "Kouluttaja");
        Assert.Equal((19m, 2m, "Kokeneet"), (grade.PayPerHour, grade.Bonus, grade.Description));
    }

    [Fact]
    public void G10_next_season_is_added()
    {
        var cut = Open<Seasons>("nykyinen");
        var current = Api.GetSeasonsAsync().Result.Single();
        Act(cut, () => Button(cut, "Lisää").Click());
        // Only the name is given; the dates come prefilled from the current season.
        Save(cut, "Seuraava");
        cut.WaitForAssertion(() => Assert.Contains("Seuraava", cut.Find("tbody").TextContent), Wait);
        var added = Api.GetSeasonsAsync().Result.Single(s => s.Name == "Seuraava");
        // The new season starts the day after the current one ends and ends one year after the
        // current end.
        Assert.Equal((current.End.AddDays(1), current.End.AddYears(1)), (added.Start, added.End));
    }

    [Fact]
    public void G11_shift_config_is_created_and_deleted()
    {
        var cut = Open<ShiftConfigs>("Päivävuoro");
        Act(cut, () => Button(cut, "Lisää").Click());
        // Work hours 14 to 21; the check below expects a new config to be active.
        Save(cut, "Iltavuoro", "14", "21");
        cut.WaitForAssertion(() => Assert.Contains("Iltavuoro", cut.Find("tbody").TextContent), Wait);
        var config = Api.GetShiftConfigsAsync().Result.Single(c => c.Name == "Iltavuoro");
        Assert.Equal((14, 21, true), (config.WorkStart, config.WorkEnd, config.Active));
        Delete(cut, "Iltavuoro");
    }

    [Fact]
    public void G12_public_page_image_text_and_css_are_saved()
    {
        var cut = Open<PublicRegistration>("Infoteksti");
        // The header image upload yields a server URL rather than a data URL.
        cut.FindComponent<InputFile>().UploadFiles(InputFileContent.CreateFromBinary(Png, "header.png", contentType: "image/png"));
        cut.WaitForAssertion(() => Assert.Contains("/api/settings/tenant/public-image/", cut.Find("form img").GetAttribute("src")), Wait);
        Idle(cut);
        Act(cut, () => cut.FindAll("textarea")[0].Change("# Tervetuloa"));
        Act(cut, () => cut.FindAll("textarea")[1].Change("h1 { color: red; }"));
        Act(cut, () => cut.Find("form").Submit());
        Eventually(() => Assert.Equal("# Tervetuloa", Settings.PublicInfoText));
        // The saved image URL equals the one shown in the form.
        Assert.Equal(("h1 { color: red; }", cut.Find("form img").GetAttribute("src")), (Settings.PublicCssDefinition, Settings.PublicHeaderImageUrl));
    }

    [Fact]
    public void G13_course_extra_is_created_and_edited()
    {
        var cut = Open<CourseExtras>("Kurssiextrat");
        Act(cut, () => Button(cut, "Lisää").Click());
        Save(cut, "Vuokravälineet", "35.5");
        // The price 35.5 shows as 35,50 in the table.
        cut.WaitForAssertion(() => Assert.Contains("35,50", cut.Find("tbody").TextContent), Wait);
        Idle(cut);
        Act(cut, () => cut.FindAll("tbody a").First(a => a.TextContent == "Vuokravälineet").Click());
        Save(cut, null, "40");
        Eventually(() => Assert.Equal(40m, Api.GetCourseExtrasAsync().Result.Single().Price));
    }

    [Fact]
    public void Only_one_pricing_stays_default()
    {
        var cut = Open<Prices>("Yksityistunti");
        Act(cut, () => Button(cut, "Lisää").Click());
        // Only the name, type and first number are given; later fields keep their defaults.
        Save(cut, "Ryhmä", "Group", "60");
        cut.WaitForAssertion(() => Assert.Contains("Ryhmä", cut.Find("tbody").TextContent), Wait);
        Idle(cut);
        Act(cut, () => cut.FindAll("tbody a").First(a => a.TextContent == "Ryhmä").Click());
        Fill(cut);
        // Marking the new pricing as default has to clear the flag on the earlier default, so
        // Single finds exactly one.
        Act(cut, () => cut.Find(".modal.show #pricing-default").Change(true));
        Act(cut, () => Button(cut, "Tallenna", ".modal.show").Click());
        Eventually(() => Assert.Equal("Ryhmä", Api.GetLessonPricingsAsync().Result.Single(p => p.IsDefault).Name));
    }

    [Fact]
    public void Overlapping_season_is_refused_with_the_localized_text()
    {
        var cut = Open<Seasons>("nykyinen");
        Act(cut, () => Button(cut, "Lisää").Click());
        // The new season's start is today, inside the current season.
        Save(cut, "Päällekkäinen", DateTime.Today.ToString("yyyy-MM-dd"));
        var toaster = Services.GetRequiredService<IToaster>();
        cut.WaitForAssertion(() => Assert.Contains(toaster.Toasts, t => t.Type == ToastType.Error
            && t.Message.Contains("Kaudelle on jo kurssi samaan aikaan.")), Wait);
        // After the refusal the modal stays open and the server still has a single season.
        Assert.Contains("show", cut.Find(".modal").ClassList);
        Assert.Single(Api.GetSeasonsAsync().Result);
    }

    [Fact]
    public void Discipline_colour_is_read_back_from_its_own_slot()
    {
        var settings = new TenantSettingModel();
        // Distinct drops enum members that share a value, so each colour slot is written once.
        var disciplines = Enum.GetValues<DisciplineType>().Distinct().ToList();
        // Each discipline's colour is its numeric value as six hex digits, for example 1 gives
        // '#000001', so any mix-up between slots reads back as a wrong number.
        foreach (var d in disciplines) settings.SetEventColor($"#{(int)d:x6}", EventType.Lesson, d);
        settings.SetEventColor("#abcdef", EventType.Pause, DisciplineType.Ski);
        // Lesson colours come back unchanged when read for Group events.
        Assert.All(disciplines, d => Assert.Equal($"#{(int)d:x6}", settings.EventColor(EventType.Group, d)));
        // The pause colour set under Ski comes back under Snowboard, so it does not depend on the
        // discipline.
        Assert.Equal("#abcdef", settings.EventColor(EventType.Pause, DisciplineType.Snowboard));
    }
}
