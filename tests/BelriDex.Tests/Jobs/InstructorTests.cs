/*
 * Exercises the instructor list, the instructor page with its edit parts, the instructor events
 * page, and two form and model rules. Each test signs in as an administrator or an instructor,
 * renders a page and waits for its loading markers to clear. It then drives modals through Fill
 * and Button, and verifies the result through the API or by signing in again. A separate
 * administrator client seeds shifts while an instructor is signed in, because the page-facing
 * client then carries the instructor's token.
 */
using AngleSharp.Dom;
using BelriDex.Client.Pages.Instructors;
using BelriDex.Client.Pages.Instructors.Components;
using BelriDex.Shared.Enums;
using BelriDex.Shared.Models.Event;
using BelriDex.Shared.Models.Settings;
using BelriDex.Shared.Models.Shift;
using BelriDex.Shared.Models.User;

namespace BelriDex.Tests.Jobs;

/// <summary>Instructor and user jobs C1-C11: the list, the instructor page and its parts, the events page.</summary>
public class InstructorTests : JobTest
{
    /// <summary>
    /// Upper limit for each wait on asynchronously loaded page content.
    /// </summary>
    private static readonly TimeSpan Wait = TimeSpan.FromSeconds(10);

    /// <summary>
    /// Created lazily by AdminApi and reused for the rest of the test.
    /// </summary>
    private BelriDex.Shared.ApiClient.BelriDexApiClient _admin;

    /// <summary>The administrator's API client, for setting up shifts while an instructor is signed in.</summary>
    private BelriDex.Shared.ApiClient.BelriDexApiClient AdminApi => _admin ??= new(Server.CreateClient())
    { BearerToken = (string)GetTokens(Admin.User, Admin.Password).Result["access_token"] };

    /// <summary>
    /// Adds a six-hour shift through the administrator client, whoever is signed in.
    /// </summary>
    private void AddShift(int id, DateTime start) =>
        AdminApi.AddShiftAsync(new CreateShiftRequest { InstructorId = id, Start = start, End = start.AddHours(6) }).Wait();

    /// <summary>
    /// Single throws unless exactly one instructor has the name.
    /// </summary>
    private int IdOf(string name) => Api.GetInstructorsAsync().Result.Single(i => i.Name == name).Id;

    /// <summary>
    /// Generic over the rendered component. The default empty scope searches every button on the
    /// page.
    /// </summary>
    private static IElement Button<T>(IRenderedComponent<T> cut, string text, string scope = "") where T : IComponent =>
        cut.FindAll(scope + " button").First(b => b.TextContent.Trim() == text);

    /// <summary>Renders the list and waits until it has loaded the instructors and the other users.</summary>
    private IRenderedComponent<InstructorList> RenderList()
    {
        var cut = Render<InstructorList>();
        cut.WaitForAssertion(() =>
        {
            // A seeded administrator's name shows that the instructors have loaded. The overlay
            // check then waits until the other users have loaded too.
            Assert.Contains("Aino Hallinto", cut.Markup);
            Assert.Empty(cut.FindAll(".loading-overlay"));
        }, Wait);
        return cut;
    }

    private IRenderedComponent<InstructorPage> RenderPage(int id)
    {
        var cut = Render<InstructorPage>(p => p.Add(x => x.Id, id));
        // The two waits run in order: the totals card must appear and every loading text must have
        // gone.
        cut.WaitForAssertion(() => Assert.Contains("Yhteensä", cut.Markup), Wait);
        cut.WaitForAssertion(() => Assert.DoesNotContain("Ladataan", cut.Markup), Wait);
        return cut;
    }

    [Fact]
    public void C1_list_shows_active_instructors_and_other_users_to_administrators()
    {
        SignIn(Admin);
        var gone = Api.CreateInstructorAsync(new CreateInstructorRequest { Email = "eino@koulu.example", Name = "Eino Entinen", Roles = { "Instructor" } }).Result;
        // Deactivates the new instructor, so the default list should hide them.
        Api.UpdateInstructorAsync(gone.Id, new UpdateInstructorRequest { Name = gone.Name, Active = false }).Wait();
        var cut = RenderList();
        Assert.Contains("Aino Hallinto", cut.Find("table").TextContent);
        Assert.Contains("Muut käyttäjät", cut.Markup);
        Assert.DoesNotContain(cut.FindAll("a"), a => a.GetAttribute("href") == $"/instructors/{gone.Id}");
        // Unticking the list's filter checkbox brings inactive instructors back, shown by the link
        // to their page.
        Act(cut, () => cut.Find(".card input[type=checkbox]").Change(false));
        cut.WaitForAssertion(() => Assert.Contains(cut.FindAll("a"), a => a.GetAttribute("href") == $"/instructors/{gone.Id}"), Wait);
    }

    [Fact]
    public void C1_instructors_see_the_list_without_other_users()
    {
        SignIn(Instructor);
        var cut = RenderList();
        Assert.Contains("Aino Hallinto", cut.Markup);
        // Instructors get the list without the section for other users.
        Assert.DoesNotContain("Muut käyttäjät", cut.Markup);
    }

    [Fact]
    public void C2_administrator_adds_an_instructor_and_lands_on_the_new_page()
    {
        SignIn(Admin);
        var cut = RenderList();
        // The first Lisää button belongs to the instructors card.
        Act(cut, () => cut.FindAll("button").First(b => b.TextContent.Trim() == "Lisää").Click());
        // Fills the modal inputs in order: email, name and the third field.
        Fill(cut, ".modal.show input", "uusi.ope@koulu.example", "Uusi Opettaja", "Uusi");
        Act(cut, () => Button(cut, "Tallenna", ".modal.show").Click());
        var nav = Services.GetRequiredService<NavigationManager>();
        cut.WaitForAssertion(() => Assert.Contains("/instructors/", nav.Uri), Wait);
        // After saving, the page navigates to the new instructor's page by id.
        Assert.EndsWith($"/instructors/{IdOf("Uusi Opettaja")}", nav.Uri);
        Assert.Equal("uusi.ope@koulu.example", Api.GetInstructorAsync(IdOf("Uusi Opettaja")).Result.Email);
    }

    [Fact]
    public void C3_administrator_adds_a_basic_user_and_changes_its_name_and_password()
    {
        SignIn(Admin);
        var cut = RenderList();
        // The last Lisää button belongs to the card for other users.
        Act(cut, () => cut.FindAll("button").Last(b => b.TextContent.Trim() == "Lisää").Click());
        Fill(cut, ".modal.show input", "kassa", "Kassa Henkilö", "lyhyt", "lyhyt");
        Act(cut, () => Button(cut, "Tallenna", ".modal.show").Click());
        // The short, matching passwords fail validation, so the modal stays open and nothing is
        // created.
        cut.WaitForAssertion(() => Assert.NotEmpty(cut.FindAll(".modal.show .is-invalid")), Wait);
        Assert.Empty(Api.GetBasicUsersAsync().Result);

        // The nulls skip the username and name positions, so only both password fields get the
        // valid value.
        Fill(cut, ".modal.show input", null, null, "KassaSalasana1", "KassaSalasana1");
        Act(cut, () => Button(cut, "Tallenna", ".modal.show").Click());
        cut.WaitForAssertion(() => Assert.Contains("Kassa Henkilö", cut.Find(".card:last-child table").TextContent), Wait);

        // Waits for the modal and the reload overlay to clear before clicking the new user's link.
        cut.WaitForAssertion(() => Assert.Empty(cut.FindAll(".modal.show, .loading-overlay")), Wait);
        Act(cut, () => cut.FindAll("a").First(a => a.TextContent == "Kassa Henkilö").Click());
        Fill(cut, ".modal.show input", "Kassa Muutettu");
        // Ticks the modal's second checkbox before the new passwords are entered. The final
        // sign-in proves that the password change was applied.
        Act(cut, () => cut.FindAll(".modal.show input[type=checkbox]")[1].Change(true));
        Fill(cut, ".modal.show input", null, null, null, "UusiSalasana2", "UusiSalasana2");
        Act(cut, () => Button(cut, "Tallenna", ".modal.show").Click());
        cut.WaitForAssertion(() => Assert.Contains("Kassa Muutettu", cut.Find(".card:last-child table").TextContent), Wait);
        // Signing in with the new password shows the server stored it.
        Assert.NotNull(GetTokens("kassa", "UusiSalasana2").Result["access_token"]);
    }

    [Fact]
    public void C4_instructor_edits_own_profile_and_languages()
    {
        SignIn(Instructor);
        var cut = RenderPage(UserId);
        // The edit button is found through its icon.
        Act(cut, () => cut.Find(".card-header button .fa-edit").ParentElement!.Click());
        // The third text input is the phone field.
        Act(cut, () => cut.FindAll("input.form-control")[2].Change("040 123 4567"));
        // The language checkbox is identified by the flag markup next to it.
        Act(cut, () => cut.FindAll(".form-group input[type=checkbox]").First(c => c.ParentElement!.InnerHtml.Contains("fi-de")).Change(true));
        Act(cut, () => cut.Find("form").Submit());
        cut.WaitForAssertion(() =>
        {
            Assert.Contains("fi-de", cut.Find(".card").InnerHtml);
            // After saving, the flag shows on the card and the edit form with its checkboxes has
            // gone.
            Assert.DoesNotContain(cut.FindAll(".form-group input[type=checkbox]"), c => c.ParentElement!.InnerHtml.Contains("fi-de"));
        }, Wait);
        var saved = Api.GetInstructorAsync(UserId).Result;
        Assert.Equal("040 123 4567", saved.Phone);
        Assert.Contains(LanguageType.German, saved.Languages);
    }

    [Fact]
    public void Instructor_created_after_the_list_was_loaded_opens_on_its_page()
    {
        SignIn(Admin);
        RenderList();
        // Created through the administrator client after the list has already loaded, so the page
        // must fetch the instructor itself.
        var added = AdminApi.CreateInstructorAsync(new CreateInstructorRequest { Email = "myoh@koulu.example", Name = "Myöhäinen Opettaja", Roles = { "Instructor" } }).Result;
        var cut = RenderPage(added.Id);
        Assert.Contains("Myöhäinen Opettaja", cut.Markup);
    }

    [Fact]
    public void C5_administrator_changes_a_password_that_then_signs_in()
    {
        SignIn(Admin);
        var cut = RenderPage(IdOf("Olli Opettaja"));
        Act(cut, () => Button(cut, "Vaihda salasana").Click());
        // The first input is skipped; both password fields get the same value.
        Fill(cut, ".modal.show input", null, "VaihdettuSala1", "VaihdettuSala1");
        Act(cut, () => Button(cut, "Tallenna", ".modal.show").Click());
        cut.WaitForAssertion(() => Assert.Empty(cut.FindAll(".modal.show")), Wait);
        // Signs in as the instructor with the new password.
        Assert.NotNull(GetTokens("opettaja", "VaihdettuSala1").Result["access_token"]);
    }

    [Fact]
    public void C6_instructor_creates_ical_links_that_open_as_calendars()
    {
        SignIn(Instructor);
        // A shift tomorrow, so the shifts feed has at least one VEVENT.
        AddShift(UserId, DateTime.Today.AddDays(1).AddHours(9));
        var cut = RenderPage(UserId);
        Act(cut, () => Button(cut, "iCal").Click());
        Act(cut, () => Button(cut, "Luo linkki", ".modal.show").Click());
        // Creating the link fills in two inputs, one for the shifts feed and one for the events
        // feed.
        cut.WaitForAssertion(() => Assert.Equal(2, cut.FindAll(".modal.show input").Count), Wait);
        var links = cut.FindAll(".modal.show input").Select(i => i.GetAttribute("value")).ToList();
        Assert.Contains("/api/Calendar/shifts?key=", links[0]);
        Assert.Contains("/api/Calendar/events?key=", links[1]);
        var http = Server.CreateClient();
        // The links are absolute URLs, so only the path and query are sent to the in-process
        // server.
        var shifts = http.GetStringAsync(new Uri(links[0]).PathAndQuery).Result;
        Assert.StartsWith("BEGIN:VCALENDAR", shifts);
        Assert.Contains("BEGIN:VEVENT", shifts);
        Assert.StartsWith("BEGIN:VCALENDAR", http.GetStringAsync(new Uri(links[1]).PathAndQuery).Result);
    }

    [Fact]
    public void C7_administrator_sets_a_new_pay_grade_shown_as_current()
    {
        SignIn(Admin);
        Api.CreatePayGradeAsync(new PayGradeModel { Name = "Kokenut", PayPerHour = 20, Active = true }).Wait();
        var cut = RenderPage(IdOf("Olli Opettaja"));
        Act(cut, () => Button(cut, "Vaihda").Click());
        var option = () => cut.Find(".modal.show select").QuerySelectorAll("option").Single(o => o.TextContent == "Kokenut");
        // Waits until the new grade is offered, because the options load after the modal opens.
        cut.WaitForAssertion(() => option(), Wait);
        Act(cut, () => cut.Find(".modal.show input[type=date]").Change(DateTime.Today.ToString("yyyy-MM-dd")));
        Act(cut, () => cut.Find(".modal.show select").Change(option().GetAttribute("value")));
        Act(cut, () => Button(cut, "Tallenna", ".modal.show").Click());
        // The card's text places the start date directly before the grade name.
        cut.WaitForAssertion(() => Assert.Contains($"{DateTime.Today:dd.MM.yyyy}Kokenut", cut.Find(".card").TextContent), Wait);
    }

    [Fact]
    public void C8_administrator_sets_a_skill_level_and_comment()
    {
        SignIn(Admin);
        var id = IdOf("Olli Opettaja");
        var cut = RenderPage(id);
        // Finds the skills card again on each call, because editing re-renders it.
        var card = () => cut.FindAll(".card").First(c => c.TextContent.Contains("Opetustasot"));
        Act(cut, () => card().QuerySelector("button")!.Click());
        // The third select is expected to be the Telemark row, as the stored skill checked below
        // confirms.
        Act(cut, () => card().QuerySelectorAll("select")[2].Change(SkillLevelType.Intermediate.ToString()));
        Act(cut, () => card().QuerySelectorAll("li input")[2].Change("Telemark-kurssi käyty"));
        Act(cut, () => card().QuerySelector("form")!.Submit());
        cut.WaitForAssertion(() => Assert.Contains("Telemark-kurssi käyty", card().TextContent), Wait);
        // Reads back the Telemark skill to verify the level and comment the form saved.
        var telemark = Api.GetInstructorSkillsAsync(id).Result.Single(s => s.Discipline == DisciplineType.Telemark);
        Assert.Equal((SkillLevelType.Intermediate, "Telemark-kurssi käyty"), (telemark.Level, telemark.Comment));
    }

    [Fact]
    public void C9_page_lists_upcoming_shifts_and_past_ones_on_request()
    {
        SignIn(Instructor);
        // One shift two days ago and one two days ahead.
        AddShift(UserId, DateTime.Today.AddDays(-2).AddHours(9));
        AddShift(UserId, DateTime.Today.AddDays(2).AddHours(10));
        var cut = RenderPage(UserId);
        var card = cut.FindAll(".card").First(c => c.TextContent.Contains("Vuorot:"));
        // The header counts two shifts even though the list initially hides the past one.
        Assert.Contains("Vuorot: 2", card.TextContent);
        Assert.Contains($"{DateTime.Today.AddDays(2):dd.MM.yyyy}", card.TextContent);
        Assert.DoesNotContain($"{DateTime.Today.AddDays(-2):dd.MM.yyyy}", card.TextContent);
        // Finds the card again, then ticks its checkbox to include past shifts.
        Act(cut, () => cut.FindAll(".card").First(c => c.TextContent.Contains("Vuorot:")).QuerySelector("input[type=checkbox]")!.Change(true));
        cut.WaitForAssertion(() => Assert.Contains($"{DateTime.Today.AddDays(-2):dd.MM.yyyy}", cut.FindAll(".card").First(c => c.TextContent.Contains("Vuorot:")).TextContent), Wait);
    }

    [Fact]
    public void C10_administrator_adds_other_work_counted_in_the_earnings()
    {
        SignIn(Admin);
        var id = IdOf("Olli Opettaja");
        var cut = RenderPage(id);
        Act(cut, () => Button(cut, "Korvaus").Click());
        // Pay 40 and a description entered through the compensation modal.
        Fill(cut, ".modal.show input[type=number]", "40");
        Fill(cut, ".modal.show input[type=text]", "Lumitöitä");
        Act(cut, () => Button(cut, "Tallenna", ".modal.show").Click());
        // Whitespace is stripped before the match, so the totals line can be compared as one
        // string.
        cut.WaitForAssertion(() => Assert.Contains("Muut:40,00", cut.FindAll(".card").First(c => c.TextContent.Contains("Yhteensä")).TextContent.Replace("\n", "").Replace(" ", "")), Wait);
        var saved = Api.GetEventsAsync(id, true, DateTime.Today, DateTime.Today.AddDays(2)).Result.Single();
        // Other work entered from the instructor page is hidden from the calendar.
        Assert.True(saved.HideFromCalendar);
        Assert.Equal(40, saved.Pay);
    }

    [Fact]
    public void C11_events_page_totals_follow_an_edited_pay()
    {
        SignIn(Admin);
        var id = IdOf("Olli Opettaja");
        // Twenty hours before today's midnight, which is 04:00 yesterday.
        var start = DateTime.Today.AddHours(-20);
        Api.CreateEventAsync(new CreateEventModel { InstructorId = id, Type = EventType.Other, Start = start, End = start.AddHours(1),
            Pay = 40, Description = "Lumitöitä", HideFromCalendar = true, Discipline = DisciplineType.MC }).Wait();
        var cut = Render<InstructorEvents>(p => p.Add(x => x.Id, id));
        // The totals show the seeded pay of 40 before the edit.
        cut.WaitForAssertion(() => Assert.Contains("Korvaukset: 40", cut.Markup), Wait);
        // The grid may still be redrawn once after the totals show: Act finds the link and clicks it between renders.
        Act(cut, () => cut.FindAll("a").First(a => a.TextContent == "Lumitöitä").Click());
        Act(cut, () => cut.Find(".modal.show input[type=number]").Change("75"));
        Act(cut, () => Button(cut, "Tallenna", ".modal.show").Click());
        // The totals follow the edited pay of 75.
        cut.WaitForAssertion(() => Assert.Contains("Korvaukset: 75", cut.Markup), Wait);
    }

    [Fact]
    public void Only_administrators_and_the_instructor_may_edit_a_profile()
    {
        SignIn(Instructor);
        var other = RenderPage(IdOf("Aino Hallinto"));
        // On another instructor's page, the instructor sees neither the edit icon nor the iCal
        // button.
        Assert.Empty(other.FindAll(".card-header .fa-edit"));
        Assert.DoesNotContain(other.FindAll("button"), b => b.TextContent == "iCal");
        // On their own page, exactly one edit icon sits in the card that contains Email.
        Assert.Single(RenderPage(UserId).FindAll(".card-header .fa-edit").Where(e => e.Closest(".card")!.TextContent.Contains("Email")));
    }

    [Theory]
    [InlineData(0, false, "Lyhyt1", "Lyhyt1", false)]
    [InlineData(0, false, "isojaeiole1", "isojaeiole1", false)]
    [InlineData(0, false, "PIENIAEIOLE1", "PIENIAEIOLE1", false)]
    [InlineData(0, false, "KelpoSalasana", "KelpoSalasanaa", false)]
    [InlineData(0, false, "KelpoSalasana", "KelpoSalasana", true)]
    [InlineData(5, false, "", "", true)]
    [InlineData(5, true, "", "", false)]
    public void Basic_user_password_needs_ten_characters_with_upper_and_lower_case_when_set(int id, bool change, string password, string again, bool valid)
    {
        var form = new OtherUserForm { Id = id, UserName = "kassa", Name = "Kassa", ChangePassword = change, Password = password, PasswordAgain = again };
        Assert.Equal(valid, new OtherUserFormValidator().Validate(form).IsValid);
    }

    [Fact]
    public void Pay_grade_in_effect_is_the_period_covering_now()
    {
        // The first grade ended yesterday. The second has no end, so it covers now.
        var model = new InstructorModel { PayGrades = new List<InstructorPayGradeModel>
        {
            new() { Start = DateTime.Now.AddYears(-1), End = DateTime.Now.AddDays(-1), PayGrade = new PayGradeModel { Name = "Vanha" } },
            new() { Start = DateTime.Now.AddDays(-1), PayGrade = new PayGradeModel { Name = "Nykyinen" } },
        } };
        Assert.Equal("Nykyinen", model.CurrentPayGrade.PayGrade.Name);
        model.PayGrades.RemoveAt(1);
        // With only the ended period left, no grade is current.
        Assert.Null(model.CurrentPayGrade);
    }
}
