/*
 * Drives the shift pages in bUnit as a signed-in user, while an administrator API client on the
 * test server seeds and reads back shifts, plans and wishes. The helpers seed six-hour shifts,
 * read one day's shifts and find buttons by their trimmed text inside a CSS scope. The shift list
 * counts as ready only after it shows the expected text and has rendered at least three times.
 * Each test seeds through the API first, then signs in and renders. It then clicks through the
 * page and reads the API again to check what was stored.
 */
using AngleSharp.Dom;
using BelriDex.Client.Pages.Shift;
using BelriDex.Client.Pages.ShiftPlan;
using BelriDex.Shared.ApiClient;
using BelriDex.Shared.Models.Settings;
using BelriDex.Shared.Models.Shift;
using BelriDex.Shared.Models.ShiftPlan;
using Sotsera.Blazor.Toaster;

namespace BelriDex.Tests.Jobs;

/// <summary>Shift jobs B1-B3 and B5: the shift list, the shift modal, the season planner and the confirm page.</summary>
public class ShiftTests : JobTest
{
    /// <summary>
    /// Every wait in these tests uses this ten-second limit for loads and saves to reach the
    /// markup.
    /// </summary>
    private static readonly TimeSpan Wait = TimeSpan.FromSeconds(10);
    /// <summary>
    /// Created on first use by AdminApi and then reused, so the administrator's token is fetched
    /// once per test instance.
    /// </summary>
    private BelriDexApiClient _admin;

    /// <summary>The administrator's API client, for setting up shifts, plans and wishes.</summary>
    private BelriDexApiClient AdminApi => _admin ??= new BelriDexApiClient(Server.CreateClient())
    { BearerToken = (string)GetTokens(Admin.User, Admin.Password).GetAwaiter().GetResult()["access_token"] };

    /// <summary>
    /// Finds the id by exact name. Single throws if no instructor has the name or more than one
    /// does.
    /// </summary>
    private int IdOf(string name) => AdminApi.GetInstructorsAsync().Result.Single(i => i.Name == name).Id;

    /// <summary>
    /// Every seeded shift lasts six hours, so a 09:00 start shows as 09.00 and 15.00 in the list.
    /// Planned shifts get the star that B1 counts.
    /// </summary>
    private ShiftModel AddShift(string name, DateTime start, bool planned = false) => AdminApi.AddShiftAsync(
        new CreateShiftRequest { InstructorId = IdOf(name), Start = start, End = start.AddHours(6), IsPlanned = planned }).Result;

    /// <summary>
    /// Covers one day, from its midnight to the next midnight.
    /// </summary>
    private ICollection<ShiftModel> ShiftsOn(DateTime day) => AdminApi.GetShiftsAsync(null, null, day, day.AddDays(1)).Result;

    /// <summary>
    /// The scope is prefixed to the selector, so ".modal" limits the search to buttons inside the
    /// modal. First throws when no button matches, which lets OpenShift use this inside a retried
    /// assertion.
    /// </summary>
    private static IElement Button<T>(IRenderedComponent<T> cut, string text, string scope = "") where T : IComponent =>
        cut.FindAll(scope + " button").First(b => b.TextContent.Trim() == text);

    /// <summary>The text of the day lists, without the modal's options.</summary>
    private static string ListText(IRenderedComponent<ShiftList> cut) => string.Concat(cut.FindAll(".list-group").Select(g => g.TextContent));

    /// <summary>Clicks the modal's save and waits until the modal has closed.</summary>
    private static void Save(IRenderedComponent<ShiftList> cut)
    {
        Act(cut, () => Button(cut, "Tallenna", ".modal").Click());
        // The closed modal stays in the markup and only loses its show class, so closing is
        // detected by the class rather than by the element's absence.
        cut.WaitForAssertion(() => Assert.DoesNotContain("show", cut.Find(".modal").ClassList), Wait);
    }

    /// <summary>Clicks the list's button for the instructor's shift once the list shows it.</summary>
    private static void OpenShift(IRenderedComponent<ShiftList> cut, string name)
    {
        // Retried until the button exists, because the list fills in after the data arrives and an
        // earlier click would throw.
        cut.WaitForAssertion(() => Button(cut, name, ".list-group"), Wait);
        Act(cut, () => Button(cut, name, ".list-group").Click());
    }

    /// <summary>Renders the list and waits for the text and for the page's last render after loading.</summary>
    private IRenderedComponent<ShiftList> RenderList(string waitFor)
    {
        var cut = Render<ShiftList>();
        cut.WaitForAssertion(() => Assert.Contains(waitFor, ListText(cut)), Wait);
        // The text can appear on an earlier render while loading is still finishing. Waiting for a
        // third render keeps later clicks from landing on markup that is about to be replaced.
        cut.WaitForState(() => cut.RenderCount >= 3, Wait);
        return cut;
    }

    [Fact]
    public void B1_shift_list_shows_a_days_shifts_and_a_week_by_day()
    {
        // One planned shift today at 09:00, and a second shift three days later that the one-day
        // view must leave out.
        AddShift("Olli Opettaja", DateTime.Today.AddHours(9), planned: true);
        AddShift("Aino Hallinto", DateTime.Today.AddDays(3).AddHours(12));
        SignIn(Instructor);
        var cut = RenderList("Olli Opettaja");
        Assert.Contains("09.00", ListText(cut));
        Assert.Contains("15.00", ListText(cut));
        // Only the planned shift carries the star icon.
        Assert.Single(cut.FindAll(".list-group .fa-star"));
        Assert.DoesNotContain("Aino Hallinto", ListText(cut));
        // The day-count radio starts on one day.
        Assert.Equal("1", Assert.Single(cut.FindAll("input[name=DayCount][checked]")).GetAttribute("value"));

        // Seven days give one list per day starting today. The later shift lands in the fourth
        // list (index 3), and the five days without shifts each show the empty-day text.
        Act(cut, () => cut.Find("input[value='7']").Change("7"));
        cut.WaitForAssertion(() =>
        {
            Assert.Equal(7, cut.FindAll(".list-group").Count);
            Assert.Contains("Aino Hallinto", cut.FindAll(".list-group")[3].TextContent);
            Assert.Equal(5, cut.FindAll(".list-group-item").Count(i => i.TextContent.Trim() == "Ei vuoroja"));
        }, Wait);
    }

    [Fact]
    public void B2_administrator_adds_edits_and_deletes_a_shift_in_the_modal()
    {
        SignIn(Admin);
        var cut = RenderList("Ei vuoroja");
        var olli = IdOf("Olli Opettaja").ToString();
        Act(cut, () => Button(cut, "Lisää").Click());
        Act(cut, () => cut.Find(".modal select").Change(olli));
        // An end of 08:00 comes before the start, so saving shows the validation message and
        // nothing reaches the server.
        Act(cut, () => cut.FindAll(".modal input[type=time]")[1].Change("08:00"));
        Act(cut, () => Button(cut, "Tallenna", ".modal").Click());
        cut.WaitForAssertion(() => Assert.Contains("Vuoron on päätyttävä alkamisensa jälkeen", cut.Find(".modal").TextContent), Wait);
        Assert.Empty(ShiftsOn(DateTime.Today));

        // 16:00 is valid, so this save closes the modal and stores the end as today at 16:00.
        Act(cut, () => cut.FindAll(".modal input[type=time]")[1].Change("16:00"));
        Save(cut);
        Assert.Equal(DateTime.Today.AddHours(16), ShiftsOn(DateTime.Today).Single().End);

        OpenShift(cut, "Olli Opettaja");
        // The reopened shift's start of 10:00 is the one the add dialog gave it. It is awaited
        // because the modal fills its fields after opening.
        cut.WaitForAssertion(() => Assert.Equal("10:00", cut.FindAll(".modal.show input[type=time]")[0].GetAttribute("value")), Wait);
        Act(cut, () => cut.FindAll(".modal input[type=time]")[1].Change("18:30"));
        Save(cut);
        // The list writes times with a dot, so an end of 18:30 appears as 18.30.
        cut.WaitForAssertion(() => Assert.Contains("18.30", ListText(cut)), Wait);
        Assert.Equal(DateTime.Today.AddHours(18.5), ShiftsOn(DateTime.Today).Single().End);

        OpenShift(cut, "Olli Opettaja");
        // Answering No closes the delete prompt, and a later field edit must not reopen it. Only a
        // second Delete followed by Yes removes the shift.
        Act(cut, () => Button(cut, "Poista", ".modal").Click());
        Act(cut, () => Button(cut, "Ei", ".modal").Click());
        Act(cut, () => cut.FindAll(".modal input[type=time]")[1].Change("18:00"));
        Assert.False(Confirming(cut));
        Act(cut, () => Button(cut, "Poista", ".modal").Click());
        Act(cut, () => Button(cut, "Kyllä", ".modal").Click());
        cut.WaitForAssertion(() =>
        {
            Assert.DoesNotContain("show", cut.Find(".modal").ClassList);
            Assert.Contains("Ei vuoroja", ListText(cut));
        }, Wait);
        Assert.Empty(ShiftsOn(DateTime.Today));
    }

    [Fact]
    public void Instructor_may_edit_only_own_shifts_when_the_setting_allows()
    {
        // The setting is switched on before the instructor signs in, so the list renders with
        // editing allowed.
        var setting = AdminApi.GetTenantSettingAsync().Result;
        setting.InstructorsCanEditShifts = true;
        AdminApi.UpdateTenantSettingAsync(setting).Wait();
        AddShift("Olli Opettaja", DateTime.Today.AddHours(8));
        AddShift("Aino Hallinto", DateTime.Today.AddHours(9));
        SignIn(Instructor);
        var cut = RenderList("Aino Hallinto");
        // The signed-in instructor's own shift renders as a button, the other instructor's shift
        // renders as plain text, and the add button is still offered.
        Assert.Contains(cut.FindAll(".list-group button"), b => b.TextContent.Trim() == "Olli Opettaja");
        Assert.DoesNotContain(cut.FindAll(".list-group button"), b => b.TextContent.Trim() == "Aino Hallinto");
        Assert.Contains(cut.FindAll(".list-group button"), b => b.TextContent.Contains("Lisää"));
    }

    [Fact]
    public void Overlapping_shift_shows_the_localized_conflict_and_keeps_the_modal_open()
    {
        AddShift("Olli Opettaja", DateTime.Today.AddHours(9));
        SignIn(Admin);
        var cut = RenderList("Olli Opettaja");
        var olli = IdOf("Olli Opettaja").ToString();
        // The new shift takes the same instructor and the modal's default times, which overlap the
        // existing 09:00 to 15:00 shift.
        Act(cut, () => Button(cut, "Lisää").Click());
        Act(cut, () => cut.Find(".modal select").Change(olli));
        Act(cut, () => Button(cut, "Tallenna", ".modal").Click());
        // The server's conflict arrives as an error toast carrying the localized message. The
        // modal stays open and no second shift is stored.
        var toaster = Services.GetRequiredService<IToaster>();
        cut.WaitForAssertion(() => Assert.Contains(toaster.Toasts, t => t.Type == ToastType.Error
            && t.Message.Contains("Ohjaajalla on vuoro samaan aikaan.")), Wait);
        Assert.Contains("show", cut.Find(".modal").ClassList);
        Assert.Single(ShiftsOn(DateTime.Today));
    }

    [Fact]
    public void B3_planner_saves_picked_days_with_capacity_and_comment()
    {
        SignIn(Admin);
        var season = AdminApi.GetSeasonsAsync().Result.Single(s => s.IsCurrent);
        var cut = Render<Planner>();
        Idle(cut);
        // On the renderer's thread, so that a render still finishing after the wait cannot queue the clicks behind it.
        Act(cut, () =>
        {
            // Buttons 4 and 5 of the first month table pick the days four and five days after the
            // season start, as the reads below confirm. The first number and comment inputs belong
            // to the first picked day.
            cut.FindAll(".multi-calendar table")[0].QuerySelectorAll("button")[4].Click();
            cut.FindAll(".multi-calendar table")[0].QuerySelectorAll("button")[5].Click();
            cut.FindAll("input[type=number]")[0].Change("3");
            cut.FindAll("input[placeholder=Kommentti]")[0].Change("Avajaiset");
        });
        Act(cut, () => cut.Find("form").Submit());
        Idle(cut);
        // Both picked days are saved as plans. The first one read back carries capacity 3 and the
        // comment.
        Assert.Equal(2, AdminApi.GetShiftPlansAsync(season.Id).Result.Count);
        var first = AdminApi.GetShiftPlansAsync(season.Id).Result.First();
        Assert.Equal((season.Start.Date.AddDays(4), 3, "Avajaiset"), (first.Date, first.Capacity, first.Comment));

        // Clicking a saved day again only marks it with the deleted overlay. The submit then
        // deletes it, leaving the other day as the single plan.
        Act(cut, () => cut.FindAll(".multi-calendar table")[0].QuerySelectorAll("button")[4].Click());
        Assert.Contains("deleted-overlay", cut.Markup);
        Act(cut, () => cut.Find("form").Submit());
        Idle(cut);
        Assert.Equal(season.Start.Date.AddDays(5), AdminApi.GetShiftPlansAsync(season.Id).Result.Single().Date);
    }

    [Fact]
    public void Planner_colours_a_plan_as_its_config_in_the_legend_past_an_inactive_config_and_the_palette()
    {
        // The seeded config is deactivated and eleven new ones are created, with plans using the
        // first and the eleventh. Each plan row must show the same background colour as its
        // config's legend entry.
        var seeded = AdminApi.GetShiftConfigsAsync().Result.Single();
        seeded.Active = false;
        AdminApi.UpdateShiftConfigAsync(seeded, seeded.Id).Wait();
        var configs = Enumerable.Range(1, 11).Select(i => AdminApi.CreateShiftConfigAsync(
            new CreateShiftConfigRequest { Name = $"Vuoro {i}", WorkStart = 9, WorkEnd = 15, Active = true }).Result).ToList();
        var season = AdminApi.GetSeasonsAsync().Result.Single(s => s.IsCurrent);
        AdminApi.UpdateSeasonPlansAsync(new UpdateShiftPlansRequest { SeasonId = season.Id, ShiftPlans = new List<ShiftPlanModel>
        {
            new() { ShiftConfigId = configs[0].Id, Date = season.Start.Date.AddDays(1), Capacity = 1 },
            new() { ShiftConfigId = configs[10].Id, Date = season.Start.Date.AddDays(2), Capacity = 1 },
        } }).Wait();
        SignIn(Admin);
        var cut = Render<Planner>();
        cut.WaitForAssertion(() => Assert.Equal(2, cut.FindAll(".form-inline-row").Count), Wait);
        // Takes the text after background-color and trims spaces, the colon and the semicolon, so
        // "background-color: #abc;" gives "#abc".
        string Colour(IElement e) => e.GetAttribute("style")!.Split("background-color")[1].Trim(' ', ':', ';');
        // The pairing expects the rows in plan date order: first config first, eleventh second.
        foreach (var (row, config) in cut.FindAll(".form-inline-row").Zip(new[] { configs[0], configs[10] }))
            Assert.Equal(Colour(cut.FindAll("div[style]").Single(d => d.TextContent == config.Name)), Colour(row));
    }

    [Fact]
    public void B5_confirm_page_creates_shifts_for_the_picked_wishes_and_shows_the_count()
    {
        var season = AdminApi.GetSeasonsAsync().Result.Single(s => s.IsCurrent);
        var day = DateTime.Today.AddDays(2);
        // One plan two days ahead with capacity 1 and the first config, plus the instructor's wish
        // for it, give the confirm page a single row to pick.
        var plan = AdminApi.UpdateSeasonPlansAsync(new UpdateShiftPlansRequest
        {
            SeasonId = season.Id,
            ShiftPlans = new() { new ShiftPlanModel { Date = day, ShiftConfigId = AdminApi.GetShiftConfigsAsync().Result.First().Id, Capacity = 1 } },
        }).Result.Single();
        AdminApi.UpdateInstructorWishesAsync(new ShiftWishRequest { SeasonId = season.Id, InstructorId = IdOf("Olli Opettaja"), ShiftPlanIds = new() { plan.Id } }).Wait();
        SignIn(Admin);
        var cut = Render<Confirm>();
        cut.WaitForAssertion(() => Assert.Contains("Olli Opettaja", cut.Markup), Wait);
        // Rendering is allowed to settle before the checkbox is ticked, so the change is not lost
        // to a later render.
        Idle(cut);
        Act(cut, () => cut.Find("table input[type=checkbox]").Change(true));
        Act(cut, () => Button(cut, "Vahvista vuorot").Click());
        // The page reports one created shift. The stored shift belongs to the wishing instructor,
        // starts at 09:00 on the plan day and is marked planned.
        cut.WaitForAssertion(() => Assert.Contains("Luotiin 1 vuoroa.", cut.Markup), Wait);
        var shift = ShiftsOn(day).Single();
        Assert.Equal((IdOf("Olli Opettaja"), day.AddHours(9), true), (shift.InstructorId, shift.Start, shift.IsPlanned));
    }
}
